/*
 * Sets the depth of its UIWidget from its position in the hierarchy each time it is enabled.
 */
using UnityEngine;

[RequireComponent (typeof (UIWidget))]
public class UIWidgetDepthSync : MonoBehaviour {

	UIWidget uiWidget;

	[Header("isDebug")]
	public bool isDebug = true;	

	void Awake(){
		uiWidget = GetComponent<UIWidget> ();
	}

	// Use this for initialization
	void OnEnable () {
		UpdateDepth ();
	}

	public void UpdateDepth(){
		Transform parent = transform;
		int depth = transform.GetSiblingIndex ();

		if(isDebug){
			Debug.Log (name+" has :" + transform.childCount+" child");
		}
		
		// Adds each ancestor's sibling index plus one per level, with one extra for the final null
		// step. For example, own index 2 under a parent at index 1 that is a root gives 2 + 1 + 0
		// + 3 = 6.
		while (parent != null) {
			parent = parent.parent;
			if(parent != null){
				depth += parent.GetSiblingIndex ();
			}
			depth ++;
		}
		uiWidget.depth = depth;
	}

}
