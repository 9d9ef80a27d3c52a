// Stand-in for Unity's Input: mouse, one or two touches and keys, set by the host for each frame; Down/Up hold for one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Menu = 319
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;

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
			touchList = new[] { new Touch { position = position, deltaPosition = delta, deltaTime = 1f / 60f, tapCount = 1, phase = phase } };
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
			touchList = new[] { touchList[0], new Touch { fingerId = 1, position = position, deltaPosition = delta, deltaTime = 1f / 60f, tapCount = 1, phase = phase } };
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
