/*
 * Opens and closes the settings panel through its anchor animation, flipping isOpen on each
 * toggle. The Android back key toggles it only when the animation is done and neither the cloud
 * panel nor the popup overlay is active.
 */
using UnityEngine;

public class PanelSettingScript : MonoBehaviour {
	
	PanelAnchorButtonScript panelAnchorButton;
	bool isOpen;

	public GameObject panelCloud;
	public GameObject panelPopUpOverlay;

	void Awake() {
		panelAnchorButton = GetComponent<PanelAnchorButtonScript>();
	}
	
	public void TogglePopUp() {
		if (!isOpen) {
			panelAnchorButton.AnimateAnchorToggle();
		} else {
			panelAnchorButton.AnimateAnchorToggle();
		}
		isOpen = !isOpen;
	}

	public void PressBtBackAndroid() {
		if (gameObject.activeInHierarchy) {
			if (gameObject.GetComponent<PanelAnchor>().IsAnimationComplete() && !panelCloud.activeInHierarchy && !panelPopUpOverlay.activeInHierarchy) {
				BackAndroidManagerScript.instance.TurnOnOffButtons(gameObject);
				TogglePopUp();
			}
		}
	}
}
