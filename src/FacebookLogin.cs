/*
 * Handles Facebook sign-in for the app and keeps the resulting credentials in PlayerPrefs. Awake
 * initializes the Facebook SDK once and caches the PanelStackButtonScript on the same GameObject.
 * OnFacebookLoginClick either replays stored credentials or runs the Facebook login and a Graph
 * "me" query to build a LoginFBRequest, and both paths end in Login. Login sends the request
 * through NorvoTorService; on success it stores the token, authorization, cache data and logged
 * flag, then opens either the home panel or the survey panel. On failure it shows an error popup
 * and calls Logout, which clears all five FB_USER_ keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookLogin : MonoBehaviour {

	public const string FB_USER_USERNAME = "FB_USER_USERNAME";
	public const string FB_USER_PASSWORD = "FB_USER_PASSWORD";
	public const string FB_USER_TOKEN = "FB_USER_TOKEN";
	public const string FB_USER_LOGGED = "FB_USER_LOGGED";
	public const string FB_USER_EMAIL = "FB_USER_EMAIL";
	/// <summary>
	/// Error code handed to the popup when the Graph call returns an error or the access token
	/// string is empty.
	/// </summary>
	public const int FB_ERROR_CODE_MESSAGE = 170;

	[Header("Panels configuration")]
	public PanelStack panelStack;
	public PanelHomeScript panelHomeScript;
	public PanelStackParams panelHomeParams;
	public GameObject panelHome;
	/// <summary>
	/// When set, Start wipes every PlayerPrefs key, including the stored login keys below.
	/// </summary>
	public bool REMOVE_PLAYER_PREF;

	private PanelStackButtonScript panelStackButtonScript;

	private bool isInitialSurveyDone;

	void Awake ()
	{		
		// FB.Init runs only when the SDK is not yet initialized; ActivateApp sits in the init
		// callback so it runs after initialization has finished.
		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			FB.Init(()=> {
				// Signal an app activation App Event
				FB.ActivateApp();
			}, OnHideUnity);
		} 

		// Cached for Login, which calls its AddToStack when the initial survey is not done.
		panelStackButtonScript = GetComponent<PanelStackButtonScript> ();
	}

	void Start()
	{	
		//used for Debug only!!
		if(REMOVE_PLAYER_PREF){
			PlayerPrefs.DeleteAll ();
			PlayerPrefs.Save ();
			Debug.Log ("PlayerPrefs deleted!!! - Only for debug");
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		// Sets timeScale to 0 while the Facebook UI hides the game and back to 1 when the game is
		// shown again.
		if (!isGameShown)
		{
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}

	public void OnFacebookLoginClick()
	{	
		
		// This removes the key "isLogged", which is a different key from FB_USER_LOGGED.
		PlayerPrefUtil.Delete ("isLogged");

		// An empty stored token means no earlier successful login on this device, so the Facebook
		// flow runs. Otherwise the stored username and password are reused without contacting
		// Facebook.
		string storedToken = PlayerPrefUtil.Get (FB_USER_TOKEN, string.Empty);

		if (storedToken.Equals (string.Empty)) {
			if(!FB.IsLoggedIn)
			{
				PanelLoadingScript.Instance.ShowIndicator (true);
				
				var perms = new List<string>(){"public_profile", "email", "user_friends"};
				FB.LogInWithReadPermissions(perms, (ILoginResult loginResult )=> {
					Debug.Log ("FB login:" + (loginResult.Cancelled ? "cancelled" : loginResult.Error));
					// Only id, email and first and last name are requested, and the result
					// dictionary below is read by those keys. The outcome is decided by the error
					// and token check, not by the login result that was logged.
					FB.API("me?fields=id,email,first_name,last_name", HttpMethod.GET, delegate (IGraphResult result){
					PanelLoadingScript.Instance.ShowIndicator (false);
					//in error or token invalid - show popup error
					if(result.Error !=null || AccessToken.CurrentAccessToken.TokenString.Equals(string.Empty)){
						int errorMessageCode = FacebookLogin.FB_ERROR_CODE_MESSAGE;

						ServicePopUp.ShowPopUpError(ServicePopUp.ErrorMessageType.ApplicationError, errorMessageCode, false);
					}else if(!AccessToken.CurrentAccessToken.TokenString.Equals(string.Empty)){

						IDictionary<string, object> user = result.ResultDictionary;
						string userId = (string)user["id"];
						string first_name = (string)user["first_name"];
						string last_name = (string)user["last_name"];
						string email = string.Empty;

						// Unlike id and the names, which are cast straight from the indexer and
						// throw if the key is absent, email is read with TryGetValue.
						Facebook.Unity.Utilities.TryGetValue(user, "email", out email);

						string token = AccessToken.CurrentAccessToken.TokenString;
						string savedToken = PlayerPrefUtil.Get (FB_USER_TOKEN,string.Empty);	

						//first device access
						bool firstDeviceAccess = savedToken.Equals(string.Empty);

						//new token session or old session
						savedToken = PlayerPrefUtil.Get (FB_USER_TOKEN,token);

						// The birthDate sent is today's date, with no zero padding on month or
						// day, so single-digit values give one digit.
						System.DateTime today = System.DateTime.Today;
						int day = today.Day;
						int month = today.Month;
						int year = today.Year;
						string birthDate = string.Format ("{0}-{1}-{2}", year, month, day);

						//savedToken -> used for sending old token session set in db (customer.passwordDigest)
						//newToken -> used for sending new token session set in db (customer.passwordDigest)

						LoginFBRequest loginRequest = new LoginFBRequest ();
						loginRequest.email = email;
						loginRequest.birthDate = birthDate;
						loginRequest.firstName = first_name;
						loginRequest.lastName = last_name;
						loginRequest.token = savedToken;
						loginRequest.deviceFirstAccess = firstDeviceAccess;
						// Built from firstName, lastName and the Facebook id, so the two name
						// fields must be set first.
						loginRequest.username = GetUsername (loginRequest, userId);
						// When a different token was already saved, the old one goes in token and
						// the fresh one in newToken. On a first access, savedToken defaulted to
						// token, so newToken is empty and GetPassword falls back to token.
						if (!savedToken.Equals (token)) {
							loginRequest.newToken = token;
						} else {
							loginRequest.newToken = string.Empty;
						}

						Login (loginRequest);
					}
					}, new Dictionary<string, string>());
					
				});
			}
		} else {
			//we use tokenLogin and not fbToken if player loginWithUsername (loginService)
			LoginFBRequest loginRequest = new LoginFBRequest ();
			// Reuses the values written by SaveIsLogged; the stored password goes in as token and
			// newToken is left unset, so GetPassword returns it.
			loginRequest.token = PlayerPrefUtil.Get (FacebookLogin.FB_USER_PASSWORD);
			loginRequest.username = PlayerPrefUtil.Get (FacebookLogin.FB_USER_USERNAME);
			loginRequest.email = PlayerPrefUtil.Get (FB_USER_EMAIL);
			loginRequest.deviceFirstAccess = false;
			Login(loginRequest);
		}

	}

	private void Login(LoginFBRequest fbLoginRequest)
	{	
		int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

		// With no connectivity the request is never sent and a network error popup is shown
		// instead.
		if (ServiceInput.IsInternetReachability()){

			PanelLoadingScript.Instance.ShowIndicator (true);

			NorvoTorService.instance.DoFBLogin(fbLoginRequest,response =>
				{
					PanelLoadingScript.Instance.ShowIndicator (false);
					
					// Stays true unless a successful response is parsed, so both an HTTP failure
					// and success=false lead to the error popup and Logout.
					bool isResponseInvalid = true;
					
					if(response.IsResponseValid()) {
						
						LoginResponse responseObject = WWWResponse.DeserializeResponse<LoginResponse> (response.text);
						
						if (responseObject.success) {

							isInitialSurveyDone = responseObject.data[0].user.initialSurveyDone;
							isResponseInvalid = false;
							
							string userF = fbLoginRequest.username;
							string passF = this.GetPassword(fbLoginRequest);
							string emailF = fbLoginRequest.email;

							// Stores the token actually used, newToken if present and token
							// otherwise, so the next click takes the stored-credentials path.
							PlayerPrefUtil.Merge (FB_USER_TOKEN, passF);

							//save default login token & username
							NorvoTorService.instance.SaveAuthorization (fbLoginRequest.username, passF);
							
							//save response login to cache
							NorvoTorCache.instance.User = responseObject.data [0].user;
							NorvoTorCache.instance.PlatformCategories = responseObject.data [0].platformCategoryList;
							
							//save fb login request
							SaveIsLogged(userF, emailF, passF);

							//new survey - if done go to panel Home
							//else show new survey
							if(isInitialSurveyDone){
								GoToPanelHome();	
							}else{
								panelStackButtonScript.AddToStack();
							}
						} else {
							errorMessageCode = responseObject.errorMessageCode;
						}
					} else {
						// The HTTP status becomes the error code, while the popup type stays
						// ApplicationError.
						errorMessageCode = (int) response.httpStatus;
					}
					
					if (isResponseInvalid) {						
						ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
						// Clears the stored credentials so the next click starts a fresh Facebook
						// login.
						Logout ();
					}

				}
			);
			
		}else {
			//HTTP Code number (1000 = no internet)
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;
			ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);			
		}
		
	}

	public void Logout()
	{
		if (FB.IsLoggedIn)
		{
			FB.LogOut ();
		}

		PlayerPrefUtil.Delete(FB_USER_PASSWORD);
		PlayerPrefUtil.Delete (FB_USER_USERNAME);
		PlayerPrefUtil.Delete (FB_USER_EMAIL);
		PlayerPrefUtil.Delete (FB_USER_TOKEN);
		PlayerPrefUtil.Delete (FB_USER_LOGGED);
	}

	private string GetUsername(LoginFBRequest request,string userId)
	{
		// Lower-cases both names and joins them with the id, e.g. "ANA", "Ross" and id 42 give
		// "ana.ross.42".
		return string.Format ("{0}.{1}.{2}",request.firstName.ToLower(),request.lastName.ToLower (),userId);
	}

	private string GetPassword(LoginFBRequest request)
	{
		string password = request.newToken;
		// Treats both null and empty newToken as absent and falls back to token.
		if (password == null || password.Equals (string.Empty)) {
			password = request.token;
		}
		return password;
	}

	public void SaveIsLogged(string username,string email, string password)
	{
		PlayerPrefUtil.Merge (FB_USER_USERNAME, username);
		PlayerPrefUtil.Merge (FB_USER_EMAIL, email);
		PlayerPrefUtil.Merge (FB_USER_PASSWORD, password);
		PlayerPrefUtil.Merge (FB_USER_LOGGED, "1");
	}

	public bool IsLoggedIn()
	{
		// Only the exact string "1" counts as logged in; a missing key defaults to "0".
		return PlayerPrefUtil.Get (FB_USER_LOGGED, "0").Equals ("1");
	}
	
	public UserSurveyRequest GenerateSurveyAnswerRequest()
	{
		
		UserSurveyRequest userSurveyRequest = new UserSurveyRequest ();
		// Reads one stored answer per survey from the key initialSurvey_{id}. It expects
		// initialSurveyResponse.data to hold at least numberOfInitialSurvey entries, and int.Parse
		// throws if a stored answer is not an integer.
		int surveyLoopCount = NorvoTorCache.numberOfInitialSurvey;
		UserSurveyRequest.ArraySurveyInitial[] values = new UserSurveyRequest.ArraySurveyInitial [surveyLoopCount];
		
		UserSurveyResponse userSurveys = NorvoTorCache.instance.initialSurveyResponse;
		
		for (int i = 0; i < surveyLoopCount; i++) {
			
			int surveyId = userSurveys.data [i].id;
			string surveAnswerId = PlayerPrefUtil.Get (string.Format ("initialSurvey_{0}", surveyId));
			
			values [i].surveyId = surveyId;
			values [i].surveyAnswerId = int.Parse (surveAnswerId);
			
		}

		userSurveyRequest.userSurveyAnswerValues = values;
		
		return userSurveyRequest;
	}

	public void GoToPanelHome ()
	{		
		panelStack.AddToStack (panelHome);
	}

}
