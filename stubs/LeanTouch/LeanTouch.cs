// Stand-in for Lean Touch: a scene component that turns the engine's touches (or the mouse) into fingers each frame and raises OnGesture.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
	public class LeanTouch : MonoBehaviour
	{
		/// <summary>Fingers on the screen this frame, plus those lifted this frame (Up).</summary>
		public static List<LeanFinger> Fingers = new List<LeanFinger>();
		public static Action<List<LeanFinger>> OnGesture;

		/// <summary>A finger lifted within this many seconds, having moved less than SwipeThreshold scaled pixels, is a tap.</summary>
		public float TapThreshold = 0.2f;
		public float SwipeThreshold = 50f;
		/// <summary>Pixel deltas are scaled to this DPI, so gestures feel the same on every screen.</summary>
		public const float ReferenceDpi = 200f;

		public static float ScalingFactor { get { return Screen.dpi > 0f ? ReferenceDpi / Screen.dpi : 1f; } }

		public static List<LeanFinger> GetFingers(bool ignoreGuiFingers, int requiredFingerCount = 0)
		{
			List<LeanFinger> list = new List<LeanFinger>(Fingers);
			if (requiredFingerCount > 0 && list.Count != requiredFingerCount)
				list.Clear();
			return list;
		}

		public static bool GetCamera(ref Camera camera, GameObject gameObject = null)
		{
			if (camera == null && gameObject != null)
				camera = gameObject.GetComponent<Camera>();
			if (camera == null)
				camera = Camera.main;
			return camera != null;
		}

		/// <summary>The share of the remaining distance to cover this frame when easing at the given rate.</summary>
		public static float GetDampenFactor(float dampening, float deltaTime)
		{
			if (dampening < 0f)
				return 1f;
			return 1f - (float)Math.Exp(-dampening * deltaTime);
		}

		void Update()
		{
			Fingers.RemoveAll(f => f.Up);
			foreach (LeanFinger f in Fingers)
			{
				f.Down = f.Tap = false;
				f.LastScreenPosition = f.ScreenPosition;
				f.Age += Time.deltaTime;
			}
			List<LeanFinger> seen = new List<LeanFinger>();
			for (int i = 0; i < Input.touchCount; i++)
			{
				UnityEngine.Touch t = Input.GetTouch(i);
				seen.Add(Track(t.fingerId, t.position, t.phase == TouchPhase.Ended));
			}
			if (Input.touchCount == 0 && Input.GetMouseButton(0))
				seen.Add(Track(0, Input.mousePosition, false));
			foreach (LeanFinger f in Fingers)
				if (!seen.Contains(f))
					Lift(f);
			if (Fingers.Count > 0 && OnGesture != null)
				OnGesture(Fingers);
		}

		LeanFinger Track(int index, Vector2 position, bool lifted)
		{
			LeanFinger f = Fingers.Find(x => x.Index == index);
			if (f == null)
			{
				f = new LeanFinger { Index = index, Down = true, StartScreenPosition = position, LastScreenPosition = position };
				Fingers.Add(f);
			}
			f.ScreenPosition = position;
			if (lifted)
				Lift(f);
			return f;
		}

		void Lift(LeanFinger f)
		{
			f.Up = true;
			f.Tap = f.Age <= TapThreshold && Vector2.Distance(f.StartScreenPosition, f.ScreenPosition) * ScalingFactor < SwipeThreshold;
		}

		void OnDisable()
		{
			Fingers.Clear();
		}
	}

	public class LeanFinger
	{
		public int Index;
		/// <summary>Seconds since the finger went down.</summary>
		public float Age;
		/// <summary>True only in the frame the finger went down, was lifted, or was lifted quickly without moving.</summary>
		public bool Down, Up, Tap;
		public Vector2 StartScreenPosition, LastScreenPosition, ScreenPosition;

		public Vector2 ScreenDelta { get { return new Vector2(ScreenPosition.x - LastScreenPosition.x, ScreenPosition.y - LastScreenPosition.y); } }
		public Vector2 ScaledDelta { get { return ScreenDelta * LeanTouch.ScalingFactor; } }
	}

	public static class LeanGesture
	{
		/// <summary>The average world-space movement of the fingers this frame, at distance from the camera.</summary>
		public static Vector3 GetWorldDelta(List<LeanFinger> fingers, float distance, Camera camera = null)
		{
			Vector3 sum = Vector3.zero;
			if (fingers.Count == 0 || !LeanTouch.GetCamera(ref camera))
				return sum;
			foreach (LeanFinger f in fingers)
				sum += camera.ScreenToWorldPoint(new Vector3(f.ScreenPosition.x, f.ScreenPosition.y, distance))
					- camera.ScreenToWorldPoint(new Vector3(f.LastScreenPosition.x, f.LastScreenPosition.y, distance));
			return sum * (1f / fingers.Count);
		}
	}
}
