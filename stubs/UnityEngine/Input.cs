// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode: no touch or key is ever pressed (the host's taps
// come through NGUI's messages, see host/Device.cs); the mouse's left button is pressed only by press (the host's
// `mouse X Y`): down on the next frame, up on the one after, at that screen point.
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
		static Vector3 _mouse_position = Vector3.zero;
		static int _press_frame = -2;

		public static Vector3 mousePosition { get { return _mouse_position; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		public static void press(float x, float y)
		{
			_mouse_position = new Vector3(x, y, 0f);
			_press_frame = EngineLoop.frameCount + 1;
		}

		public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && EngineLoop.frameCount == _press_frame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && EngineLoop.frameCount == _press_frame + 1; }

		public static bool GetKeyDown(KeyCode key) { return false; }

		public static float GetAxis(string axisName) { return 0f; }
	}
}
