using UnityEngine;

/// <summary>
/// Opens the app's store page so the user can rate it: the Android app link of the platform, or the
/// App Store page of I_TUNES_APP_ID when there is none.
/// </summary>
public class AppRating : MonoBehaviour
{
    public void Open()
    {
        string url = NorvoTorService.instance.URL_APP_ANDROID;
        if (string.IsNullOrEmpty(url))
        {
            url = "https://itunes.apple.com/app/id" + NorvoTorService.instance.I_TUNES_APP_ID;
        }
        Application.OpenURL(url);
    }
}
