using UnityEngine;
using UnityEngine.Events;

public class PanelStackButtonScript : MonoBehaviour {

	[Header("PanelStack")]
	public PanelStack panelStack;
	public GameObject gameObjectToAdd;

	[Header("Popup")]
	public PanelAnchor panelAnchorPopup;
	public PanelAnchor panelAnchorOverlay;

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// With a popup, the push waits until the popup finishes closing; without one it happens at
	/// once.
	/// </summary>
	public void AddToStack() {
		if (panelAnchorPopup != null) {//if animation		
			
			/* case overlay is null but popup exist*/
			if(panelAnchorOverlay == null && panelAnchorPopup.IsAnimationComplete()){
				panelAnchorPopup.AnimateAnchorsToggle();
			
			/* case overlay and popup are not null*/
			}else if(panelAnchorPopup.IsAnimationComplete() && panelAnchorOverlay.IsAnimationComplete()){				
				// Overlay toggles first because its fade is slower.
				panelAnchorOverlay.AnimateAnchorsToggle();//overlay - animate first -> fading is always slower	
				panelAnchorPopup.AnimateAnchorsToggle();
			}

			// A listener is added on each call, whether or not the toggle ran; it removes itself
			// when it runs, so a later close of the popup pushes nothing.
			UnityAction push = null;
			push = () => {
				panelAnchorPopup.animationReverseComplete.RemoveListener (push);
				panelStack.AddToStack (gameObjectToAdd);
			};
			panelAnchorPopup.animationReverseComplete.AddListener (push);
		} else {//no animation			
			panelStack.AddToStack (gameObjectToAdd);
		}
	}
	
	/// <summary>
	/// Same flow as AddToStack, but unwinds the stack to its root.
	/// </summary>
	public void BackToRoot() {
		if (panelAnchorPopup != null) {//if animation			
			
			/* case overlay is null but popup exist*/
			if(panelAnchorOverlay == null && panelAnchorPopup.IsAnimationComplete()){
				panelAnchorPopup.AnimateAnchorsToggle();
				
				/* case overlay and popup are not null*/
			}else if(panelAnchorPopup.IsAnimationComplete() && panelAnchorOverlay.IsAnimationComplete()){				
				panelAnchorOverlay.AnimateAnchorsToggle();//overlay - animate first -> fading is always slower	
				panelAnchorPopup.AnimateAnchorsToggle();
			}
			
			UnityAction back = null;
			back = () => {
				panelAnchorPopup.animationReverseComplete.RemoveListener (back);
				panelStack.BackToRoot ();
			};
			panelAnchorPopup.animationReverseComplete.AddListener (back);
		} else {//no animation			
			panelStack.BackToRoot ();
		}			
	}
}
