// Stand-in for Unity's Input and KeyCode: keys, mouse and touches fed by EngineHost (UnityEngine)
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public static class Input
	{
		static HashSet<KeyCode> _pending = new HashSet<KeyCode>();
		static HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static HashSet<KeyCode> _up = new HashSet<KeyCode>();
		internal static Vector3 _mousePosition;
		internal static int _touchCount;

		// a press lasts one frame: down during the next frame, up during the one after
		internal static void Press(KeyCode key)
		{
			_pending.Add(key);
		}

		internal static void NextFrame()
		{
			HashSet<KeyCode> released = _up;
			released.Clear();
			_up = _down;
			_down = _pending;
			_pending = released;
		}

		internal static void ResetState()
		{
			_pending.Clear();
			_down.Clear();
			_up.Clear();
			_mousePosition = Vector3.zero;
			_touchCount = 0;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return _up.Contains(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return _down.Contains(key);
		}

		public static bool anyKeyDown
		{
			get { return _down.Count > 0; }
		}

		public static bool anyKey
		{
			get { return _down.Count > 0; }
		}

		public static Vector3 mousePosition
		{
			get { return _mousePosition; }
		}

		public static int touchCount
		{
			get { return _touchCount; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return _down.Contains(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return _up.Contains(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButton(int button)
		{
			return _down.Contains(KeyCode.Mouse0 + button);
		}
	}
}
