/*
 * Forwards toggle or directed anchor animations to panelAnchor, together with the params component
 * on panelAnchor's object whose id matches panelAnchorParamId. When nothing matches, null is
 * passed, which PanelAnchor treats as no params.
 */
using UnityEngine;

public class PanelAnchorWithParams : MonoBehaviour {

	public string panelAnchorParamId;

	public PanelAnchor panelAnchor;

	void Start () {
		
	}

	public void AnimateAnchorsToggle(){
		
		PanelAnchorParams panelAnchorParams = PanelParams<PanelParam>.FindByParamId (panelAnchor.gameObject,panelAnchorParamId) as PanelAnchorParams;

		panelAnchor.AnimateAnchorsToggle (panelAnchorParams);
	}

	public void AnimateAnchors (bool reverse)
	{
		PanelAnchorParams panelAnchorParams = PanelParams<PanelParam>.FindByParamId (panelAnchor.gameObject,panelAnchorParamId) as PanelAnchorParams;

		panelAnchor.AnimateAnchors (reverse, panelAnchorParams);
	}
}
