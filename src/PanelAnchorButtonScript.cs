/*
 * Drives a popup PanelAnchor and its overlay together. Toggling animates both, while resetting
 * returns each one to its default, restarts its anchors and deactivates it. Either anchor may be
 * left unassigned, and unassigned ones are skipped.
 */
using UnityEngine;

public class PanelAnchorButtonScript : MonoBehaviour {

	[Header("Configuration")]
	public PanelAnchor panelAnchorPopup;
	public PanelAnchor panelAnchorOverlay;
	
	public void ResetAnchorToDefault ()
	{
		ResetAnchorToDefaultPopUp (panelAnchorPopup);
		ResetAnchorToDefaultPopUp (panelAnchorOverlay);
	}

	public void ResetAnchorToDefaultPopUp (PanelAnchor panelPopUp)
	{
		if (panelPopUp != null) {
			panelPopUp.ResetToDefault ();
			panelPopUp.StartAnchors ();
			panelPopUp.gameObject.SetActive (false);
		}
	}

	public void AnimateAnchorToggle ()
	{	
		TogglePopup ();
		ToggleOverlay ();
	}

	private void TogglePopup(){
		if (panelAnchorPopup != null) {
			panelAnchorPopup.AnimateAnchorsToggle ();
		}
	}

	private void ToggleOverlay(){
		if (panelAnchorOverlay != null) {
			panelAnchorOverlay.AnimateAnchorsToggle ();
		}
	}
}
