using System.Collections.Generic;

/// <summary>
/// An ad engine (AdMob, Unity Ads, sponsor); GetAdsType is the adsType the server names it by.
/// </summary>
public interface AdsInterface
{
    string GetAdsType();
    void ShowBanner(Dictionary<string, string> configParamsDict, TabletCheckScript tabletCheck);
    void HideBanner();
    void ShowAdsInterstitial(Dictionary<string, string> configParamsDict, bool defaultInterstitial);
}
