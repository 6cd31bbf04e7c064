/*
 * Resets and updates the anchors of its UIPanel each frame for a short time after start, then
 * stops for good.
 */
using UnityEngine;

[RequireComponent (typeof (UIPanel))]
public class NGUIPanelUpdateAnchor : MonoBehaviour {

	public int updateCount = 1;
	int _updateCount;
	bool updateAnchor = false;

	UIPanel panel;

	// Use this for initialization
	void Start () {
		panel = GetComponent<UIPanel>();
	}

	void Update () {
		if (!updateAnchor) {
			// Anchors update on updateCount+1 frames: with 1, the first frame counts up, and the
			// second sets the stop flag and still updates.
			if (_updateCount < updateCount) {
				_updateCount++;
			} else {
				updateAnchor = true;
			}

			if (panel != null && panel.isActiveAndEnabled) {
				panel.ResetAnchors ();
				panel.UpdateAnchors ();
			}
		}
	}
	
}
