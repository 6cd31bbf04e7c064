using UnityEngine;

public class DownloadBundleVersionScript : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        // Failure is only logged, so later bundle loads go ahead without version data.
        AssetBundleMagic.DownloadVersions((string versions) =>
        {
            Debug.Log("AssetBundle - Versions loaded");
        }, (string error) =>
        {
            Debug.LogWarning("AssetBundle - Unable to download asset bundle versions");
        });
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
