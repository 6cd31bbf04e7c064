using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ReturnToPanelScript manages feature to return to a panel.
/// </summary>
public class ReturnToPanelScript : MonoBehaviour {

	
	[Header("Panel Stack")]
	/// <summary>
	/// The panel stack.
	/// </summary>
	public PanelStack panelStack;

	[Header("Panel to view")]
	/// <summary>
	/// The panel to visit.
	/// </summary>
	public GameObject panel;
	
    /// <summary>
    /// Delay inside the invoke, the higher the delay the animation ends first.
    /// </summary>
	public float delayBackToRoot = 0.8f;
	
	/// <summary>
	/// Starts this instance.
	/// </summary>
	void Start () {
	
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
	}
	
	/// <summary>
	/// Returns to panel.
	/// </summary>
	public void ReturnToPanel () {
		// The stack is popped first; the panel is pushed after the delay so the back animation can
		// end.
		panelStack.BackToRoot();		
		Invoke("ReturnToRootAndPanel", delayBackToRoot);
	}
	
	private void ReturnToRootAndPanel() {
        panelStack.AddToStack(panel);
    }
}
