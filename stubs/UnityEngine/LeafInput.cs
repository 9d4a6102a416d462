// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode: nothing is ever pressed (the host's taps come
// through NGUI's messages, see host/Device.cs).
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
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }

		public static bool GetKeyDown(KeyCode key) { return false; }

		public static float GetAxis(string axisName) { return 0f; }
	}
}
