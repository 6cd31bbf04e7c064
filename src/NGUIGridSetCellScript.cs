/*
 * Sizes the cells of a UIGrid from its first child's scaled widget size and repositions the grid
 * for a limited number of frames. ResetCount opens that window again.
 */
using UnityEngine;

[RequireComponent (typeof (UIGrid))]
public class NGUIGridSetCellScript : MonoBehaviour {

	public bool modifyWidth = false;
	public int updateCount = 5;
	UIGrid grid;
	int _updateCount;
	public float heightOffset = 5;
	public float widthOffset = 5;

	// Use this for initialization
	void Start () {
		grid = GetComponent<UIGrid>();
	}
	
	// Update is called once per frame
	public void Update () {
		// The counter runs from 0 to updateCount inclusive, so with 5 the grid is updated six
		// times; frames with an empty grid are skipped and not counted.
		if (_updateCount <= updateCount && grid.GetChildList (). Count > 0) {
			Transform firstChild = grid.GetChild(0);
			UIWidget uiWidget = firstChild.GetComponent<UIWidget>();
			// For example, a child of height 100 at scale 0.5 with an offset of 5 gives a cell
			// height of 55.
			grid.cellHeight = uiWidget.transform.localScale.y * uiWidget.height + heightOffset;
			if(modifyWidth){
				grid.cellWidth = uiWidget.transform.localScale.x * uiWidget.width + widthOffset;
			}
			grid.Reposition();
			_updateCount ++;
		}
	}

	public void ResetCount()
	{
		_updateCount = 0;
	}
}
