/*
 * Shows one survey question in a sliding panel and builds one answer button per answer under a
 * grid. It has two modes, held in isSurvey: a plain survey fetched by DoGetSurvey, and a
 * survey-pack item taken from the cache. Each populate step sets the title at once and builds the
 * buttons two seconds later through Invoke; the grid is then repositioned on the next Update once
 * WaitEndOfFrame is raised. A button click reaches DoClickButtonAnswer, which stores the answer id
 * and posts either to the survey endpoint or to the pack-item endpoint; a success grants a reward,
 * moves to the next item or closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PanelSurveyGenericScript : MonoBehaviour
{
	[Header("Component")]
	public UILabel					titleQuestion;
	public GameObject				prefabButton;
	public GameObject btBackHome;
	public PanelHomeScript panelHome;
	public UIGrid					grid;
	public UIScrollView 			scrollView;
	public DoGainUserScoreScript	doGainUserScore;
	/// <summary>
	/// For this server error code DoPostSurveyItem replaces the normal error popup with one that
	/// hides the back-to-home button.
	/// </summary>
	public const int ERROR_CODE_NOT_AUTHORIZED_SURVEY_PACK = 157;

	public const string ON_ANSWER_RETRY_CLICK_MESSAGE = "OnAnswerRetryClickMessage";

	/// <summary>
	/// Raised after the grid changes; Update consumes it once and repositions the grid and scroll
	/// view, so the layout runs a frame after children are added or destroyed.
	/// </summary>
	private bool WaitEndOfFrame;

	/// <summary>
	/// questionId and answerId together form the single answer sent by GenerateSurveyAnswerRequest;
	/// answerId is set by DoClickButtonAnswer before any post.
	/// </summary>
	private int questionId;
	private int answerId;

	private PanelAnchorButtonScript panelAnchorButton;

	/// <summary>
	/// Tracks panel state for TogglePopup; every open or close has to go through TogglePopup, or
	/// this flag no longer matches the anchors.
	/// </summary>
	private bool isOpen;

	private PopupAnswerWrongScript caller;

	/// <summary>
	/// Set by DoGetSurvey and read after a successful post: exactly "gainLife" grants a life, and
	/// any other value grants T-dollars.
	/// </summary>
	private string methodGain;

	private Survey surveyGeneric;

	private SurveyPackItem surveyItemGeneric;

	/// <summary>
	/// Chooses which post DoClickButtonAnswer sends: the plain survey post when true, the pack-item
	/// post when false.
	/// </summary>
	private bool isSurvey = true;

	private void Awake()
	{
		panelAnchorButton = GetComponent<PanelAnchorButtonScript> ();
	}

	private void PopulatePanelGenericSurvey(Survey survey)
	{
		// Plain-survey mode hides the back-home button, which is shown only for pack items; the
		// language is compared exactly to "IT", and anything else falls back to English.
		this.isSurvey = true;

		btBackHome.SetActive (false);

		questionId = survey.id;

		string Language = LanguageLoader.instance.GetPrefLanguage ();
		string description;
		if (Language.Equals("IT"))
		{
			description = survey.descriptions.it;
		}
		// Else the default language is English
		else
		{
			description = survey.descriptions.en;
		}

		titleQuestion.text = description;

		this.surveyGeneric = survey;

		// Invoke cannot pass arguments, so the survey is kept in surveyGeneric and the delayed
		// method reads it back two seconds later.
		Invoke ("GenerateButtonAnswerWithDelay", 2f);
	}

	private void PopulatePanelGenericSurvey(SurveyPackItem surveyItem)
	{
		// Old buttons are cleared first, because pack items are shown one after another in the
		// same grid.
		CleanAllGrid ();

		this.isSurvey = false;

		btBackHome.SetActive (true);

		questionId = surveyItem.id;

		string Language = LanguageLoader.instance.GetPrefLanguage ();
		string description;
		if (Language.Equals("IT"))
		{
			description = surveyItem.descriptions.it;
		}
		// Else the default language is English
		else
		{
			description = surveyItem.descriptions.en;
		}

		titleQuestion.text = description;

		this.surveyItemGeneric = surveyItem;

		Invoke ("GenerateSurveyPackButtonAnswerWithDelay", 2f);
	}

	private void GenerateButtonAnswerWithDelay()
	{
		GenerateButtonAnswer (this.surveyGeneric);
	}

	private void GenerateSurveyPackButtonAnswerWithDelay()
	{
		GenerateButtonAnswer (this.surveyItemGeneric);
	}

	private void GenerateButtonAnswer(Survey survey)
	{
		// count starts at 1 for the first answer, so buttons are numbered 1, 2, 3 and colored from
		// that number.
		int count = 0;
		foreach (SurveyAnwser surveyAnswer in survey.surveyAnswerList) 
		{
			count++;

			string description;
			string Language = LanguageLoader.instance.GetPrefLanguage ();
			if (Language.Equals("IT"))
			{
				description = surveyAnswer.descriptions.it;
			}
			// Else the default language is English
			else
			{
				description = surveyAnswer.descriptions.en;
			}

			GameObject buttonSurveyGeneratedGameObject = NGUITools.AddChild (grid.gameObject, prefabButton);
			// SetActive(true) makes the copy visible even when the prefab itself is stored
			// inactive.
			buttonSurveyGeneratedGameObject.SetActive (true);

			ButtonGenericSurveyScript buttonSurveyGenerated = buttonSurveyGeneratedGameObject.GetComponent<ButtonGenericSurveyScript> ();
			buttonSurveyGenerated.SetButtonParameter (surveyAnswer.id, description, count);
		}

		// The reposition waits for the next Update so the grid sees all the new children at once.
		WaitEndOfFrame = true;
	}

	private void GenerateButtonAnswer(SurveyPackItem surveyitem)
	{
		// Same steps as the plain-survey version, reading answers from the pack item's answer list
		// instead.
		int count = 0;
		foreach (SurveyPackItemAnswer surveyItemAnswer in surveyitem.surveyPackItemAnswerList) 
		{
			count++;

			string description;
			string Language = LanguageLoader.instance.GetPrefLanguage ();
			if (Language.Equals("IT"))
			{
				description = surveyItemAnswer.descriptions.it;
			}
			// Else the default language is English
			else
			{
				description = surveyItemAnswer.descriptions.en;
			}

			GameObject buttonSurveyGeneratedGameObject = NGUITools.AddChild (grid.gameObject, prefabButton);
			buttonSurveyGeneratedGameObject.SetActive (true);

			ButtonGenericSurveyScript buttonSurveyGenerated = buttonSurveyGeneratedGameObject.GetComponent<ButtonGenericSurveyScript> ();
			buttonSurveyGenerated.SetButtonParameter (surveyItemAnswer.id, description, count);
		}

		WaitEndOfFrame = true;
	}

	private void RepositionGridAndScrollView()
	{
		grid.Reposition ();
		scrollView.ResetPosition ();
	}

	private void Update()
	{
		// Runs at most one reposition per raised flag, then clears it.
		if(WaitEndOfFrame)
		{
			WaitEndOfFrame = false;

			RepositionGridAndScrollView ();
		}
	}

	/// <summary>
	/// Opens the panel on the cached current pack item; GoToNextSurveyPackItem below skips the
	/// toggle because the panel is already open.
	/// </summary>
	public void ShowSurveyPackItem()
	{
		PopulatePanelGenericSurvey (NorvoTorCache.instance.CurrentSurveyPackItem);
		TogglePopup ();
	}
		
	public void GoToNextSurveyPackItem()
	{
		CleanAllGrid ();

		PopulatePanelGenericSurvey (NorvoTorCache.instance.CurrentSurveyPackItem);
	}

	/// <summary>
	/// Without network only the error popup shows and neither callback runs. With network, the
	/// loading indicator covers the request, and the callbacks run only on a successful response:
	/// callbackSuccess after the panel opens, callbackError when the first survey has no answers.
	/// Server and HTTP failures show a popup with the returned code instead.
	/// </summary>
	public void DoGetSurvey (string methodGain, UnityAction callbackSuccess, UnityAction callbackError)
	{
		this.methodGain = methodGain;

		CleanAllGrid ();

		int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		if (ServiceInput.IsInternetReachability ()) 
		{
			PanelLoadingScript.Instance.ShowIndicator (true);
			
			NorvoTorService.instance.DoGetSurvey (NorvoTorCache.instance.User.id, (WWWResponse response) =>
			{
				PanelLoadingScript.Instance.ShowIndicator (false);

				bool isPopupVisible = true;

				if (response.IsResponseValid ())
				{
					UserSurveyResponse userSurveyResponse = WWWResponse.DeserializeResponse<UserSurveyResponse> (response.text);
					if (userSurveyResponse.success) 
					{
						isPopupVisible = false;

						// A survey with no answers means none is available: the error
						// callback runs, with no popup, and the panel stays closed.
						if (userSurveyResponse.data[0].surveyAnswerList.Length > 0) 
						{
							// Only the first survey in data is shown.
							PopulatePanelGenericSurvey (userSurveyResponse.data [0]);
							TogglePopup ();

							callbackSuccess.Invoke();
						} 
						else 
						{
							// No survey available 
							callbackError.Invoke();
						}
					}
					else
					{
						errorMessageCode = userSurveyResponse.errorMessageCode;
					}
				}
				else
				{
					// An invalid response reports its HTTP status as the code, with the
					// ApplicationError type, since the type changes only in the offline branch.
					errorMessageCode = (int) response.httpStatus;
				}

				if (isPopupVisible)
				{
					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
				}
			});
		}
		else
		{
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
		}
	}

	/// <summary>
	/// Posts the one answer built by GenerateSurveyAnswerRequest; on success it grants the reward
	/// chosen by methodGain and closes the panel, otherwise it shows the error popup.
	/// </summary>
	public void DoPostSurvey()
	{
		int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		if (ServiceInput.IsInternetReachability ()) 
		{
			PanelLoadingScript.Instance.ShowIndicator (true);

			// The request is built before the asynchronous call, so it carries the answer id
			// stored at click time.
			UserSurveyRequest request = GenerateSurveyAnswerRequest ();

			NorvoTorService.instance.DoPostSurveyAnswer (request, (WWWResponse response) => 
			{
				PanelLoadingScript.Instance.ShowIndicator (false);

				bool isPopupVisible = true;

				if (response.IsResponseValid ()) 
				{
					GenericResponse genericResponse = WWWResponse.DeserializeResponse<GenericResponse> (response.text);
					if (genericResponse.success) 
					{
						isPopupVisible = false;

						if (methodGain.Equals ("gainLife")) 
						{
							doGainUserScore.DoGainLife(null);
						} 
						else 
						{
							doGainUserScore.DoGainTDollars ();
						}

						TogglePopup ();
					} 
					else 
					{
						errorMessageCode = genericResponse.errorMessageCode;
					}
				} 
				else 
				{
					errorMessageCode = (int)response.httpStatus;
				}

				if (isPopupVisible)
				{
					ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
				}
			});
		} 
		else 
		{
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

			ServicePopUp.ShowPopUpError (ServicePopUp.ErrorMessageType.HttpError, errorMessageCode, false);
		}
	}

	/// <summary>
	/// Posts the clicked answer for the current pack item, using the pack id of the current tour
	/// and the item held in surveyItemGeneric.
	/// </summary>
	public void DoPostSurveyItem()
	{
		int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		if (ServiceInput.IsInternetReachability ())
		{
			PanelLoadingScript.Instance.ShowIndicator (true);

			NorvoTorService.instance.DoPostSurveyPackItemAnswer (NorvoTorCache.instance.User.id,
															NorvoTorCache.instance.CurrentTourPopulate.SurveyPack.id,
															this.surveyItemGeneric.id,
															this.answerId, (WWWResponse response) => 
			{
				PanelLoadingScript.Instance.ShowIndicator (false);

				bool isPopupVisible = true;
				bool isFoundErrorMessageCode = false;

				if (response.IsResponseValid ())
				{
					SurveyPackItemResponse surveyPackItemResponse = WWWResponse.DeserializeResponse<SurveyPackItemResponse> (response.text);
					if (surveyPackItemResponse.success) 
					{
						isPopupVisible = false;

						// Prendiamo i dati inviati dal server
						NorvoTorCache.instance.UserScore 				= surveyPackItemResponse.data [0].userScore;
						NorvoTorCache.instance.UserSurveyPack 			= surveyPackItemResponse.data [0].userSurveyPack;
						NorvoTorCache.instance.CurrentSurveyPackItem 	= surveyPackItemResponse.data [0].surveyPackItem;

						// Se userSurveyPack.completed == true
						// Deve tornare alla home
						if (surveyPackItemResponse.data [0].userSurveyPack.completed) 
						{
							TogglePopup ();

							// A completed pack closes the panel and opens the summary with zero
							// credits and points; when a level is also exceeded, the new level
							// order is broadcast and the home tours are reloaded.
							PopUpManagerScript.instance.panelSummaryScript.SetCreditsPointsBadgeExperience (0, 0);

							PopUpManagerScript.instance.panelSummaryScript.TogglePanel ();

							if (surveyPackItemResponse.data[0].levelExceeded) {
								int levelOrder = surveyPackItemResponse.data [0].userScore.levelsId.order;
								NorvoTorCache.instance.SendBrodcastAllMessage ("AddLevelNotificationItem", levelOrder);

								panelHome.GetTours ();
							}
						}
						else
						{
							// Devo passare allo step successivo del survey pack
							GoToNextSurveyPackItem ();
						}

					} 
					else 
					{
						errorMessageCode = surveyPackItemResponse.errorMessageCode;

						// Code 157 suppresses the normal popup; the branch below shows it again
						// with the back-to-home button hidden.
						if (errorMessageCode == ERROR_CODE_NOT_AUTHORIZED_SURVEY_PACK)
						{
							isPopupVisible = false;
							isFoundErrorMessageCode = true;
						}
					}
				} 
				else 
				{
					errorMessageCode = (int)response.httpStatus;
				}

				if (isPopupVisible) 
				{
					ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
				}

				if (isFoundErrorMessageCode) 
				{
					ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
					PopUpManagerScript.instance.popupError.ShowOrHideBtBackToHome (false);
				}
			});
		} 
		else 
		{
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

			ServicePopUp.ShowPopUpError(ServicePopUp.ErrorMessageType.HttpError, errorMessageCode, false);
		}
	}

	/// <summary>
	/// Opening animates the anchors and closing resets them to their defaults; the flag flips
	/// either way.
	/// </summary>
	public void TogglePopup ()
	{
		if (!isOpen) 
		{
			panelAnchorButton.AnimateAnchorToggle ();
		} 
		else 
		{
			panelAnchorButton.ResetAnchorToDefault ();
		}

		isOpen = !isOpen;
	}

	/// <summary>
	/// Builds a one-element request from questionId and answerId; in pack-item mode questionId
	/// holds the item id.
	/// </summary>
	public UserSurveyRequest GenerateSurveyAnswerRequest()
	{
		UserSurveyRequest request = new UserSurveyRequest ();
		request.userSurveyAnswerValues = new UserSurveyRequest.ArraySurveyInitial[1];

		request.userId = NorvoTorCache.instance.User.id;

		request.userSurveyAnswerValues[0].surveyId = questionId;
		request.userSurveyAnswerValues[0].surveyAnswerId = answerId;

		return request;
	} 

	public void DoClickButtonAnswer(int answerId)
	{
		this.answerId = answerId;

		if(isSurvey)
		{
			DoPostSurvey ();
		}
		else
		{
			DoPostSurveyItem ();
		}
	}

	public void CleanAllGrid()
	{
		// Destroys all answer buttons and schedules a reposition for the next Update.
		ServiceInput.DestroyChildGrid (grid);

		WaitEndOfFrame = true;
	}

	/// <summary>
	/// Cancels the current survey pack on the server. A successful response carries tour data whose
	/// first entry refreshes the cached survey packs; the current tour's user pack is cleared
	/// before the panel closes and the home panel returns.
	/// </summary>
	public void DoCancelSurveyPack()
	{
		int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		if (ServiceInput.IsInternetReachability())
		{
			PanelLoadingScript.Instance.ShowIndicator(true);

			NorvoTorService.instance.DoCancelSurveyPack(
				NorvoTorCache.instance.User.id,
				NorvoTorCache.instance.CurrentTourPopulate.SurveyPack.id, (WWWResponse response) => {

					PanelLoadingScript.Instance.ShowIndicator(false);

					bool isPopupVisible = true;

					if (response.IsResponseValid()) {

						TourListResponse tourListResponse = WWWResponse.DeserializeResponse<TourListResponse>(response.text);
						if (tourListResponse.success){

							isPopupVisible = false;

							TourResponse tourResponse = tourListResponse.data[0];

							// Aggiorniamo comunque la cache
							NorvoTorCache.instance.SurveyPacks 				= tourResponse.surveyPackList;
							NorvoTorCache.instance.UserSurveyPacks 			= tourResponse.userSurveyPackList;
							// Cleared so the current tour no longer points at the cancelled pack.
							NorvoTorCache.instance.CurrentTourPopulate.UserSurveyPack = null;

							CleanAllGrid ();

							TogglePopup();

							panelHome.BackToHome();

						}
						else{
							errorMessageCode = tourListResponse.errorMessageCode;
						}
					}
					else{
						errorMessageCode = (int)response.httpStatus;
					}

					if (isPopupVisible)
					{
						ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
					}
				});
		}
		else{
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

			ServicePopUp.ShowPopUpError (ServicePopUp.ErrorMessageType.HttpError, errorMessageCode, false);
		}
	}

}
