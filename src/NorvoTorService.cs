/*
 * Sends every REST call the client makes to its server. It does this as a single MonoBehaviour
 * that the rest of the code reaches through the static instance field. Each public method builds a
 * payload in one of two ways: a JSON string from a request object's Serialize, or a form-encoded
 * string of key=value pairs. It then picks an endpoint path, HTTP method and content types, and
 * hands them to an inherited DoRequestCoroutine overload that later invokes the caller's
 * WWWResponse callback. Awake must run first, because it loads PLATFORM_ID, which many payloads
 * carry. SaveAuthorization must run before any call that attaches the stored authorization string.
 * Guest routes send no authorization. Most methods then log an analytics event describing the
 * call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// ServiceManager supplies ServerURL, the HTTP method and content-type constants, and the
/// DoRequestCoroutine overloads that every method here relies on.
/// </summary>
public class NorvoTorService : ServiceManager
{
	/// <summary>
	/// Set by the first instance to run Awake. Later copies destroy their own GameObject, so
	/// callers should always go through this field rather than a scene reference.
	/// </summary>
	public static NorvoTorService instance = null;
	/// <summary>
	/// PlayerPrefs key that SaveAuthorization writes and GetAuthorization reads. Changing it
	/// orphans any string already saved under the old key.
	/// </summary>
	public const string PLAYER_PREFS_AUTH_KEY = "pp.auth";
	/// <summary>
	/// No method in this class reads these codes. DoPushRegister takes its platform_code from the
	/// caller as an argument.
	/// </summary>
	public const int PLATFORM_CODE_ANDROID = 0;
	public const int PLATFORM_CODE_IOS = 1;

	/// <summary>
	/// Optional. When assigned, Awake writes "version " plus API_VERSION into it, so an API_VERSION
	/// of "2.3" shows as "version 2.3".
	/// </summary>
	public UILabel labelVersion;

	[Header("App Configuration")]
	public bool QUESTION_RECIPE_HELPER;
	public string API_VERSION;
	/// <summary>
	/// Serialized, but the first instance always overwrites it in Awake, so the inspector value
	/// never survives. Many form payloads send it as platform_id, and DoPostTourItemAnswer copies
	/// it into its request.
	/// </summary>
	public int PLATFORM_ID;
	public string I_TUNES_APP_ID;

	public const string PLATFORM_ASSETBUNDLE_URL_KEY = "assetbundle_url";
	/// <summary>
	/// Starts empty, and nothing in this class assigns it. The matching _KEY constant holds the
	/// name it is paired with.
	/// </summary>
	public string PLATFORM_ASSETBUNDLE_URL = string.Empty;

	public const string PLATFORM_ASSETBUNDLE_MASCOTTE_KEY = "assetbundle_mascotte";
	public string PLATFORM_ASSETBUNDLE_MASCOTTE = string.Empty;

	/// <summary>
	/// Inspector-editable default, not read anywhere in this class.
	/// </summary>
	public string STORE_PROVENANCE = "it";

	/// <summary>
	/// These four are hidden from the inspector but stay public and serialized. They start empty,
	/// and this class never sets them.
	/// </summary>
	[HideInInspector] public string URL_APP_IOS = string.Empty;
	[HideInInspector] public string URL_APP_ANDROID = string.Empty;
	[HideInInspector] public string URL_IMAGE_SHARE = string.Empty;
	[HideInInspector] public string FACEBOOK_SHARE = string.Empty;

	/// <summary>
	/// Only the first instance claims the singleton and loads PLATFORM_ID. A duplicate leaves
	/// PLATFORM_ID untouched and is destroyed in the same call.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;

			// The key is used exactly as spelled, so a differently spelled writer would miss it
			// and the value would fall back to 1. The stored value is a string: "2" parses to 2,
			// while a non-integer string makes int.Parse throw a FormatException.
			if (PlayerPrefUtil.Exits ("platfomrID")) {
				PLATFORM_ID = int.Parse (PlayerPrefUtil.Get ("platfomrID"));
			} else {
				PLATFORM_ID = 1;
			} 
			
		}
		else
		{
			// DestroyImmediate removes the whole GameObject, including any other components on it,
			// right away rather than at the end of the frame.
			DestroyImmediate(this.gameObject);
		}

		// This runs on both the first and the duplicate path, since it sits outside the if/else.
		if (labelVersion != null) {
			labelVersion.text = string.Format ("version {0}", API_VERSION);
		}
	}

	/// <summary>
	/// getAuthorization (lowercase g) is a separate method from the private GetAuthorization below,
	/// and it turns the credentials into the stored string. PlayerPrefs.Save flushes the value to
	/// disk now rather than at quit. Every authorized call rereads the value, so a new save takes
	/// effect on the next request.
	/// </summary>
	public void SaveAuthorization(string username, string password)
	{
		string auth = getAuthorization(username, password);
		PlayerPrefs.SetString(PLAYER_PREFS_AUTH_KEY, auth);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reads PlayerPrefs on every call instead of caching, so there is no stale copy to refresh. If
	/// nothing has been saved, PlayerPrefs returns its default.
	/// </summary>
	private string GetAuthorization()
	{
		return PlayerPrefs.GetString(PLAYER_PREFS_AUTH_KEY);
	}

	/// <summary>
	/// The username is lowercased on the caller's own object before Serialize, so both the JSON
	/// body and the analytics event carry the lowercase form. For example, "User1" becomes "user1".
	/// ToLower needs a non-null username. This is a guest route, so the overload without
	/// authorization is used.
	/// </summary>
	public void DoLogin(LoginRequest loginRequest, UnityAction<WWWResponse> callback)
	{
		loginRequest.username = loginRequest.username.ToLower ();
		string payload = loginRequest.Serialize();

		// Across this class, JSON-serialized bodies pass APPL_JSON as the last content type and
		// form-encoded bodies pass APPL_URLENCODED. The last argument therefore has to match how
		// the payload was built.
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/guest/user/doLogin", HTTP_METHOD_POST, APPL_JSON, APPL_JSON);
		// StartCoroutine runs the coroutine up to its first yield before returning. The request is
		// therefore already under way when the analytics event below is logged. The callback fires
		// later, whenever the coroutine invokes it.
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, callback));

		AnalyticsManager.instance.LogEvent ("doLogin", new Dictionary<string, object> {
			{"username", loginRequest.username}
		});
	}

	/// <summary>
	/// Unlike DoLogin, nothing is lowercased here, and the analytics event is keyed by email rather
	/// than username.
	/// </summary>
	public void DoFBLogin(LoginFBRequest loginFBRequest, UnityAction<WWWResponse> callback)
	{
		string payload = loginFBRequest.Serialize();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/guest/user/doFBLogin", HTTP_METHOD_POST, APPL_JSON, APPL_JSON);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, callback));

		AnalyticsManager.instance.LogEvent ("doFBLogin", new Dictionary<string, object> {
			{"email", loginFBRequest.email}
		});
	}

	/// <summary>
	/// Uses the same lowercasing as DoLogin, so an account registered as "User1" is sent as "user1"
	/// and matches what login later sends.
	/// </summary>
	public void DoRegister(RegisterRequest registerRequest, UnityAction<WWWResponse> callback)
	{
		registerRequest.username = registerRequest.username.ToLower ();
		string payload = registerRequest.Serialize();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/guest/register/doRegister", HTTP_METHOD_POST, APPL_JSON, APPL_JSON);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, callback));

		AnalyticsManager.instance.LogEvent ("doRegister", new Dictionary<string, object> {
			{"username", registerRequest.username}
		});
	}

	/// <summary>
	/// Integer fields need no escaping. A userId of 42 and a PLATFORM_ID of 1 give
	/// "user_id=42&amp;platform_id=1". This uses the overload that carries the stored
	/// authorization.
	/// </summary>
	public void DoGetTours(int userId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", userId, PLATFORM_ID);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/tour/doGetTours", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		// Logs the whole payload string as one value instead of separate fields.
		AnalyticsManager.instance.LogEvent ("doGetTours", new Dictionary<string, object> {
			{"payload", payload}
		});
	}

	/// <summary>
	/// A GET on a guest route, with an empty payload and no authorization.
	/// </summary>
	public void DoGetInitialSurvey(UnityAction<WWWResponse> callback)
	{
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/guest/survey/doGetInitialSurvey", HTTP_METHOD_GET, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, string.Empty, callback));

		AnalyticsManager.instance.LogEvent ("doGetInitialSurvey");
	}

	/// <summary>
	/// The JSON body comes from the request's own Serialize. The analytics event reads userId from
	/// the same object.
	/// </summary>
	public void DoPostSurveyAnswer(UserSurveyRequest userSurveyRequest, UnityAction<WWWResponse> callback)
	{
		string payload = userSurveyRequest.Serialize();
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doPostSurveyAnswer", HTTP_METHOD_POST, APPL_JSON, APPL_JSON);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doPostSurveyAnswer", new Dictionary<string, object> {
			{"userid", userSurveyRequest.userId.ToString()}
		});
	}

	/// <summary>
	/// Unlike the POST bodies, this payload starts with "?": an imageId of 7 gives "?id=7". It
	/// passes string.Empty and TEXT_PLAIN as content types, and it is the only method that adds a
	/// trailing true to DoRequestCoroutine. Whatever that flag changes lies in that overload.
	/// </summary>
	public void GetImage(int imageId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("?id={0}", imageId);
		string auth = GetAuthorization();
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/image/getImage", HTTP_METHOD_GET, string.Empty, TEXT_PLAIN);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback, true));

		AnalyticsManager.instance.LogEvent ("getImage", new Dictionary<string, object> {
			{"imageid", imageId.ToString()}
		});
	}

	public void DoRecovery(string email, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_mail={0}", WWW.EscapeURL(email));
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/guest/user/doRecovery", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, null, callback));

		AnalyticsManager.instance.LogEvent ("doRecovery", new Dictionary<string, object> {
			{"email", email}
		});
	}

	/// <summary>
	/// Sends the same four-field body as CanPurchaseTour, to the purchase endpoint instead of the
	/// check endpoint. Which one runs, and in what order, is up to the caller.
	/// </summary>
	public void DoPurchaseTour(int userId, int tourId, int levelId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&tour_id={1}&level_id={2}&platform_id={3}", userId, tourId, levelId, PLATFORM_ID);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/tour/doPurchaseTour", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doPurchaseTour", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"tourid", tourId.ToString()},
			{"levelid", levelId.ToString()}
		});
	}

	/// <summary>
	/// Unlike DoGetTours, this body carries no platform_id.
	/// </summary>
	public void DoGetTourItems(int userId, int tourId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&tour_id={1}", userId, tourId);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/tour/doGetTourItems", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGetTourItems", new Dictionary<string, object> {
			{"userid", userId.ToString()}
		});
	}

	/// <summary>
	/// The JSON body comes from the UserRequest, and the analytics event reads user.id from the
	/// same object.
	/// </summary>
	public void DoModifyProfile(UserRequest user, UnityAction<WWWResponse> callback)
	{
		string payload = user.Serialize();
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doModifyProfile", HTTP_METHOD_POST, APPL_JSON, APPL_JSON);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doModifyProfile", new Dictionary<string, object> {
			{"userid", user.id.ToString()}
		});
	}

	/// <summary>
	/// The user id comes from NorvoTorCache.instance.User, not from a parameter. The cache must
	/// hold a user before this is called, because both the payload and the analytics event read its
	/// id.
	/// </summary>
	public void DoGetUserBadges(UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", NorvoTorCache.instance.User.id, PLATFORM_ID);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doGetUserBadges", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGetUserBadges", new Dictionary<string, object> {
			{"userid", NorvoTorCache.instance.User.id.ToString()}
		});
	}

	public void DoModifyPassword(int userId, string oldPassword, string newPassword, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&old_password={1}&new_password={2}", userId, WWW.EscapeURL(oldPassword), WWW.EscapeURL(newPassword));
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doModifyPassword", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doModifyPassword", new Dictionary<string, object> {
			{"userid", userId.ToString()}
		});
	}

	/// <summary>
	/// Uses the same user_id plus platform_id body shape as DoGetTours, DoGetSurvey,
	/// DoGainTDollars, CanPlaySlot, DoPlaySlot, DoGetContestVoucher and DoGetAllNotifications.
	/// </summary>
	public void DoGetRanking(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", user_id, PLATFORM_ID);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doGetRanking", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGetRanking", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
	}

	/// <summary>
	/// platformId is written into the caller's request before Serialize, so the body always carries
	/// the current PLATFORM_ID. No analytics event is logged for this call.
	/// </summary>
	public void DoPostTourItemAnswer(AnswerRequest answerRequest, UnityAction<WWWResponse> callback)
	{
		answerRequest.platformId = PLATFORM_ID;
		string payload = answerRequest.Serialize();
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/tour/doPostTourItemAnswer", HTTP_METHOD_POST, APPL_JSON, APPL_JSON);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));
	}

	public void DoGetSurvey(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", user_id, PLATFORM_ID);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/survey/doGetSurvey", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGetSurvey", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
	}

	/// <summary>
	/// A GET whose payload starts with "?", like GetImage: a PLATFORM_ID of 1 gives
	/// "?platform_id=1". It passes null authorization and an empty fourth content type, with
	/// APPL_JSON last.
	/// </summary>
	public void DoGetBanner(UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("?platform_id={0}", PLATFORM_ID);

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/guest/ads/doGetBanner", HTTP_METHOD_GET, string.Empty, APPL_JSON);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, null, callback));

		AnalyticsManager.instance.LogEvent ("doGetBanner", new Dictionary<string, object> {
			{"platformid", PLATFORM_ID.ToString()}
		});
	}

	/// <summary>
	/// Sends only user_id and platform_id. Any amount is decided by the server.
	/// </summary>
	public void DoGainTDollars(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", user_id, PLATFORM_ID);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doGainTDollars", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGainTDollars", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
	}

	/// <summary>
	/// tour_item_id is sent in the body but logged under the analytics key "tourid".
	/// </summary>
	public void DoGainLife(int user_id, int tour_item_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&tour_item_id={1}&platform_id={2}", user_id, tour_item_id, PLATFORM_ID);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doGainLife", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGainLife", new Dictionary<string, object> {
			{"userid", user_id.ToString()},
			{"tourid", tour_item_id.ToString()}
		});
	}

	/// <summary>
	/// CanPlaySlot and DoPlaySlot send identical bodies to different slot paths. Any
	/// check-then-play order is up to the caller.
	/// </summary>
	public void CanPlaySlot(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", user_id, PLATFORM_ID);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/slot/canPlaySlot", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("canPlaySlot", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
	}

	public void DoPlaySlot(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", user_id, PLATFORM_ID);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/slot/doPlaySlot", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doPlaySlot", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
	}

	/// <summary>
	/// This body carries only user_id, with no platform_id.
	/// </summary>
	public void DoGetSponsorContent(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}", user_id);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doGetSponsorContent", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGetSponsorContent", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
	}

	public void DoGetUserScore(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}", user_id);
		string auth = GetAuthorization();

		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doGetUserScore", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGetUserScore", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
	}

	/// <summary>
	/// The check counterpart of DoPurchaseTour, with an identical body. Its analytics keys are
	/// camelCase "tourId" and "levelId", while DoPurchaseTour uses lowercase "tourid" and
	/// "levelid".
	/// </summary>
	public void CanPurchaseTour(int userId, int tourId, int levelId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&tour_id={1}&level_id={2}&platform_id={3}", userId, tourId, levelId, PLATFORM_ID);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/tour/canPurchaseTour", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("canPurchaseTour", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"tourId", tourId.ToString()},
			{"levelId", levelId.ToString()}
		});
	}

	/// <summary>
	/// The contest_cut_id argument is sent under the form field name contest_voucher_id, and it is
	/// logged as "contestcutid".
	/// </summary>
	public void DoRequestVoucher(int user_id, int contest_cut_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&contest_voucher_id={1}&platform_id={2}", user_id, contest_cut_id, PLATFORM_ID);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/contest/doRequestVoucher", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doRequestVoucher", new Dictionary<string, object> {
			{"userid", user_id.ToString()},
			{"contestcutid", contest_cut_id.ToString()}
		});

	}

	/// <summary>
	/// The event name is spelled "DoGetContestVoucher", with a capital D. Anything grouping events
	/// by name must use that exact string.
	/// </summary>
	public void DoGetContestVoucher(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", user_id, PLATFORM_ID);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/contest/doGetContestVoucher", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("DoGetContestVoucher", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
	}

	/// <summary>
	/// The device token is an arbitrary string, so it is escaped. platform_code comes from the
	/// caller, not from PLATFORM_ID. The analytics event logs the whole form-encoded payload under
	/// the key "json".
	/// </summary>
	public void DoPushRegister(int userId, string deviceToken, int platform_code, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&device_token={1}&platform_code={2}", userId, WWW.EscapeURL(deviceToken), platform_code);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/push/doRegister", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("DoPushRegister", new Dictionary<string, object> {
			{"json", payload.ToString()}
		});
	}

	/// <summary>
	/// Uses the same authorized user_id plus platform_id form body as the other per-user queries.
	/// </summary>
	public void DoGetAllNotifications(int user_id, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", user_id, PLATFORM_ID);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/push/doGetAllNotifications", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doGetAllNotifications", new Dictionary<string, object> {
			{"userid", user_id.ToString()}
		});
  	}

	/// <summary>
	/// Parameters arrive as (userId, levelId, surveyPackId), but the body lists survey_pack_id
	/// before level_id. Format binds by index, so (5, 2, 9) gives
	/// "user_id=5&amp;survey_pack_id=9&amp;level_id=2". Callers must pass the level before the
	/// pack.
	/// </summary>
	public void CanPurchaseSurveyPack(int userId, int levelId, int surveyPackId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&survey_pack_id={1}&level_id={2}", userId, surveyPackId, levelId);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/survey/canPurchaseSurveyPack", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("CanPurchaseSurveyPack", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"surveypackid", surveyPackId.ToString()},
			{"levelid", levelId.ToString()}
		});

	}

	/// <summary>
	/// Takes the same parameter order and builds the same body as CanPurchaseSurveyPack. Its
	/// analytics event leaves out levelId.
	/// </summary>
	public void DoPurchaseSurveyPack(int userId, int levelId, int surveyPackId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&survey_pack_id={1}&level_id={2}", userId, surveyPackId, levelId);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/survey/doPurchaseSurveyPack", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("DoPurchaseSurveyPack", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"surveypackid", surveyPackId.ToString()}
		});

	}

	/// <summary>
	/// Sends user and pack ids only, with no level_id or platform_id.
	/// </summary>
	public void DoGetSurveyPackItem(int userId, int surveyPackId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&survey_pack_id={1}", userId, surveyPackId);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/survey/doGetSurveyPackItem", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("DoGetSurveyPackItem", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"surveypackid", surveyPackId.ToString()}
		});

	}

	/// <summary>
	/// A call of (5, 9, 3, 12) gives
	/// "user_id=5&amp;survey_pack_id=9&amp;survey_pack_item_id=3&amp;survey_pack_item_answer_id=12".
	/// All four are ints, so no escaping is needed.
	/// </summary>
	public void DoPostSurveyPackItemAnswer(int userId, int surveyPackId, int surveyPackItemId, int surveyPackItemAnswerId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&survey_pack_id={1}&survey_pack_item_id={2}&survey_pack_item_answer_id={3}" , userId, surveyPackId,  surveyPackItemId, surveyPackItemAnswerId);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/survey/doPostSurveyPackItemAnswer", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("doPostSurveyPackItemAnswer", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"surveypackid", surveyPackId.ToString()},
			{"surveypackitemid", surveyPackItemId.ToString()},
			{"surveypackitemanswerid", surveyPackItemAnswerId.ToString()}
		});


	}

	/// <summary>
	/// Uses the same two-field body as DoGetSurveyPackItem, sent to the cancel path.
	/// </summary>
	public void DoCancelSurveyPack(int userId, int surveyPackId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&survey_pack_id={1}", userId, surveyPackId);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/survey/doCancelSurveyPack", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("DoCancelSurveyPack", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"surveypackid", surveyPackId.ToString()}
		});
	}

	/// <summary>
	/// Sends user_id and tour_id only, with no level_id or platform_id.
	/// </summary>
	public void DoSkipTour(int userId, int tourId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&tour_id={1}", userId, tourId);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/tour/doSkipTour", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("DoSkipTour", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"tourid", tourId.ToString()}
		});
	}

	/// <summary>
	/// Sends user_id and sponsor_content_id only.
	/// </summary>
	public void DoPostSponsorContent(int userId, int sponsorContentId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&sponsor_content_id={1}", userId, sponsorContentId);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doPostSponsorContent", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("DoPostSponsorContent", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"sponsorcontentid", sponsorContentId.ToString()}
		});
	}

	/// <summary>
	/// The redeem code is escaped in the body but logged unescaped under "redeemCode".
	/// </summary>
	public void DoRequestPromoCode(int userId, string redeemCode, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&redeem_code={1}&platform_id={2}", userId, WWW.EscapeURL(redeemCode), PLATFORM_ID);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/promocode/doRequestPromoCode", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("DoRequestPromoCode", new Dictionary<string, object> {
			{"userid", userId.ToString()},
			{"redeemCode", redeemCode}
		});
	}

	/// <summary>
	/// Logs no analytics event, unlike most calls.
	/// </summary>
	public void DoGetRewardsType(int userId, UnityAction<WWWResponse> callback)
	{
		string payload = string.Format("user_id={0}&platform_id={1}", userId, PLATFORM_ID);
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/user/doGetRewardsType", HTTP_METHOD_POST, APPL_JSON, APPL_URLENCODED);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));
		
	}

	/// <summary>
	/// Sends a JSON body under the /rest/slot/ path. The analytics value is userId itself, with no
	/// ToString, which the object-valued dictionary accepts.
	/// </summary>
	public void SaveUserContestFormField(UserContestFormFieldRequest userContestFormFieldRequest, UnityAction<WWWResponse> callback)
	{
		string payload = userContestFormFieldRequest.Serialize();
		string auth = GetAuthorization();
		
		ServiceURIComponent uriComponent = new ServiceURIComponent(ServerURL, "/rest/slot/saveUserContestFormField", HTTP_METHOD_POST, APPL_JSON, APPL_JSON);
		StartCoroutine(DoRequestCoroutine(uriComponent, payload, auth, callback));

		AnalyticsManager.instance.LogEvent ("saveUserContestFormField", new Dictionary<string, object> {
			{"userid", userContestFormFieldRequest.userId}
		});
		
	}

}
