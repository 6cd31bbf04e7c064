/*
 * Base for services that talk to the game server through Unity's WWW class. ServerURL picks the
 * base address from deploymentType, and ServiceURIComponent joins it with an endpoint path and
 * carries the method and content headers. DoRequestCoroutine sends the request, wraps the reply in
 * a WWWResponse and hands it to the callback half a second later on a separate coroutine.
 * Subclasses start these coroutines and may add a Basic authorization header built by
 * getAuthorization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class ServiceManager : MonoBehaviour {

	public enum DeploymentType {
		Development, Production, Test, Demo
	}

	public DeploymentType deploymentType;

	public const string HTTP_METHOD_POST = "POST";

	public const string HTTP_METHOD_GET = "GET";

    public const string HTTP_METHOD_PUT = "PUT";

    public const string HTTP_METHOD_DELETE = "DELETE";

    public const string APPL_XML = "application/xml";

	public const string APPL_JSON = "application/json";

	public const string APPL_URLENCODED = "application/x-www-form-urlencoded";

	public const string TEXT_PLAIN = "text/plain";

	public const string EMPTY = "";

	public const int TEXTURE_MIN_SIZE = 8;

	[Header("Server URL configuration")]
	public string serverProductionURL = string.Empty;
	public string serverDevelopmentlURL = string.Empty;
	public string serverTestURL = string.Empty;
    public string serverDemoURL = string.Empty;

    public bool debug = true;

	[HideInInspector ()]
	public string ServerURL {
		get {
			// Any value without its own case falls back to the development address.
			switch (deploymentType) {
			case DeploymentType.Development:
				return serverDevelopmentlURL;
			case DeploymentType.Production:
				return serverProductionURL;
			case DeploymentType.Test:
				return serverTestURL;
            case DeploymentType.Demo:
                return serverDemoURL;
            default:
				return serverDevelopmentlURL;
			}
		}
	}

	public class ServiceURIComponent
	{
		private string _uri;

		private string _httpMethod;

		public string uri { get { return _uri; } }

		public string httpMethod { get { return _httpMethod; } }

		public string baseUrl { get; set; }

		public string accept { get; set; }

		public string contentType { get; set; }

		public ServiceURIComponent(string baseUrl, string uri, string httpMethod, string accept, string contentType) {
			// Joins by plain concatenation with no separator, so either baseUrl or uri must supply
			// the slash; '/api' plus '/login' gives '/api/login'.
			this._uri = string.Format ("{0}{1}", baseUrl, uri);
			this._httpMethod = httpMethod;
			this.accept = accept;
			this.contentType = contentType;
		}


	}

	private Dictionary<string, string> SetWWWForm(out WWWForm form, string accept, string contentType, string methodType, string authorization) {
		form = new WWWForm ();
		Dictionary<string, string> headers = form.headers;

		headers.Clear ();

        headers.Add("Cache-Control", "no-cache");
        // WWW sends a POST when it has body bytes and a GET otherwise, so for PUT and DELETE the
        // intended method travels in X-HTTP-Method-Override.
        headers.Add ("X-HTTP-Method-Override", methodType); 
		headers.Add ("Accept", accept);
		headers.Add ("Content-Type", contentType);
        if (authorization != null)
        {
            headers.Add("Authorization", authorization);
        }
        return headers;
	}

	protected IEnumerator DoRequestCoroutine(ServiceURIComponent serviceComponent, string data, UnityAction<WWWResponse> callback) {

		return this.DoRequestCoroutine (serviceComponent, data, null, callback);
	}

	protected IEnumerator DoRequestCoroutine(ServiceURIComponent serviceComponent, string data, string authorization, UnityAction<WWWResponse> callback, bool downloadTexture) {
		WWWForm form;

		Dictionary<string, string> header = SetWWWForm (out form, serviceComponent.accept, serviceComponent.contentType, serviceComponent.httpMethod, authorization);

		WWW www = null;

		if (serviceComponent.httpMethod.Equals (HTTP_METHOD_POST))
        {
            UTF8Encoding encoding = new UTF8Encoding();
            if (debug)
            {
                Debug.Log("URL:" + serviceComponent.uri);
                Debug.Log("URL_DATA length:" + (data == null ? 0 : data.Length));
            }
            www = new WWW (serviceComponent.uri, encoding.GetBytes(data ?? string.Empty), header);
		} else if (serviceComponent.httpMethod.Equals (HTTP_METHOD_GET))
        {
			// GET puts data straight after the uri, so data must already carry its own '?' or path
			// prefix and be URL-encoded.
			string uri = serviceComponent.uri + data;
			www = new WWW(uri, (byte[]) null, header);
		} else
        {
            // PUT, DELETE and any other method go out with no body, so the Content-Type header is
            // dropped.
            header.Remove("Content-Type");
            www = new WWW(serviceComponent.uri, (byte[])null, header);
        }

		yield return www;

        // Without a STATUS header the status is empty, which WWWResponse turns into 503, making
        // the response invalid.
        string status = www.responseHeaders.ContainsKey("STATUS") ? www.responseHeaders["STATUS"] : string.Empty;
        WWWResponse response = new WWWResponse (www.text, www.error, status);

		if (downloadTexture && response.IsResponseValid ()) {
			response.Texture = www.texture;
		}

		// The texture is read before Dispose because the WWW object cannot be read afterwards.
		www.Dispose ();

		StartCoroutine (DoCallbackCoroutine (callback, response));
	}

    IEnumerator DoCallbackCoroutine(UnityAction<WWWResponse> callback, WWWResponse response)
    {
        // Uses a real-time wait, so the delay also elapses when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.5f);
        callback(response);
    }

	protected IEnumerator DoRequestCoroutine(ServiceURIComponent serviceComponent, string data, string authorization, UnityAction<WWWResponse> callback) {
		return DoRequestCoroutine (serviceComponent, data, authorization, callback, false);
	}

	protected string getAuthorization(string username, string password) {

		// ASCII encoding turns non-ASCII characters into '?'; for 'ab' and 'cd' the result is
		// 'Basic YWI6Y2Q='.
		var toEncode = Encoding.ASCII.GetBytes(string.Format("{0}:{1}", username, password));
		string base64 = System.Convert.ToBase64String(toEncode);
		return string.Format("Basic {0}", base64);

	}

}
