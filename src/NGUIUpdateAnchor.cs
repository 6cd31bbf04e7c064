/*
 * Resets and updates the anchors of its UIWidget each frame for a short time after start, then
 * stops until ResetCount is called.
 */
using UnityEngine;

[RequireComponent (typeof (UIWidget))]
public class NGUIUpdateAnchor : MonoBehaviour
{
	public int updateCount = 5;
	private int _updateCount;
	private bool updateAnchor = false;

	UIWidget widget;

	void Start ()
	{
		widget = GetComponent<UIWidget> ();
	}

	void Update ()
	{
		if (!updateAnchor) {
			if (_updateCount < updateCount) {
				_updateCount++;
			} else {
				updateAnchor = true;
			}

			if (widget != null && widget.isActiveAndEnabled) {
				widget.ResetAnchors ();
				widget.UpdateAnchors ();
			}
		}
	}

	/// <summary>
	/// Clears both the counter and the stop flag, so the next updateCount+1 frames re-anchor again,
	/// for example six frames with the default of 5.
	/// </summary>
	public void ResetCount ()
	{
		_updateCount = 0;
		updateAnchor = false;
	}

}
