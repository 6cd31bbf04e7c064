/*
 * Animates the exchange of two grid cells' child sprites. OnSwapEvent plays a finished swipe: a
 * valid one tweens each child to the other cell and swaps their parents, while an invalid one
 * tweens them across and, in InvalidSwipe, back again. Both paths end by raising endSwapEvent.
 * OnSwapMovedEvent drags the children with the finger in opposite directions along one axis; once
 * the drag reaches its limit, swipeClamped freezes them until the next OnSwapEvent.
 */
using UnityEngine;

public class ViewSwap : MonoBehaviour {

    public EndSwapEvent endSwapEvent;

    /// <summary>
    /// Duration of each swap tween; an invalid swipe takes twice this long before endSwapEvent.
    /// </summary>
    public float validSwipeTime;

    private GameObject childFrom;
    private GameObject childTo;

    private bool swipeClamped;

    public void OnSwapEvent(GameObject targetFrom, GameObject targetTo, bool validSwipe) {

        swipeClamped = false;
        // Each target must have a child at index 0, and that child is what moves.
        childFrom = targetFrom.transform.GetChild(0).gameObject;
        childTo = targetTo.transform.GetChild(0).gameObject;

        if (validSwipe)
        {
            MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.WING);

            DoSwipe();
            // DoSwipe has already read the old parents' positions as destinations. Calling
            // SetParent first would send each child back to its own cell.
            SetParent();
        }
        else {
            
            iTween.MoveTo(childFrom, iTween.Hash(
                "position", childTo.transform.parent.position,
                "time", validSwipeTime));

            // Only the second tween carries the callback; both last validSwipeTime, so they finish
            // together.
            iTween.MoveTo(childTo, iTween.Hash(
                "position", childFrom.transform.parent.position,
                "time", validSwipeTime,
                "oncomplete", "InvalidSwipe",
                "oncompletetarget", this.gameObject));
        }
    }

    public void OnSwapMovedEvent(GameObject targetFrom, GameObject targetTo, SwipeData data) {

        childFrom = targetFrom.transform.GetChild(0).gameObject;
        childTo = targetTo.transform.GetChild(0).gameObject;
        SwipeMoved(data);
    }

    void InvalidSwipe()
    {
        MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.WARNING);

        // Parents were never changed for an invalid swipe, so each child is sent to the other's
        // current position, which after the first leg is its own starting cell.
        iTween.MoveTo(childFrom, iTween.Hash(
                "position", childTo.transform.position,
                "time", validSwipeTime));

        iTween.MoveTo(childTo, iTween.Hash(
                "position", childFrom.transform.position,
                "time", validSwipeTime,
                "oncomplete", "OnEndedSwap",
                "oncompletetarget", this.gameObject));
        
    }

    void SetParent()
    {
        Transform transformParentFrom = childFrom.transform.parent;
        childFrom.transform.SetParent(childTo.transform.parent);
        childTo.transform.SetParent(transformParentFrom);
    }

    void DoSwipe()
    {
        iTween.MoveTo(childFrom, iTween.Hash(
                "position", childTo.transform.parent.position,
                "time", validSwipeTime,
                "oncomplete", "OnEndedSwap",
                "oncompletetarget", this.gameObject));

        iTween.MoveTo(childTo, iTween.Hash(
                "position", childFrom.transform.parent.position,
                "time", validSwipeTime));
    }

    void SwipeMoved(SwipeData data) {

        if (!swipeClamped)
        {
            Transform transformFrom = childFrom.transform.parent;
            Transform transformTo = childTo.transform.parent;

            Transform childTransformFrom = childFrom.transform;
            Transform childTransformTo = childTo.transform;

            // The from-child's UIWidget width or height bounds the drag, so it must have one.
            UIWidget w = childTransformFrom.GetComponent<UIWidget>();

            // Diagonal directions and zero distance leave the sprites where they are.
            if (data.SwipeDistance != 0)
            {
                if (data.SwipeDirection.Equals(Swipe.Directional.right))
                {
                    swipeClamped = SwipeX(data, childTransformFrom, childTransformTo, transformTo, w, 1);
                }
                else if (data.SwipeDirection.Equals(Swipe.Directional.left))
                {
                    // For left and bottom, the roles are swapped and direction is -1, so the same
                    // non-negative clamp applies to the child moving the other way. Example: a
                    // left drag with DeltaPosition.x of -6 moves childTo by +6 and childFrom by
                    // -6.
                    swipeClamped = SwipeX(data, childTransformTo, childTransformFrom, transformFrom, w, -1);
                }
                else if (data.SwipeDirection.Equals(Swipe.Directional.top))
                {
                    swipeClamped = SwipeY(data, childTransformFrom, childTransformTo, transformTo, w, 1);
                }
                else if (data.SwipeDirection.Equals(Swipe.Directional.bottom))
                {
                    swipeClamped = SwipeY(data, childTransformTo, childTransformFrom, transformFrom, w, -1);
                }
            }
        }
    }

    bool SwipeX(SwipeData data, Transform tChildFrom, Transform tChildTo, Transform tParentTo, UIWidget widgetChildFrom, int direction)
    {

        bool swipeClamped = false;

        // Adds the finger's per-frame movement from Touch.deltaPosition to the current local
        // offset.
        float newX = tChildFrom.localPosition.x + (data.DeltaPosition.x * direction);

        // Keeps the offset between 0 and the other cell's x in the child's local space plus the
        // widget width. Example: with a limit of 100, a requested 108 becomes 100 and returns
        // true, which stops further dragging.
        float newXClamped = Mathf.Clamp(newX,
            0,
            tChildFrom.InverseTransformPoint(tParentTo.position).x + widgetChildFrom.width);

        if (newX != newXClamped) {
            newX = newXClamped;
            swipeClamped = true;
        }

        // Y and Z are zeroed, and the other child gets the same offset in the opposite direction.
        tChildFrom.localPosition = new Vector3(newX, 0, 0);
        tChildTo.localPosition = new Vector3(-newX, 0, 0);

        return swipeClamped;
    }

    bool SwipeY(SwipeData data, Transform tChildFrom, Transform tChildTo, Transform tParentTo, UIWidget widgetChildFrom, int direction)
    {

        bool swipeClamped = false;

        float newY = tChildFrom.localPosition.y + (data.DeltaPosition.y * direction);

        float newYClamped = Mathf.Clamp(newY,
            0,
            tChildFrom.InverseTransformPoint(tParentTo.position).y + widgetChildFrom.height);

        if (newY != newYClamped) {
            newY = newYClamped;
            swipeClamped = true;
        }

        // Works like SwipeX on the y axis, bounded by the widget height; x and z are zeroed.
        tChildFrom.localPosition = new Vector3(0, newY, 0);
        tChildTo.localPosition = new Vector3(0, -newY, 0);

        return swipeClamped;
    }

    void OnEndedSwap()
    {
        endSwapEvent.Invoke();
    }
}

[System.Serializable]
public class EndSwapEvent : UnityEngine.Events.UnityEvent {}
