/*
 * Decides which ad engine or sponsor content to show, whether for the current tour item, a view's
 * banner or a rewarded video. It hands the work to AdsUnity, AdsAdmob, AdsSponsor or
 * PanelBannerImageScript. The engine is chosen by comparing the adsType string with the ADS_TYPE
 * constants, and config strings are split into dictionaries by ServiceInput.SplitAdsConfigParams.
 * AdsBannerEnabled gates every banner request, and oldOverrideDefault records whether the last
 * banner was an override. Without a connection, sponsor items end in a network error popup, while
 * other items post their answer and move on.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdsEngineHelper : QuestionSendResponse
{

    public TabletCheckScript tabletCheck;
    [Header("Ads Engines")]
    public AdsUnity adsUnity;
    public AdsAdmob adsAdmob;
    public AdsSponsor adsSponsor;

    public PanelBannerImageScript panelBannerImageScript;

    /// <summary>
    /// adsType values are matched against these constants with exact, case-sensitive Equals.
    /// </summary>
    public const string ADS_TYPE_UNITY_ADS = "UNITY ADS";
    public const string ADS_TYPE_ADSWORDS = "ADSWORDS";
    public const string ADS_TYPE_ADMOB = "ADMOB";
    /// <summary>
    /// Tour item type that marks sponsor content, whose sponsorContentType is then compared with
    /// VIDEO and IMMAGINE.
    /// </summary>
    public const string SPONSOR_CONTENT = "tour_item_type.sponsor_content";
    public const string SPONSOR_TYPE_VIDEO = "VIDEO";
    public const string SPONSOR_TYPE_IMMAGINE = "IMMAGINE";
    public const string ADS_NONE = "";


    public AdsActivePanelsManager activePanelsHandling;

    /// <summary>
    /// True when the last ShowBanner call was an override; ShowBanner then skips the next
    /// non-override request.
    /// </summary>
    private bool oldOverrideDefault = false;

    public bool AdsBannerEnabled { get; set; }
    void Awake()
    {
        // Banners start enabled. Setting this false makes ShowDefaultBanner and ShowBanner return
        // without doing anything.
        AdsBannerEnabled = true;
        
    }

    public void ShowAdsInterstitial()
    {
        TourItem currentTourItem = NorvoTorCache.instance.CurrentTourItem;
        if (ServiceInput.IsInternetReachability())
        {
            // Sponsor items show the sponsor's own content, with the item's duration and localized
            // description as the promo message. Video goes through AdsSponsor and images through
            // PanelBannerImageScript; any other sponsorContentType shows nothing.
            if (currentTourItem.type.Equals(SPONSOR_CONTENT))
            {
                #region Message Promo
                Dictionary<string, string> dictParams = new Dictionary<string, string>();

                dictParams.Add("duration", currentTourItem.sponsorContentId.duration.ToString());
                dictParams.Add("message_promo", AbstractPanelQuestion.GetTourItemDescriptionLocalizated(currentTourItem));
                #endregion Message Promo

                if (currentTourItem.sponsorContentId.sponsorContentType.Equals(SPONSOR_TYPE_VIDEO))
                {
                    dictParams.Add("url", currentTourItem.sponsorContentId.url);
                    adsSponsor.ShowAdsInterstitial(dictParams, true);
                }
                else if (currentTourItem.sponsorContentId.sponsorContentType.Equals(SPONSOR_TYPE_IMMAGINE))
                {
                    dictParams.Add("image_id", currentTourItem.sponsorContentId.bannerImageId.id.ToString());
                    // A sponsor content id of 0 makes PanelBannerImageScript skip its
                    // sponsor-content post after viewing.
                    dictParams.Add("sponsor_content_id", "0");
                    // true, false: the image is inside a tour, so closing it posts the tour answer
                    // instead of granting a life or credits.
                    panelBannerImageScript.ShowBannerImage(dictParams, true, false);
                }
            }
            else
            {
                // Other items carry their own engine type and config string and are sent as
                // non-default interstitials, so the engine posts the answer itself.
                string adsType = currentTourItem.adsEngineId.adsType;
                string configParams = currentTourItem.adsEngineId.configParams;

                Dictionary<string, string> configParamsDict = ServiceInput.SplitAdsConfigParams(configParams);

                ShowAdsInterstitialBtAdsType(adsType, configParamsDict, false);
            }
        }
        else
        {
            Debug.Log("No Internet, interstiziale non caricato");
            if (currentTourItem.type.Equals(SPONSOR_CONTENT))
            {
                VideoFailedNoConnection();
            }
            else
            {
                // Offline, a non-sponsor item skips its ad: the first answer is posted and the
                // tour moves to the next item. The answer list must not be empty.
                TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
                DoPostTourItemAnswer(answer, false, "0", delegate
                {
                        PopUpManagerScript.instance.popupAnswerCorrect.OnNextClick();
                });
            }
            
        }
    }
    /// <summary>
    /// Default interstitials are not tied to a tour step, so the engines skip the answer post and
    /// only restart music when the ad ends.
    /// </summary>
    public void ShowDefaultAdsInterstitial(string adsType, string configParams)
    {
        Dictionary<string, string> configParamsDict = ServiceInput.SplitAdsConfigParams(configParams);
        ShowAdsInterstitialBtAdsType(adsType, configParamsDict, true);
    }

    /// <summary>
    /// Music stops before any engine plays. An adsType other than UNITY ADS or ADMOB leaves music
    /// stopped and shows nothing.
    /// </summary>
    private void ShowAdsInterstitialBtAdsType(string adsType, Dictionary<string, string> configParamsDict, bool defaultInterstitial)
    {
        MusicManagerScript.instance.PlayMusic(MusicManagerScript.instance.NONE);
        if (adsType.Equals(ADS_TYPE_UNITY_ADS))
        {
            adsUnity.ShowAdsInterstitial(configParamsDict, defaultInterstitial);
        }
        else if (adsType.Equals(ADS_TYPE_ADMOB))
        {
            adsAdmob.ShowAdsInterstitial(configParamsDict, defaultInterstitial);
        }
    }

    #region BANNERS
    /// <summary>
    /// Looks up the banner set for the given view and falls back to the HOME_BANNER entry; if
    /// neither exists, nothing changes. Both are shown as non-override requests.
    /// </summary>
    public void ShowDefaultBanner(string view)
    {
        if (!AdsBannerEnabled)
        {

            return;
        }

        Banner banner = activePanelsHandling.GetBanner(view);

        if(banner != null)
        {
            string adsType = banner.adsEngineId.adsType;
            string configParams = banner.adsEngineId.configParams;
            ShowBanner(adsType, configParams, false);
        }
        else
        {
            Banner defaultBanner = activePanelsHandling.GetBanner("HOME_BANNER");
            if (defaultBanner != null)
            {
                string adsType = defaultBanner.adsEngineId.adsType;
                string configParams = defaultBanner.adsEngineId.configParams;
                ShowBanner(adsType, configParams, false);
            }
        }
    }

    #endregion BANNERS
    /// <summary>
    /// Rewarded videos are always passed as default (true), so the engine's callbacks go to the
    /// life or credits popup instead of the tour. Any other adsType does nothing.
    /// </summary>
    public void ShowRewardedVideo(string adsType, string configParams, bool isEarnsCredits, bool isEarnsLife)
    {

        Dictionary<string, string> configParamsDict = ServiceInput.SplitAdsConfigParams(configParams);
        if (adsType.Equals(ADS_TYPE_UNITY_ADS))
        {
            adsUnity.ShowAdsInterstitial(configParamsDict, true, isEarnsCredits, isEarnsLife);
        }
        else if (adsType.Equals(ADS_TYPE_ADMOB))
        {
            adsAdmob.ShowRewardedVideo(configParamsDict, true, isEarnsCredits, isEarnsLife);
        }
    }

    /// <summary>
    /// Sets the flag that ShowBanner reads; true makes the next non-override ShowBanner call skip
    /// showing.
    /// </summary>
    public void ForceOverrideDefault(bool value)
    {
        this.oldOverrideDefault = value;
    }

    public void ShowBanner(string adsType, string configParams, bool overrideDefault)
    {

        if (!AdsBannerEnabled)
        {

            return;
        }

        // Example: an override banner sets the flag. The next default request is skipped but
        // clears the flag, so the default request after that is shown.
        if (overrideDefault || !oldOverrideDefault)
        {
            Dictionary<string, string> configParamsDict = ServiceInput.SplitAdsConfigParams(configParams);
            ShowOrHideBanner(adsType, configParamsDict);
        }
        oldOverrideDefault = overrideDefault;
    }

    /// <summary>
    /// An empty type matches no engine, so the AdMob engine hides its banner.
    /// </summary>
    public void HideAllBanner()
    {
        ShowOrHideBanner(string.Empty, null);
    }

    /// <summary>
    /// Show Banner - If i null Hide ALL
    /// </summary>
    /// <param name="adsType"></param>
    /// <param name="configParamsDict"></param>
    private void ShowOrHideBanner(string adsType, Dictionary<string, string> configParamsDict)
    {
        
        // AdMob is the only engine in the list. It shows its banner when its GetAdsType equals
        // adsType and hides it otherwise.
        List<AdsInterface> adsComponents = new List<AdsInterface>();

        adsComponents.Add(adsAdmob);

        foreach (AdsInterface component in adsComponents)
        {
            if (component.GetAdsType().Equals(adsType))
            {
                component.ShowBanner(configParamsDict, tabletCheck);
            }
            else
            {
                component.HideBanner();
            }
        }
    }

    private void ShowNextPanel()
    {
        if(!NorvoTorCache.instance.UserTour.completed)
            PopUpManagerScript.instance.popupAnswerCorrect.OnNextClick();
    }

    /// <summary>
    /// Returns to the home panel if it is not active, then shows the network error popup.
    /// </summary>
    public void VideoFailedNoConnection()
    {
        if (!panelHomeScript.gameObject.activeInHierarchy)
        {
            panelHomeScript.BackToHome();
        }
        int errorCode = ServicePopUp.NETWORK_ERROR_CODE;
        ServicePopUp.ErrorMessageType errorType = ServicePopUp.ErrorMessageType.HttpError;
        ServicePopUp.ShowPopUpError(errorType, errorCode, false);
    }
}
