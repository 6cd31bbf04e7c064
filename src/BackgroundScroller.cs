/*
 * Once InitialSetting has run, moves the object down from its recorded start position in a
 * repeating cycle. Mathf.Repeat wraps the offset into the range 0 to 1.725. RepositionBackground
 * stops the motion and restores the start.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour {
	
	public UIGrid grid;
	float scrollSpeed;
	Vector3 startPosition;
	bool initial;
	
	public void InitialSetting(float speedScrollBackground) {
		startPosition = transform.position;
		scrollSpeed = speedScrollBackground;
		initial = true;
	}
	
	void Update () {
		if (initial) {
			float newPosition = Mathf.Repeat(Time.time * scrollSpeed, 1.725f);
			transform.position = startPosition + Vector3.down * newPosition;
		}
	}
	
	public void RepositionBackground() {
		initial = false;
		transform.position = startPosition;
	}
}
