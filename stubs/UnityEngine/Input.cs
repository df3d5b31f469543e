// Stand-in for Unity's UnityEngine.Input and Time (plain C#, no engine): the host sets keys, mouse and touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at 1/60 s here, so Time.time is just the frame count times FrameTime, unlike
		/// Unity, where deltaTime follows the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return EngineHost.FrameTime; } }
		public static float time { get { return EngineHost.frame * EngineHost.FrameTime; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	/// <summary>
	/// What the game reads is fixed for a frame: GetKeyDown/GetMouseButtonDown in the first frame after
	/// the press, GetKeyUp/GetMouseButtonUp in the first frame after the release. On a phone the mouse
	/// follows the first touch, as Unity simulates it.
	/// </summary>
	public static class Input
	{
		class Finger { public int id; public Vector2 pos, last; public bool fresh = true, ended; }

		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Vector3 rawMouse, mouse;
		static bool mouseHeld, mouseNextDown, mouseNextUp, mouseDown, mouseUp;
		static List<Finger> fingers = new List<Finger>();
		static Touch[] touches = new Touch[0];

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// Any button other than 0 always gives false here, unlike Unity, which also reports the
		/// right (1) and middle (2) mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		// ---- host side ----

		public static void SetKey(KeyCode key, bool isHeld)
		{
			if (isHeld) { if (held.Add(key)) nextDown.Add(key); }
			else if (held.Remove(key)) nextUp.Add(key);
		}

		public static void SetMouse(Vector3 position, bool isHeld)
		{
			rawMouse = position;
			if (isHeld && !mouseHeld) { mouseHeld = true; mouseNextDown = true; }
			else if (!isHeld && mouseHeld) { mouseHeld = false; mouseNextUp = true; }
		}

		/// <summary>Adds the finger or moves it.</summary>
		public static void SetTouch(int fingerId, Vector2 position)
		{
			Finger f = fingers.Find(x => x.id == fingerId && !x.ended);
			if (f == null) fingers.Add(new Finger { id = fingerId, pos = position, last = position });
			else f.pos = position;
		}

		public static void EndTouch(int fingerId)
		{
			Finger f = fingers.Find(x => x.id == fingerId && !x.ended);
			if (f != null) f.ended = true;
		}

		internal static void NextFrame()
		{
			keys = new HashSet<KeyCode>(held);
			down = nextDown;
			up = nextUp;
			nextDown = new HashSet<KeyCode>();
			nextUp = new HashSet<KeyCode>();

			mouse = rawMouse;
			mouseDown = mouseNextDown;
			mouseUp = mouseNextUp;
			mouseNextDown = false;
			mouseNextUp = false;

			List<Touch> list = new List<Touch>();
			foreach (Finger f in fingers.ToArray())
			{
				TouchPhase phase = f.fresh ? TouchPhase.Began : f.ended ? TouchPhase.Ended : f.pos != f.last ? TouchPhase.Moved : TouchPhase.Stationary;
				if (phase == TouchPhase.Ended) fingers.Remove(f);
				list.Add(new Touch { fingerId = f.id, position = f.pos, phase = phase });
				f.fresh = false;
				f.last = f.pos;
			}
			touches = list.ToArray();
			if (touches.Length > 0)
			{
				mouse = touches[0].position;
				mouseDown = touches[0].phase == TouchPhase.Began;
				mouseUp = touches[0].phase == TouchPhase.Ended;
			}
		}

		internal static void Reset()
		{
			held.Clear(); nextDown.Clear(); nextUp.Clear(); keys.Clear(); down.Clear(); up.Clear();
			rawMouse = mouse = Vector3.zero;
			mouseHeld = mouseNextDown = mouseNextUp = mouseDown = mouseUp = false;
			fingers.Clear();
			touches = new Touch[0];
		}
	}
}
