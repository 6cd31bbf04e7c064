// Stand-in for the NeatPlug AdMob plug-in: the ad instance and the agent whose static events report ads shown and hidden.
using System;
using UnityEngine;

public class AdmobAd
{
	static AdmobAd instance;

	public string AdUnitId { get; private set; }

	public static AdmobAd Instance()
	{
		if (instance == null)
			instance = new AdmobAd();
		return instance;
	}

	public void Init(string adUnitId)
	{
		AdUnitId = adUnitId;
	}
}

public class AdmobAdAgent : MonoBehaviour
{
	public static Action OnReceiveAd;
	public static Action<string> OnFailedToReceiveAd;
	public static Action OnPresentScreen;
	public static Action OnDismissScreen;
	public static Action OnLeaveApplication;
	public static Action OnReceiveAdInterstitial;
	public static Action<string> OnFailedToReceiveAdInterstitial;
	public static Action OnPresentScreenInterstitial;
	public static Action OnDismissScreenInterstitial;
	public static Action OnLeaveApplicationInterstitial;
	public static Action OnAdShown;
	public static Action OnAdHidden;

	static GameObject retained;

	/// <summary>Keeps the first listener object of the scene; a second one is destroyed.</summary>
	public static void RetainGameObject(ref bool instanceFound, GameObject gameObject)
	{
		if (retained == null)
			retained = gameObject;
		else if (retained != gameObject)
			Destroy(gameObject);
		instanceFound = true;
	}
}
