using UnityEngine;

public class SwipeScript : MonoBehaviour {
    
    [Header("Swipe possibility")]
    public bool swipeBack;
    public bool swipeForward;
    [Header("Add to stack")]
    public GameObject nextPanel;
    public PanelStack panelStack;

    private Touch initialTouch = new Touch();
    private float distanceX;

    void Update() 
    {
        iTween anim = GetComponent<iTween>();

        // Swipes are ignored while an iTween runs on this object, so transitions cannot overlap; a
        // touch's start is still kept, so one that ends after the iTween is measured from it.
        if (anim == null || Input.touchCount == 1 && Input.GetTouch (0).phase == TouchPhase.Began) {
            // Multi-touch gestures are ignored.
            if (Input.touchCount == 1) {
				Touch currentTouch = Input.GetTouch (0);

				if (currentTouch.phase == TouchPhase.Began) {
					initialTouch = currentTouch;
				} else if (currentTouch.phase == TouchPhase.Ended) {
					float currentDeltaX = initialTouch.position.x - currentTouch.position.x;
					distanceX = Mathf.Abs (currentDeltaX);

					// A drag of more than 40 pixels counts as a swipe. Right-to-left goes forward
					// with no panel delay, and left-to-right goes back.
					if (distanceX > 40f) {
						if (currentDeltaX > 0) {
							if (swipeForward) {
								nextPanel.GetComponent<PanelAnchor> ().animationDelayInSec = 0.0f;
								panelStack.AddToStack (nextPanel);
							}
						} else {
							if (swipeBack) panelStack.RemoveFromStack ();
						}
					}
				}        
			}
    	}        
	}    
}
