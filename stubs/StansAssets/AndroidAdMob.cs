// Stand-in for Stan's Assets' Android AdMob: banners, interstitials and rewarded videos that load and show at once and are watched to the end.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public enum GADBannerSize { BANNER, SMART_BANNER }

public static class AndroidAdMob
{
	public static AndroidAdMobController Client { get { return Singleton<AndroidAdMobController>.Instance; } }
}

public class GoogleMobileAdBanner
{
	public readonly int id;
	public bool IsOnScreen { get; private set; }

	internal GoogleMobileAdBanner(int id)
	{
		this.id = id;
		IsOnScreen = true;
	}

	public void Hide()
	{
		IsOnScreen = false;
	}
}

public class AndroidAdMobController : Singleton<AndroidAdMobController>
{
	public event Action OnInterstitialClosed;
	public event Action<int> OnInterstitialFailedLoading;
	public event Action OnRewardedVideoLoaded;
	public event Action OnRewardedVideoAdClosed;
	public event Action<int> OnRewardedVideoAdFailedToLoad;
	/// <summary>Set by a test: no rewarded video is available, so its load fails.</summary>
	public bool noFill;

	string bannerUnitId, interstitialUnitId, rewardedUnitId;
	int lastBannerId;
	bool rewardedLoaded;
	readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();

	public void Init(string id)
	{
		bannerUnitId = id;
	}

	public void SetInterstisialsUnitID(string id)
	{
		interstitialUnitId = id;
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner(++lastBannerId);
		banners[banner.id] = banner;
		Debug.Log("[Ad] banner " + banner.id + " " + size + " at " + anchor + " (" + bannerUnitId + ")");
		return banner;
	}

	public void DestroyBanner(int id)
	{
		GoogleMobileAdBanner banner;
		if (banners.TryGetValue(id, out banner))
		{
			banner.Hide();
			banners.Remove(id);
		}
	}

	/// <summary>Loads and shows an interstitial; the user closes it at once.</summary>
	public void StartInterstitialAd()
	{
		Debug.Log("[Ad] interstitial (" + interstitialUnitId + ") shown and closed");
		if (OnInterstitialClosed != null)
			OnInterstitialClosed();
	}

	public void SetRewardedVideoAdUnitID(string id)
	{
		rewardedUnitId = id;
	}

	public void LoadRewardedVideo()
	{
		if (noFill)
		{
			if (OnRewardedVideoAdFailedToLoad != null)
				OnRewardedVideoAdFailedToLoad(3);
			return;
		}
		rewardedLoaded = true;
		if (OnRewardedVideoLoaded != null)
			OnRewardedVideoLoaded();
	}

	/// <summary>Shows the loaded video, watched to the end, then closed.</summary>
	public void ShowRewardedVideo()
	{
		if (!rewardedLoaded)
			return;
		rewardedLoaded = false;
		Debug.Log("[Ad] rewarded video (" + rewardedUnitId + ") watched to the end and closed");
		if (OnRewardedVideoAdClosed != null)
			OnRewardedVideoAdClosed();
	}
}
