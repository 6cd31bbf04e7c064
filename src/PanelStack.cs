/*
 * Keeps a navigation stack of panel GameObjects on top of a root chosen in Awake by the tablet
 * check. A push plays the new panel's PanelAnchor named animIn forward and the covered panel's
 * animOut forward. A pop plays both in reverse, and the root is never popped. Two flags, released
 * by animIn complete events, block overlapping pushes and pops. A panel whose name contains clone,
 * in any case, is destroyed after a pop or by BackToRoot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelStack : MonoBehaviour {
	public GameObject rootGameObject;
	public GameObject rootGameObjectTablet;

	private GameObject currentRootGameObject;

	public TabletCheckScript tableCheckScript;
	public Stack<GameObject> stack = new Stack<GameObject>();
	private GameObject tempPop;

	/// <summary>
	/// Locks that refuse a new push until the pushed panel's animIn finishes, and a new pop until
	/// the popped panel's animIn has reversed.
	/// </summary>
	private bool _stackAnimationPushComplete = true;
	private bool _stackAnimationPopComplete = true;
	
	/// <summary>
	/// Hides the unused root unless both fields hold the same object, then seeds the stack with the
	/// chosen root. Every method here leaves at least the root on the stack, so Peek finds an item.
	/// </summary>
	void Awake(){
		if (tableCheckScript.IsTablet ()) {
			currentRootGameObject = rootGameObjectTablet;

			if (!rootGameObjectTablet.Equals(rootGameObject)){
				rootGameObject.SetActive(false);
			}
			stack.Push(rootGameObjectTablet);
		} else {
			currentRootGameObject = rootGameObject;
			
			if (!rootGameObjectTablet.Equals(rootGameObject)){
				rootGameObjectTablet.SetActive(false);
			}
			stack.Push(rootGameObject);
		}
	}

	public GameObject GetLastGameObject(){
		return stack.Peek ();
	}

	public GameObject getRootGameObject(){
		return currentRootGameObject;
	}

	/// <summary>
	/// Clears the stack by snapping each panel back to its start anchors, without animating and
	/// without destroying copies. The given object then becomes the visible root.
	/// </summary>
	public void setRootGameObject(GameObject rootGameObject){

		while (stack.Count > 0) {
			GameObject item = stack.Pop();
			ResetPanelAnchors(item);
		}
		ResetPanelAnchors (currentRootGameObject);
		currentRootGameObject = rootGameObject;
		currentRootGameObject.SetActive (true);
		stack.Push (currentRootGameObject);
	}

	/*with new instance*/
	public GameObject AddToStackWithNewInstance(GameObject item){
		// The push waits a frame in a coroutine so the copy runs Start, where PanelAnchor caches
		// its widget, before it animates.
		GameObject newItem = NGUITools.AddChild(item.transform.parent.gameObject,item);
		NGUITools.SetActive (newItem, true);
		
		StartCoroutine (AddToStackDelayed (newItem, null, Time.deltaTime));
		
		return newItem;
	}

	/*with new instance and params*/
	public GameObject AddToStackWithNewInstance(GameObject item, PanelStackParams _params){
		GameObject newItem =  Instantiate(item);
		newItem.transform.SetParent(item.transform.parent, false);
		
		newItem.SetActive (true);
		
		StartCoroutine (AddToStackDelayed (newItem, _params, Time.deltaTime));
		
		return newItem;
	}

	private IEnumerator AddToStackDelayed (GameObject newItem, PanelStackParams _params, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		if (_params == null) {
			AddToStack (newItem);
		} else {
			AddToStack (newItem, _params);
		}
		// A refused push leaves no stray copy behind.
		if (!stack.Contains (newItem)) {
			Destroy (newItem);
		}
	}

	/*add item to the stack with params*/
	public void AddToStack(GameObject item, PanelStackParams _params){
		// StackParams goes out with RequireReceiver even when the push was refused, so the panel
		// needs a handler.
		AddToStack (item);
		item.SendMessage ("StackParams", _params, SendMessageOptions.RequireReceiver);
	}

	/*add item to the stack standardly*/
	public void AddToStack(GameObject item){
		// A push is refused while a push animation runs or when the item is already stacked, so
		// each object appears at most once.
		if (_stackAnimationPushComplete && !stack.Contains (item)) {
			_stackAnimationPushComplete = false;
			GameObject actualItem = stack.Peek ();
			stack.Push (item);
			
			
			
			PanelAnchor panelAnchorIn = PanelAnchor.FindByName(item,"animIn");
			
			if(panelAnchorIn.ThereIsAnimationFade()){
				// Removing before adding keeps a single subscription however often the panel is
				// pushed.
				panelAnchorIn.animationFadeComplete.RemoveListener (StackAnimationPushComplete);
				panelAnchorIn.animationFadeComplete.AddListener (StackAnimationPushComplete);
			}else{
				panelAnchorIn.animationComplete.RemoveListener (StackAnimationPushComplete);
				panelAnchorIn.animationComplete.AddListener (StackAnimationPushComplete);
			}
			panelAnchorIn.AnimateAnchors (false);
			
			PanelAnchor panelAnchorOut = PanelAnchor.FindByName(actualItem,"animOut");
			panelAnchorOut.animationComplete.RemoveListener (StackAnimationPopComplete);
			panelAnchorOut.AnimateAnchors (false);
		}else{
			Debug.LogWarning("Unable to add panel:" + item.name);
		}
	}

	private void StackAnimationPushComplete(){
		_stackAnimationPushComplete = true;
	}

	private void StackAnimationPopComplete(){
		_stackAnimationPopComplete = true;
		if (tempPop != null) {
			if (tempPop.name.ToLower ().Contains ("clone")) {
				Destroy (tempPop);
			}
		}
	}
	
	public void RemoveFromStack(){
		RemoveFromStackPrivate ();
	}

	private GameObject RemoveFromStackPrivate(){
		GameObject newItem = null;
		// The root is never popped, so a panel is always left under the popped one.
		if(_stackAnimationPopComplete && stack.Count > 1){
			tempPop = null;
			GameObject poppedItem = stack.Pop();
			
			// The popped panel's animIn reverses. Its reverse completion releases the pop lock and
			// destroys the panel if its name contains clone.
			PanelAnchor panelAnchorIn = PanelAnchor.FindByName(poppedItem,"animIn");
			panelAnchorIn.animationReverseComplete.RemoveListener (StackAnimationPopComplete);
			panelAnchorIn.animationReverseComplete.AddListener (StackAnimationPopComplete);
			
			panelAnchorIn.AnimateAnchors(true);
			tempPop = poppedItem;
			
			if(stack.Count > 0){
				_stackAnimationPopComplete = false;
				GameObject actualItem = stack.Peek ();
				PanelAnchor panelAnchorOut = PanelAnchor.FindByName(actualItem,"animOut");
				panelAnchorOut.AnimateAnchors(true);
				newItem = actualItem;
			}
		}
		return newItem;
	}

	private void ResetPanelAnchors(GameObject item){
		PanelAnchor[] anchors = item.GetComponents<PanelAnchor> ();
		foreach (PanelAnchor anchor in anchors) {
			anchor.ResetToDefault();
		}
	}
	
	/// <summary>
	/// Pops everything, keeping the top aside; the others are destroyed if named as copies or else
	/// reset, and the root is pushed back. Example: with root, A, B on the stack, B plays animOut
	/// and is destroyed if it is a copy, then the root is reset and plays animIn. Returns that
	/// animIn, or null when the top was already the root.
	/// </summary>
	public PanelAnchor BackToRoot(){
		
		GameObject secondItem = null;
		while (stack.Count > 0) {
			GameObject item = stack.Pop();

			if(secondItem == null){
				secondItem = item;
			}else{
				if (item.name.ToLower ().Contains ("clone")) {
					Destroy (item);
				}else{
					ResetPanelAnchors(item);
				}
			}
		}
		stack.Push (currentRootGameObject);

		if (secondItem != null) {
			if(! secondItem.Equals(currentRootGameObject)){
				PanelAnchor panelAnchorOut = PanelAnchor.FindByName(secondItem,"animOut");
				panelAnchorOut.AnimateAnchors(false);
			}
		}

		if (secondItem != null && secondItem.name.ToLower ().Contains ("clone")) {
			Destroy (secondItem);
		}
		
		PanelAnchor panelAnchor = null;
		if(secondItem == null || !secondItem.Equals(currentRootGameObject) ){
			currentRootGameObject.SetActive(true);
			ResetPanelAnchors(currentRootGameObject);
			
			panelAnchor = PanelAnchor.FindByName(currentRootGameObject,"animIn");
			panelAnchor.animationComplete.RemoveListener (StackAnimationPushComplete);
			panelAnchor.animationComplete.AddListener (StackAnimationPushComplete);
			panelAnchor.AnimateAnchors(false);
		}
		
		return panelAnchor;
	}
}
