/*
 * Swaps two tagged objects in response to a swipe. Movimento takes the swiped object from
 * SwipeData, raycasts from it in the swipe direction to find a neighbour with swipeTag, and
 * records each object's position as the other's destination. Update then eases both toward their
 * destinations while both are set. Each call first clears the previous pair, so a new swipe
 * abandons an unfinished exchange.
 */
using UnityEngine;

public class SwipeWithTargetTest : MonoBehaviour {

    public float distance;
    public string swipeTag;
    public LayerMask layerMask;

    private GameObject targetOne;
    private GameObject targetTwo;

    private Vector3 lerpTargetOne;
    private Vector3 lerpTargetTwo;

    void Update() {

        if (targetOne != null && targetTwo != null) { 
            // A factor of 0.1 moves each object a tenth of the remaining gap per frame.
            targetOne.transform.position  = Vector3.Lerp(targetOne.transform.position,  lerpTargetOne, 0.1f );
            targetTwo.transform.position = Vector3.Lerp(targetTwo.transform.position, lerpTargetTwo, 0.1f );
        }
    }

    public void Movimento(SwipeData data)
    {
        ResetTargets();

        if (data.target != null)
        {
           targetOne = data.target;

           SetSecondTarget(data.SwipeDirection);

           if (targetTwo != null) {
               // Destinations are read once here from the current positions, so the pair trade
               // places instead of chasing each other.
               lerpTargetOne = targetTwo.transform.position;
               lerpTargetTwo = targetOne.transform.position;
           }
        }
    }

    #region Reset e Sets

    void ResetTargets() {
        targetOne = null;
        targetTwo = null;
    }

    void SetSecondTarget(Swipe.Directional directional) {
        
        RaycastHit hit;
        Vector3 rayDir = RayDirection(directional);
        if (Physics.Raycast(targetOne.transform.position, rayDir, out hit, float.MaxValue, layerMask))
        {
            targetTwo = hit.collider.gameObject;

            // If the first hit lacks swipeTag, targetTwo is cleared and no swap happens; objects
            // farther along the ray are not tried.
            if (!targetTwo.tag.Equals(swipeTag))
            {
                targetTwo = null;
            }
        }
    }
    #endregion

    /// <summary>
    /// Maps swipe directions to world axes. Diagonals are sums such as (1, 1, 0), and none yields
    /// zero.
    /// </summary>
    Vector3 RayDirection(Swipe.Directional directional)
    {
        Vector3 direction = Vector3.zero;
        
        if (directional == Swipe.Directional.top)
        {
            direction = Vector3.up;
        }
        else if (directional == Swipe.Directional.bottom)
        {
            direction = Vector3.down;
        }
        else if (directional == Swipe.Directional.right)
        {
            direction = Vector3.right;
        }
        else if (directional == Swipe.Directional.left)
        {
            direction = Vector3.left;
        }
        else if (directional == Swipe.Directional.top_right)
        {
            direction = Vector3.up + Vector3.right;
        }
        else if (directional == Swipe.Directional.top_left)
        {
            direction = Vector3.up + Vector3.left;
        }
        else if (directional == Swipe.Directional.bottom_left)
        {
            direction = Vector3.down + Vector3.left;
        }
        else if (directional == Swipe.Directional.bottom_right)
        {
            direction = Vector3.down + Vector3.right;
        }

        return direction;
    }

}
