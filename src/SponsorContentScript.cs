/*
 * Fetches one sponsor content item for the current user and shows it either as a video or as a
 * banner image. A video plays from local storage when the file named from its URL already exists,
 * with the promo slider shown full; otherwise the download manager fetches it and is handed the
 * video manager to play it. An image goes to the banner panel as string parameters together with
 * the isGainLife flag. Offline, server and HTTP failures show the usual error popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SponsorContentScript : MonoBehaviour
{
	public const string SPONSOR_TYPE_VIDEO    = "VIDEO";
	public const string SPONSOR_TYPE_IMMAGINE = "IMMAGINE";

	[Header("Component")]
	public VideoManager 		videoManager;
	public PanelBannerImageScript panelBannerImageScript;

	public void DoGetSponsorContent (bool isGainLife)
	{
		int errorMessageCode = ErrorCode.FAKE_INT_NEG_ONE;
		ServicePopUp.ErrorMessageType errorMessageCodeType = ServicePopUp.ErrorMessageType.ApplicationError;

        if (ServiceInput.IsInternetReachability())
        {
			PanelLoadingScript.Instance.ShowIndicator(true);

			NorvoTorService.instance.DoGetSponsorContent (NorvoTorCache.instance.User.id, (WWWResponse response) => 
			{
				PanelLoadingScript.Instance.ShowIndicator(false);

				bool isPopupVisible = true;

                if (response.IsResponseValid())
                {
					SponsorContentResponse sponsorContentResponse = WWWResponse.DeserializeResponse<SponsorContentResponse> (response.text);

					if (sponsorContentResponse.success)
					{
						isPopupVisible = false;

						// Only the first entry in data is used.
						SponsorContent sponsorContent = sponsorContentResponse.data [0];

						// The type must match exactly; any other type shows nothing, and no popup
						// either, since the success branch has already cleared isPopupVisible.
						if (sponsorContent.sponsorContentType.Equals (SPONSOR_TYPE_VIDEO))
						{
							PanelMessagePromoScript.Instance.SetMessagePromo (string.Empty);
							PanelMessagePromoScript.Instance.EnableSlider (true);
							PanelMessagePromoScript.Instance.Show (true);

							string url = sponsorContent.url;
							int duration = sponsorContent.duration;
							int sponsorContentId = sponsorContent.id;

							// The local path is the download folder plus a file name derived from
							// the URL, so the same URL maps to the same file and is downloaded
							// only once.
							string fileToSave = DownloadVideoManagerScript.instance.GenerateNameVideo (url);

							string urlLocalPath = DownloadVideoManagerScript.instance.FINAL_PATH_VIDEO + fileToSave;

							if (!DownloadVideoManagerScript.instance.VideoExists (urlLocalPath)) 
							{
								DownloadVideoManagerScript.instance.DownloadVideoToURL (url, fileToSave, duration, sponsorContentId, videoManager);
							} 
							else 
							{
								// An existing file needs no download, so the progress slider is
								// set straight to full before playback.
								PanelMessagePromoScript.Instance.SliderProgressUpdate (1f);

								videoManager.PlayVideo (urlLocalPath, duration, sponsorContentId);
							}
						} 
						else if (sponsorContent.sponsorContentType.Equals (SPONSOR_TYPE_IMMAGINE)) 
						{
							Dictionary<string, string> parameters = new Dictionary<string, string> ();

							// All values go in as strings under fixed keys: the banner image id,
							// the duration and the sponsor content id.
							parameters.Add ("image_id", sponsorContent.bannerImageId.id.ToString ());
							parameters.Add ("duration", sponsorContent.duration.ToString ());
							parameters.Add ("sponsor_content_id", sponsorContent.id.ToString ());

							panelBannerImageScript.ShowBannerImage (parameters, false, isGainLife);
						}					
					}
					else
					{
						errorMessageCode = sponsorContentResponse.errorMessageCode;
					}
				}
				else
				{
					errorMessageCode = (int) response.httpStatus;
				}

				if (isPopupVisible)
				{
					ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
				}
			});
		}
		else
		{
			errorMessageCode = ServicePopUp.NETWORK_ERROR_CODE;
			errorMessageCodeType = ServicePopUp.ErrorMessageType.HttpError;

			ServicePopUp.ShowPopUpError (errorMessageCodeType, errorMessageCode, false);
		}
	}
}
