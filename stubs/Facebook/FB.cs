// Stand-in for the Facebook SDK: sign-in with the account a setting names, profile reads, share, invite and pay answered at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET }

	public static class FB
	{
		/// <summary>The signed-in account as "id,email,first_name,last_name"; when null the environment variable
		/// FB_ACCOUNT is read; when neither is set, sign-in is cancelled.</summary>
		public static string Account;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// The body is empty here, while the real SDK logs an app-activation event.
		/// </summary>
		public static void ActivateApp()
		{
		}

		static string[] AccountFields()
		{
			string account = Account ?? Environment.GetEnvironmentVariable("FB_ACCOUNT");
			if (string.IsNullOrEmpty(account))
				return null;
			string[] f = account.Split(',');
			Array.Resize(ref f, 4);
			return f;
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			string[] f = AccountFields();
			Result r = new Result();
			if (f == null)
				r.Cancelled = true;
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken("fbtoken-" + f[0], f[0]);
				r.Add("access_token", AccessToken.CurrentAccessToken.TokenString);
				r.Add("user_id", f[0]);
			}
			Debug.Log("[FB] login " + (f == null ? "cancelled" : f[0]));
			if (callback != null)
				callback(r);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Answers "me?fields=a,b" with those fields of the signed-in account.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// Answered locally with no network request, unlike the real SDK, which sends the query
			// to the Graph API; only the "me" path and four fields are known.
			Result r = new Result();
			string[] f = AccountFields();
			string[] parts = query.Split('?');
			if (!IsLoggedIn || f == null || f[0] != AccessToken.CurrentAccessToken.UserId)
				r.Error = "An active access token must be used to query information about the current user.";
			else if (parts[0].Trim('/') != "me")
				r.Error = "Unknown path: " + parts[0];
			else
			{
				string[] names = { "id", "email", "first_name", "last_name" };
				string fields = parts.Length > 1 && parts[1].StartsWith("fields=") ? parts[1].Substring(7) : "id";
				foreach (string name in fields.Split(','))
				{
					int i = Array.IndexOf(names, name.Trim());
					if (i >= 0 && !string.IsNullOrEmpty(f[i]))
						r.Add(names[i], f[i]);
				}
			}
			if (callback != null)
				callback(r);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			// Only logs and answers at once with an empty result, while the real SDK opens a share
			// dialog.
			Debug.Log("[FB] share " + contentURL + " \"" + contentTitle + "\"");
			if (callback != null)
				callback(new Result());
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Debug.Log("[FB] invite " + appLinkUrl);
				if (callback != null)
					callback(new Result());
			}
		}

		public static class Canvas
		{
			/// <summary>No payment can be taken here: always answers with the error "unpaid".</summary>
			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
				string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
			{
				Result r = new Result { Error = "unpaid" };
				if (callback != null)
					callback(r);
			}
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		internal AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}
	}

	public static class Utilities
	{
		public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
		{
			object o;
			if (dictionary.TryGetValue(key, out o) && o is T)
			{
				value = (T)o;
				return true;
			}
			value = default(T);
			return false;
		}
	}
}
