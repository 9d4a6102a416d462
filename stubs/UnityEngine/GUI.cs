// Stand-in for UnityEngine's immediate-mode GUI (GUI.Label, GUIStyle, GUIStyleState, TextAnchor): styles store their
// settings; nothing is drawn.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
