using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays a downloaded sponsor video. There is no video player here: the file is recorded in
/// playingPath, the video "plays" for its duration, and then videoComplete is raised.
/// </summary>
public class VideoManager : MonoBehaviour
{
    [Header("Events")]
    public UnityEvent videoComplete;
    public UnityEvent videoError;

    [HideInInspector]
    public string playingPath;

    public void PlayVideo(string path, int duration, int sponsorContentId)
    {
        playingPath = path;
        Debug.Log("Play video " + path + " for " + duration + " s");
        PanelMessagePromoScript.Instance.Show(false);
        StartCoroutine(WaitVideoEnd(duration, sponsorContentId));
    }

    IEnumerator WaitVideoEnd(int duration, int sponsorContentId)
    {
        yield return new WaitForSeconds(duration);
        playingPath = null;
        // Only sponsor content (id not 0) is reported as seen, as for sponsor images.
        if (sponsorContentId != 0)
        {
            NorvoTorService.instance.DoPostSponsorContent(NorvoTorCache.instance.User.id, sponsorContentId, delegate (WWWResponse response) { });
        }
        videoComplete.Invoke();
    }
}
