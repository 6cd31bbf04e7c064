/*
 * Button for one platform inside a category panel: assigning platform shows its icon and
 * description. A click saves the current category path plus this platform to player prefs and
 * fires a change event. It then opens the platform home panel through the owning
 * CategoryPanelScript, resets the interstitial tracking and requests a banner. CategoryPanelScript
 * later reads the saved path back to reopen the same buttons automatically.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public class BtPlatformScript : MonoBehaviour
{
	private Platform _platform;
	[HideInInspector]
	public CategoryPanelScript categoryPanel;
	public ImageLoading platformIconImageLoading;
	public UILabel platformLabelName;
	public GameObject platformPanelHome;
	public UILabel lblPlatform;
	public BannerDefaultScript bannerDefaultScript;
	public AdsActivePanelsManager adsActivePanelsManager;
	
	[Header("Events")]
	public PlatformChangeEvent platformChangeEvent;
	private PanelStackParams panelStackParams;
	
	public Platform platform
	{
		get
		{
			return _platform;
		}
		
		set
		{
			_platform = value;
			RefreshUI( _platform.imageId.id, _platform.description);
		}
	}
	
	void Start()
	{
		panelStackParams = GetComponent< PanelStackParams >();
	}

	void RefreshUI(int imageId, string platformDescription)
	{
		platformIconImageLoading.LoadImageWithId(imageId, 1f);
		platformLabelName.text = platformDescription;
	}	
	
	public void DoClickPlatform()
	{   
		// The path is saved before OpenPlatformPanel changes the panel stack.
		SaveStack();
		platformChangeEvent.Invoke();
		lblPlatform.text = platform.description;	
        categoryPanel.OpenPlatformPanel(platform, platformPanelHome, panelStackParams);       	
        adsActivePanelsManager.ResetLastInterstitalViewType();

 		bannerDefaultScript.GetBanner();
	}
	
	public void DoClickPlatformWithDelay(float delay)
	{		
		Invoke("DoClickPlatform", delay);    
	}
	
	private void SaveStack()
	{
		Stack<GameObject> stack = categoryPanel.categoryPanelStack.stack;
		GameObject[] gameObjectsStack = stack.ToArray();

		List<string> savedCategories = new List<string> ();

		// Stack.ToArray lists the top first. Walking down from Length-2 therefore skips the bottom
		// panel and records categories from bottom to top. Example: a stack of root, A, B (bottom
		// to top) gives the array [B, A, root]; i=1 adds A, then i=0 adds B.
		for (int i = gameObjectsStack.Length - 2; i >= 0; i--) 
		{
			CategoryPanelScript gameObjectPanel = gameObjectsStack [i].GetComponent<CategoryPanelScript>();

			if(gameObjectPanel != null)
			{
				int id = gameObjectPanel.currentPlatformCategory.id;	
				savedCategories.Add("CATEGORY_ID:" + id);	
			}
		}

		savedCategories.Add("PLATFORM_ID:" + platform.id);	
		
		// Each entry gets a trailing ';', e.g. "CATEGORY_ID:4;PLATFORM_ID:9;", in the format
		// CategoryPanelScript.LoadStackSaved splits.
		string value = string.Empty;
		
		foreach(string item in savedCategories)
		{
			value = value + item + ";";
		}

		PlayerPrefUtil.Merge(CategoryPanelScript.PP_CATEGORY_STACK, value);
	}
}

[System.Serializable]
public class PlatformChangeEvent : UnityEvent
{
	
}
