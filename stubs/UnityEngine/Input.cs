// Stand-in for UnityEngine.Input (the Unity engine can't be had here): keys and touches are fed from outside
// (the Player's commands, tests) and seen by the game during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Mouse0 = 323
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		private static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
		private static readonly List<Touch> pendingTouches = new List<Touch>();
		private static readonly List<KeyCode> keysDown = new List<KeyCode>();
		private static Touch[] frameTouches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }

		// Presses a key: Input.GetKeyDown(key) is true during the next frame.
		public static void PressKey(KeyCode key)
		{
			lock (pendingKeys) pendingKeys.Add(key);
		}

		// A touch at a screen point for the next frame (phase Began), then its end the frame after.
		public static void FeedTouch(Vector2 position)
		{
			lock (pendingKeys)
			{
				pendingTouches.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began, tapCount = 1 });
				pendingTouches.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended, tapCount = 1 });
			}
		}

		// A touch held at a screen point: it begins in the next frame, stays (phase Stationary) for the given frames,
		// then ends.
		public static void FeedTouch(Vector2 position, int heldFrames)
		{
			lock (pendingKeys)
			{
				pendingTouches.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began, tapCount = 1 });
				for (int i = 0; i < heldFrames; ++i)
					pendingTouches.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Stationary, tapCount = 1 });
				pendingTouches.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended, tapCount = 1 });
			}
		}

		// A touch dragged: it begins at one screen point in the next frame, moves (phase Moved) in even steps over the
		// given frames to the other, then ends there.
		public static void FeedDrag(Vector2 from, Vector2 to, int movedFrames)
		{
			Vector2 step = (to - from) / movedFrames;
			lock (pendingKeys)
			{
				pendingTouches.Add(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began, tapCount = 1 });
				for (int i = 1; i <= movedFrames; ++i)
				{
					pendingTouches.Add(new Touch { fingerId = 0, position = from + step * i, deltaPosition = step, phase = TouchPhase.Moved, tapCount = 1 });
				}
				pendingTouches.Add(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended, tapCount = 1 });
			}
		}

		internal static void Reset()
		{
			lock (pendingKeys)
			{
				pendingKeys.Clear();
				pendingTouches.Clear();
			}
			keysDown.Clear();
			frameTouches = new Touch[0];
		}

		internal static void BeginFrame()
		{
			lock (pendingKeys)
			{
				keysDown.AddRange(pendingKeys);
				pendingKeys.Clear();
				if (pendingTouches.Count > 0)
				{
					frameTouches = new[] { pendingTouches[0] };
					mousePosition = pendingTouches[0].position;
					pendingTouches.RemoveAt(0);
				}
			}
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			frameTouches = new Touch[0];
		}

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && frameTouches.Length > 0 && frameTouches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && frameTouches.Length > 0 && frameTouches[0].phase == TouchPhase.Ended; }
		public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch[] touches { get { return frameTouches; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
	}
}
