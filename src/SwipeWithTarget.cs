/*
 * A Swipe variant that, when a touch begins, casts a 2D ray from the main camera through the touch
 * point and stores the matching object in the new SwipeData, so every event of that touch carries
 * it as the target.
 */
using UnityEngine;

public class SwipeWithTarget : Swipe {
   
    public string swipeTag;
    public LayerMask layerMask;
  
    private GameObject target;

    #region Metodos Abstratos
    protected override void Update()
    {
        base.Update();
    }

    public override void OnTouchBegan()
    {
        base.OnTouchBegan();

        target = GetTarget();
        // swipeData was just created by base.OnTouchBegan, so the target is attached before any
        // moved or ended event.
        swipeData.target = target;
    }

	public override void OnTouchMoved() {
		base.OnTouchMoved ();
	}

	public override void OnTouchEnded() {
		base.OnTouchEnded ();
	}
    #endregion

    #region Sets

    /* Seta todos os alvos dentro do raio
     * para definir quais pode ser feito o swipe
     */
    private GameObject GetTarget()
    {

        Ray ray = Camera.main.ScreenPointToRay(currentTouch.position);
        RaycastHit2D[] hits;

        GameObject target = null;

        // Every hit on layerMask is checked. If several carry swipeTag, the last one in the
        // returned array is kept; if none do, the result is null.
        hits = Physics2D.RaycastAll( ray.origin, ray.direction, float.MaxValue, layerMask );

        foreach( RaycastHit2D h in hits )
        {
            if (h.collider.gameObject.tag.Equals(swipeTag))
            {
                target = h.collider.gameObject;
            }
        }
       
        return target;
    }
    #endregion
}
