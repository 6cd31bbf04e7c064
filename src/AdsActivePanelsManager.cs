/*
 * Drives banner and interstitial ads from whichever configured panel is currently visible. Every
 * frame, once the cache reports a loaded banner response, it picks the first visible panel from
 * each inspector list. It then looks up that panel's ad configuration by a "view_type" key in the
 * banners array and asks the ads helper to show it. Remembered last-panel state makes each show
 * happen once per panel change rather than every frame, and the banner is hidden once when no
 * listed panel is visible. Reward and post-shoot interstitials are looked up directly by fixed
 * keys instead of by panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdsActivePanelsManager : MonoBehaviour
{
    public AdsEngineHelper adsEngineHelper;
    public PanelDashBoardScript panelDashboard;

    [Header("Panels with banner")]
    public List<BannerViewType> panelsWithBanner = new List<BannerViewType>();

    [Header("Panels with interstitial")]
    public List<BannerViewType> panelsWithInterstitial = new List<BannerViewType>();

    public PopUpEarnsLifeScript popUpEarnsLifeScript;
    public PopUpEarnsTDollarsScript popUpEarnsTDollarsScript;

    public const string TYPE_BANNER = "BANNER";
    public const string TYPE_INTERSTITIAL = "INTERSTITIAL";
    public const string VIEW_HOME_BANNER = "HOME_BANNER";
    public const string VIEW_INSTANT_WIN_BANNER = "SLOT_BANNER";
    public const string VIEW_QUESTION_BANNER = "QUESTION_BANNER";
    public const string VIEW_HOME_INTERSTITIAL = "HOME_INTERSTITIAL";
    public const string VIEW_INSTANT_WIN_INTERSTITIAL = "SLOT_INTERSTITIAL";
    public const string REWARD_INTERSTITIAL = "REWARD_INTERSTITIAL";
    public const string SLOT_SHOOT_INTERSTITIAL = "SLOT_SHOOT_INTERSTITIAL";

    /// <summary>
    /// Ad configurations copied from the cache by GetBannerResponse; every lookup in GetBanner
    /// searches this array.
    /// </summary>
    private Banner[] banners;
    /// <summary>
    /// Panel whose banner was last shown; it is compared field by field with the current panel so
    /// the helper is called only when the visible panel changes.
    /// </summary>
    private BannerViewType lastBannerViewType;
    /// <summary>
    /// Same role for interstitials; ResetLastInterstitalViewType clears its view so the same panel
    /// can trigger an interstitial again.
    /// </summary>
    private BannerViewType lastBannerInterstitialViewType;
    private List<string> bannerTypeList;
    /// <summary>
    /// Set once the banner has been hidden, so HideAllBanner runs a single time per stretch with no
    /// banner panel visible.
    /// </summary>
    private bool hideBanner;
    private bool hideBannerInterstitial;

    [System.Serializable]
    public struct BannerViewType
    {
        public string viewType;
        public GameObject view;
        public bool checkChildren;
        public string viewChildrenName;

        public BannerViewType(string viewType, GameObject view, string viewChildrenName, bool checkChildren)
        {
            this.viewType = viewType;
            this.view = view;
            this.checkChildren = checkChildren;
            this.viewChildrenName = viewChildrenName;
        }
    }

    /// <summary>
    /// Only these five keys can be selected from the panel lists; REWARD_INTERSTITIAL and
    /// SLOT_SHOOT_INTERSTITIAL are reached only through their own methods.
    /// </summary>
    void Start()
    {
        bannerTypeList = new List<string>();
        bannerTypeList.Add(VIEW_HOME_BANNER);
        bannerTypeList.Add(VIEW_INSTANT_WIN_BANNER);
        bannerTypeList.Add(VIEW_QUESTION_BANNER);
        bannerTypeList.Add(VIEW_HOME_INTERSTITIAL);
        bannerTypeList.Add(VIEW_INSTANT_WIN_INTERSTITIAL);
    }

    void Update()
    {
        // Nothing runs until the cache flags a banner response as loaded, since every show goes
        // through GetBanner and the copied configurations.
        if (NorvoTorCache.instance != null && NorvoTorCache.instance.bannerResponseLoaded)
        {
            ShowOrHideDefaultBanner();
            ShowDefaultInterstitial();
        }
    }

    /// <summary>
    /// Shows the interstitial configured under SLOT_SHOOT_INTERSTITIAL; if no configuration has
    /// that key it does nothing.
    /// </summary>
    public void ShowInterstitialAfterSlotShoot()
    {
        Banner banner = GetBanner(SLOT_SHOOT_INTERSTITIAL);
        if (banner != null)
        {
            string adsBannerType = banner.adsEngineId.adsType;
            string adsBannerParams = banner.adsEngineId.configParams;
            adsEngineHelper.ShowDefaultAdsInterstitial(adsBannerType, adsBannerParams);
        }
    }

    void ShowDefaultInterstitial()
    {
        BannerViewType newBannerViewType = GetBannerViewType(panelsWithInterstitial);
        bool bannerNotNull = HasBannerType(newBannerViewType);

        // Fires only when a listed panel is visible, differs from the last one handled and the
        // dashboard is not active in the hierarchy; staying on the same panel shows nothing more.
        if (bannerNotNull &&
            !lastBannerInterstitialViewType.Equals(newBannerViewType) &&
            !panelDashboard.gameObject.activeInHierarchy)
        {
            lastBannerInterstitialViewType = newBannerViewType;
            hideBannerInterstitial = false;
            string viewType = lastBannerInterstitialViewType.viewType;
            Banner banner = GetBanner(viewType);
            if (banner != null)
            {
                string adsBannerType = banner.adsEngineId.adsType;
                string adsBannerParams = banner.adsEngineId.configParams;
                adsEngineHelper.ShowDefaultAdsInterstitial(adsBannerType, adsBannerParams);
            }
            else
            {
                Debug.LogWarning("AdsActivePanelsManager - Unable to find interstitial with type: " + viewType);
            }
        }
        else if (!bannerNotNull && hideBannerInterstitial.Equals(bannerNotNull))
        {
            // Reached on the first frame with no interstitial panel visible, while the flag is
            // still false; clearing the remembered panel lets a return to it show an interstitial
            // again. Nothing is hidden for interstitials.
            hideBannerInterstitial = true;
            lastBannerInterstitialViewType = new BannerViewType();
        }
    }

    void ShowOrHideDefaultBanner()
    {
        BannerViewType newBannerViewType = GetBannerViewType(panelsWithBanner);
        bool bannerNotNull = HasBannerType(newBannerViewType);

        // Example: the home panel becomes active, its entry differs from the remembered default
        // struct, so the banner is shown; on later frames the entries are equal and the helper is
        // not called.
        if (bannerNotNull && !lastBannerViewType.Equals(newBannerViewType))
        {
            lastBannerViewType = newBannerViewType;
            hideBanner = false;
            string viewType = lastBannerViewType.viewType;
            Banner banner = GetBanner(viewType);
            if (banner != null)
            {
                string adsBannerType = banner.adsEngineId.adsType;
                string adsBannerParams = banner.adsEngineId.configParams;
                adsEngineHelper.ShowBanner(adsBannerType, adsBannerParams, false);
            }
            else
            {
                Debug.LogWarning("AdsActivePanelsManager - Unable to find banner with type: " + viewType);
            }
        }
        else if (!bannerNotNull && hideBanner.Equals(bannerNotNull))
        {
            // hideBanner.Equals(false) holds only while hideBanner is false, so HideAllBanner runs
            // once on the change to no visible banner panel, not on every frame.
            hideBanner = true;
            lastBannerViewType = new BannerViewType();
            adsEngineHelper.HideAllBanner();
        }
    }

    /// <summary>
    /// Plays the rewarded video configured under REWARD_INTERSTITIAL, passing which reward the
    /// player chose. Without that configuration the matching popup is told of a video error, the
    /// life popup taking precedence when both flags are true; with neither flag nothing happens.
    /// </summary>
    public void ShowRewardedVideo(bool isEarnsCredits, bool isEarnsLife)
    {
        Banner banner = GetBanner(REWARD_INTERSTITIAL);
        if (banner != null)
        {
            string adsBannerType = banner.adsEngineId.adsType;
            string adsBannerParams = banner.adsEngineId.configParams;
            adsEngineHelper.ShowRewardedVideo(adsBannerType, adsBannerParams, isEarnsCredits, isEarnsLife);
        }
        else if (isEarnsLife)
        {
            popUpEarnsLifeScript.OnVideoError();
        }
        else if (isEarnsCredits)
        {
            popUpEarnsTDollarsScript.OnVideoError();
        }
    }

    /// <summary>
    /// The default struct returned by GetBannerViewType when nothing matches has a null view, which
    /// counts here as no panel found.
    /// </summary>
    bool HasBannerType(BannerViewType bannerType)
    {
        return bannerType.view != null;
    }

    /// <summary>
    /// Returns the first entry, in list order, whose panel is active in the hierarchy and whose
    /// viewType is in bannerTypeList, or a default struct. With checkChildren set, the entry
    /// instead matches when any direct child whose lowercased name contains viewChildrenName is
    /// active.
    /// </summary>
    BannerViewType GetBannerViewType(List<BannerViewType> panelsWithBannerOrInterstitialList)
    {
        BannerViewType returnBanner = new BannerViewType();

        foreach (BannerViewType newBannerViewType in panelsWithBannerOrInterstitialList)
        {
            if (newBannerViewType.checkChildren)
            {
                int count = newBannerViewType.view.transform.childCount;
                for (int i = 0; i < count; i++)
                {
                    Transform childrenView = newBannerViewType.view.transform.GetChild(i);
                    if (childrenView.name.ToLower().Contains(newBannerViewType.viewChildrenName) &&
                        childrenView.gameObject.activeInHierarchy &&
                        bannerTypeList.Contains(newBannerViewType.viewType))
                    {
                        returnBanner = newBannerViewType;
                        break;
                    }
                }

                // Stops the outer loop once a child match has set returnBanner; the inner break
                // only leaves the child loop.
                if (returnBanner.view != null)
                {
                    break;
                }
            }
            else if (newBannerViewType.view.activeInHierarchy &&
                     bannerTypeList.Contains(newBannerViewType.viewType))
            {
                returnBanner = newBannerViewType;
                break;
            }
        }

        return returnBanner;
    }

    /// <summary>
    /// Called by name through SendMessage from BannerDefaultScript after a fresh response is
    /// stored; it copies the array only while the loaded flag is set.
    /// </summary>
    void GetBannerResponse()
    {
        if (NorvoTorCache.instance.bannerResponseLoaded)
        {
            banners = NorvoTorCache.instance.Banners;
        }
    }

    /// <summary>
    /// Matches view and type joined by an underscore: an item with view "HOME" and type "BANNER"
    /// gives "HOME_BANNER", equal to VIEW_HOME_BANNER. Returns null when no item matches.
    /// </summary>
    public Banner GetBanner(string view)
    {
        return System.Array.Find(banners, item =>
        {
            return string.Format("{0}_{1}", item.view, item.type).Equals(view);
        });
    }

    /// <summary>
    /// Only the view is cleared, so the remembered struct no longer equals the current panel and
    /// the next frame shows that panel's interstitial again if it is still visible.
    /// </summary>
    public void ResetLastInterstitalViewType()
    {
        lastBannerInterstitialViewType.view = null;
    }
}
