/*
 * Shows AdMob banners, interstitials and rewarded videos from a config dictionary, then sends the
 * end of each ad to the tour or to a reward popup. Each public Show call first copies the unit ids
 * out of the dictionary with SetAdsParameters. Interstitial close and load-failure events are
 * subscribed in Start, and rewarded-video events are subscribed in InitAndroidRewardedVideo. The
 * Show calls set defaultInterstitial, isEarnLife and isEarnCredits, and OnFinished and OnFailed
 * read them, so a callback always acts on the flags of the latest request. A tour-step
 * interstitial posts the current item's first answer before the ad starts.
 */
using SA.Common.Pattern;
using System;
using System.Collections.Generic;

public class AdsAdmob : QuestionSendResponse, AdsInterface
{

	/// <summary>
	/// Reward popups told when a rewarded video ends; isEarnLife and isEarnCredits decide which one
	/// is used.
	/// </summary>
	public PopUpEarnsTDollarsScript popUpEarnsTDollarsScript;
    public PopUpEarnsLifeScript popUpEarnsLifeScript;

    public AdmobAdAgent admobAgent;

    #region param ADMOB
    /// <summary>
    /// Set by SetAdsParameters on every Show call; each is an empty string when its key is missing.
    /// </summary>
    private string interstitialIdAndroid;
    private string interstitialIdIos;

    private string bannerIdIos;
    private string bannerAndroidId;

    private bool testMode;
    #endregion param ADMOB


    /// <summary>
    /// Set by each Show call. False marks an ad tied to a tour step, whose end advances the tour
    /// through DoNextClick.
    /// </summary>
    private bool defaultInterstitial;

    // For handle callback
    GoogleMobileAdBanner banner;
   
    /// <summary>
    /// Reward flags set by ShowRewardedVideo and cleared by whichever callback consumes them.
    /// </summary>
    private bool isEarnCredits = false;
    private bool isEarnLife = false;

    private void Start() {

		#region Default Interstitial
		// Removing the handlers before adding them keeps a single subscription, so one close
		// cannot run OnFinished twice.
		AndroidAdMob.Client.OnInterstitialClosed -= OnFinished;
		AndroidAdMob.Client.OnInterstitialFailedLoading -= OnFailed;

		AndroidAdMob.Client.OnInterstitialClosed += OnFinished;
		AndroidAdMob.Client.OnInterstitialFailedLoading += OnFailed;
		#endregion Default Interstitial
	}

	public string GetAdsType() {
        return "ADMOB";
    }

    #region BANNER

    public void ShowBanner(Dictionary<string, string> configParamsDict, TabletCheckScript tabletCheck)
    {

        SetAdsParameters(configParamsDict);

        UnityEngine.Debug.Log("1. Google AdMob Banner - Init ADS");
        InitAndroidAd();
        UnityEngine.Debug.Log("2. Google AdMob Banner - Pre");

        if (banner != null)
        {
            AndroidAdMob.Client.DestroyBanner(banner.id);
        }

        // Phones get the fixed BANNER size and tablets SMART_BANNER; either way the banner is
        // anchored at the bottom centre.
        GADBannerSize sizeBanner = GADBannerSize.BANNER;
        if (tabletCheck.IsTablet())
        {
            sizeBanner = GADBannerSize.SMART_BANNER;
        }

        banner = AndroidAdMob.Client.CreateAdBanner(UnityEngine.TextAnchor.LowerCenter, sizeBanner);

        UnityEngine.Debug.Log("3. Google AdMob Banner - Post");

    }

    public void HideBanner()
    {
        if (banner != null)
        {
            banner.Hide();
        }

    }
    #endregion BANNER

    #region INTERSTIZIALI
    /// <summary>
    /// For a tour step the ad starts only inside the answer-post callback, after the correct-answer
    /// popup is hidden and the popup sound is cleared; a default interstitial starts at once.
    /// </summary>
    public void ShowAdsInterstitial(Dictionary<string, string> configParamsDict, bool defaultInterstitial)
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(true);
        this.defaultInterstitial = defaultInterstitial;
        SetAdsParameters(configParamsDict);
        if (!defaultInterstitial)
        {
            // Posts the item's first answer, so tourItemAnswerList must have at least one entry or
            // the index throws.
            TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
            DoPostTourItemAnswer(answer, false, "0", delegate
            {
                PopUpManagerScript.instance.popupAnswerCorrect.Visible(false);
                MusicManagerScript.instance.PlaySoundPopup(MusicManagerScript.instance.NONE);
                UnityEngine.Debug.Log("1. Google AdMob Interstitial - Init ADS");
                InitAndroidAd();
                UnityEngine.Debug.Log("2. Google AdMob Interstitial - Pre");
                AndroidAdMob.Client.StartInterstitialAd();
                UnityEngine.Debug.Log("3. Google AdMob Interstitial- Post");
            });
        }
        else
        {
            UnityEngine.Debug.Log("1. Google AdMob Interstitial - Init ADS Default");
            InitAndroidAd();
            UnityEngine.Debug.Log("2. Google AdMob Interstitial - Pre Default");
            AndroidAdMob.Client.StartInterstitialAd();
            UnityEngine.Debug.Log("3. Google AdMob Interstitial- Post Default");
        }
    }
    #endregion INTERSTIZIALI

    /// <summary>
    /// Destroys and forgets any current banner, then initializes the client with the Android banner
    /// id and sets the interstitial unit id. ShowBanner and ShowAdsInterstitial both call it, so
    /// the ids always come from the latest config.
    /// </summary>
    private void InitAndroidAd()
    {

        if (banner != null)
        {
            AndroidAdMob.Client.DestroyBanner(banner.id);
            banner = null;
        }

        AndroidAdMob.Client.Init(bannerAndroidId);

        AndroidAdMob.Client.SetInterstisialsUnitID(interstitialIdAndroid);
    }

    #region INFO_INTERSTITIAL  
 

    private void SetAdsParameters(Dictionary<string, string> configParamsDict)
    {

        // A missing key becomes an empty string; for example, a dictionary without BANNERIOSID
        // leaves bannerIdIos empty.
        interstitialIdAndroid = configParamsDict.ContainsKey("INTERSTITIALANDROIDID") ? configParamsDict["INTERSTITIALANDROIDID"] : string.Empty;
        interstitialIdIos = configParamsDict.ContainsKey("INTERSTITIALIOSID") ? configParamsDict["INTERSTITIALIOSID"] : string.Empty;

        bannerAndroidId = configParamsDict.ContainsKey("BANNERANDROIDID") ? configParamsDict["BANNERANDROIDID"] : string.Empty;
        bannerIdIos = configParamsDict.ContainsKey("BANNERIOSID") ? configParamsDict["BANNERIOSID"] : string.Empty;

        // TESTMODE is compared case-insensitively, and a missing or unparsable value defaults to
        // true. For example, "False" gives false and "no" gives true.
        testMode = configParamsDict.ContainsKey("TESTMODE") && ((configParamsDict["TESTMODE"].ToLower().Equals("true") || configParamsDict["TESTMODE"].ToLower().Equals("false"))) ? Convert.ToBoolean(configParamsDict["TESTMODE"].ToLower()) : true;
        
    }
    #endregion INFO_INTERSTITIAL

    #region REWARDED_VIDEO
    /// <summary>
    /// Stores the flags the callbacks read, then loads the video; HandleOnRewardedVideoLoaded shows
    /// it once it has loaded.
    /// </summary>
    public void ShowRewardedVideo(Dictionary<string, string> configParamsDict, bool defaultInterstitial, bool isEarnCredits, bool isEarnLife)
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(true);
        this.isEarnCredits = isEarnCredits;
        this.isEarnLife = isEarnLife;
        this.defaultInterstitial = defaultInterstitial;
        SetAdsParameters(configParamsDict);
        InitAndroidRewardedVideo();
    }


    private void InitAndroidRewardedVideo()
    {
        // The rewarded unit id is taken from the INTERSTITIALANDROIDID config key.
        Singleton<AndroidAdMobController>.Instance.SetRewardedVideoAdUnitID(interstitialIdAndroid);
        // Handlers are removed before they are added, so repeated rewarded requests do not stack
        // subscriptions or fire callbacks more than once.
        Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed -= HandleOnRewardedVideoAdClosed;
        Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded -= HandleOnRewardedVideoLoaded;
        Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdFailedToLoad -= OnFailed;
        Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdClosed += HandleOnRewardedVideoAdClosed;
        Singleton<AndroidAdMobController>.Instance.OnRewardedVideoLoaded += HandleOnRewardedVideoLoaded;
        Singleton<AndroidAdMobController>.Instance.OnRewardedVideoAdFailedToLoad += OnFailed;
        Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();
    }

    void HandleOnRewardedVideoLoaded()
    {
        Singleton<AndroidAdMobController>.Instance.ShowRewardedVideo();
    }

    /// <summary>
    /// A closed rewarded video goes through OnFinished, the same path as a closed interstitial.
    /// </summary>
    void HandleOnRewardedVideoAdClosed()
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(false);
        OnFinished();
    }

    private void InitIosRewardedVideo()
    {
        AdmobAd.Instance().Init(interstitialIdIos);
    }
    #endregion REWARDED_VIDEO

    #region Delegate

    /// <summary>
    /// Branch order matters. A tour ad advances the tour, and a default ad with no reward flag
    /// restarts random music. Otherwise life is checked before credits, and the consumed flag is
    /// reset so a later plain ad does not grant the reward again. Example: defaultInterstitial true
    /// and isEarnLife true lead to the life popup's OnVideoComplete.
    /// </summary>
    public void OnFinished()
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(false);
        UnityEngine.Debug.Log("Google AdMob - OnFinished");
        if (!defaultInterstitial)
        {
            DoNextClick();
        }
        else if (defaultInterstitial && !isEarnLife && !isEarnCredits)
        {
            MusicManagerScript.instance.PlayMusicRandom();
        }
        else if (isEarnLife)
        {
            isEarnLife = false;
            popUpEarnsLifeScript.OnVideoComplete();
        }
        else if (isEarnCredits)
        {
            isEarnCredits = false;
            popUpEarnsTDollarsScript.OnVideoComplete();
        }



    }

    /// <summary>
    /// Same branches as OnFinished, but the reward popups receive OnVideoError. It handles both
    /// interstitial and rewarded load failures, and the error code is only logged.
    /// </summary>
    public void OnFailed(int errorCode)
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(false);

        UnityEngine.Debug.Log("Google AdMob - OnFailed " + errorCode);
        if (!defaultInterstitial)
        {
            DoNextClick();
        }
        else if (defaultInterstitial && !isEarnLife && !isEarnCredits)
        {
            MusicManagerScript.instance.PlayMusicRandom();
        }
        else if (isEarnLife)
        {
            isEarnLife = false;
            popUpEarnsLifeScript.OnVideoError();
        }
        else if (isEarnCredits)
        {
            isEarnCredits = false;
            popUpEarnsTDollarsScript.OnVideoError();
        }
    }

    #endregion Delegate

    /// <summary>
    /// If the user's tour is not completed, it moves to the next item through the correct-answer
    /// popup; otherwise it restarts music and shows that popup again.
    /// </summary>
    private void DoNextClick()
    {
        if (!NorvoTorCache.instance.UserTour.completed)
        {
            PopUpManagerScript.instance.popupAnswerCorrect.OnNextClick();
        }
        else
        {
            MusicManagerScript.instance.PlayMusicRandom();
            PopUpManagerScript.instance.popupAnswerCorrect.Visible(true);
        }
    }
}
