/*
 * Drives a switch by toggling two PanelAnchors together; the switch counts as on when the button's
 * anchor last ran forward.
 */
using UnityEngine;

public class ToggleScript : MonoBehaviour {

	public PanelAnchor swichButton;
	public PanelAnchor swichBackground;

	public bool IsOn(){
		return !swichButton.IsReverse();
	}

	public void IsOnDebug(){
		Debug.Log ("is on? " + IsOn());
	}

	public void Toggle(){
		swichButton.AnimateAnchorsToggle ();
		swichBackground.AnimateAnchorsToggle ();
	}
}
