using UnityEngine;

/// <summary>
/// NGUI label set fontSize following a widget size supprot vertical or horizontal scale
/// </summary>

[RequireComponent (typeof (UILabel))]
public class NGUILabelSetFontSizeScript : MonoBehaviour {
	
	UILabel lbl;
	public UIWidget refWidget;
	public Vector2 refSize;

	public bool baseOnHeight = true;
	public int updateCount = 5;
	int initialFontSize;
	int _updateCount;

	// Use this for initialization
	void Start () {
		lbl = GetComponent<UILabel>();
		initialFontSize = lbl.fontSize;
	}
	
	// Update is called once per frame
	void Update () {
		// Runs for updateCount + 1 frames so late layout changes in refWidget are picked up.
		if (_updateCount <= updateCount) {
			float localWidth = refWidget.localSize.x;			
			float localHeight = refWidget.localSize.y;
			
			float localScale = 0;
			if(baseOnHeight){
				localScale = localHeight / refSize.y;
			}else{
				localScale = localWidth / refSize.x;
			}		
			
			// Font follows the reference size ratio and is truncated, e.g. 20 * 1080 / 720 = 30.
			float newFontSize = initialFontSize * localScale;			
			lbl.fontSize = (int) newFontSize;
			_updateCount ++;
		}
	}

	/// <summary>
	/// Starts another adjustment pass; the font size captured at Start stays the base.
	/// </summary>
	public void ResetCount()
	{
		_updateCount = 0;
	}
}
