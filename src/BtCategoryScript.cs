/*
 * Button for one platform category: assigning platformCategory loads its icon at once and sets its
 * localized name. A click resets the interstitial tracking, asks the owning CategoryPanelScript to
 * open this category one level deeper, and fires platformCategoryChangeEvent.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class BtCategoryScript : MonoBehaviour
{		
	private PlatformCategory _platformCategory;
	/// <summary>
	/// Set by the CategoryPanelScript that creates this button, not in the Inspector.
	/// </summary>
	[HideInInspector]
	public CategoryPanelScript categoryPanel;	
	public AdsActivePanelsManager adsActivePanelsManager;
	public ImageLoading categoryIconImageLoading;
	public UILabel categoryLabelName;

	[Header("Events")]
	public PlatformCategoryChangeEvent platformCategoryChangeEvent;

	public PlatformCategory platformCategory
	{
		get
		{
			return _platformCategory;
		}
		
		set
		{
			_platformCategory = value;
			// Value and its imageId must be non-null, because both are read as soon as the field
			// is stored.
			RefreshUI( _platformCategory.imageId.id, _platformCategory.categoryNames);
		}
	}

	void RefreshUI(int imageId, Language[] categoryNameLanguages)
	{
		categoryIconImageLoading.LoadImageWithId(imageId, 0.25f); 		
		categoryLabelName.text = ServiceInput.GetWordByLanguages(categoryNameLanguages); 
	}	

	public void DoClickCategory()
	{
		adsActivePanelsManager.ResetLastInterstitalViewType();
        categoryPanel.OpenCategoryPanel(platformCategory); 
       	platformCategoryChangeEvent.Invoke();
	}	

	public void DoClickCategoryWithDelay(float delay)
	{
		// Invoke finds the method by its string name, so renaming DoClickCategory stops the
		// delayed click without a compile error.
		Invoke("DoClickCategory", delay);
	}
}

[System.Serializable]
public class PlatformCategoryChangeEvent : UnityEvent
{

}
