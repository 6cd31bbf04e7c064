/*
 * Plays a sponsor's promo video for a tour item. It shows the promo message, waits two seconds,
 * then downloads the video or plays a cached copy through VideoManager. The outcome methods either
 * post the item's first answer and advance the tour, or return home with an error popup. The
 * banner methods only log errors.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdsSponsor : QuestionSendResponse, AdsInterface
{

      /// <summary>
      /// Keys of the dictionary that AdsEngineHelper builds for sponsor video items.
      /// </summary>
      public const string URL = "url";
    public const string MESSAGE_PROMO = "message_promo";
    public const string DURATION = "duration";
    public const string IMAGE_ID = "image_id";
    public const string SPONSOR_CONTENT_ID = "sponsor_content_id";

    public VideoManager videoManager;
    public AdsEngineHelper adsEngineHelper;

    public GameObject panelHome;
    private string url;
    private int duration;

    public string GetAdsType()
    {
        return string.Empty;
    }

    public void ShowBanner(Dictionary<string, string> configParamsDict, TabletCheckScript tabletCheck)
    {
        Debug.LogError("Sponsor Ads Show Banner - Not implemented yet");
    }

    public void HideBanner()
    {
        Debug.LogError("Sponsor Ads Hide Banner - Not implemented yet");
    }

    /// <summary>
    /// url, duration and message_promo must be present; a missing key makes the indexer throw, and
    /// a non-numeric duration makes int.Parse throw.
    /// </summary>
    public void ShowAdsInterstitial(Dictionary<string, string> configParamsDict, bool defaultInterstitial)
    {
        url = configParamsDict[URL];
        duration = int.Parse(configParamsDict[DURATION]);

        PanelMessagePromoScript.Instance.SetMessagePromo(configParamsDict[MESSAGE_PROMO]);
        PanelMessagePromoScript.Instance.EnableSlider(true);
        PanelMessagePromoScript.Instance.Show(true);

        // The delay leaves the promo message on screen first. DownloadVideo uses the url and
        // duration stored above.
        Invoke("DownloadVideo", 2f);
    }

    private void DownloadVideo()
    {

            // Connectivity is checked again after the delay; if offline, the promo panel closes
            // and the network error popup appears.
            if (ServiceInput.IsInternetReachability())
            {

                string fileToSave = DownloadVideoManagerScript.instance.GenerateNameVideo(url);
                string urlLocalPath = DownloadVideoManagerScript.instance.FINAL_PATH_VIDEO + fileToSave;
                // A video already saved under the generated name plays at once with the slider set
                // to full; otherwise a download starts with the same duration and VideoManager.
                if (!DownloadVideoManagerScript.instance.VideoExists(urlLocalPath))
                {
                    DownloadVideoManagerScript.instance.DownloadVideoToURL(url, fileToSave, duration, 0, videoManager);
                }
                else
                {
                    PanelMessagePromoScript.Instance.SliderProgressUpdate(1);
                    videoManager.PlayVideo(urlLocalPath, duration, 0);
                }
            }
            else
            {
                PanelMessagePromoScript.Instance.Show(false);
                adsEngineHelper.VideoFailedNoConnection();

            }
    }
    /// <summary>
    /// Posts the current item's first answer and, if the tour is not completed, advances through
    /// the correct-answer popup. PanelBannerImageScript also calls it after a tour image.
    /// </summary>
    public void SendAnswerAds()
    {
        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];

        DoPostTourItemAnswer(answer, false, "0", delegate {
            if (!NorvoTorCache.instance.UserTour.completed)
            {
                PopUpManagerScript.instance.popupAnswerCorrect.OnNextClick();
            }
        });
    }

    public void VideoComplete()
    {
        SendAnswerAds();
    }

    /// <summary>
    /// VideoFailed and VideoError differ only in error code: SKIP_VIDEO_ERROR_CODE here,
    /// VIDEO_ERROR_DOWNLOAD below.
    /// </summary>
    public void VideoFailed()
    {
        if (!panelHome.activeInHierarchy)
        {
            panelHomeScript.BackToHome();
        }
        PanelMessagePromoScript.Instance.Show(false);
        int errorCode = ServicePopUp.SKIP_VIDEO_ERROR_CODE;
        ServicePopUp.ErrorMessageType errorType = ServicePopUp.ErrorMessageType.ApplicationError;
        ServicePopUp.ShowPopUpError(errorType, errorCode, false);
    }


    public void VideoError()
    {
        if (!panelHome.activeInHierarchy)
        {
            panelHomeScript.BackToHome();
        }
        PanelMessagePromoScript.Instance.Show(false);
        int errorCode = ServicePopUp.VIDEO_ERROR_DOWNLOAD;
        ServicePopUp.ErrorMessageType errorType = ServicePopUp.ErrorMessageType.ApplicationError;
        ServicePopUp.ShowPopUpError(errorType, errorCode, false);
    }
}
