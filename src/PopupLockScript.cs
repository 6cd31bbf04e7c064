/*
 * Lock popup. TogglePopup alternates between the open animation and a reset with a closed notice
 * to the popup manager; DoClosePopUp asks the manager to close it.
 */
using UnityEngine;

public class PopupLockScript : MonoBehaviour, PopUpInterface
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
