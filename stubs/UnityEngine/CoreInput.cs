// Stand-in for UnityEngine: Input, KeyCode, Touch, TouchPhase (not Unity's code).
//
// Input reads a state that the player or a test queues; each SceneRunner.Frame() takes the queued
// state, so GetKeyDown/GetKeyUp see the edge between the previous frame and this one.
// Queueing API (stand-in only; all take effect at the next Frame()):
//   SetKey(KeyCode, bool held)          held from the next frame until set false
//   PressKey(KeyCode)                   held during the next frame only (Down then, Up the frame after)
//   SetMouseButton(int, bool held), PressMouseButton(int), SetMousePosition(Vector3)
//   SetTouches(params Touch[])          the touches of the next frame only
//   SetAxis(string, float)              GetAxisRaw value, kept until changed (unknown names read 0)
//   SetButton(string, bool held)        GetButton/Down/Up (unknown names read false)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Unity's key codes (the values the game uses, with Unity's numbers).</summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
		K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116,
		U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		PageUp = 280,
		PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
		Menu = 319,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		sealed class Buttons<TKey>
		{
			readonly HashSet<TKey> m_held = new HashSet<TKey>();
			readonly HashSet<TKey> m_once = new HashSet<TKey>();
			HashSet<TKey> m_now = new HashSet<TKey>();
			HashSet<TKey> m_prev = new HashSet<TKey>();

			public void Set(TKey k, bool held)
			{
				if (held)
					m_held.Add(k);
				else
					m_held.Remove(k);
			}

			public void Press(TKey k)
			{
				m_once.Add(k);
			}

			public void Next()
			{
				m_prev = m_now;
				m_now = new HashSet<TKey>(m_held);
				m_now.UnionWith(m_once);
				m_once.Clear();
			}

			public void Clear()
			{
				m_held.Clear();
				m_once.Clear();
				m_now.Clear();
				m_prev.Clear();
			}

			public bool Get(TKey k)
			{
				return m_now.Contains(k);
			}

			public bool Down(TKey k)
			{
				return m_now.Contains(k) && !m_prev.Contains(k);
			}

			public bool Up(TKey k)
			{
				return !m_now.Contains(k) && m_prev.Contains(k);
			}
		}

		static readonly Buttons<KeyCode> s_keys = new Buttons<KeyCode>();
		static readonly Buttons<int> s_mouse = new Buttons<int>();
		static readonly Buttons<string> s_buttons = new Buttons<string>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static Vector3 s_mousePosition;
		static Vector3 s_pendingMousePosition;
		static Touch[] s_touches = new Touch[0];
		static Touch[] s_pendingTouches = new Touch[0];

		// ---- Unity's API ----

		public static bool GetKey(KeyCode key)
		{
			return s_keys.Get(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keys.Down(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_keys.Up(key);
		}

		public static bool GetMouseButton(int button)
		{
			return s_mouse.Get(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_mouse.Down(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return s_mouse.Up(button);
		}

		/// <summary>Pixels, origin at the bottom left.</summary>
		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		public static int touchCount
		{
			get { return s_touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		public static float GetAxisRaw(string axisName)
		{
			float v;
			return axisName != null && s_axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetButton(string buttonName)
		{
			return buttonName != null && s_buttons.Get(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonName != null && s_buttons.Down(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttonName != null && s_buttons.Up(buttonName);
		}

		// ---- stand-in API: queue the state of the next frame ----

		public static void SetKey(KeyCode key, bool held)
		{
			s_keys.Set(key, held);
		}

		public static void PressKey(KeyCode key)
		{
			s_keys.Press(key);
		}

		public static void SetMouseButton(int button, bool held)
		{
			s_mouse.Set(button, held);
		}

		public static void PressMouseButton(int button)
		{
			s_mouse.Press(button);
		}

		public static void SetMousePosition(Vector3 position)
		{
			s_pendingMousePosition = position;
		}

		public static void SetTouches(params Touch[] touches)
		{
			s_pendingTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		public static void SetAxis(string axisName, float value)
		{
			s_axes[axisName] = value;
		}

		public static void SetButton(string buttonName, bool held)
		{
			s_buttons.Set(buttonName, held);
		}

		// ---- runner ----

		internal static void NextFrame()
		{
			s_keys.Next();
			s_mouse.Next();
			s_buttons.Next();
			s_mousePosition = s_pendingMousePosition;
			s_touches = s_pendingTouches;
			s_pendingTouches = new Touch[0];
		}

		internal static void Reset()
		{
			s_keys.Clear();
			s_mouse.Clear();
			s_buttons.Clear();
			s_axes.Clear();
			s_mousePosition = s_pendingMousePosition = new Vector3(0f, 0f, 0f);
			s_touches = s_pendingTouches = new Touch[0];
		}
	}
}
