/*
 * Exit popup. TogglePopup switches between animating the anchors open and resetting them closed
 * while telling the popup manager it closed; Quit ends the application.
 */
using UnityEngine;

public class PopupExitScript : MonoBehaviour, PopUpInterface
{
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
		// The flag flips after either branch, so successive calls alternate between open and
		// close, starting with open.
		isOpen = !isOpen;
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

	public void DoClosePopUp()
	{
		PopUpManagerScript.instance.ClosePopUp();
	}

	public void Quit()
	{
		Application.Quit();
	}
}
