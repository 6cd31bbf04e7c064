/*
 * Shows Unity Ads placements for tour steps, default interstitials and rewarded videos, then sends
 * the result to the tour or to a reward popup. A request stores the PLACEMENTID and flags and
 * checks readiness. A ready ad plays, after the tour answer is posted for a tour step; otherwise
 * the request takes the failure path. HandleShowResult maps the SDK result to OnFinished,
 * OnSkipped or OnFailed. These three share one branch order and differ only in the popup method
 * they call. The flags are instance state, so every result uses those of the latest request.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class AdsUnity : QuestionSendResponse, AdsInterface
{

    public PopUpEarnsTDollarsScript popUpEarnsTDollarsScript;
    public PopUpEarnsLifeScript popUpEarnsLifeScript;

    private string placementId;

    private bool defaultInterstitial;

    private bool isEarnCredits = false;
    private bool isEarnLife = false;

    void Start()
    {
        // Initializes the SDK with the game id and test mode already held by Advertisement.
        Advertisement.Initialize(Advertisement.gameId, Advertisement.testMode);
    }
    public string GetAdsType()
    {
        return "UNITY ADS";
    }

    public void ShowBanner(Dictionary<string, string> configParamsDict, TabletCheckScript tabletCheck)
    {
        Debug.LogError("Unity Ads Show Banner - Not implemented yet");
    }

    public void HideBanner()
    {
        Debug.LogError("Unity Ads Hide Banner - Not implemented yet");
    }

    /// <summary>
    /// Reward overload: stores the flags before the common path. The two-argument overload leaves
    /// previously set flags unchanged.
    /// </summary>
    public void ShowAdsInterstitial(Dictionary<string, string> configParamsDict, bool defaultInterstitial, bool isEarnCredits, bool isEarnLife)
    {
        this.isEarnCredits = isEarnCredits;
        this.isEarnLife = isEarnLife;
        ShowAdsInterstitial(configParamsDict, defaultInterstitial);
    }

    public void ShowAdsInterstitial(Dictionary<string, string> configParamsDict, bool defaultInterstitial)
    {
        Debug.Log("Unity Interstitial " + (defaultInterstitial ? " - Default" : string.Empty));
        PanelLoadingAdsScript.Instance.ShowIndicator(true);
        SetParameters(configParamsDict);
        this.defaultInterstitial = defaultInterstitial;
        // Readiness alone picks the path, with no waiting or retry: ready goes to
        // OnEngineInitialized, not ready to OnEngineInitializedFailed.
        if (Advertisement.IsReady(string.IsNullOrEmpty(placementId) ? "rewardedVideo" : placementId)) {
            OnEngineInitialized();
        }
        else {
            OnEngineInitializedFailed();
        }
    }

    /// <summary>
    /// For a tour step the answer is posted first; the ad plays in the post callback after the
    /// correct-answer popup is hidden. Default ads play at once.
    /// </summary>
    public void OnEngineInitialized()
    {
        if (!defaultInterstitial)
        {
            SendAnswerAds(delegate
            {
                PopUpManagerScript.instance.popupAnswerCorrect.Visible(false);
                MusicManagerScript.instance.PlaySoundPopup(MusicManagerScript.instance.NONE);

                ShowAds();
            });
        }
        else
        {
            ShowAds();
        }
    }

    /// <summary>
    /// When no ad is ready, a tour step still posts its answer, but with no callback, while a
    /// default ad goes to OnFailed.
    /// </summary>
    public void OnEngineInitializedFailed()
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(false);
        if (!defaultInterstitial)
        {
            SendAnswerAds();
        }
        else
        {
            OnFailed();
        }
    }

    private void ShowAds()
    {
        // An empty PLACEMENTID falls back to the "rewardedVideo" placement, as in the readiness
        // check before it.
        string placement = "rewardedVideo";
        if (!string.IsNullOrEmpty(placementId))
        {
            placement = placementId;
        }

        // If the placement is not ready at this point, the request ends as a failed ad.
        if (Advertisement.IsReady(placement))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(placement, options);
        }
        else
        {
            OnFailed();
        }
    }

    /// <summary>
    /// Each ShowResult goes to its own handler. Skipped is kept separate so reward popups get
    /// OnVideoFailed rather than OnVideoComplete.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                OnFinished();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                OnSkipped();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                OnFailed();
                break;
        }
    }

    private void SetParameters(Dictionary<string, string> configParamsDict)
    {

        // A missing key leaves placementId empty, which the readiness check and ShowAds treat as
        // "rewardedVideo".
        placementId = configParamsDict.ContainsKey("PLACEMENTID") ? configParamsDict["PLACEMENTID"] : string.Empty;
    }

    /// <summary>
    /// Branch order: a tour step with an unfinished tour goes to the next item, and a default ad
    /// with no reward flag restarts music. Next comes life before credits, clearing the flag used.
    /// Last, a finished tour shows the correct-answer popup. Example: a tour step with a completed
    /// tour and no flags reaches that last branch.
    /// </summary>
    private void OnFinished()
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(false);
        UnityEngine.Debug.Log("AdsUnity OnFinished");
        if (!defaultInterstitial && !NorvoTorCache.instance.UserTour.completed)
        {
            PopUpManagerScript.instance.popupAnswerCorrect.OnNextClick();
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
        else if (NorvoTorCache.instance.UserTour.completed)
        {
            PopUpManagerScript.instance.popupAnswerCorrect.Visible(true);
        }
    }

    /// <summary>
    /// Same branches as OnFinished; reward popups receive OnVideoFailed.
    /// </summary>
    private void OnSkipped()
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(false);
        UnityEngine.Debug.Log("AdsUnity OnSkipped");
        if (!defaultInterstitial && !NorvoTorCache.instance.UserTour.completed)
        {
            PopUpManagerScript.instance.popupAnswerCorrect.OnNextClick();
        }
        else if (defaultInterstitial && !isEarnLife && !isEarnCredits)
        {
            MusicManagerScript.instance.PlayMusicRandom();
        }
        else if (isEarnLife)
        {
            isEarnLife = false;
            popUpEarnsLifeScript.OnVideoFailed();
        }
        else if (isEarnCredits)
        {
            isEarnCredits = false;
            popUpEarnsTDollarsScript.OnVideoFailed();
        }
        else if (NorvoTorCache.instance.UserTour.completed)
        {
            PopUpManagerScript.instance.popupAnswerCorrect.Visible(true);
        }
    }
    /// <summary>
    /// Same branches again; reward popups receive OnVideoError. It is also reached when a default
    /// ad or the ShowAds placement is not ready.
    /// </summary>
    private void OnFailed()
    {
        PanelLoadingAdsScript.Instance.ShowIndicator(false);
        UnityEngine.Debug.Log("AdsUnity OnFailed");
        if (!defaultInterstitial && !NorvoTorCache.instance.UserTour.completed)
        {
            PopUpManagerScript.instance.popupAnswerCorrect.OnNextClick();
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
        else if (NorvoTorCache.instance.UserTour.completed)
        {
            PopUpManagerScript.instance.popupAnswerCorrect.Visible(true);
        }
    }

    private void SendAnswerAds() {
        SendAnswerAds(null);
    }

    /// <summary>
    /// Posts the current item's first answer and passes handleEvent as the post callback only when
    /// one is given. Index 0 requires a non-empty answer list.
    /// </summary>
    private void SendAnswerAds(UnityEngine.Events.UnityAction handleEvent)
    {
        TourItemAnswer answer = NorvoTorCache.instance.CurrentTourItem.tourItemAnswerList[0];
        if (handleEvent != null) {
            DoPostTourItemAnswer(answer, false, "0", handleEvent);
        } else {
            DoPostTourItemAnswer(answer, false, "0");
        }
    }
}
