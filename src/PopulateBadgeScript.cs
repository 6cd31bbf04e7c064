/*
 * Fills a badge item at Start from fields set beforehand: the title, a counter label whose parent
 * is hidden at zero, and an image loaded by id. The counter label and image loader are optional.
 */
using UnityEngine;

public class PopulateBadgeScript : MonoBehaviour {
	
	[Header("Texture")]
	public UITexture texture;
	public ImageLoading imageLoading;
	
	[Header("Label")]
	public UILabel lblTitleBadge;
	public UILabel lblCockadeCount;
	
	[HideInInspector]
	public int  image_id;
	[HideInInspector]
	public string titleBadge;
	[HideInInspector]
	public int counter;

	void Update() {
	}
	
	void Start() {
		PopulateBadge();
	}

	public void PopulateBadge() {
		lblTitleBadge.text = titleBadge;
		if (lblCockadeCount != null) {
			if (counter == 0)
				lblCockadeCount.transform.parent.gameObject.SetActive(false);
			lblCockadeCount.text = string.Format("{0}",counter.ToString());
		}
		if (imageLoading != null)
			imageLoading.LoadImageWithId(image_id);
	}
}
