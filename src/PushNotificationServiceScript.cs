using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Push notification service script.
/// </summary>
public class PushNotificationServiceScript : MonoBehaviour
{
	/// <summary>
	/// Gets all push notification.
	/// </summary>
	public void GetAllPushNotification(UnityAction<bool> callbackSuccess)
	{
		// Without a valid user entity or a connection no request is sent and the callback gets false.
		if(NorvoTorCache.instance.userEntityValid)
		{
			// variables error message
			int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
			bool bError = true;
			// if error => code 1000 or 2000
			ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
			// to check if internet is available
			if(ServiceInput.IsInternetReachability())
			{
				// Everything below runs later in the response delegate; the success callback fires
				// only from there.
				NorvoTorService.instance.DoGetAllNotifications(NorvoTorCache.instance.User.id, delegate (WWWResponse response)
				                                         {
					// check if server is ok
					if(response.IsResponseValid())
					{
						// deserialize server json
						PushNotificationResponse pushNotificationResponse = WWWResponse.DeserializeResponse<PushNotificationResponse>(response.text);
						// if request is success
						if(pushNotificationResponse.success)
						{
							bError = false;
							// An empty list leaves the cached list as it was, yet the callback
							// still reports true.
							if(pushNotificationResponse.data.Length > 0) // verify if has notifications
							{
								// list push notification
								List<PushNotification> listPushNotification = new List<PushNotification>();
								foreach(PushNotification item in pushNotificationResponse.data)
								{
									listPushNotification.Add(item);
								}
								// save
								NorvoTorCache.instance.SetListPushNotification(listPushNotification);
							}
							// action after getting list of push notifications from server
							if(callbackSuccess != null) callbackSuccess(true);
						}
						else
						{// if error get the code server
							errorMessageCode = pushNotificationResponse.errorMessageCode;
						}
					}
					else
					{// set the http code
						// A transport failure reports the HTTP status as the error code rather
						// than a server code.
						errorMessageCode = (int) response.httpStatus;
					}
					// show error popup
					if(bError)
					{
						// On any failure the popup shows and callbackSuccess is never called, so
						// callers must not wait on a false result here.
						ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
					}
				});
			}
			else
			{
				if(callbackSuccess != null) callbackSuccess(false);
			}
		}
		else
		{
			if(callbackSuccess != null) callbackSuccess(false);
		}
	}

	/// <summary>
	/// Registers this device token for the current user; platformCode is always sent as 0 once a
	/// connection is found.
	/// </summary>
	public void DoRegisterPush(string deviceToken)
	{
		int platformCode = -1;
		// variables error message
		int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
		bool bError = true;
		// if error => code 1000 or 2000
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		// to check if internet is available
		if(ServiceInput.IsInternetReachability())
		{
			platformCode = NorvoTorService.PLATFORM_CODE_ANDROID;
			PanelLoadingScript.Instance.ShowIndicator(true);
			NorvoTorService.instance.DoPushRegister(NorvoTorCache.instance.User.id, deviceToken, platformCode, delegate (WWWResponse response) {
				// The indicator is hidden first, so it goes away on every response path.
				PanelLoadingScript.Instance.ShowIndicator(false);
				// check if server is ok
				if(response.IsResponseValid())
				{
					// deserialize server json
					GenericResponse genericResponse  = WWWResponse.DeserializeResponse<GenericResponse>(response.text);
					// if request is success
					if(genericResponse.success)
					{
						bError = false;
					}
					else
					{// if error get the code server
						errorMessageCode = genericResponse.errorMessageCode;
					}
				}
				else
				{// set the http code
					errorMessageCode = (int) response.httpStatus;
				}
				// show error popup
				if(bError)
				{
					ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
				}
			});
		}
		else
		{
			// No connection is reported as HTTP error 1000, unlike the ApplicationError used for
			// server failures.
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
		}
	}
}
