/*
 * Fills a scrollable NGUI grid with badge prefabs for one of three tabs: tour, experience or cup.
 * The data is the userBadges array, which DoGetUserBadges fetches before it opens the panel. Each
 * tab filters the array by type string, adds one prefab per match with its image id, localized
 * title and count, recolors the tab buttons and labels, and lays out the grid a frame later.
 * currentBadgeType remembers the tab on screen, so a tab is not rebuilt while it is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PanelBadgesScript : MonoBehaviour {

	[Header("Component")]
	public GameObject panelPopUpOverlay;
	public UIScrollView scrollView;

	[Header("Prefab Badges")]
	public GameObject badgeTour;
	public GameObject badgeExperience;
	public GameObject badgeCupGold;
	public GameObject badgeCupSilver;
	public GameObject badgeCupBronze;

	[HideInInspector]
	public UserBadge[] userBadges;

	[Header("Grid")]
	public UIGrid grid;

	[Header("Button")]
	public UIButton buttonBadgeTour;
	public UIButton buttonBadgeExperience;
	public UIButton buttonBadgeCup;

	[Header("Lbl Ranking")]
	public UILabel labelBadgesTours;
	public UILabel labelBadgesExperience;
	public UILabel labelBadgesCup;

	[Header("Color")]
	public Color badgeColorEnable;
	public Color badgeColorDisable;

	[Header("Color Label")]
	public Color colorEnableLabel;
	public Color colorDisableLabel;

	/// <summary>
	/// Each row lists the daily, weekly and monthly cup types, and GetUserBadgesCup spawns gold,
	/// then silver, then bronze for them, so all first places come before second and third places.
	/// </summary>
	string[] CupTypeFirst = {"badge_type.name.cup_daily_first","badge_type.name.cup_weekly_first", "badge_type.name.cup_monthly_first"};
	string[] CupTypeSecond = {"badge_type.name.cup_daily_second","badge_type.name.cup_weekly_second","badge_type.name.cup_monthly_second"};
	string[] CupTypeThird = {"badge_type.name.cup_daily_third","badge_type.name.cup_weekly_third","badge_type.name.cup_monthly_third"};

	/// <summary>
	/// Holds the type string of the tab last built, and is null after ClearMemory, so the next tab
	/// request always rebuilds.
	/// </summary>
	string currentBadgeType;
	bool isOpen;
	PanelStackButtonScript panelStackButton;

	void Awake(){
		panelStackButton = GetComponent<PanelStackButtonScript>();
	}

	public void GetUserBadgesTour(){
		// Skipped when the tour tab is already shown, so repeated taps keep the existing grid.
		if(currentBadgeType != "badge_type.name.tour"){
			GetUserBadges(badgeTour,"badge_type.name.tour"); 
		}

	}

	public void GetUserBadgesExperience(){
		if(currentBadgeType != "badge_type.name.experience"){
			GetUserBadges(badgeExperience,"badge_type.name.experience"); 
		}
	}

	public void GetUserBadgesCup(){

		// Unlike the other tabs, this clears the grid once up front, and the nine GetCup calls
		// then append to the same grid; GetCup itself never clears.
		if (currentBadgeType != "badge_type.name.cup"){
			ClearGrid();
			foreach(string cupType in CupTypeFirst){
				GetCup(badgeCupGold,cupType);
			}
			foreach(string cupType in CupTypeSecond){
				GetCup(badgeCupSilver,cupType);
			}
			foreach(string cupType in CupTypeThird){
				GetCup(badgeCupBronze,cupType);
			}
		}
	}

	void GetUserBadges(GameObject prefab,string badgeType){
		currentBadgeType = badgeType;

		ClearGrid();

		GenerateBadge(prefab,badgeType);
		SetColorButtonBadge(badgeType);
		// The delay, plus the coroutine's end-of-frame wait, lets the Destroy calls from
		// ClearGrid, which Unity applies only after the current frame, take effect before the grid
		// is laid out.
		Invoke("StartRepositionCoroutine",Time.deltaTime);
	}

	void GetCup(GameObject prefab,string cupType){
		
		currentBadgeType = "badge_type.name.cup";

		GenerateBadge(prefab,cupType);
		SetColorButtonBadge("badge_type.name.cup");
		Invoke("StartRepositionCoroutine",Time.deltaTime);
	}

	void GenerateBadge(GameObject prefab,string badgeType){
		// Scans the whole array on every call. A type with no matching badges adds nothing.
		for(int i = 0; i < userBadges.Length; i++){
			UserBadge userBadge = userBadges[i];

			if(userBadge.badgeId.badgeTypeId.type.Equals(badgeType)){
				GameObject badge = NGUITools.AddChild(grid.gameObject,prefab);
				badge.SetActive(true);

				int image_id = userBadge.badgeId.imageId.id;
				string titleBadge = null;

				// An Italian preference uses the it text, and every other language, EN included,
				// uses en.
				if(LanguageLoader.instance.GetPrefLanguage().Equals("IT")){
					titleBadge = userBadge.badgeId.descriptions.it;
				}else if(LanguageLoader.instance.GetPrefLanguage().Equals("EN")){
					titleBadge = userBadge.badgeId.descriptions.en;
				}else{
					titleBadge = userBadge.badgeId.descriptions.en;
				}

				int counter = userBadge.count;

				SetPopulateBadge(badge,image_id,titleBadge,counter);
			}
		 
		}
	}

	void SetPopulateBadge(GameObject badge,int image_id,string titleBadge,int counter){
		PopulateBadgeScript populateBadge = badge.GetComponent<PopulateBadgeScript>();
		populateBadge.image_id = image_id; 
		populateBadge.titleBadge = titleBadge;
		populateBadge.counter = counter;
	}

	IEnumerator RepositionGridAndScrollView(){
		yield return new WaitForEndOfFrame();
		grid.Reposition();
		scrollView.ResetPosition();
	}

	void StartRepositionCoroutine(){
		StartCoroutine(RepositionGridAndScrollView());
	}


	public void SetColorButtonBadge(string badgeType){
		
		// Any other string, such as a single cup type, matches no case and leaves the colors
		// unchanged, which is why GetCup passes the generic cup string.
		switch (badgeType) {
			case "badge_type.name.cup":
				SetColorButtonBadge(badgeColorDisable,badgeColorDisable,badgeColorEnable);
				SetColorLabelBadges(colorDisableLabel,colorDisableLabel,colorEnableLabel);
			break;
				
			case "badge_type.name.experience":
				SetColorButtonBadge(badgeColorDisable,badgeColorEnable,badgeColorDisable);
				SetColorLabelBadges(colorDisableLabel,colorEnableLabel,colorDisableLabel);
			break;

			case "badge_type.name.tour":
				SetColorButtonBadge(badgeColorEnable,badgeColorDisable,badgeColorDisable);
				SetColorLabelBadges(colorEnableLabel,colorDisableLabel,colorDisableLabel);
			break;
		}
	}

	void SetColorButtonBadge(Color badgeTour, Color badgeExperience, Color badgeCup){
		buttonBadgeTour.defaultColor = badgeTour; 
		buttonBadgeExperience.defaultColor = badgeExperience; 
		buttonBadgeCup.defaultColor = badgeCup; 
	}

	void SetColorLabelBadges(Color colorLabelTour,Color colorLabelExperience, Color colorLabelCup){		
		labelBadgesTours.color = colorLabelTour;
		labelBadgesExperience.color = colorLabelExperience;
		labelBadgesCup.color = colorLabelCup;
	}
	
	public void ClearGrid(){
		
		// Destroyed children stay in the hierarchy until the frame ends, which is why layout is
		// deferred by the callers.
		List<Transform> childGrid = grid.GetChildList();

		foreach(Transform childTransform in childGrid){
			Destroy(childTransform.gameObject);
		} 

		grid.GetChildList().Clear();
	}

	public void ClearMemory(){
		currentBadgeType = null;
	}

	public void TogglePanel (){

		// Opening pushes the panel onto the stack and shows the tour tab. Closing pops the stack
		// without touching the grid, so a reopen keeps the old items while currentBadgeType is
		// still tour.
		if(!isOpen){
			panelStackButton.AddToStack();
			GetUserBadgesTour();
		}else{
			panelStackButton.panelStack.RemoveFromStack();
		}

		isOpen = !isOpen;
	}
		
	/// <summary>
	/// The callback runs first in every outcome, before the loading indicator hides. The caller can
	/// therefore re-enable its buttons whether the request succeeds, fails or is never sent.
	/// </summary>
	public void DoGetUserBadges(UnityAction turnOffBtSettingCallback) {

		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		if (ServiceInput.IsInternetReachability()) {
			PanelLoadingScript.Instance.ShowIndicator (true);

			NorvoTorService.instance.DoGetUserBadges(response => {

				if(turnOffBtSettingCallback != null){
					turnOffBtSettingCallback();
				}

				PanelLoadingScript.Instance.ShowIndicator(false);

				bool showError = true;
				if (response.IsResponseValid()) {

					UserBadgeResponse userBadgeResponse = WWWResponse.DeserializeResponse<UserBadgeResponse>(response.text);
					if (userBadgeResponse.success == true) {

						// userBadges is replaced before TogglePanel, so a rebuilt tour grid uses
						// the new data.
						userBadges = userBadgeResponse.data;
						TogglePanel();

						showError = false;
					} else {
						errorMessageCode = userBadgeResponse.errorMessageCode;
					}


				} else {
					// A transport failure reports the HTTP status while the type stays
					// ApplicationError. A server-side failure uses the code from the body.
					errorMessageCode = (int)response.httpStatus;
				}

				if (showError) {
					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
				}


			});
		} else {

			if(turnOffBtSettingCallback != null){
				turnOffBtSettingCallback();
			}

			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
		}
	}

	public void PressBtBackAndroid() {
		// Back only acts while the panel is visible, its anchor animation has finished and no
		// popup overlay covers it.
		if(gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy){
			BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
			TogglePanel();
		} 
	}


}
