// Stand-in for the Unity engine: Input, fed by the host's console (mouse, touches, keys).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds input queued by console commands: BeginFrame turns pending presses into this frame's
	/// down, up and held flags, and EndFrame drops ended touches and makes the rest stationary.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Vector3 mouse;
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly bool[] pendingDown = new bool[3], pendingUp = new bool[3];
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysPending = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetButtonUp(string name) { return Button(name, up); }
		static bool Button(string name, bool[] state)
		{
			switch (name)
			{
				case "Fire1": return state[0];
				// Any other button name gives false here, unlike Unity, which throws an
				// ArgumentException for a button that is not set up.
				default: return false;
			}
		}

		// ---- fed by the host ----
		public static void SetMousePosition(Vector3 position) { mouse = position; }
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed) pendingDown[button] = true; else pendingUp[button] = true;
		}
		public static void SetTouch(int fingerId, TouchPhase phase, Vector2 position)
		{
			int i = touchList.FindIndex(t => t.fingerId == fingerId);
			var touch = new Touch { fingerId = fingerId, phase = phase, position = position };
			if (i >= 0) touchList[i] = touch;
			else touchList.Add(touch);
			// As Unity's simulateMouseWithTouches: the first finger also drives the mouse.
			if (fingerId != 0) return;
			mouse = position;
			if (phase == TouchPhase.Began) SetMouseButton(0, true);
			else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) SetMouseButton(0, false);
		}
		public static void PressKey(KeyCode key) { keysPending.Add(key); }

		internal static void BeginFrame()
		{
			for (int b = 0; b < 3; b++)
			{
				down[b] = pendingDown[b]; up[b] = pendingUp[b];
				if (pendingDown[b]) held[b] = true;
				if (pendingUp[b]) held[b] = false;
				pendingDown[b] = pendingUp[b] = false;
			}
			keysDown.Clear();
			keysDown.UnionWith(keysPending);
			keysPending.Clear();
		}
		internal static void EndFrame()
		{
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) { t.phase = TouchPhase.Stationary; touchList[i] = t; }
			}
		}
		internal static void Reset()
		{
			mouse = Vector3.zero;
			for (int b = 0; b < 3; b++) held[b] = down[b] = up[b] = pendingDown[b] = pendingUp[b] = false;
			touchList.Clear(); keysDown.Clear(); keysPending.Clear();
		}
	}
}
