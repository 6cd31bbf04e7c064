/*
 * A Swipe variant that also looks for a GameObject under the finger with a 3D raycast from the
 * main camera and keeps it in its own target field. The target is sought when the touch begins,
 * and again on each move while none has been found. It is not copied into SwipeData.
 * SetSettingSwipeWithTarget repeats the base polling and also stores the touch in a private field.
 */
using UnityEngine;

public class SwipeOneTarget : Swipe {

    private Touch touch;

    private GameObject target;

    #region Metodos Abstratos

    public override void OnTouchBegan()
    {
        base.OnTouchBegan();

        SetTarget();
    }

    public override void OnTouchMoved()
    {
        if(EmptyTarget())
            SetTarget();

        base.OnTouchMoved();

        if(!EmptyTarget()) {
        }
    }

    public override void OnTouchEnded()
    {
        base.OnTouchEnded();
    }
    #endregion

    public void SetSettingSwipeWithTarget() {

        if (Input.touchCount > 0)
        {
            currentTouch = touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                OnTouchBegan();
            }
            else if (touch.phase.Equals(TouchPhase.Moved))
            {
                OnTouchMoved();
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                OnTouchEnded();
            }
        }
    }

    #region Target

    public void SetTarget() {

        Ray ray = Camera.main.ScreenPointToRay(currentTouch.position);
        RaycastHit hit;

        if(Physics.Raycast(ray, out hit)) {

            GameObject tg = hit.collider.gameObject;
            // A hit counts only if its GameObject is on layer 8 and tagged Cubo. A miss leaves the
            // earlier target unchanged, so a target from a previous touch carries over.
            if(tg.layer == 8 && tg.tag == "Cubo") {
                target = tg;
            }
        }
    }

    public bool EmptyTarget() {
        if(target == null)
            return true;

        return false;
    }

    #endregion
}
