/*
 * Turns the first touch into swipe reports. Update polls Input each frame and sends the touch
 * phase to OnTouchBegan, OnTouchMoved or OnTouchEnded, which subclasses override. Began creates a
 * fresh SwipeData and records the start position and time. Moved and Ended recompute the vector,
 * distance and angle in SetSwipe, fill the same SwipeData and raise swipeMovedEvent or swipeEvent.
 * The direction is fixed at the first value outside directionalToIgnore, and in SwipeTime mode
 * nothing is reported until the touch has lasted swipeTime seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Swipe : MonoBehaviour {

	public enum Directional { right = 0, left = 1, top = 2, bottom = 3, top_right = 4, top_left = 5, bottom_left = 6, bottom_right = 7, none = 8 }
	public enum SwipeMode { SwipeTime, SwipeDistance }
	public SwipeMode swipeMode = SwipeMode.SwipeDistance;
	/// <summary>
	/// Seconds a touch must last before SwipeTime mode reports it.
	/// </summary>
	public float swipeTime = 0.15f;

    /// <summary>
    /// Created anew in OnTouchBegan and reused for every event of that touch; it is null before the
    /// first touch, so SetSwipe's field updates are skipped until then.
    /// </summary>
    protected SwipeData swipeData;
	public SwipeEvent swipeEvent;
	public SwipeMovedEvent swipeMovedEvent;
	public List<Directional> directionalToIgnore;

	private float distance;
	private Vector2 startPosition;
	private Vector2 endPosition;
	private Vector3 directionSwipe;
	private float startTimeSwipe;
	private float endTimeSwipe;
	private float angle;

	/// <summary>
	/// Set once a direction outside directionalToIgnore has been stored, so later moves of the same
	/// touch keep that direction.
	/// </summary>
	private bool isDirectionalCalculate;

    protected Touch currentTouch;

    // Update is called once per frame
    protected virtual void Update () {
        SetSettingSwipe();
    }
	
	public virtual void OnTouchBegan() {
		swipeData = new SwipeData();
		startPosition = new Vector2( currentTouch.position.x, currentTouch.position.y );
		startTimeSwipe = Time.time;
		// endTimeSwipe holds the time elapsed since the touch began, not a timestamp.
		endTimeSwipe = 0;
		isDirectionalCalculate = false;
	}

	public virtual void OnTouchMoved() {
		endTimeSwipe = Time.time - startTimeSwipe;
		endPosition = new Vector2( currentTouch.position.x, currentTouch.position.y );
		SetSwipe(false);
	}

	public virtual void OnTouchEnded() {
		// endTimeSwipe is not updated here, so the duration reported on release is the one from
		// the last Moved phase.
		endPosition = new Vector2( currentTouch.position.x, currentTouch.position.y );
		SetSwipe(true);
		isDirectionalCalculate = false;
	}

	void SetSwipe( bool isTouchEnd ) {
		directionSwipe = new Vector3( endPosition.x - startPosition.x, endPosition.y - startPosition.y );
		distance = Vector2.Distance( startPosition, endPosition );
		// Atan2 gives degrees from -180 to 180, counterclockwise from +x. For example, a drag of
		// (10, 10) gives 45, which DirectionCalculate maps to top_right.
		angle = Mathf.Atan2( directionSwipe.y, directionSwipe.x ) * Mathf.Rad2Deg;

        if (swipeData != null)
        {
            // deltaPosition is the finger's movement since the previous frame, while distance is
            // measured from the start of the touch.
            swipeData.DeltaPosition = currentTouch.deltaPosition;
        }

		switch(swipeMode) {
			case SwipeMode.SwipeDistance:
				SetSwipeData(endTimeSwipe, distance, angle);
				if(isTouchEnd) {
					SwipeInvoke( swipeData );
				} else {
					SwipeMovedInvoke ( swipeData );
				}
				break;
			case SwipeMode.SwipeTime:
				// Example: with swipeTime 0.15, a Moved phase at 0.1 s reports nothing, while one
				// at 0.2 s fills SwipeData and raises swipeMovedEvent.
				if( endTimeSwipe >= swipeTime ) {
					SetSwipeData(endTimeSwipe, distance, angle);
					if(isTouchEnd) {
						SwipeInvoke( swipeData );
					} else {
						SwipeMovedInvoke ( swipeData );
					}
				}
				break;
		}
	}

	void SetSwipeData( float endTimeSwipe, float distance, float angle) {
        if (swipeData != null)
        {
            swipeData.SwipeTime = endTimeSwipe;
            swipeData.SwipeDistance = distance;

            // An ignored direction is still written to SwipeData for this event, but the flag
            // stays false, so the next call recomputes it.
            if (!isDirectionalCalculate)
            {
                swipeData.SwipeDirection = DirectionCalculate();
                // directionalToIgnore must not be null here, or Contains throws.
                if (!directionalToIgnore.Contains(swipeData.SwipeDirection))
                {
                    isDirectionalCalculate = true;
                }
            }
        }
	}

	protected virtual void SwipeInvoke( SwipeData swipeData ) {
		swipeEvent.Invoke ( swipeData );
	}

	protected virtual void SwipeMovedInvoke ( SwipeData swipeData ) {
		swipeMovedEvent.Invoke ( swipeData );
	}

    public void SetSettingSwipe()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch is read. Stationary and Canceled phases call nothing.
            currentTouch = Input.GetTouch(0);

            if (currentTouch.phase == TouchPhase.Began)
            {
                OnTouchBegan();
            }
            else if (currentTouch.phase.Equals(TouchPhase.Moved))
            {
                OnTouchMoved();
            }
            else if (currentTouch.phase == TouchPhase.Ended)
            {
                OnTouchEnded();
            }
        }
    }

	#region CalculoDirecional

    /// <summary>
    /// Straight directions own the open ranges around 0, 90, -90 and 180, diagonals the closed
    /// bands between them. A touch that has not moved (angle 0, no distance) returns none.
    /// </summary>
    public Directional DirectionCalculate()
    {
        Directional d = Directional.none;

        // Example: angle 90 is top; angle 70 is top_right because the top band excludes its ends;
        // angle 160 is top_left; 180 and -180 are left.
        if (angle > 70 && angle < 110)
        {
            d = Directional.top;
        }
        else if (angle > -110 && angle < -70)
        {
            d = Directional.bottom;
        }
        else if (angle >= 20 && angle <= 70)
        {
            d = Directional.top_right;
        }
        else if (angle >= 110 && angle <= 160)
        {
            d = Directional.top_left;
        }
        else if (angle >= -160 && angle <= -110)
        {
            d = Directional.bottom_left;
        }
        else if (angle >= -70 && angle <= -20)
        {
            d = Directional.bottom_right;
        }
        else if (angle > -20 && angle < 20 && distance > 0)
        {
            d = Directional.right;
        }
        else if (angle > 160 || angle < -160)
        {
            d = Directional.left;
        }

        return d;
    }

	#endregion
}

[System.Serializable]
public class SwipeEvent : UnityEngine.Events.UnityEvent<SwipeData> {}

[System.Serializable]
public class SwipeMovedEvent : UnityEngine.Events.UnityEvent<SwipeData> {}

/// <summary>
/// A mutable report shared by every event of one touch; in this code, target is set only by
/// SwipeWithTarget.
/// </summary>
public class SwipeData {

	public Swipe.Directional SwipeDirection {
		get; set;
	}
	public float SwipeTime {
		get; set;
	}
	public float SwipeDistance {
		get; set;
	}
	public GameObject target {
		get; set;
	}
    public Vector3 DeltaPosition {
        get; set;
    }
}
