/*
 * Home panel that fetches the user's tours and survey packs, stores them in the cache, and fills a
 * grid with one TourPopulate prefab for each unfinished item, survey packs first. It also shows
 * the score and level labels, loads the level's background and foreground images, and opens
 * question panels on a stack with rising UI depth. Retry and Android back input are routed here as
 * well. The grid is filled from Update one frame after it is cleared, and tourLoadFinishEvent
 * fires 15 Updates after the fill.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using System;
using UnityEngine.UI;

public class PanelHomeScript : MonoBehaviour {

	public const int NUMBER_ITINERARY_PREFAB = 6;

	public const string STACK_PARAM = "home_stack_param";
	public const string STACK_PARAM_LEVEL_ID = "home_stack_param_level_id";

	public const string ADD_NEW_PANEL_QUESTION_MESSAGE = "AddNewPanelQuestionMessage";
	public const string ADD_NEW_PANEL_SURVEY_PACK_MESSAGE = "AddNewPanelSurveyPackMessage";

	public const int ERROR_CODE_TOURS_NOT_FOUND = 167;


	public AdsEngineHelper adsEngineHelper;
	public PanelStack panelStack;
	public PanelStack panelCategoryStack;

	[Header("UI")]
	public GameObject btDashboardIcon;
	public UILabel tdollars;
	public UILabel points;
	public UILabel levelsId;
	public UILabel levelsIdNext;
	public UILabel levelsIdNext2;
	public UILabel levelsIdNext3;
	public UIGrid gridTours;
	public NGUIGridSetCellScript nguiGridSetCell;
	public MessageRandomHomeScript cockadeMessage;
	public ImageLoading backgroundImageLoading;
	public ImageLoading foregroundImageLoading;
	public Texture placeHolderBackground;
	public UIScrollView scrollView;
	public GameObject headerPlatform;
	public GameObject headerCategory;
	public GameObject panelPopUpOverlay;
	public GameObject panelDashboard;
	public GameObject panelInstantWin;
	public GameObject panelPromoCode;
	public GameObject panelRequestVoucher;
	public GameObject panelSurveyGeneric;
	public GameObject panelSummaryQuestions;
	public GameObject panelHome;
	public GameObject panelInfoInstantWin;
	public BtBackStackScript btBack;

	[Header("Tours Prefab")]
	public GameObject prefabTours;
	public GameObject emptyChildBottom;

	public DoGainUserScoreScript doGainUserScore;

	public UIWidget levelBackground;

	public TabletCheckScript tabletCheck;

	[Header("Events")]
	public PanelHomeTourLoadFinishEvent tourLoadFinishEvent;

	/// <summary>
	/// Used by BackToHome to return the panel stack to its root.
	/// </summary>
	private PanelBackToRootChangeDepth panelBackToRoot;
	
	/// <summary>
	/// Each opened question panel raises currentDepth by this amount, and BackToHome resets
	/// currentDepth to 0.
	/// </summary>
	public int depthIncrement = 20;
	private int currentDepth;

	[Header("Debug")]
	public bool debug = true;

	private bool fillToursNextFrame;

	private bool invokeEventNextFrame;
	/// <summary>
	/// Frames left before tourLoadFinishEvent fires. FillToursImpl resets it to 15.
	/// </summary>
	private int invokeEventNextFrameCount = 15;

	/// <summary>
	/// TourPopulate components found in the grid after the last fill. Used when anchors are reset
	/// and when tour buttons are turned on or off.
	/// </summary>
	TourPopulate[] toursPopulate;

	/// <summary>
	/// -1 means no level is known. RemovePanel sets it back to -1.
	/// </summary>
	private int _levelId = -1;

	#region UNITY_LIFE_CYCLE

	void Awake () {
		panelBackToRoot = GetComponent<PanelBackToRootChangeDepth>();

		if (tabletCheck.IsTablet()) {
			levelBackground.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		}
	}

	void OnEnable () {

		// Subscribed here and removed in OnDisable, so reposition callbacks reach only an enabled
		// panel.
		gridTours.onReposition += OnGridReposition;
		
		scrollView.ResetPosition ();
	}

	void OnDisable () {

		gridTours.onReposition -= OnGridReposition;

		gridTours.GetComponent<NGUIUpdateAnchor> ().ResetCount ();
	}

	// Update is called once per frame
	void Update () {

		if (fillToursNextFrame) {
			fillToursNextFrame = false;
			FillToursImpl ();
		}

		if (invokeEventNextFrame) {
			// Counts down once per Update. Starting from 15, the event fires on the 15th Update
			// after the fill.
			invokeEventNextFrameCount --;
			if (invokeEventNextFrameCount == 0) {

				invokeEventNextFrame = false;

				//invoca evento successo riempimento lista tours
				tourLoadFinishEvent.Invoke();
			}
		}
	}

	/// <summary>
	/// Reads TourPopulate components under the grid's first child only, so the grid must have at
	/// least one child.
	/// </summary>
	Transform[] GetListChildPrefabTours() {

		List<Transform> children = gridTours.GetChildList();

		TourPopulate[] toursPopulate = children[0].GetComponentsInChildren<TourPopulate>();

		int length = toursPopulate.Length;
		Transform[] childs = new Transform[length];

		for (int i = 0; i<toursPopulate.Length ; i++) {
			childs[i] = toursPopulate[i].transform;
		}

		return childs;
	}

	#endregion

	#region PROPERTIES

	public int LevelId {
		set {
			_levelId = value;
		}
		get {
			return _levelId;
		}
	}

	#endregion

	#region MESSAGE_IN_HOME

	//input
	//event from choose platform
	public void RemovePanel () {
		// Clears the platform id, the saved category stack, the level and the grid, then returns
		// the category stack to its root.
		NorvoTorService.instance.PLATFORM_ID = -1;
		PlayerPrefUtil.Delete ("category.stack");
		headerCategory.SetActive (true);
		headerPlatform.SetActive (false);
		_levelId = -1;
		DestroyChildGrid ();
		panelCategoryStack.BackToRoot ();
	}
	
	//input
	//event from update user score
	public void UserScoreMessage (UserScore userScore) {
		LevelId = userScore.levelsId.id;

		RefreshUserScoreUI (userScore);
	}
	
	
	//input
	//event from count down Main Dragons Event and get platform
	public void StackParams (PanelStackParams panelParams) {
		GetTours ();
	}
	
	#endregion

	#region GRID_TOUR
	
	/// <summary>
	/// Fetches tours for the cached user. On success it caches survey packs, user survey packs,
	/// tours and user tours, refills the grid and loads the level images. On failure it shows an
	/// error popup with either the service code or the HTTP status.
	/// </summary>
	public void GetTours () {

		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		if (ServiceInput.IsInternetReachability ()) {
		
			User user = NorvoTorCache.instance.User;
			int userId = user.id;
			
			ShowLoadingIndicator (true);
			NorvoTorService.instance.DoGetTours (
				userId,
				(WWWResponse response) => {
				
				ShowLoadingIndicator (false);
				
				bool errorWithPopUp = true;
				
				if (response.IsResponseValid ()) {
                    var toursResponse = WWWResponse.DeserializeResponse<TourListResponse>(response.text);
                    // The cached score is updated whenever the reply holds one, even when success
                    // is false.
                    if (toursResponse.data != null && toursResponse.data.Length > 0 && toursResponse.data[0].userScore != null) {
						NorvoTorCache.instance.UserScore = toursResponse.data[0].userScore;
					}
                    if (toursResponse.success) {
						errorWithPopUp = false;
						
						TourResponse tourResponse = toursResponse.data[0];
						
						NorvoTorCache.instance.SurveyPacks = tourResponse.surveyPackList;
						NorvoTorCache.instance.UserSurveyPacks = tourResponse.userSurveyPackList;
						NorvoTorCache.instance.Tours = tourResponse.tourList;
						NorvoTorCache.instance.UserTourList = tourResponse.userTourList;

                        // When the level was exceeded, the new level order is broadcast as a
                        // notification.
                        if (toursResponse.data[0].levelExceeded)
                        {
                            int levelOrder = tourResponse.userScore.levelsId.order;
                            NorvoTorCache.instance.SendBrodcastAllMessage("AddLevelNotificationItem", levelOrder);
                        }

						FillTours ();
						LoadBackgroundHome();
						LoadForegroundHome();
					} else {
						errorMessageCode = toursResponse.errorMessageCode;
					}
				} else {
					errorMessageCode = (int)response.httpStatus;
				}
				
				if (errorWithPopUp) {
					bool addScrollView = true;
					// The tours-not-found code is shown with false as the third argument. Other
					// errors use true.
					if (errorMessageCode == ERROR_CODE_TOURS_NOT_FOUND) {
						addScrollView = false;
					}
					ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, addScrollView);
				}
			});
		} else {
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, true);
		}
	}
	
	public void ShowLoadingIndicator (bool value){
		PanelLoadingScript.Instance.ShowIndicator(value);
	}
	
	public void RefreshUserScoreUI (UserScore userScore) {
		tdollars.text = ServiceInput.SetLengthToNumber (userScore.tdollars) + " " + LanguageLoader.instance.GetWordByPageField("common", "dollars");
		points.text = ServiceInput.SetLengthToNumber (userScore.points) + " " + LanguageLoader.instance.GetWordByPageField("common", "points");

		int levelOrder = userScore.levelsId.order;

		levelsId.text = string.Format("{0}", levelOrder);
		// Pre-increment gives the next three levels. For example, order 4 shows 4, 5, 6 and 7.
		levelsIdNext.text = string.Format("{0}", ++levelOrder);
		levelsIdNext2.text = string.Format("{0}", ++levelOrder);
		levelsIdNext3.text = string.Format("{0}", ++levelOrder);
	}
	
	public void DestroyChildGrid () {
		ServiceInput.DestroyChildGrid(gridTours);
	}
	
	public void FillTours () {
		ServiceInput.DestroyChildGrid(gridTours);
		fillToursNextFrame = true;
	}
	
	/// <summary>
	/// Keeps tours whose user tour is not completed, and bonus tours even when completed. The
	/// FindUserTour result is used without a null check.
	/// </summary>
	List<Tour> GetTourListNotCompleted () {
		Tour[] tours = NorvoTorCache.instance.Tours;
		List<Tour> notCompleteTour = new List<Tour> ();
		
		foreach (Tour t in tours) {

			if (!TourPopulate.FindUserTour(t).completed || t.bonus) {
				notCompleteTour.Add (t);
			}
		}

		return notCompleteTour;
	}

	List<SurveyPack> GetSurveyPackListNotCompleted () {
		SurveyPack[] surveyPacks = NorvoTorCache.instance.SurveyPacks;
		List<SurveyPack> notCompleteSurveyPacks = new List<SurveyPack> ();
		
		foreach (SurveyPack s in surveyPacks) {
			
			UserSurveyPack userSurveyPack = TourPopulate.FindUserSurveyPack(s);
			
			// With && binding tighter than ||, a pack is kept when it has no user record, when its
			// record is not completed, or when it is a bonus pack.
			if (userSurveyPack == null || (userSurveyPack != null && !userSurveyPack.completed || s.bonus)) {
				notCompleteSurveyPacks.Add (s);
			}
		}		
		
		return notCompleteSurveyPacks;
	}
	
	/// <summary>
	/// Runs on every grid reposition. It makes each tour widget update its anchors only on start
	/// and detaches all four anchor targets, so the widgets stay where the grid put them. It also
	/// resets each tour's font-size script.
	/// </summary>
	void RemoveGridChildsAnchors () {
		if (toursPopulate != null) {
			foreach (TourPopulate tour in toursPopulate) {
				UIWidget widgetOfTour = tour.GetComponent<UIWidget>();
				widgetOfTour.updateAnchors = UIRect.AnchorUpdate.OnStart;
				widgetOfTour.leftAnchor.target = null;
				widgetOfTour.rightAnchor.target = null;
				widgetOfTour.topAnchor.target = null;
				widgetOfTour.bottomAnchor.target = null;

				widgetOfTour.gameObject.GetComponentInChildren<NGUILabelSetFontSizeScript>().ResetCount();
			}
		}
	}

	/// <summary>
	/// For example, 2 survey packs and 3 tours create 5 prefab children. Indices 0 and 1 get the
	/// packs and indices 2 to 4 get the tours. Inactive entries are skipped, and tourIndex advances
	/// only for active ones.
	/// </summary>
	void FillToursImpl () {
		
		List<Tour> notCompleteTours = GetTourListNotCompleted ();
		List<SurveyPack> notCompleteSurveyPacks = GetSurveyPackListNotCompleted ();
		
		int size = notCompleteTours.Count + notCompleteSurveyPacks.Count;
		for (int i = 0; i < size; i++) {
			GameObject go = NGUITools.AddChild(gridTours.gameObject, prefabTours);
			go.SetActive (true);

			// The spacer is added after the last prefab only and anchored below it. With both
			// lists empty the loop adds nothing, so the count check below can show the
			// tours-not-found popup.
			if (i == size - 1) {
				GameObject goEmptyChild = NGUITools.AddChild(gridTours.gameObject, emptyChildBottom);
				goEmptyChild.SetActive (true);

				goEmptyChild.GetComponent<UIWidget>().topAnchor.Set(go.transform, 0f, 0f);
				goEmptyChild.GetComponent<UIWidget>().bottomAnchor.Set(go.transform, -0.6154393f, 0f);

				goEmptyChild.SetActive (true);
			}
		}
		
		toursPopulate = gridTours.GetComponentsInChildren <TourPopulate>();
		SetActiveButtonTour (true);

		for (int i = 0; i < notCompleteSurveyPacks.Count; i++) {
			if (toursPopulate[i].gameObject.activeInHierarchy) {
			    toursPopulate[i].isPrefab = false;
			    toursPopulate[i].SurveyPack = notCompleteSurveyPacks [i];
			    toursPopulate[i].IsTour = false;
			}
		}
		
		int tourIndex = 0;
		for (int i = notCompleteSurveyPacks.Count; i < size; i++) {
			if (toursPopulate[i].gameObject.activeInHierarchy) {
				toursPopulate[i].isPrefab = false;
                toursPopulate[i].Tour = notCompleteTours [tourIndex];
                toursPopulate[i].IsTour = true;
			    tourIndex ++;
			}
		}

		// Starts the 15-frame countdown for tourLoadFinishEvent.
		invokeEventNextFrame = true;
		invokeEventNextFrameCount = 15;
		//inizializzati "NorvoTorCache.instance.Tours" -> forza nguigrid widget
		nguiGridSetCell.ResetCount ();

        if (gridTours.GetChildList().Count == 0)
        {
            ServicePopUp.ShowPopUpError(ServicePopUp.ErrorMessageType.ApplicationError, ERROR_CODE_TOURS_NOT_FOUND, false);
        }
    }
	
	public void OnGridReposition () {
		RemoveGridChildsAnchors ();
		scrollView.ResetPosition ();
	}
	
	#endregion

	#region MESSGAE_PANEL_PROPOSED
	
	//input
	//event from panel tour proposed
	public void AddNewPanelQuestionMessage (object param) {

		TourItemPanelTypes.TourItemGameObjectType tourItemType = TourItemPanelTypes.Instance.GetTourItemGameObjectType();

		// An ads-type item opens no panel. Its object is only told to show an interstitial.
		if (!tourItemType.isAds) {

			GameObject newPanelQuestionGO = panelStack.AddToStackWithNewInstance (tourItemType.Gameobject);

			//change depth of all child
			UIPanel[] childPanel = newPanelQuestionGO.GetComponentsInChildren<UIPanel> ();
			// With depthIncrement 20, the first panel adds 20 to every child UIPanel depth and the
			// second adds 40, so newer panels draw above older ones.
			currentDepth += depthIncrement;
			foreach (UIPanel uiPanel in childPanel) {
				uiPanel.depth +=  currentDepth;
			}

			// SetPrefab(false) must come before StartQuestionMessage, because RefreshUI does
			// nothing while isPrefab is true.
			newPanelQuestionGO.SendMessage ("SetPrefab", false);

			newPanelQuestionGO.SendMessage ("StartQuestionMessage");
		} else {
			tourItemType.Gameobject.SendMessage ("ShowAdsInterstitial");
		}
	}
	
	//input
	//event from panel tour proposed survey pack
	public void AddNewPanelSurveyPackMessage (object param) {		
		// Direct cast, so any other parameter type throws InvalidCastException.
		PanelSurveyGenericScript panelSurveyPackWithParam = (PanelSurveyGenericScript)param;
		panelSurveyPackWithParam.ShowSurveyPackItem ();
	}
			
	//input
	//end of a question
	public void BackToHome () {
		adsEngineHelper.ForceOverrideDefault (false);
		currentDepth = 0;
		panelBackToRoot.BackToRoot ();
	}
	
	public void DestroyAllPanelQuestionClone () {
		int childCount = panelStack.transform.childCount;

		// Destroys stack children whose lowercased name contains "clone", which matches the
		// "(Clone)" suffix that Unity gives to instantiated objects.
		for (int i = childCount - 1; i >= 0; i--) {
			GameObject childGo = panelStack.transform.GetChild(i).gameObject;
			if (childGo.name.ToLower().Contains("clone")) {
				Destroy (childGo);
			}
		}
	}

	//input
	//Bt Retry Click
	public void OnReloadMessage (object parameter) {

		// While home is active, a retry either gains TDollars or reloads the tours. While it is
		// inactive, only a gain-life retry is handled.
		if (gameObject.activeInHierarchy) {
			if (parameter != null && parameter.ToString().Equals (DoGainUserScoreScript.GAIN_TDOLLARS)) {
				doGainUserScore.DoGainTDollars ();
			} else {
				GetTours ();
			}
		} else {
			if (parameter != null && parameter.ToString().Equals (DoGainUserScoreScript.GAIN_LIFE)) {
				doGainUserScore.DoGainLife ();
			}
		}
	}

	#endregion

	#region IMAGE_LOADING_METHODS

	void LoadBackgroundHome() {

		// Image ids come from the level in the cached score. The score was updated by GetTours
		// just before these loads.
		int imageId = NorvoTorCache.instance.UserScore.levelsId.imageId.id;

		backgroundImageLoading.LoadImageWithId(imageId);
	}

	void LoadForegroundHome() {
		int foregroundId = NorvoTorCache.instance.UserScore.levelsId.foregroundId.id;
		foregroundImageLoading.LoadImageWithId(foregroundId);
	}
	
	public void SetBackgroundImageSuccess() {
		backgroundImageLoading.gameObject.GetComponent<UITexture>().mainTexture = backgroundImageLoading.GetTexture();
	}

	public void SetBackgroundImageInvalid() {
		backgroundImageLoading.SetDefaultTexture(placeHolderBackground);
	}

	#endregion

	#region BUTTON_TOUR

	void SetActiveButtonTour (bool value) {
		if (toursPopulate != null) {
			if (toursPopulate.Length > 0) {
				foreach (TourPopulate tourButton in toursPopulate) {
					tourButton.gameObject.GetComponent<UIButton>().enabled = value;
				}
			}
		}
	}

	#endregion

	#region ButtonFix

	/// <summary>
	/// Disables every button under panelHome and re-enables them one second later through Invoke.
	/// </summary>
	public void TurnOnOffButtonsPanelHome () {
		TurnOffButtons ();
		Invoke ("TurnOnButtons", 1);
	}
	
	void TurnOffButtons () {
		UIButton[] buttonsOnHome = panelHome.GetComponentsInChildren<UIButton> ();
		foreach (UIButton b in buttonsOnHome) {
			b.enabled = false;
		}
	}
	
	void TurnOnButtons () {
		UIButton[] buttonsOnHome = panelHome.GetComponentsInChildren<UIButton> ();
		foreach (UIButton b in buttonsOnHome) {
			b.enabled = true;
		}
	}

	public void PressBtBackAndroid () {
		// Back works only when home is active, no overlay or side panel is open and the anchor
		// animation has finished. Tour buttons are disabled before the category stack is popped.
		if (IsPossibleUseBackAndroid ()) {
			SetActiveButtonTour (false);
			panelCategoryStack.RemoveFromStack();
			btBack.OnBackClick();
		}
	}

	bool IsPossibleUseBackAndroid () {
		return gameObject.activeInHierarchy && 
			!panelDashboard.activeInHierarchy && 
				!panelInstantWin.activeInHierarchy && 
					!panelPromoCode.activeInHierarchy && 
					!panelRequestVoucher.activeInHierarchy && 
					!panelSurveyGeneric.activeInHierarchy && 
					!panelSummaryQuestions.activeInHierarchy && 
				gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && 
			!panelPopUpOverlay.activeInHierarchy &&
			!panelInfoInstantWin.activeInHierarchy;
	}

	#endregion

}

[Serializable]
public class PanelHomeTourLoadFinishEvent : UnityEvent {}
