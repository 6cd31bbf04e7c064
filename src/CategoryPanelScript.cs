/*
 * Drives one level of the category browser. FillCategoryPanel rebuilds the grid with one
 * BtCategoryScript button per child category and one BtPlatformScript button per platform of the
 * current category. Clicking a category pushes a new genericCategoryPanel instance through
 * OpenCategoryPanel. Clicking a platform goes through OpenPlatformPanel, which publishes the
 * platform to the NorvoTorService and NorvoTorCache singletons, reloads the mascot asset bundle
 * and sets share parameters. A path saved under PP_CATEGORY_STACK is replayed during filling:
 * matching buttons click themselves after a delay, so each new panel continues one level deeper.
 */
using UnityEngine;

using SimpleJSON;
using System;

public class CategoryPanelScript : MonoBehaviour
{
	public const string PP_CATEGORY_STACK = "category.stack";
	public const string MASCOTTE_TAG = "Mascotte";
	
	#region Public Memers
	public bool isRoot = false;
	public static int depthCounter = 1;

	[Header("Panel configuration")]
	public PanelStack categoryPanelStack;
	public GameObject genericCategoryPanel;
	public GameObject platformToursPanel;
	public GameObject panelPopUpOverlay;
	public NGUIGridSetCellScript nguiGridSetCell;
	public PanelStack panelCategoryStack;
	public GameObject panelCloud;
	public BtBackStackScript btBack;
	
	[Header("Buttons prefabs")]	
	public UIWidget btCategory;
	public UIWidget btPlatform;
	public UIGrid categoriesGrid;
	
	[Header("Labels")]
	public UILabel lblCategory;

	[HideInInspector]
	public PlatformCategory currentPlatformCategory;

	[Header("Images Background")]
	public Texture2D backgroundTexture2d;
	public UITexture backgroundTexture;
	
	public Texture2D foregroundTexture2d;
	public UITexture foregroundTexture;

	/// <summary>
	/// Entries of the saved path, e.g. "CATEGORY_ID:4", or null when nothing is saved; reloaded at
	/// the start of every FillCategoryPanel.
	/// </summary>
	private string[] stackCategories;
	#endregion

#region Private members
	private AssetBundleMascotteNotifyScript assetBundleMascotteNotify;

	private const string FACEBOOK_SHARE = "facebook_share";
	private const string FACEBOOK_INVITATION_IOS = "facebook_invitation_ios"; 
	private const string FACEBOOK_INVITATION_ANDROID = "facebook_invitation_android"; 
	private const string FACEBOOK_SHARE_IMAGE = "facebook_share_image"; 
#endregion
	
	void Start()
	{
		// The mascot bundle callback in SetMascotteAssetBundle uses this reference, so that object
		// must exist by Start.
		assetBundleMascotteNotify = GameObject.Find(AssetBundleMascotteNotifyScript.rootGameObjectName).GetComponent<AssetBundleMascotteNotifyScript>();
	}

	void OnEnable()
	{
        SetCategoryLabel();
		
		// Attached on enable and removed on disable, so inactive panels do not react to grid
		// repositions.
		categoriesGrid.onReposition += OnGridReposition;
		// Reapplies the default textures immediately and then once a second while enabled.
		InvokeRepeating("SetImagesBackgroundDefault", 0.0f, 1.0f);
	}
	
	void OnDisable()
	{
		categoriesGrid.onReposition -= OnGridReposition;		
		CancelInvoke("SetImagesBackgroundDefault");
	}

	private void SetImagesBackgroundDefault()
	{
		if(gameObject.activeInHierarchy)
		{
			backgroundTexture.mainTexture = backgroundTexture2d;
			foregroundTexture.mainTexture = foregroundTexture2d;
		}
	}

	#region Remove Anchor From Child
	private void RemoveCategoriesGridChildsAnchors()
	{		
		foreach(var childTransform in categoriesGrid.GetChildList())
		{
			var widget = childTransform.GetComponent<UIWidget>();
			
			// Each child button updates anchors only on start and has all four anchor targets
			// cleared, so the positions the grid just set are kept.
			widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
			
			widget.leftAnchor.target = null;
			widget.rightAnchor.target = null;
			widget.topAnchor.target = null;
			widget.bottomAnchor.target = null;
		}		
	}	
	
	public void OnGridReposition()
	{
		RemoveCategoriesGridChildsAnchors();
	}
	#endregion
	
	public void FillRootCategoryPanel()
	{
		// Fills only when the stack holds just the root panel; with deeper panels open nothing is
		// rebuilt.
		if(categoryPanelStack.stack.Count == 1)
		{
			FillCategoryPanel(null);
		}
	}

	private void LoadStackSaved()
	{
		if(PlayerPrefUtil.Exits(PP_CATEGORY_STACK))
		{
			string savedCategories = PlayerPrefUtil.Get(PP_CATEGORY_STACK);
			
			// RemoveEmptyEntries drops the empty piece after the trailing ';' that
			// BtPlatformScript.SaveStack writes.
			stackCategories = savedCategories.Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}
		else
		{
			stackCategories = null;
		}
	}

	private bool StackContainsID(int id, string type)
	{
		bool contains = false;

		if(stackCategories != null)
		{
			// Whole entries are compared exactly, so "CATEGORY_ID:1" does not match
			// "CATEGORY_ID:12".
			string idCategory = type + ":" + id;

			for(int i = 0; i < stackCategories.Length; i++)
			{
				if(stackCategories[i].Equals(idCategory))
				{
					contains = true;
					break;
				}
			}
		}

		return contains;
	}

    public void FillCategoryPanel(PlatformCategory platformCategory)
    {		
		LoadStackSaved();
        // Existing buttons are destroyed first, so refilling never duplicates them.
        ServiceInput.DestroyChildGrid(categoriesGrid);		

        currentPlatformCategory = platformCategory;		
        PlatformCategory[] platformCategories = null;
		
        if (currentPlatformCategory == null)
        {
			// A null argument means the top level, which comes from the cached list.
			platformCategories = NorvoTorCache.instance.PlatformCategories;
        }
        else
        {           
            platformCategories = currentPlatformCategory.platformCategories;
        }

		// If the first entry has no parent, it is treated as a hidden root: its children are
		// listed instead, and it becomes the current category so that its platforms show too. An
		// empty list skips this check.
		if (platformCategories.Length > 0)
		{
			var root = platformCategories[0];

			if (!root.hasParent)
			{
				platformCategories = root.platformCategories;

				currentPlatformCategory = root;
			}
		}
		
        foreach (PlatformCategory platformCategoryOnList in platformCategories)
        {
            var gameObjectCopy = NGUITools.AddChild(categoriesGrid.gameObject, btCategory.gameObject);
            var btCategoryScript = gameObjectCopy.GetComponent<BtCategoryScript>();

            // The property setter loads the icon and label before the button is activated.
            btCategoryScript.platformCategory = platformCategoryOnList;
			btCategoryScript.categoryPanel = this;

			gameObjectCopy.SetActive(true);
			
			if(StackContainsID(platformCategoryOnList.id, "CATEGORY_ID"))
			{
				// The 0.70 s delayed click opens the next panel, and that panel runs the same
				// check on its own buttons.
				btCategoryScript.DoClickCategoryWithDelay(0.70f);
			}
        }
		
        // Platform buttons appear only when there is a current category, either the one passed in
        // or the hidden root.
        if (currentPlatformCategory != null)
        {
            foreach (Platform platform in currentPlatformCategory.platforms)
            {
                var gameObjectCopy = NGUITools.AddChild(categoriesGrid.gameObject, btPlatform.gameObject);
                var btPlatformScript = gameObjectCopy.GetComponent<BtPlatformScript>();

                btPlatformScript.platform = platform;
                btPlatformScript.categoryPanel = this;

                gameObjectCopy.SetActive(true);

				if(StackContainsID(platform.id, "PLATFORM_ID"))
				{
					btPlatformScript.DoClickPlatformWithDelay(0.70f);
				}
            }
        }
		
		SetCategoryLabel();
		nguiGridSetCell.ResetCount();				
    }

    public void OpenCategoryPanel(PlatformCategory platformCategory)
    {
		GameObject categoryPanel = categoryPanelStack.AddToStackWithNewInstance(genericCategoryPanel);			
		CategoryPanelScript categoryPanelScript = categoryPanel.GetComponent (typeof(CategoryPanelScript)) as CategoryPanelScript;
		
		// The new instance gets this panel's prefab and shared heading label, so it can open
		// further levels and write the same heading.
		categoryPanelScript.genericCategoryPanel = this.genericCategoryPanel;
		categoryPanelScript.lblCategory = this.lblCategory;		
		categoryPanelScript.FillCategoryPanel(platformCategory);   
    }	
	
	public void OpenPlatformPanel(Platform platform, GameObject platformPanelHome, PanelStackParams panelStackParams)
	{
        // The selected platform is published to the shared singletons before its panel opens.
        NorvoTorService.instance.PLATFORM_ID = platform.id;
        NorvoTorCache.instance.Platform = platform;  
		
		SetMascotteAssetBundle(platform);

		// Pushes the existing home panel, not a new instance, with the button's stack parameters.
		categoryPanelStack.AddToStack(platformPanelHome, panelStackParams);

		SetFacebookParameters (platform);		
	}

	public void ResetMascotteAssetBundle()
	{
		// Resets the mascot name to the default and reloads it without changing the bundle base
		// URL.
		NorvoTorService.instance.PLATFORM_ASSETBUNDLE_MASCOTTE = "mascotte_default";

		SetMascotteAssetBundle(null);
	}

	/// <summary>
	/// For a non-null platform, the assetbundle_url and assetbundle_mascotte params override the
	/// service values, and keys absent from the list keep earlier values. The bundle under the
	/// current mascot name is then unloaded and downloaded again. A loaded bundle goes to
	/// assetBundleMascotteNotify; a failure only logs a warning.
	/// </summary>
	private void SetMascotteAssetBundle(Platform platform)
	{
		if(platform != null)
		{
			PlatformParam[] platformParams = platform.platformParamList;
			
			foreach(PlatformParam platformParam in platformParams)
			{
				if(platformParam.pkey.Equals("assetbundle_url"))
				{
					NorvoTorService.instance.PLATFORM_ASSETBUNDLE_URL = platformParam.pvalue;
				}
				else if(platformParam.pkey.Equals("assetbundle_mascotte"))
				{
					NorvoTorService.instance.PLATFORM_ASSETBUNDLE_MASCOTTE = platformParam.pvalue;
				}
			}
			
			AssetBundleMagic.Instance.BundlesBaseUrl = NorvoTorService.instance.PLATFORM_ASSETBUNDLE_URL;
		}
		
		AssetBundleMagic.UnloadBundle(NorvoTorService.instance.PLATFORM_ASSETBUNDLE_MASCOTTE, false);

		AssetBundleMagic.DownloadUpdatedBundle(
			NorvoTorService.instance.PLATFORM_ASSETBUNDLE_MASCOTTE, 
			(AssetBundleMagic.Progress p) => {}, 
			(AssetBundle ab) => 
			{
				assetBundleMascotteNotify.Notify(ab);   				   				
			},
			error => 
			{   				
				Debug.LogWarning("AssetBundle - Unable load asset bundle with name : " + NorvoTorService.instance.PLATFORM_ASSETBUNDLE_MASCOTTE);
			});		
	}

    private void SetCategoryLabel()
    {
        if (lblCategory != null)
        {
            if (currentPlatformCategory != null)
            {
                // The root panel shows a fixed localized word instead of its category name.
                if (isRoot)
                {
                    lblCategory.text = LanguageLoader.instance.GetWordByPageField("common", "name");
                }
                else
                {
                    lblCategory.text = ServiceInput.GetWordByLanguages(currentPlatformCategory.categoryNames);
                }
            }
            else
            {
                lblCategory.text = string.Empty;
            } 
        } 
    }

	/// <summary>
	/// Copies the four known Facebook keys from the platform params; other keys are ignored, and
	/// absent ones keep earlier values.
	/// </summary>
	private void SetFacebookParameters(Platform platform)
	{
		if (platform != null)
		{
			PlatformParam[] platformParams = platform.platformParamList;
			
			foreach(PlatformParam platformParam in platformParams)
			{
				if(platformParam.pkey.Equals(FACEBOOK_SHARE))
				{
					NorvoTorService.instance.FACEBOOK_SHARE = platformParam.pvalue;
				}
				else if(platformParam.pkey.Equals(FACEBOOK_INVITATION_IOS))
				{
					NorvoTorService.instance.URL_APP_IOS = platformParam.pvalue;
				}
				else if(platformParam.pkey.Equals(FACEBOOK_INVITATION_ANDROID))
				{
					NorvoTorService.instance.URL_APP_ANDROID = platformParam.pvalue;
				}
				else if(platformParam.pkey.Equals(FACEBOOK_SHARE_IMAGE))
				{
					NorvoTorService.instance.URL_IMAGE_SHARE = platformParam.pvalue;
				}
			}
		}
	}
	
	#region Android Functions
	public void PressBtBackAndroid()
	{
		// Acts only when this panel is visible, its PanelAnchor animation has finished, and
		// neither the cloud nor the pop-up overlay is showing. On the root panel it offers to exit
		// instead of popping.
		if(gameObject.activeInHierarchy && gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() 
		   && !panelCloud.activeInHierarchy && !panelPopUpOverlay.activeInHierarchy)
		{
			if(isRoot)
			{
				PopUpManagerScript.instance.ShowPopUpExit();				
			}
			else
			{						
				panelCategoryStack.RemoveFromStack();
				btBack.OnBackClick();
			}
		}
	}
	#endregion
}
