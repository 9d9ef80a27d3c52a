// Stand-in for Unity's Input: mouse, one or two touches and keys, set by the host for each frame; Down/Up hold for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>
	/// Only these few keys exist in this stub, numbered from 0 in this order, while Unity's KeyCode
	/// has many more keys with other numbers, so a cast to int gives different values.
	/// </summary>
	public enum KeyCode { Escape, A, D, E, O, P, Q, R, S, W, LeftShift, LeftAlt }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// The orientation is fixed at LandscapeLeft in this stub, while Unity reports the device's
		/// current orientation.
		/// </summary>
		public static DeviceOrientation deviceOrientation { get; } = DeviceOrientation.LandscapeLeft;

		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			mouseHeld = mouseDown = mouseUp = false;
			touchList = new Touch[0];
			mousePosition = new Vector3(0f, 0f, 0f);
		}
		// One finger (and the left mouse button) for the next frame.
		internal static void Set(TouchPhase phase, Vector2 position, Vector2 delta)
		{
			mousePosition = position;
			touchList = new[] { new Touch { position = position, deltaPosition = delta, phase = phase } };
			if (phase == TouchPhase.Began)
				mouseHeld = mouseDown = true;
			if (phase == TouchPhase.Ended)
			{
				mouseHeld = false;
				mouseUp = true;
			}
		}
		// A second finger for the same frame, after Set gave the first.
		internal static void AddTouch(TouchPhase phase, Vector2 position, Vector2 delta)
		{
			touchList = new[] { touchList[0], new Touch { position = position, deltaPosition = delta, phase = phase } };
		}
		internal static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key))
				down.Add(key);
			if (!pressed && held.Remove(key))
				up.Add(key);
		}
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			mouseDown = mouseUp = false;
			if (touchList.Length > 0 && touchList[0].phase == TouchPhase.Ended)
				touchList = new Touch[0];
			else
				for (int i = 0; i < touchList.Length; i++)
				{
					touchList[i].phase = TouchPhase.Stationary;
					touchList[i].deltaPosition = new Vector2(0f, 0f);
				}
		}
	}
}
