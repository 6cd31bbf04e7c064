/*
 * Validates the registration form: required fields, email format, the terms box, and a birth date
 * matching the current language's pattern. It then sends a register request built from trimmed
 * inputs, the stored answer to initial survey 1 and the preferred language. On success it turns
 * music and sound prefs on, builds the survey answers from player prefs, hands them to
 * BtLoginScript and logs in with isInitialSurvey true so the survey is posted after login. A promo
 * reward in the response is shown in an info popup. The promo-code text is unlocked by tapping
 * four times.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

[RequireComponent(typeof(UIButton))]
public class BtRegisterScript : MonoBehaviour 
{
	[Header ("Panels")]
	public PanelStack panelStack;
	public PanelHomeScript panelHomeScript;

	[Header ("Configuration Input")]
	public UIInput inputName;
	public UIInput inputSurname;
	public UIInput inputBirthDate;
	public UIInput inputCity;
	public UIInput inputEmail;
	public UIInput inputUsername;
	public UIInput inputPassword;
	public UISprite boxCheckTerms;
	public BtLoginScript btLoginScript;
	public UIInput redeemCode;
	public PanelAnchor panelAnchor;
	public GameObject txtPromoCode;

	/// <summary>
	/// Counts taps for SetBtActiveRedeemCode; it resets to 0 once the promo-code text is unlocked.
	/// </summary>
	private int count;
	[Header ("Event input Invalid")]
	public InvalidInputRegister invalidInputRegister;
	[Header ("Debug")]
	public bool isDebug = true;
	public UnityEngine.Color invalidColor = UnityEngine.Color.red;

	/// <summary>
	/// Starts true, so the terms count as accepted until CheckTerms flips them.
	/// </summary>
	private bool checkTerms = true;

	void Awake()
	{
		if(panelStack.GetComponent<TabletCheckScript>().IsTablet())
		{
			inputName.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			inputSurname.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			inputBirthDate.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			inputCity.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			inputEmail.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			inputUsername.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			inputPassword.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			redeemCode.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		}
	}

	public void OnRegisterClick() 
	{
		// All seven inputs must pass; the email format is checked only when they do.
		bool result = ServiceInput.ValidArrayInput(inputName, inputSurname, inputBirthDate, inputCity, inputEmail, inputUsername, inputPassword);

		if(result)
		{
			result = result && ServiceInput.isValidEmailAddress(inputEmail);
		}

		if(!checkTerms)
		{
			// Marks the terms box red; CheckTerms restores white.
			boxCheckTerms.color = invalidColor;
			result = false;
		}
 
		DateTime date;
		// Runs even after earlier failures, so the date field is also marked invalid. The pattern
		// comes from the "pageRegistration"/"birthDatePatternCS" word in the current language.
		var resultParseDate = ServiceInput.ValidateDate(inputBirthDate.value, LanguageLoader.instance.GetWordByPageField("pageRegistration","birthDatePatternCS"), out date);
		if(!resultParseDate)
		{
			inputBirthDate.defaultColor = invalidColor;
			result = false;
		}

		if(result)
		{
			// The server receives the date as yyyy-MM-dd, e.g. 5 March 1990 becomes "1990-03-05"
			// whatever pattern was typed.
			string formattedDate = ServiceInput.FormatDate(date, "yyyy-MM-dd");
			DoSendRegister(formattedDate);
		}
		else
		{
			SendInvalidEvent();
		}
	}

	void SendInvalidEvent()
	{
		Handheld.Vibrate();
		invalidInputRegister.Invoke();
	}

	public void CheckTerms()
	{
		// Flips acceptance on each tap and always clears the red error tint.
		checkTerms = !checkTerms; 
		boxCheckTerms.color = UnityEngine.Color.white;
	}

	void DoSendRegister(string formattedDate)
	{
		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		bool isConnected = ServiceInput.IsInternetReachability();
		if(isConnected)
		{
			// Reads the stored answer id for survey 1; int.Parse throws if the stored value is not
			// an integer.
			int genderAnswerId = int.Parse(PlayerPrefUtil.Get(string.Format("initialSurvey_{0}",1)));
			string codePromo = string.Empty;
			// redeemCode may be unassigned, in which case an empty promo code is sent.
			if(redeemCode != null)
			{
				codePromo = ServiceInput.TrimString(redeemCode.value);
			}
			// Answer id 3 is sent as "M" and any other id as "F".
			RegisterRequest registerRequest = new RegisterRequest(ServiceInput.TrimString(inputUsername.value), ServiceInput.TrimString(inputPassword.value), ServiceInput.TrimString(inputEmail.value), ServiceInput.TrimString(inputName.value), ServiceInput.TrimString(inputSurname.value), (genderAnswerId == 3) ? "M" : "F", formattedDate, ServiceInput.TrimString(inputCity.value), LanguageLoader.instance.GetPrefLanguage(), codePromo, NorvoTorService.instance.API_VERSION);
			PanelLoadingScript.Instance.ShowIndicator(true);
			NorvoTorService.instance.DoRegister(registerRequest, (WWWResponse response) =>
			{ 
				bool handlePopUpError = true; 
				PanelLoadingScript.Instance.ShowIndicator(false);
				var isResponseValid = response.IsResponseValid();
				if(isResponseValid)
				{
					var registerResponse = WWWResponse.DeserializeResponse<RegisterResponse>(response.text);
					if(registerResponse.success)
					{
						handlePopUpError = false;  
						PlayerPrefUtil.Merge("music", "1");
						PlayerPrefUtil.Merge("sound", "1");
						var userSurveyRequest = GenerateSurveyAnswerRequest();
						btLoginScript.userSurveyRequest = userSurveyRequest;
						// Logs in with the same trimmed credentials, and true makes BtLoginScript
						// post the survey assigned just above.
						btLoginScript.Login(registerRequest.username, registerRequest.password, true);
						// A promo popup is shown only when data has at least one element, and only
						// the first element is used.
						if(registerResponse.data != null && registerResponse.data.Length > 0)
						{
							PromoCodeResponse promoCodeResponse = registerResponse.data[0]; 
							HandlePromoCode(promoCodeResponse);
						}
					} 
					else
					{
						errorMessageCode = registerResponse.errorMessageCode;
					}
				}
				else
				{
					errorMessageCode = (int)response.httpStatus;
				}
				if(handlePopUpError)
				{
					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
				}
			});
		} 
		else
		{
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
		}
	}

	public UserSurveyRequest GenerateSurveyAnswerRequest()
	{
		var userSurveyRequest = new UserSurveyRequest();
		// The array is sized by numberOfInitialSurvey, and the loop reads that many entries of
		// initialSurveyResponse.data, so data must have at least as many.
		userSurveyRequest.userSurveyAnswerValues = new UserSurveyRequest.ArraySurveyInitial[NorvoTorCache.numberOfInitialSurvey];
		var initialSurveyResponse = NorvoTorCache.instance.initialSurveyResponse;
		for(int i = 0; i < NorvoTorCache.numberOfInitialSurvey; i++)
		{
			var responseId = initialSurveyResponse.data[i].id;
			var playerPrefValue = PlayerPrefUtil.Get(string.Format("initialSurvey_{0}", responseId));

			userSurveyRequest.userSurveyAnswerValues[i].surveyId =  responseId;
			// Each answer comes from key "initialSurvey_{surveyId}", e.g. survey 4 reads
			// "initialSurvey_4"; int.Parse throws on a non-integer value.
			userSurveyRequest.userSurveyAnswerValues[i].surveyAnswerId = int.Parse(playerPrefValue);
		}
		return userSurveyRequest;
	}

	public void DebugInitialSurvey()
	{
		// Logs surveys 1 to 4 through PlayerPrefs.GetInt, which returns 0 for keys that do not
		// exist.
		for(int i = 0; i < 4; i++)
		{
			var surveyId = i+1;
			var log = PlayerPrefs.GetInt(string.Format("initialSurvey_{0}", surveyId));
			Debug.Log("SurveyId "+ surveyId +" : " + log);	
		}
	}

	void HandlePromoCode(PromoCodeResponse promoCodeResponse)
	{
		var points = promoCodeResponse.points;
		var tdollars = promoCodeResponse.tdollars;

		var platforms = string.Empty;
		// Joins the titles with ", " and adds no trailing separator, e.g. A, B and C give "A, B,
		// C"; an empty list gives "".
		for(int i = 0; i < promoCodeResponse.platformList.Length; i++)
		{
			platforms += promoCodeResponse.platformList[i].title;	
			if(i < (promoCodeResponse.platformList.Length - 1))
			{
				platforms += ", ";
			}
		}

		var description = ServiceInput.GetWordByLanguages(promoCodeResponse.descriptionLanguageList);

		SetAndShowPopUpInfoWithPromo(points, tdollars, platforms, description);
	}
	void SetAndShowPopUpInfoWithPromo(int points, int tdollars, string platforms, string description)
	{
		PopUpManagerScript.instance.popupInfo.wordSelector.page = "pagePopUp";
		// points 0 uses "promoNoPoints" and tdollars 0 uses "promoNoTDollars". When both are 0 the
		// first branch wins, e.g. 0 points and 50 tdollars uses promoNoPoints.
		if(points == 0)
		{
			PopUpManagerScript.instance.popupInfo.wordSelector.ChangeField("pagePopUp","promoNoPoints", new string[]{tdollars.ToString(), platforms, description});
		}
		else if(tdollars == 0)
		{
			PopUpManagerScript.instance.popupInfo.wordSelector.ChangeField("pagePopUp","promoNoTDollars", new string[]{points.ToString(), platforms, description});
		}
		else
		{
			PopUpManagerScript.instance.popupInfo.wordSelector.ChangeField("pagePopUp","promo", new string[]{points.ToString(), tdollars.ToString(), platforms, description});
		}
		// Clears earlier handlers so that closing this popup runs none of them.
		PopUpManagerScript.instance.popupInfo.RemoveAllListerner();
		PopUpManagerScript.instance.ShowPopUpInfo();
	}
	public void ResetAnchorToDefaultPopUp()
	{
		if(panelAnchor != null)
		{
			panelAnchor.ResetToDefault();
			panelAnchor.StartAnchors();
		}
	}
	public void SetBtActiveRedeemCode()
	{
		// Taps 1 to 3 raise count from 0 to 3; the fourth tap enables the collider, makes the text
		// fully opaque and resets the count.
		if(count == 3)
		{
			count = 0;
			txtPromoCode.GetComponent<BoxCollider2D>().enabled = true;
			txtPromoCode.GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			count++;
		}
	}
}

/// <summary>
/// A parameterless serializable event, raised together with a vibration when registration input is
/// invalid.
/// </summary>
[System.Serializable]
public class InvalidInputRegister : UnityEvent{}
