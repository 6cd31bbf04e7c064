using UnityEngine;

public class AssetBundleMagicClearCacheScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Runs once per scene start, clearing the cached bundles each time.
        AssetBundleMagic.CleanBundlesCache();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
