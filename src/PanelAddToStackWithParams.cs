/*
 * Pushes panelToAdd onto panelStack together with the params component on that panel whose id
 * matches panelStackParamId.
 */
using UnityEngine;

public class PanelAddToStackWithParams : MonoBehaviour {

	public string panelStackParamId;

	public PanelStack panelStack;
	public GameObject panelToAdd;

	void Start () {
		
	}
	
	public void AddToStack(){

		PanelStackParams panelStackParams = PanelParams<PanelParam>.FindByParamId (panelToAdd,panelStackParamId) as PanelStackParams;
		panelStack.AddToStack (panelToAdd, panelStackParams);
	}
}
