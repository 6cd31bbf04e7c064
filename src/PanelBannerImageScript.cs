/*
 * Shows a sponsor image for a set number of seconds, then lets the user close it to collect the
 * outcome. ShowBannerImage stores the ids, duration and flags, shows an optional promo message for
 * two seconds, and loads the image. ShowBtCloseWithDelay hides ad banners and counts down until
 * the close button appears. BannerSeenComplete tears the panel down, then posts the tour answer or
 * grants a life or T-dollars, and reports a nonzero sponsor content id as seen. BannerFailed tears
 * down the panel and shows an error popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelBannerImageScript : MonoBehaviour {

	[Header("Components")]
    public bool isDebug;
    public AdsSponsor adsSponsor;
    public AdsEngineHelper adsEngineHelper;
    public ImageLoading bannerImageLoading;
    public GameObject spBackgroundClose;
    public GameObject panelHome;
    public PanelHomeScript panelHomeScript;
    public UILabel lblCountDown;
    public DoGainUserScoreScript doGainUserScore;
    /// <summary>
    /// Seconds before the close button appears; StartCountDown lowers it for the label.
    /// </summary>
    private int duration;
    private int imageId;
    private int sponsorContentId;

    /// <summary>
    /// True means closing posts the tour answer; false means closing grants a life or T-dollars,
    /// depending on isGainLife.
    /// </summary>
    private bool isInsideTour;

    private bool isGainLife;

    private void Awake()
    {
        // Every part starts hidden until ShowBannerImage and ShowBtCloseWithDelay switch it on.
        spBackgroundClose.SetActive(false);
        bannerImageLoading.gameObject.SetActive(false);
        lblCountDown.gameObject.SetActive(false);
    }

    public void ShowBannerImage(Dictionary<string, string> configParamsDict, bool isInsideTour, bool isGainLife) {
        // image_id, duration and sponsor_content_id must be present and numeric, or the indexer or
        // int.Parse throws.
        imageId = int.Parse(configParamsDict["image_id"]);
        duration = int.Parse(configParamsDict["duration"]);
        sponsorContentId = int.Parse(configParamsDict["sponsor_content_id"]);
        lblCountDown.text = duration.ToString();
        this.isInsideTour = isInsideTour;
        this.isGainLife = isGainLife;

        // With a promo message, the promo panel is shown without its slider for two seconds before
        // the image loads; without one, the image loads at once.
        if (configParamsDict.ContainsKey("message_promo"))
        {
            PanelMessagePromoScript.Instance.SetMessagePromo(configParamsDict["message_promo"]);
            PanelMessagePromoScript.Instance.EnableSlider(false);
            PanelMessagePromoScript.Instance.Show(true);

            Invoke("ShowImage", 2f);
        }
        else
        {
            ShowImage();
        }
    }

    private void ShowImage()
    {
        gameObject.SetActive(true);
        bannerImageLoading.gameObject.SetActive(true);
        bannerImageLoading.LoadImageWithId(imageId);
    }

    public void ShowBtCloseWithDelay()
    {
        adsEngineHelper.HideAllBanner();
        bannerImageLoading.GetComponent<UITexture>().MakePixelPerfect();
        lblCountDown.gameObject.SetActive(true);
        // The label ticks down once a second while Invoke waits duration seconds. Example: with
        // duration 5 the label reads 5, drops by one each second, and after five seconds
        // ShowBtClose stops the ticks and hides it.
        InvokeRepeating("StartCountDown", 1f, 1f);
        PanelMessagePromoScript.Instance.Show(false);
        Invoke("ShowBtClose", duration);
    }

    void ShowBtClose() {
        CancelInvoke("StartCountDown");
        lblCountDown.gameObject.SetActive(false);
        spBackgroundClose.SetActive(true);
    }

    /// <summary>
    /// Called by UIButton Event's 
    /// </summary>
    public void BannerSeenComplete() {
        spBackgroundClose.SetActive(false);
        bannerImageLoading.gameObject.SetActive(false);
        // Clearing the texture reference leaves the UITexture empty for the next load.
        bannerImageLoading.GetComponent<UITexture>().mainTexture = null;
        gameObject.SetActive(false);
        if (isInsideTour)
        {
            adsSponsor.SendAnswerAds();
        }
        else
        {
            if (isGainLife)
            {
                doGainUserScore.DoGainLife();
            }
            else if(!isGainLife)
            {
                //DoGainTdollar
                doGainUserScore.DoGainTDollars();
            }
        }
        // A sponsor content id of 0, as passed for tour images, skips the seen report.
        if (sponsorContentId != 0)
            DoPostSponsorContent();
    }

    /// <summary>
    /// Tears down the panel and promo message, returns home if the home panel is not active, and
    /// shows the given error popup.
    /// </summary>
    public void BannerFailed(int imageId, int errorMessageCode, ServicePopUp.ErrorMessageType errorMessageCodeType)
    {
        PanelMessagePromoScript.Instance.Show(false);
        spBackgroundClose.SetActive(false);
        bannerImageLoading.gameObject.SetActive(false);
        gameObject.SetActive(false);
        bannerImageLoading.GetComponent<UITexture>().mainTexture = null;
        if (!panelHome.activeInHierarchy)
        {
            panelHomeScript.BackToHome();
        }
        ServicePopUp.ShowPopUpError(errorMessageCodeType, errorMessageCode, false);
    }

    /// <summary>
    /// Decrements the stored duration itself, so after a countdown the field no longer holds the
    /// original seconds.
    /// </summary>
    void StartCountDown() {
        duration--;
        lblCountDown.text = duration.ToString();
    }

    private void DoPostSponsorContent()
    {
        // Reports the sponsor content as seen for the current user. On success, the id is logged
        // only when isDebug is set; nothing else uses the response.
        NorvoTorService.instance.DoPostSponsorContent(NorvoTorCache.instance.User.id, sponsorContentId, (response) => {

            GenericResponse responseObject = WWWResponse.DeserializeResponse<GenericResponse>(response.text);

            if (responseObject.success)
            {
                if (isDebug)
                {
                    Debug.Log("Sponsor seen: " + sponsorContentId);
                }
            }
        });
    }
}
