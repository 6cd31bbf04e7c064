/*
 * Moves its GameObject in fixed steps driven by swipe reports. Movimento takes a SwipeData and
 * sets a target position from its direction, and Update eases the object toward that position each
 * frame.
 */
using UnityEngine;

public class SwipeTest : MonoBehaviour {

	private Vector3 targetPosition;

	void Start () {
		// The starting target is the current position, so the object stays put until the first
		// swipe.
		targetPosition = gameObject.transform.position;
	}

	// Update is called once per frame
	void Update () {
		// Lerp with 0.5 per frame makes the speed depend on frame rate.
		gameObject.transform.position = Vector3.Lerp (gameObject.transform.position, targetPosition, 0.5f);
	}

	public void Movimento( SwipeData data ) {
		if (data.SwipeDirection == Swipe.Directional.top) {

			// Offsets are measured from the current position along the object's own up and right
			// axes, so a swipe during easing starts from wherever the object is, and rotation
			// changes the world direction. Straight swipes move 2 units.
			targetPosition = gameObject.transform.position + (gameObject.transform.up * 2);
				
		} else if (data.SwipeDirection == Swipe.Directional.bottom) {
					
			targetPosition = gameObject.transform.position + (gameObject.transform.up * -2);
				
		} else if (data.SwipeDirection == Swipe.Directional.right) {

			targetPosition = gameObject.transform.position + (gameObject.transform.right * 2);

		} else if (data.SwipeDirection == Swipe.Directional.left) {
				
			targetPosition = gameObject.transform.position + (gameObject.transform.right * -2);

		} else if (data.SwipeDirection == Swipe.Directional.top_right) {

			// Diagonals move 1 unit along up and 2 along right. A direction of none leaves the
			// target unchanged.
			targetPosition = gameObject.transform.position + (gameObject.transform.up * 1) + (gameObject.transform.right * 2);

		} else if (data.SwipeDirection == Swipe.Directional.top_left) {

			targetPosition = gameObject.transform.position + (gameObject.transform.up * 1) + (gameObject.transform.right * -2);
				
		} else if (data.SwipeDirection == Swipe.Directional.bottom_left) {

			targetPosition = gameObject.transform.position + (gameObject.transform.up * -1) + (gameObject.transform.right * -2);

		} else if (data.SwipeDirection == Swipe.Directional.bottom_right) {

			targetPosition = gameObject.transform.position + (gameObject.transform.up * -1) + (gameObject.transform.right * 2);
		}
	}
}
