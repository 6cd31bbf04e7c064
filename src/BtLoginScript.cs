/*
 * Drives the login panel: it checks the two inputs, sends a login request when the device is
 * online, stores the session in player prefs and the cache, then pushes the home panel. AutoLogin
 * starts the same flow with stored data, either by filling the inputs and pressing buttonLogin or
 * by starting the Facebook login. After a registration, Login is called with isInitialSurvey true,
 * so userSurveyRequest must be assigned first and the survey is posted once the user id is known.
 * colliderBlockPanel is enabled during auto-login and disabled when nothing is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BtLoginScript : MonoBehaviour
{
	[HideInInspector]
	public UserSurveyRequest userSurveyRequest { get; set;}
	[Header("Collider2D")]
	public BoxCollider2D colliderBlockPanel;
	[Header("UI")]
	public UIButtonExt buttonLogin;
	public UIInput inputUsername;
	public UIInput inputPassword;
	public UIWidget btRecoverPassword;
	[Header("Panels configuration")]
	public PanelStack panelStack;
	public GameObject panelHome;
	[Header("Event")]
	public InvalidInputLogin invalidInputLogin;
	[Header("Facebook")]
	public FacebookLogin facebookLogin;
	[Header("Debug")]
	public bool isDebug = true;

	void Awake()
	{
		// Needs a TabletCheckScript on the panelStack object; on tablets the inputs keep their
		// aspect ratio from height rather than width.
		if(panelStack.GetComponent<TabletCheckScript>().IsTablet())
		{
			inputUsername.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			inputPassword.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			btRecoverPassword.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		}
	}
	public void OnLoginClick()
	{
		UIInput[] arrayInput = {inputUsername, inputPassword};
		// Both inputs must pass; on failure no request is sent and only local feedback is given.
		bool result = ServiceInput.ValidArrayInput(arrayInput);
		if(result)
		{
			Login(inputUsername.value, inputPassword.value);
		}
		else
		{
			invalidInputLogin.Invoke();
			Handheld.Vibrate();
			if(isDebug)
			{
				Debug.LogWarning("Input invalid, error code 1");
			}
			ServiceInput.ActiveBoxCollider2D(this.gameObject);
		}
	}
	public void Login(string username, string password)
	{
		Login(username, password, false);
	}
	public void Login(string username,string password, bool isInitialSurvey)
	{
		// The -1 placeholder is always replaced by the server's error code or the HTTP status
		// before any popup in the callback uses it.
		int errorMessageCode = -1;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;
		var isInternetReachability = ServiceInput.IsInternetReachability();
		if(isInternetReachability)
		{
			var loginRequest = new LoginRequest(ServiceInput.TrimString(username), ServiceInput.TrimString(password));
			PanelLoadingScript.Instance.ShowIndicator(true);
			NorvoTorService.instance.DoLogin(loginRequest, (WWWResponse response) =>
			{
				// Hidden first in the callback, so every response path clears the indicator that
				// was shown before the request.
				PanelLoadingScript.Instance.ShowIndicator(false);
				// Stays true on every path except a successful login, so one popup call covers
				// both server and HTTP failures.
				bool handlePopUpError = true; 
				var isResponseValid = response.IsResponseValid();
				if(isResponseValid)
				{
					var loginResponse = WWWResponse.DeserializeResponse<LoginResponse>(response.text);
					if(loginResponse.success)
					{
						handlePopUpError = false;  
						NorvoTorService.instance.SaveAuthorization(loginRequest.username, loginRequest.password);
						// The login response carries the user and platform categories in its first
						// data element.
						NorvoTorCache.instance.User = loginResponse.data[0].user;
						NorvoTorCache.instance.PlatformCategories = loginResponse.data[0].platformCategoryList;
						SaveIsLogged(loginRequest);
						// A survey is posted right after registration, or on any later login while
						// an earlier failed send has left the "initialSurveySendError" flag; in
						// the second case userSurveyRequest must already be set.
						if(isInitialSurvey || PlayerPrefUtil.Exits("initialSurveySendError"))
						{
							userSurveyRequest.userId = loginResponse.data[0].user.id;
							SendInitialSurvey(userSurveyRequest);
						}
						GoToPanelHome();
					}
					else
					{
						errorMessageCode = loginResponse.errorMessageCode;
					}
				}
				else
				{
					// When the response itself is invalid, the HTTP status is shown as the error
					// code.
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
			// When offline no request is made; the network error is reported as an HttpError type.
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode);
		}
	}
	public void GoToPanelHome()
	{
		panelStack.AddToStack(panelHome);
	}
	public void SendInitialSurvey(UserSurveyRequest initialSurvey)
	{
		// The flag is set only inside the callback. If the callback runs after DoPostSurveyAnswer
		// returns, the check below sees false and merges the error flag, and a later successful
		// callback deletes it again.
		var sended = false;
		var isConnected = ServiceInput.IsInternetReachability();
		if(isConnected)
		{
			PanelLoadingScript.Instance.ShowIndicator(true);
			NorvoTorService.instance.DoPostSurveyAnswer(initialSurvey, (WWWResponse response) =>
			{
				PanelLoadingScript.Instance.ShowIndicator(false);
				var isResponseValid = response.IsResponseValid();
				if(isResponseValid)
				{
					sended = true;
					foreach(var item in initialSurvey.userSurveyAnswerValues)
					{
						// Removes each stored answer by key "initialSurvey_{surveyId}", e.g.
						// survey 2 clears "initialSurvey_2".
						PlayerPrefUtil.Delete(string.Format("initialSurvey_{0}", item.surveyId));
					}
					PlayerPrefUtil.Delete("initialSurveySendError");
				}
			});
		}

		if(!sended)
		{
			PlayerPrefUtil.Merge("initialSurveySendError", "1");
		}
	}
	public void SaveIsLogged(LoginRequest request)
	{
		// Called only after a successful login; these keys feed IsLogged and AutoLoginStandard.
		PlayerPrefUtil.Merge("isLogged", "1");
		PlayerPrefUtil.Merge("username", request.username);
		PlayerPrefUtil.Merge("password", request.password);
	}

	public void AutoLogin()
	{
		// When both flags are set, the standard login takes precedence over Facebook.
		if(IsLogged() || IsFBLogged())
		{
			if(IsLogged())
			{
				AutoLoginStandard();
			}
			else
			{
				AutoLoginFacebook();
			}
		}
		else
		{
			// With nothing stored, the panel is unblocked and the inputs are cleared.
			colliderBlockPanel.enabled = false;
			SetInputUsernameAndPassword(string.Empty, string.Empty);
		}
	}
	public void AutoLoginStandard()
	{
		colliderBlockPanel.enabled = true;
		var user = PlayerPrefUtil.Get("username");
		var password = PlayerPrefUtil.Get("password");
		// Presses the button only when both stored values are non-empty; otherwise
		// colliderBlockPanel stays enabled.
		if(!user.Equals(string.Empty) && !password.Equals(string.Empty))
		{
			SetInputUsernameAndPassword(user, password);
			// Simulates a press so that the button's own click handling runs with the filled
			// inputs.
			buttonLogin.DoClick();
		}
	}
	public void AutoLoginFacebook()
	{
		colliderBlockPanel.enabled = true;
		facebookLogin.OnFacebookLoginClick();
	}
	void SetInputUsernameAndPassword(string username, string password)
	{
		inputUsername.value = username;
		inputPassword.value = password;
	}
	public bool IsLogged()
	{
		// True only when the stored value is exactly "1", which SaveIsLogged writes.
		return PlayerPrefUtil.Equals("isLogged", "1");
	}
	public bool IsFBLogged()
	{
		return PlayerPrefUtil.Equals("FB_USER_LOGGED", "1");
	}
}

/// <summary>
/// A parameterless serializable event, so handlers for invalid input can be wired in the Inspector;
/// PanelRecoverPasswordScript uses it too.
/// </summary>
[System.Serializable]
public class InvalidInputLogin : UnityEvent{}
