using UnityEngine;

namespace Lean.Touch
{
	// This script allows you to move the current object the specified target
	public class LeanCameraMove : MonoBehaviour
	{
		[Tooltip("The camera the movement will be done relative to")]
		public Camera Camera;

		[Tooltip("Ignore fingers if the finger count doesn't match? (0 = any)")]
		public int RequiredFingerCount;

		[Tooltip("Ignore fingers with StartedOverGui?")]
		public bool IgnoreGuiFingers = true;

		[Tooltip("The distance from the camera the world drag delta will be calculated from (this only matters for perspective cameras)")]
		public float Distance = 1.0f;

		[Tooltip("The sensitivity of the movement, use -1 to invert")]
		public float Sensitivity = 1.0f;

		/// <summary>
		/// Runs after all Update calls. The object moves against the finger drag, so the scene
		/// appears to follow the finger. Setting Sensitivity to -1 makes the camera move with the
		/// finger instead.
		/// </summary>
		protected virtual void LateUpdate()
		{
			// Make sure the camera exists
			if (LeanTouch.GetCamera(ref Camera, gameObject) == true)
			{
				var fingers = LeanTouch.GetFingers(IgnoreGuiFingers, RequiredFingerCount);

				// Calculate the world plane delta of all fingers
				var worldDelta = LeanGesture.GetWorldDelta(fingers, Distance, Camera);

				// Move this position in the opposite direction
				transform.position -= worldDelta * Sensitivity;
			}
		}
	}
}
