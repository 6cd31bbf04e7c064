/*
 * Checks the email and, when online, requests a password recovery while hiding the back button
 * until the response arrives. On success an info popup is shown whose listener closes this panel
 * and the popup. Failures show an error popup with the server code or the HTTP status. TogglePanel
 * pushes or pops this panel on the stack and tracks the state in isOpen.
 */
using UnityEngine; 
using UnityEngine.Events;

public class PanelRecoverPasswordScript : MonoBehaviour 
{
	[Header ("Component")]
	public UIInput inputEmail;
	public UIButton btBack;
	[Header ("Event")]
	public InvalidInputLogin invalidInputLogin;

	PanelStackButtonScript panelStackButton;
	/// <summary>
	/// Starts false; TogglePanel assumes the panel is pushed and popped only through it.
	/// </summary>
	bool isOpen; 

	void Awake()
	{
		panelStackButton = GetComponent<PanelStackButtonScript>();
	}
	public void ClearInput()
	{
		inputEmail.value = string.Empty;
	}

	public void DoClickRecoveryPassword()
	{
		DoRecoveryPassword();
	}
	void DoRecoveryPassword()
	{
		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		var isValidEmailAddress = ServiceInput.isValidEmailAddress(inputEmail);
		if(isValidEmailAddress)
		{
			var isInternetReachability = ServiceInput.IsInternetReachability();
			if(isInternetReachability)
			{
				btBack.gameObject.SetActive(false);
				PanelLoadingScript.Instance.ShowIndicator(true);
				NorvoTorService.instance.DoRecovery(ServiceInput.TrimString(inputEmail.value), (WWWResponse response) =>
				{ 
					PanelLoadingScript.Instance.ShowIndicator(false);
					// The back button is restored first in the callback, so it returns on every
					// response path.
					btBack.gameObject.SetActive(true);
					bool handlePopUpError = true;
					var isResponseValid = response.IsResponseValid();
					if(isResponseValid)
					{
						var genericResponse = WWWResponse.DeserializeResponse<GenericResponse>(response.text);
						if(genericResponse.success)
						{
							// Earlier handlers are cleared first, so closing the popup runs only
							// the handler added below.
							PopUpManagerScript.instance.popupInfo.RemoveAllListerner();
							PopUpManagerScript.instance.popupInfo.AddListener((string eventType) =>
							{
								TogglePanel();
								PopUpManagerScript.instance.popupInfo.TogglePopup();
							});
							// Shows the "common"/"send_email" text and opens the popup; pressing
							// it then closes both this panel and the popup.
							PopUpManagerScript.instance.popupInfo.PopulatePopUpInfoAndToggle("common","send_email");
							handlePopUpError = false;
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
					if(handlePopUpError)
					{
						ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
					}
				});
			}
			else
			{
				errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
				errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
				ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
			}	
		}
		else
		{
			// An invalid email sends no request and gives only the event and a vibration.
			invalidInputLogin.Invoke();
			Handheld.Vibrate();
		}
	}

	public void TogglePanel()
	{
		if(isOpen == false)
		{
			panelStackButton.AddToStack();
		}
		else
		{
			panelStackButton.panelStack.RemoveFromStack();
		}
		isOpen = !isOpen;
	}
}
