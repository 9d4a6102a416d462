// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode: nothing is pressed unless a host feeds state
// through setMouse / setTouches / setKey. A press or release is reported as Down/Up until the next set call.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static bool _held, _down, _up;
		static KeyCode? _key;
		static bool _keyHeld, _keyDown;
		static Touch[] _touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }

		public static Touch GetTouch(int index) { return _touches[index]; }

		// Only the left button (0) is modelled.
		public static bool GetMouseButton(int button) { return button == 0 && _held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }

		public static bool GetKeyDown(KeyCode key) { return _keyDown && _key == key; }

		// No axes are modelled.
		public static float GetAxis(string axisName) { return 0f; }

		// Host side: the pointer position and whether the left button is held now.
		public static void setMouse(Vector3 position, bool pressed)
		{
			mousePosition = position;
			_down = pressed && !_held;
			_up = !pressed && _held;
			_held = pressed;
		}

		public static void setTouches(params Touch[] touches) { _touches = touches ?? new Touch[0]; }

		// Host side: whether key is held now (one key at a time).
		public static void setKey(KeyCode key, bool pressed)
		{
			_keyDown = pressed && !(_keyHeld && _key == key);
			_keyHeld = pressed;
			_key = key;
		}
	}
}
