/*
 * Relays the static AdmobAdAgent callbacks for banner and interstitial ads to UnityEvent fields
 * that can be wired up in the Inspector. Awake passes a static flag shared by all instances to
 * AdmobAdAgent.RetainGameObject and then calls AdmobAd.Instance. OnEnable attaches one handler per
 * agent event, and OnDisable detaches the same twelve, so the events only reach the UnityEvents
 * while this component is enabled. Each handler just invokes its matching field.
 */
using UnityEngine;

public class AdmobAdListener : MonoBehaviour
{
	/// <summary>
	/// Static, so every AdmobAdListener shares it; it is passed by reference, so RetainGameObject
	/// can both read it and change it.
	/// </summary>
	private static bool _instanceFound = false;

	// Banner Ad Event
	
	public AdmobOnReceiveAdEvent admobOnReceiveAdBannerEvent;
	
	public AdmobOnFailedToReceiveAdEvent admobOnFailedToReceiveAdBannerEvent;

	public AdmobOnPresentScreenEvent admobOnPresentScreenBannerEvent;

	public AdmobOnDismissScreenEvent admobOnDismissScreenBannerEvent;

	public AdmobOnLeaveApplicationEvent admobOnLeaveApplicationBannerEvent;

	// Interstitial Ad Event

	public AdmobOnReceiveAdInterstitialEvent admobOnReceiveAdInterstitialEvent;
	
	public AdmobOnFailedToReceiveAdInterstitialEvent admobOnFailedToReceiveAdInterstitialEvent;
	
	public AdmobOnPresentScreenInterstitialEvent admobOnPresentScreenInterstitialEvent;
	
	public AdmobOnDismissScreenInterstitialEvent admobOnDismissScreenInterstitialEvent;
	
	public AdmobOnLeaveApplicationInterstitialEvent admobOnLeaveApplicationInterstitialEvent;

	public AdmobOnAdShownEvent admobOnAdShownBannerEvent;
	
	public AdmobOnAdHiddenEvent admobOnAdHiddenBannerEvent;

	public bool debug = true;

	void Awake ()
	{

		// Runs before AdmobAd.Instance, so the retention step for this GameObject has finished by
		// the time the ad instance is requested.
		AdmobAdAgent.RetainGameObject (ref _instanceFound, gameObject);

		AdmobAd.Instance ();

	}

	/// <summary>
	/// Each handler added here needs a matching removal in OnDisable; otherwise the static event
	/// keeps a delegate to this component after it is disabled or destroyed.
	/// </summary>
	void OnEnable ()
	{		
		AdmobAdAgent.OnReceiveAd += OnReceiveAd;		

		AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;

		AdmobAdAgent.OnPresentScreen += OnPresentScreen;

		AdmobAdAgent.OnDismissScreen += OnDismissScreen;

		AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
		
		
		AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
		
		AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
		
		AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
		
		AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
		
		AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
		
		AdmobAdAgent.OnAdShown += OnAdShown;
		
		AdmobAdAgent.OnAdHidden += OnAdHidden;
		
	}

	void OnDisable ()
	{
		AdmobAdAgent.OnReceiveAd -= OnReceiveAd;

		AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;

		AdmobAdAgent.OnPresentScreen -= OnPresentScreen;

		AdmobAdAgent.OnDismissScreen -= OnDismissScreen;

		AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
		
		
		AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
		
		AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
		
		AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
		
		AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
		
		AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
		
		AdmobAdAgent.OnAdShown -= OnAdShown;
		
		AdmobAdAgent.OnAdHidden -= OnAdHidden;
	}

	void OnReceiveAd ()
	{		
		admobOnReceiveAdBannerEvent.Invoke ();
	}

	/// <summary>
	/// The error text from the agent is passed on as the argument of the UnityEvent&lt;string&gt;.
	/// </summary>
	void OnFailedToReceiveAd (string err)
	{
		admobOnFailedToReceiveAdBannerEvent.Invoke (err);
	}

	void OnPresentScreen ()
	{
		admobOnPresentScreenBannerEvent.Invoke ();
	}

	void OnDismissScreen ()
	{
		admobOnDismissScreenBannerEvent.Invoke ();
	}

	void OnLeaveApplication ()
	{
		admobOnLeaveApplicationBannerEvent.Invoke ();
	}

	public void OnReceiveAdInterstitial ()
	{
		admobOnReceiveAdInterstitialEvent.Invoke ();
	}

	void OnFailedToReceiveAdInterstitial (string err)
	{
		admobOnFailedToReceiveAdInterstitialEvent.Invoke ();
	}

	void OnPresentScreenInterstitial ()
	{
		admobOnPresentScreenInterstitialEvent.Invoke ();
	}

	void OnDismissScreenInterstitial ()
	{
		admobOnDismissScreenInterstitialEvent.Invoke ();
	}

	void OnLeaveApplicationInterstitial ()
	{
		admobOnLeaveApplicationInterstitialEvent.Invoke ();
	}


	void OnAdShown ()
	{
		admobOnAdShownBannerEvent.Invoke ();
	}

	void OnAdHidden ()
	{
		admobOnAdHiddenBannerEvent.Invoke ();
	}	


}

/// <summary>
/// These subclasses are marked Serializable so Unity can save the events and show them in the
/// Inspector; the string event needs its own concrete subclass for the same reason.
/// </summary>
[System.Serializable]
public  class AdmobOnReceiveAdEvent : UnityEngine.Events.UnityEvent
{}

[System.Serializable]
public  class AdmobOnFailedToReceiveAdEvent : UnityEngine.Events.UnityEvent<string>
{}

[System.Serializable]
public  class AdmobOnPresentScreenEvent : UnityEngine.Events.UnityEvent
{}

[System.Serializable]
public  class AdmobOnDismissScreenEvent : UnityEngine.Events.UnityEvent
{}
