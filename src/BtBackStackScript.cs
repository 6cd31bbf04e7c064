/*
 * Back button for a panel stack. It is hidden while only one panel is left, and a click clears the
 * stored platform and category state and brings back the category header.
 */
using UnityEngine;

public class BtBackStackScript : MonoBehaviour 
{
    public PanelStack panelStack;
    public UIWidget widget;
    public Collider2D widgetCollider;
    public GameObject spTop;
    public GameObject spTopCategory;
    public CategoryPanelScript categoryPanel;



	void Start () 
    {}
	
	void Update () 
    {
        // Checked every frame, so the button and its collider switch off as soon as only one panel
        // remains.
        bool isSingleStack = (panelStack.stack.Count == 1);
        widget.enabled = (!isSingleStack);
        widgetCollider.enabled = (!isSingleStack);
	}

    public void OnBackClick()
    {
        NorvoTorService.instance.PLATFORM_ID = -1;
        PlayerPrefUtil.Delete("platfomrID");
        PlayerPrefUtil.Delete("category.stack");
        spTop.SetActive(false);
        spTopCategory.SetActive(true);
        categoryPanel.ResetMascotteAssetBundle();
    }
}
