/*
 * Pushes the login panel onto a PanelStack after setting the delay of its "animIn" anchor to zero.
 */
using UnityEngine;

public class GoToPanelLoginScript : MonoBehaviour {

	public PanelStack panelStack;
	public GameObject loginPanel;

	// Use this for initialization
	void Start () {
	
	}

	public void AddToStack(){

		PanelAnchor panelAnchor = PanelAnchor.FindByName (loginPanel, "animIn");
		panelAnchor.animationDelayInSec = 0;
		panelStack.AddToStack (loginPanel);
	}
}
