/*
 * Popup for a lost instant-win attempt. TogglePopup alternates between animating the anchors open
 * and resetting them closed while telling the popup manager; DoClosePopUp asks the manager to
 * close it.
 */
using UnityEngine;

public class PopupLoseInstantWinScript : MonoBehaviour, PopUpInterface
{
	private PanelAnchor panelAnchor;

	private bool isOpen;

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

	public void DoClosePopUp()
	{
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
}
