/*
 * When a press begins, turns the assigned player left or right according to the chosen direction.
 * Releasing the button does nothing.
 */
using UnityEngine;

public class ButtonOnPressed : MonoBehaviour {
	public enum Direction {
		right,
		left
	}
	public Direction direction;
	public PlayerControllerScript player;
	
	void OnPress(bool pressed) {
		if (pressed) {
			if (direction == Direction.left) {
				player.TurnLeft();
			} else if (direction == Direction.right) {
				player.TurnRight();
			}
		}
	}
}
