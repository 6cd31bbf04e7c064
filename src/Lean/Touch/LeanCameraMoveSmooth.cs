using UnityEngine;

namespace Lean.Touch
{
	// This script allows you to move the current object the specified target
	public class LeanCameraMoveSmooth : LeanCameraMove
	{
		[Tooltip("How quickly the zoom reaches the target value")]
		public float Dampening = 10.0f;

		/// <summary>
		/// Kept across frames, so movement continues after the fingers lift until it decays.
		/// </summary>
		private Vector3 remainingDelta;

		protected override void LateUpdate()
		{
			// Captured before the base moves the object, so that move can be measured and partly
			// undone.
			var position = transform.localPosition;

			// Let the base component process the input
			base.LateUpdate();

			// Accumulate how much we moved
			remainingDelta += transform.localPosition - position;

			// How much should this frame contribute to the movement?
			var factor = LeanTouch.GetDampenFactor(Dampening, Time.deltaTime);
			// Example: with factor 0.2 and remaining (10,0,0), newDelta is (8,0,0). The object
			// moves 2 this frame and carries 8.
			var newDelta = Vector3.Lerp(remainingDelta, Vector3.zero, factor);

			// Make the transform move only by the delta difference
			transform.localPosition = position + remainingDelta - newDelta;

			// Update remainingDelta with the moderated contribution
			remainingDelta = newDelta;
		}
	}
}
