/*
 * Checks three password inputs, then sends the old and new password for the cached user to the
 * server. On success it closes the popup and stores the new password both in player prefs and in
 * the service authorization. Invalid input vibrates and raises invalidInputModifyPassword instead.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelChangePasswordScript : MonoBehaviour
{

	[Header("Configuration Input")]
	public UIInput oldPassword;
	public UIInput newPassword;
	public UIInput repeatNewPassword;

	[Header("Component")]
	public GameObject panelPopUpOverlay;
	public UIButton buttonBackModifyPassword;

	[Header("Event input Invalid")]
	public InvalidInputModifyPassword invalidInputModifyPassword;

	PanelAnchorButtonScript panelAnchorButton;
	bool isOpen;

	void Awake()
	{
		panelAnchorButton = GetComponent<PanelAnchorButtonScript> ();
	}

	public void TogglePopUp(){ 

		// Both branches make the same toggle call, and isOpen only records the flip.
		if(!isOpen){
			panelAnchorButton.AnimateAnchorToggle();
		}else{
			panelAnchorButton.AnimateAnchorToggle();
		} 

		isOpen = !isOpen;
	}

	void OnEnable() {
		// Clearing on every enable means the popup never reopens showing passwords from an earlier
		// attempt.
		oldPassword.value = string.Empty;
		newPassword.value = string.Empty;
		repeatNewPassword.value = string.Empty;
	}

	public void DoClickModifyPassword() { 
		ModifyPassword();
	}

	void ModifyPassword() {
		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		// Every field must pass ValidArrayInput, and the repeat must match the new password,
		// before anything is sent.
		if(ServiceInput.ValidArrayInput(new UIInput[]{oldPassword,newPassword,repeatNewPassword}) && ServiceInput.ValidateRepeatPassword(newPassword,repeatNewPassword)) {
			
			if (ServiceInput.IsInternetReachability()) {

				// Hiding back while the request is pending keeps the popup from closing before the
				// callback, which shows the button again as its first step.
				buttonBackModifyPassword.gameObject.SetActive(false);

				PanelLoadingScript.Instance.ShowIndicator (true);

				NorvoTorService.instance.DoModifyPassword (NorvoTorCache.instance.User.id, ServiceInput.TrimString(oldPassword.value),ServiceInput.TrimString(newPassword.value), response => {

					buttonBackModifyPassword.gameObject.SetActive(true);

					PanelLoadingScript.Instance.ShowIndicator (false);

					bool showError = true;
					if (response.IsResponseValid()) {

						GenericResponse genericResponse = WWWResponse.DeserializeResponse<GenericResponse>(response.text);
						if (genericResponse.success == true) {
							showError = false;
							// After closing, the same trimmed new password that was sent is stored
							// in prefs and in the cached authorization, so later requests use the
							// changed credentials.
							TogglePopUp();

							//SALVO LA NUOVA PASSWORD
							PlayerPrefUtil.Merge ("password", ServiceInput.TrimString(newPassword.value));

							// CACHE AUTH USER
							NorvoTorService.instance.SaveAuthorization(NorvoTorCache.instance.User.username, ServiceInput.TrimString(newPassword.value));
							
						} else {
							errorMessageCode = genericResponse.errorMessageCode;
						}

					} else {
						// A transport failure reports its HTTP status, while a server rejection
						// reports the code from the response body.
						errorMessageCode = (int)response.httpStatus;
					}

					if (showError) {
						ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
					}

				});
			} else {
				errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
				errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

				ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
			}

		} else {
			Handheld.Vibrate();
			invalidInputModifyPassword.Invoke();
		}
	}

	public void PressBtBackAndroid() {
		if(gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelPopUpOverlay.activeInHierarchy){
			BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
			TogglePopUp();
		} 
	}


}

//CUSTOM EVENT
[System.Serializable]
public class InvalidInputModifyPassword : UnityEvent {}
