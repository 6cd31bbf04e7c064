/*
 * Resizes its UIWidget in proportion to a reference widget, using the ratio of the reference's
 * current height or width to refSize, for a limited number of frames.
 */
using UnityEngine;

public class SetNewScaleScript : MonoBehaviour {
		
	public UIWidget refWidget;
	public Vector2 refSize;

	public bool baseOnHeight = true;
	public int updateCount = 5;
	int _updateCount;
	int initialHeight;
	int initialWidth;

	UIWidget widget;

	// Use this for initialization
	void Start () {
		widget = GetComponent<UIWidget>();
		initialHeight = widget.height;	
		initialWidth = widget.width;
	}
	
	// Update is called once per frame
	void Update () {
		// Always scales from the size read in Start, so repeats do not compound. For example,
		// initial height 40, reference height 300 and refSize.y 200 give a scale of 1.5 and a
		// height of 60, with the cast truncating fractions.
		if (_updateCount <= updateCount) {
			float localWidth = refWidget.localSize.x;			
			float localHeight = refWidget.localSize.y;
			
			float localScale = 0;
			if(baseOnHeight){
				localScale = localHeight / refSize.y;
			}else{
				localScale = localWidth / refSize.x;
			}
			
			float newHeight = initialHeight * localScale;
			float newWidth = initialWidth * localScale;
			widget.height = (int) newHeight;
			widget.width = (int) newWidth;
			_updateCount ++;
		}
	}

	public void ResetCount()
	{
		_updateCount = 0;
	}
}
