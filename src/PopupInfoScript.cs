/*
 * Info popup. PopulatePopUpInfoAndToggle points the WordSelector at a page and field of the
 * language text and asks the popup manager to show the popup. Closing through DoClosePopUp first
 * fires a "close" event to the AbstractEvents listeners, then asks the manager to close.
 * TogglePopup alternates between the open animation and a reset with a closed notice.
 */
using UnityEngine;

public class PopupInfoScript : AbstractEvents<string>, PopUpInterface
{
	[Header("Component")]
	public UIButton btBack;

	public WordSelector wordSelector;

	private bool isOpen;

	private PanelAnchor panelAnchor;

	private void Awake()
	{
		panelAnchor = base.GetComponent<PanelAnchor>();
	}

	public void TogglePopup()
	{
		if (!isOpen)
		{
			panelAnchor.AnimateAnchorsToggle();
		}
		else
		{
			ResetAnchorToDefaultPopUp();
			PopUpManagerScript.instance.PopUpIsClosed();
		}
		isOpen = !isOpen;
	}

	private void OnClickClose()
	{
		FireEvent("close");
	}

	public void PopulatePopUpInfoAndToggle(string messagePage, string message)
	{
		wordSelector.ChangeField(messagePage, message);
		PopUpManagerScript.instance.ShowPopUpInfo();
	}

	public void DoClosePopUp()
	{
		OnClickClose();
		PopUpManagerScript.instance.ClosePopUp();
	}

	public void ResetAnchorToDefaultPopUp()
	{
		if (panelAnchor != null)
		{
			panelAnchor.ResetToDefault();
			panelAnchor.StartAnchors();
			base.gameObject.SetActive(false);
		}
	}

	public void PressBtBackAndroid()
	{
		// The back button closes the popup only while it is shown and its anchor animation has
		// finished.
		if (base.gameObject.activeInHierarchy && base.gameObject.GetComponent<PanelAnchor>().IsAnimationComplete())
		{
			BackAndroidManagerScript.instance.TurnOnOffButtons(base.gameObject);
			DoClosePopUp();
		}
	}
}
