/*
 * Fetches the ad configuration from the service, stores it in the cache and tells
 * AdsActivePanelsManager to pick it up, retrying every five seconds while offline or after an
 * invalid response.
 */
using UnityEngine;

public class BannerDefaultScript : MonoBehaviour
{
    public AdsActivePanelsManager activePanelsHandling;

    public void GetBanner()
    {
        // Clearing the flag first stops AdsActivePanelsManager.Update from driving ads while the
        // fetch is pending.
        NorvoTorCache.instance.bannerResponseLoaded = false;
        if (ServiceInput.IsInternetReachability())
        {
            NorvoTorService.instance.DoGetBanner((WWWResponse response) =>
            {
                if (response.IsResponseValid())
                {
                    BannerResponse bannerResponse = WWWResponse.DeserializeResponse<BannerResponse>(response.text);

                    NorvoTorCache.instance.Banners = bannerResponse.data;
                    
                    // atualiza o sistema com com as Strings dos novos banners                    
                    activePanelsHandling.SendMessage("GetBannerResponse");
                }
                else
                {
                    // Invoke calls by method name, so the retry depends on this method keeping the
                    // name GetBanner.
                    Invoke("GetBanner", 5f);
                }
            });
        }
        else
        {
            Invoke("GetBanner", 5f);
        }
    }
}
