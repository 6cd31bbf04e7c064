/*
 * Shows a title and message popup by toggling the PanelAnchor on the same object, and can copy
 * itself so several popups show at once. The text comes from the params component with id
 * title_message. The open methods write into it, and PanelAnchor hands it back through the
 * AnchorParams message once the anchor run ends, so the labels change at the end of the opening
 * animation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(PanelAnchor))]
public class PopupPanel : MonoBehaviour {

	[Header("Text")]
	public Text lblTitle;
	public Text lblMessage;
	
	[HideInInspector]
	public bool isClone;
	
	private PanelAnchor panelAnchor;

	private PanelAnchorParams popupParams;

	void Awake(){
		panelAnchor = GetComponent<PanelAnchor> ();
	}

	void AnchorParams(PanelAnchorParams _params){
		PanelParam titleParam = PanelParams<PanelParam>.FindParamWithKey(_params, "title");
		PanelParam messageParam = PanelParams<PanelParam>.FindParamWithKey(_params, "message");

		lblTitle.text = titleParam.value [0];
		lblMessage.text = messageParam.value [0];
	}
	
	/// <summary>
	/// Toggles whatever the current state, so calling it on an open popup closes it.
	/// </summary>
	public void OpenPopup(string title, string message){
		PanelAnchorParams panelParams = SetPopupParams (title, message);
		panelAnchor.AnimateAnchorsToggle (panelParams);
	}

	/// <summary>
	/// Acts only when the popup is closed, reusing the params stored by OpenPopupWithNewInstance.
	/// It is reached by name through the delayed Invoke.
	/// </summary>
	public void OpenPopup(){
		if (panelAnchor != null && panelAnchor.IsReverse ()) {
			if(popupParams !=null){
				panelAnchor.AnimateAnchorsToggle (popupParams);
			}else{
				panelAnchor.AnimateAnchorsToggle ();
			}
		}
	}

	/// <summary>
	/// Closing passes no params, so no AnchorParams message follows.
	/// </summary>
	public void ClosePopup(){
		if (panelAnchor != null && !panelAnchor.IsReverse ()) {
			panelAnchor.AnimateAnchorsToggle ();
		}
	}

	public PopupPanel OpenPopupWithNewInstance(string title, string message){
		
		// Opening the copy waits a frame so its components run Start, where PanelAnchor caches its
		// widget, first.
		GameObject newItem = NGUITools.AddChild(transform.parent.gameObject,gameObject);
		NGUITools.SetActive (newItem, true);
		PopupPanel newPopupPanel = newItem.GetComponent<PopupPanel> ();
		newPopupPanel.isClone = true;

		newPopupPanel.popupParams = newPopupPanel.SetPopupParams (title, message);

		newPopupPanel.OpenPopupInvokeDelayed();
		return newPopupPanel;
	}
	
	public PopupPanel OpenPopupWithNewInstance(){
		
		GameObject newItem = NGUITools.AddChild(transform.parent.gameObject,gameObject);
		NGUITools.SetActive (newItem, true);
		PopupPanel newPopupPanel = newItem.GetComponent<PopupPanel> ();
		newPopupPanel.isClone = true;

		newPopupPanel.popupParams = null;

		newPopupPanel.OpenPopupInvokeDelayed();
		return newPopupPanel;
	}
	
	private void OpenPopupInvokeDelayed(){
		Invoke ("OpenPopup", Time.deltaTime);
	}
	
	/// <summary>
	/// Destroys copies only, with no closing animation; the original stays.
	/// </summary>
	public void ClosePopupInstance(){
		if (gameObject.GetComponent<PopupPanel> ().isClone) {
			Destroy(gameObject);
		}
	}

	public IEnumerator OpenPopupDelayed (PanelAnchor newItem, PanelAnchorParams _params, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		if (_params != null) {
			newItem.AnimateAnchorsToggle(_params);
		} else {
			newItem.AnimateAnchorsToggle();
		}
	}

	/// <summary>
	/// Overwrites the first value of the title and message entries in place, then stores them back
	/// under the same keys.
	/// </summary>
	private PanelAnchorParams SetPopupParams(string title, string message){

		PanelAnchorParams panelParams = PanelParams<PanelParam>.FindByParamId (gameObject,"title_message") as PanelAnchorParams;

		PanelParam titleParam = PanelParams<PanelParam>.FindParamWithKey (panelParams, "title");
		PanelParam messageParam = PanelParams<PanelParam>.FindParamWithKey(panelParams, "message");

		titleParam.value [0] = title;
		messageParam.value [0] = message;
		
		panelParams.SetParam (titleParam, "title");
		panelParams.SetParam (messageParam, "message");

		return panelParams;
	}
}
