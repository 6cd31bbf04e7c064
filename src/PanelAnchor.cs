/*
 * Animates the UIWidget on this object with iTween value tweens, moving it between a start set of
 * anchors and an end set and optionally fading its alpha. AnimateAnchors or AnimateAnchorsToggle
 * starts one tween per moving side. iTween calls AnimateX on each update and AnimateX_complete at
 * the end, which sets that side's flag. Once all four flags are set, the forward or reverse
 * complete event fires once, and any stored params go out as an AnchorParams message.
 * ResetToDefault, run from Start, caches the widget that every anchor and alpha call uses.
 */
using UnityEngine;

public class PanelAnchor : MonoBehaviour {

	[Header("Script name")]
	public string _name;

	[Header("Configuration")]
	public bool disableAtStartup;
	public bool debug;
	public Transform target;
	public UIRect.AnchorUpdate anchorUpdate;

	public bool setAnchorsAtStartup = true;

	[Header("offset")]
	public float offsetLeft;
	public float offsetRight;
	public float offsetBottom;
	public float offsetTop;

	[Header("anchors from")]
	public float left;
	public float right;
	public float bottom;
	public float top;

	[Header("anchors to")]
	public float toLeft;
	public float toRight;
	public float toBottom;
	public float toTop;

	[Header("animations")]
	[Range(0,255)]
	public float fadeFrom = 255;
	[Range(0,255)]
	public float fadeTo = 255;

	public float animationFadeTimeSec;
	public float animationTimeSec;
	public float animationDelayInSec;
	public float animationDelayOutSec;

	public iTween.EaseType easeType = iTween.EaseType.linear;

	[Tooltip("Forza l'invocazione di animationStart al posto di animationStartReverse (retrocompatibilita')")]
	public bool forceAnimationStartRetroCompability = true;
	public bool animationDisabled;

	public AnchorSettingAtStartupEvent startupAnchorSetting;
	public AnimationStartEvent animationStart;
	public AnimationStartReverseEvent animationStartReverse;
	public AnimationCompleteEvent animationComplete;
	public AnimationCompleteEvent animationReverseComplete;
	public AnimationCompleteEvent animationFadeComplete;
	public AnimationCompleteEvent animationFadeReverseComplete;

	private UIWidget uiWidget;
	private PanelAnchorParams _params;
	
	/// <summary>
	/// A flag is true while its side is idle. A new anchor run starts only when all four are true,
	/// so a call during a run only refires the start event and the fade.
	/// </summary>
	private bool leftComplete = true;
	private bool rightComplete = true;
	private bool topComplete = true;
	private bool bottomComplete = true;
	/// <summary>
	/// True means the widget is at the start set. It starts true, so the first toggle runs forward.
	/// </summary>
	private bool reverse = true;
	private bool eventInvoked = true;
	private bool eventFadeInvoked = true;

	
	void Start(){
		ResetToDefault ();
		
		if (disableAtStartup) {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns to the idle, reversed state without animating. Alpha snaps to fadeFrom when a fade
	/// is set up, and the anchors snap to the start set when setAnchorsAtStartup is on.
	/// </summary>
	public void ResetToDefault(){
		uiWidget = GetComponent<UIWidget>();
		reverse = true;
		eventInvoked = false;
		eventFadeInvoked = false;
		leftComplete = true;
		rightComplete = true;
		topComplete = true;
		bottomComplete = true;

		if (fadeFrom != fadeTo) {
			SetPanelAlphaColor (fadeFrom);
		}

		if (setAnchorsAtStartup) {
			StartAnchors ();
		} 
	}

	public void StartAnchors(){
		if (target == null) {
			target = transform.parent;
		}
		uiWidget.updateAnchors = anchorUpdate;
		uiWidget.leftAnchor.Set (target, left, offsetLeft);
		uiWidget.rightAnchor.Set (target, right, offsetRight);
		uiWidget.topAnchor.Set (target, top, offsetTop);
		uiWidget.bottomAnchor.Set (target, bottom, offsetBottom);
		uiWidget.ResetAnchors();
		uiWidget.UpdateAnchors();
		startupAnchorSetting.Invoke ();
	}
	
	/// <summary>
	/// iTween update callback. It rewrites only this side's relative value, keeps its offset and
	/// reapplies the anchors.
	/// </summary>
	private void AnimateLeft(float value){
		if (uiWidget != null) {
			uiWidget.leftAnchor.Set(target,value,offsetLeft);
			uiWidget.ResetAnchors();
			uiWidget.UpdateAnchors();
		}
	}
	
	private void AnimateRight(float value){
		if (uiWidget != null) {
			uiWidget.rightAnchor.Set(target,value,offsetRight);
			uiWidget.ResetAnchors();
			uiWidget.UpdateAnchors();
		}
	}
	
	private void AnimateTop(float value){
		if (uiWidget != null) {
			uiWidget.topAnchor.Set(target,value,offsetTop);
			uiWidget.ResetAnchors();
			uiWidget.UpdateAnchors();
		}
	}
	
	private void AnimateBottom(float value){
		if (uiWidget != null) {
			uiWidget.bottomAnchor.Set(target,value,offsetBottom);
			uiWidget.ResetAnchors();
			uiWidget.UpdateAnchors();
		}
	}
	
	private void AnimateFade(float a){
		SetPanelAlphaColor (a);
	}

	private void SetPanelAlphaColor(float a){
		uiWidget.alpha = a / 255;
	}
	
	private void AnimateLeft_complete(){
		leftComplete = true;
		InvokeAnimationComplete ();
	}
	
	private void AnimateRight_complete(){
		rightComplete = true;
		InvokeAnimationComplete ();
	}
	
	private void AnimateTop_complete(){
		topComplete = true;
		InvokeAnimationComplete ();
	}
	
	private void AnimateBottom_complete(){
		bottomComplete = true;
		InvokeAnimationComplete ();
	}

	private void AnimateFade_complete(){
		InvokeAnimationFadeComplete ();
	}

	/// <summary>
	/// Fires once per fade run, choosing the forward or reverse event by the current direction. It
	/// then sends FadeParams to this object's components if params were given; DontRequireReceiver
	/// keeps a missing handler silent.
	/// </summary>
	private void InvokeAnimationFadeComplete(){
		if (!eventFadeInvoked) {
			eventFadeInvoked = true;
			if (!reverse) {
				animationFadeComplete.Invoke ();
			} else {
				animationFadeReverseComplete.Invoke ();
			}
			if (_params != null) {
				SendMessage ("FadeParams", _params, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public bool IsAnimationComplete(){
		return leftComplete && rightComplete && topComplete && bottomComplete;
	}
	
	private void InvokeAnimationComplete(){
		// Only the call from the last side to finish gets through. PopupPanel reads the
		// AnchorParams message sent below.
		if (! eventInvoked && IsAnimationComplete()) {
			eventInvoked = true;
			if(!reverse){
				if(debug){
					Debug.Log ("EV " + gameObject.name + "_name:" + _name + " reserve:" + reverse + " animcomplete");
				}
				animationComplete.Invoke ();
			}else{
				if(debug){
					Debug.Log ("EV " + gameObject.name + "_name:" + _name + " reserve:" + reverse + " rev_animcomplete");
				}
				animationReverseComplete.Invoke ();
			}
			if(_params != null){
				SendMessage("AnchorParams",_params, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Flips the direction, then flips it back when nothing started (disabled, or a run still going
	/// with no fade), so reverse keeps matching the last run. Example: at rest reverse is true; the
	/// toggle makes it false and runs from the start set to the end set.
	/// </summary>
	public void AnimateAnchorsToggle(PanelAnchorParams _params){
		this._params = _params;
		reverse = !reverse;
		if (!AnimateAnchorsPrivate (reverse)) {
			reverse = !reverse;
		}
	}

	public void AnimateAnchors(bool reverse, PanelAnchorParams _params){
		this._params = _params;
		AnimateAnchorsPrivate (reverse);
	}

	public void AnimateAnchorsToggle(){
		AnimateAnchorsToggle (null);
	}
	
	public void AnimateAnchors(bool reverse){
		AnimateAnchors (reverse, null);
	}

	/// <summary>
	/// Returns true when an anchor run or a fade started. The start event and the activation happen
	/// even while a run is still going.
	/// </summary>
	private bool AnimateAnchorsPrivate(bool reverse){
		bool animating = false;
		if (debug) {
			Debug.Log (gameObject.name + "_name:" + _name + " reserve:" + reverse + " disabled:" + animationDisabled);
		}
		if (!animationDisabled) {
			if (!reverse) {
				animationStart.Invoke ();
			} else {
				if(forceAnimationStartRetroCompability){
					animationStart.Invoke();
				}else{
					animationStartReverse.Invoke();
				}
			}
			gameObject.SetActive (true);
			
			this.reverse = reverse;
			
			if (leftComplete && rightComplete && topComplete && bottomComplete) {
				// The completion calls still pending from a run of unmoving sides belong to that run.
				CancelInvoke ();
				eventInvoked = false;
				leftComplete = false;
				rightComplete = false;
				topComplete = false;
				bottomComplete = false;
				
				// A side that does not move is marked done at once, and its complete call is
				// scheduled after animationTimeSec. If all four sides are still, the event fires
				// after that time; otherwise the last tween to end fires it.
				if (left != toLeft) {
					AnimateValue (left, toLeft, reverse, animationTimeSec, "AnimateLeft");
				} else {
					leftComplete = true;
					Invoke ("AnimateLeft_complete", animationTimeSec);
				}
				
				if (top != toTop) {
					AnimateValue (top, toTop, reverse, animationTimeSec, "AnimateTop");
				} else {
					topComplete = true;
					Invoke ("AnimateTop_complete", animationTimeSec);
				}
				
				if (right != toRight) {
					AnimateValue (right, toRight, reverse, animationTimeSec, "AnimateRight");
				} else {
					rightComplete = true;
					Invoke ("AnimateRight_complete", animationTimeSec);
				}
				
				if (bottom != toBottom) {
					AnimateValue (bottom, toBottom, reverse, animationTimeSec, "AnimateBottom");
				} else {
					bottomComplete = true;
					Invoke ("AnimateBottom_complete", animationTimeSec);
				}

				animating = true;
			}

			//animazione fade
			if (!animationDisabled && ThereIsAnimationFade()) {
				eventFadeInvoked = false;
				AnimateValue (fadeFrom, fadeTo, reverse, animationFadeTimeSec, "AnimateFade");
				animating = true;
			}
		}
		return animating;
	}

	public bool ThereIsAnimationFade(){
		return fadeFrom != fadeTo;
	}
	
	/// <summary>
	/// Reverse swaps the endpoints and uses the out delay, so left 0 and toLeft 1 tween from 1 to 0
	/// after animationDelayOutSec. iTween calls the callback name on each update and callback plus
	/// _complete at the end, so each AnimateX needs a matching AnimateX_complete.
	/// </summary>
	private void AnimateValue(float _from, float to, bool reverse, float time, string callback){
		
		float delayTime = animationDelayInSec;
		
		if (reverse) {
			float temp = _from;
			_from = to;
			to = temp;
			delayTime = animationDelayOutSec;
		}
		
		iTween.ValueTo(gameObject, iTween.Hash ("from", _from, "to", to, "time", time, "delay", delayTime, "onupdatetarget", gameObject, "onupdate", callback, "oncomplete", callback+"_complete", "easetype", easeType));
	}

	/// <summary>
	/// Returns the first PanelAnchor on item whose _name equals scriptName, or null if none
	/// matches.
	/// </summary>
	public static PanelAnchor FindByName(GameObject item, string scriptName){
		PanelAnchor panelAnchor = null;
		PanelAnchor[] panelAnchors = item.GetComponents<PanelAnchor> ();
		foreach (PanelAnchor anchor in panelAnchors) {
			if(anchor._name.Equals(scriptName)){
				panelAnchor = anchor;
				break;
			}
		}
		return panelAnchor;
	}

	public bool IsReverse ()
	{
		return reverse;
	}
}
