using UnityEngine;
using UnityEngine.Events;

public class PanelBackToRootChangeDepth : MonoBehaviour {

	public PanelStack panelStack;
	public UIPanel rootPanel;
	public int backToRootDepth;

	//initial depth of rootPanel
	private int backToRootInitDepth;

	//all panel on top of rootPanel
	private UIPanel[] panelsInRootPanel;

	//depth of each panel in rootPanel
	private int[] panelsInRootPanelDepth; 

	// Use this for initialization
	void Start () {
		backToRootInitDepth = rootPanel.depth;

		//all panel on top of rootPanel
		panelsInRootPanel = rootPanel.GetComponentsInChildren<UIPanel> ();	
		
		//save depth of each panel
		panelsInRootPanelDepth = new int[panelsInRootPanel.Length];
		for (int i=0; i<panelsInRootPanel.Length; i++) {
			panelsInRootPanelDepth[i] = panelsInRootPanel[i].depth;
		}
	}

	/// <summary>
	/// Lifts the root and its child panels above the stack while it unwinds, then restores their
	/// saved depths.
	/// </summary>
	public void BackToRoot ()
	{
		rootPanel.depth = backToRootDepth;
		SetPanelChildrenDepth ();
		
		PanelAnchor panelAnchor = panelStack.BackToRoot ();
		
		// With an animation the depths are restored when it completes; otherwise at once.
		if (panelAnchor != null) {
			
			// The listener removes itself, so later animations of the root keep their depths.
			UnityAction restore = null;
			restore = () => {
				panelAnchor.animationComplete.RemoveListener (restore);
				rootPanel.depth = backToRootInitDepth;
				SetPanelChildrenDepthRestore ();
			};
			panelAnchor.animationComplete.AddListener (restore);
			
		} else {
			rootPanel.depth = backToRootInitDepth;
			SetPanelChildrenDepthRestore ();
		}

	}

	private void SetPanelChildrenDepthRestore ()
	{
		for (int i=0; i<panelsInRootPanel.Length; i++) {
			UIPanel panel = panelsInRootPanel [i];
			if (!panel.Equals (rootPanel)) {
				panel.depth = panelsInRootPanelDepth [i];
			}
		}
	}

	private void SetPanelChildrenDepth ()
	{	
		for (int i=0; i<panelsInRootPanel.Length; i++) {
			UIPanel panel = panelsInRootPanel [i];
			if (!panel.Equals (rootPanel)) {
				// Offsets keep child order, e.g. depth 3 with backToRootDepth 100 becomes 103.
				panel.depth += backToRootDepth;
			}
		}
	}

}
