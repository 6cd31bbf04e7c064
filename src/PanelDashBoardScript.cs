/*
 * Drives the dashboard: it shows tdollars, points and cash from the cached user score, a badge for
 * new push notifications, and buttons that open the sub-panels. Every click first disables all
 * dashboard buttons. Panels that load data re-enable them through a callback, and OnEnable
 * re-enables them half a second after the dashboard reappears. The voucher button is usable only
 * while cash is above zero.
 */
using UnityEngine;

public class PanelDashBoardScript : MonoBehaviour {

	[Header("Configuration Label")]
	public UILabel tdollars;
	public UILabel points;
	public UILabel cash;
	public CockadePushNotificationScript cockadePushNotification;
	public UIButton btVoucher;

	[Header("PanelScript")] 
	public PanelStack panelStackDashboard;
	public PanelProfileScript panelProfile;
	public PanelRequestVoucherScript panelRequestVoucher;
	public PanelPushNotificationScript panelPushNotification;
	public PanelRankingScript panelRankingScript;
	public PanelBadgesScript panelBadgeScript;
	public PanelSettingScript panelSetting;
	public PanelInstantWinScript panelInstantWin;
	public PanelPromoCodeScript panelPromoCode;
	public GameObject panelPopUpOverlay;
	public GameObject panelInfoInstantWin;

	public AdsActivePanelsManager adsActivePanelsManager;

	public UIWidget wDollars;
	public UIWidget wPoints;
	public TabletCheckScript tabletCheck;
	public GameObject btRedeemCode;

	[HideInInspector]
	public PanelAnchorButtonScript panelAnchorButton;

	Rigidbody2D rigidBodyBird;

	bool HasNewNotification;

	UIButton[] buttons;

	int count;
	
	void Awake () {
		panelAnchorButton = GetComponent<PanelAnchorButtonScript>();
		// The buttons are collected once, so only those that are children at Awake are toggled by
		// TurnOffButton.
		buttons = GetComponentsInChildren<UIButton>();

		//SET ASPECT RATIO WIDGET CURRENCY
		if(tabletCheck.IsTablet()){
			wDollars.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			wPoints.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		}
	}

	void OnEnable() {
		// Buttons stay disabled for half a second after the panel is enabled, until TurnOnButton
		// restores them.
		Invoke("TurnOnButton",.5f);
		// HasNewNotification persists while the panel is disabled, so a notification received
		// meanwhile still shows the badge on return.
		cockadePushNotification.gameObject.SetActive(HasNewNotification);
		SetButtonRequestVoucher();
	}

	//IN BASE ALLO USERSCORE SETTO IL TASTO PER RICHIEDERE IL VOUCHER
	void SetButtonRequestVoucher(){
		if(NorvoTorCache.instance != null){
			UserScore userScore = NorvoTorCache.instance.UserScore;

			// A missing score and money of 0 or less both disable the voucher button.
			if(userScore != null && userScore.money > 0){
				btVoucher.SetState(UIButtonColor.State.Normal, true);
				btVoucher.isEnabled = true;
			}else{
				btVoucher.SetState(UIButtonColor.State.Disabled, true);
				btVoucher.isEnabled = false;
			}
		}
	}

	public void PopulateDashBoard() {
		UserScore userScore = NorvoTorCache.instance.UserScore;

		// Each label is the value followed by its localized unit word. With no score, all three
		// labels show a dash.
		if(userScore != null){
			tdollars.text = userScore.tdollars + " " + LanguageLoader.instance.GetWordByPageField("pageDashboard","tdollars");
			points.text = userScore.points + " " + LanguageLoader.instance.GetWordByPageField("pageDashboard","points");
			cash.text = string.Format("{0}",userScore.money) + " " + LanguageLoader.instance.GetWordByPageField("pageDashboard","cash");

		}else{
			tdollars.text = "-";
			points.text = "-";
			cash.text = "-";
		}
	}

	public void UserScoreMessage(UserScore userScore) {
		PopulateDashBoard();
	}

	public void NewPushNotificationMessage(object parameter) {
		HasNewNotification = true;
		// parameter must be a boxed int, and the cast throws for any other type.
		cockadePushNotification.SetNumberNewPushNotification((int) parameter);
	}


	//EVENTI CLICK
	public void DoClickButtonPushNotification(){
		TurnOffButton(false); 
		HasNewNotification = false; 
		cockadePushNotification.gameObject.SetActive(false);
		panelPushNotification.TogglePanel();
	}

	public void DoClickProfile(){
		TurnOffButton(false);  
		panelProfile.TogglePanel();
	}

	public void DoClickRanking(){ 
		TurnOffButton(false); 
		// The named callback passes re-enabling to the panel that makes the request, as the badges
		// panel's DoGetUserBadges does in every outcome.
		panelRankingScript.DoGetRanking(turnOffBtSettingCallback: () => {
			TurnOffButton(true);
		});
	}

	public void DoClickBadges(){
		TurnOffButton(false);
		panelBadgeScript.DoGetUserBadges(turnOffBtSettingCallback: () => {
			TurnOffButton(true);
		});
	}

	public void DoClickVoucher(){ 
		TurnOffButton(false);
		panelRequestVoucher.DoGetContestVoucher(turnOffBtSettingCallback: () => {
			TurnOffButton(true);
		});
	}

	public void DoClickSetting(){ 
		TurnOffButton(false);
		panelSetting.TogglePopUp ();
	}
	public void DoClickRedeemCode() {
		TurnOffButton(false);
		panelPromoCode.TogglePopUp();
	}

	public void DoClickButtonBack(){
		adsActivePanelsManager.ResetLastInterstitalViewType();
		TurnOffButton(false); 
		TogglePopUp();
	}

	public void DoClickInstantWin(){ 
		TurnOffButton(false);
		panelInstantWin.OnClickStar(turnOffBtSettingCallback: () => {
			TurnOffButton(true); 
		});
	}


	void TurnOffButton(bool value){
		foreach(UIButton button in buttons){
			button.enabled = value;
		}

		// Called after the loop, so the voucher button's state is worked out again from the
		// current score on every toggle.
		SetButtonRequestVoucher(); //SETTA SUBITO IL TASTO DEL VOUCHER CONFORME ALLO USERSCORE
	}

	public void TurnOnButton(){ 
		TurnOffButton(true);
	} 

	public void TogglePopUp(){ 
		panelAnchorButton.AnimateAnchorToggle();
	}

	public void SetBtActiveRedeemCode(){

		// Counts taps. Calls one to three raise count to 3; the fourth enables the redeem button's
		// collider, makes it opaque and resets count. Nothing here hides the button again.
		if(count == 3){
			count = 0;
			btRedeemCode.GetComponent<BoxCollider2D> ().enabled = true;
			btRedeemCode.GetComponent<UISprite> ().alpha = 1;
		}else{
			count++;
		}
	}

	public void PressBtBackAndroid(){
		if(IsPossibleUseBackAndroid()){
			DoClickButtonBack();
		}
	}

	bool IsPossibleUseBackAndroid(){
		// Back only leaves the dashboard when it is visible and settled, its stack holds exactly
		// one entry, and no sub-panel, overlay or instant-win info is showing.
		return gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor> ().IsAnimationComplete() 
			   && panelStackDashboard.stack.Count == 1 && 
			   !panelRequestVoucher.gameObject.activeInHierarchy && 
			   !panelPromoCode.gameObject.activeInHierarchy && 
			   !panelSetting.gameObject.activeInHierarchy &&
			   !panelInstantWin.gameObject.activeInHierarchy && 
			   !panelPopUpOverlay.activeInHierarchy &&
			   !panelInfoInstantWin.activeInHierarchy;
	}


}//CLASS
