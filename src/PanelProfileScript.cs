/*
 * Shows the cached user's name and completed-tour count, disables password change for Facebook
 * logins, and pushes or pops itself on the panel stack. Android back closes it only when no
 * sub-panel or overlay is open.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelProfileScript : MonoBehaviour {

	[Header("Configuration Input")]
	public UILabel inputNameSurname;
	public UILabel inputToursCompleted;
	public UIButton BtChangePassword;
	public UIWidget spBody;

	public GameObject panelChangePassword;
	public GameObject panelChangePersonalInfo;
	public GameObject panelCloud;
	public GameObject panelPopUpOverlay; 

	public TabletCheckScript tabletCheck;

	Tour[] tours;

	bool isOpen;

	[HideInInspector]
	public PanelStackButtonScript panelStackButton; 

	void Awake () {
		panelStackButton = GetComponent<PanelStackButtonScript>();

		if(tabletCheck.IsTablet()){
			spBody.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		}
	}

	public void PopulateProfile() {

		//SETTA LE TOUR NELLA VARIABILE TOURS
		tours = NorvoTorCache.instance.Tours;

		// User and tours are read from the cache on each call, so the labels reflect the cache at
		// that moment.
		User user = NorvoTorCache.instance.User;

		//Name Surname
		inputNameSurname.text = string.Format("{0} {1}" , user.name , user.surname);

		//tours completo
		int toursCompleted = NorvoTorCache.instance.LenghtUserTour;
		// Shows the localized tour word, the completed count and the total; for example, 3
		// completed out of 10 cached tours gives "<word>: 3/10".
		inputToursCompleted.text = string.Format("{0}: {1}/{2}",LanguageLoader.instance.GetWordByPageField("pageProfile","tour") , toursCompleted,tours.Length);
		DisableModifyPassword ();

	}

	public void DisableModifyPassword(){

		// Existence of the key alone decides, so any stored value for FB_USER_LOGGED blocks
		// password change.
		if(PlayerPrefUtil.Exits("FB_USER_LOGGED")){
			BtChangePassword.SetState(UIButtonColor.State.Disabled, true);
			BtChangePassword.enabled = false;
		}else{
			BtChangePassword.SetState(UIButtonColor.State.Normal, true);
			BtChangePassword.enabled = true;
		}
	}

	public void TogglePanel() {

		if (!isOpen) {
			panelStackButton.AddToStack();
		} else {
			panelStackButton.panelStack.RemoveFromStack();
		}

		// isOpen flips after the stack call, so the first call always pushes.
		isOpen = !isOpen;
	}

	public void PressBtBackAndroid(){
		if(IsPossibleUseBackAndroid()){
			BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
			TogglePanel();
		}
	}

	bool IsPossibleUseBackAndroid(){
		return gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelChangePassword.activeInHierarchy && !panelChangePersonalInfo.activeInHierarchy && !panelCloud.activeInHierarchy && !panelPopUpOverlay.activeInHierarchy;
	}

}//CLASS
