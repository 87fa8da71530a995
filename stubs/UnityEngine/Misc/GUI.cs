// Stand-in for UnityEngine.GUI, GUILayout, GUISkin, GUIStyle, GUIStyleState and Gizmos (Unity engine): immediate-mode
// drawing calls that draw nothing; styles keep their values; no button is ever pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();

		public static bool Button(Rect position, string text) => false;
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;
		public static void EndScrollView() { }
		public static void Label(string text) { }
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle(), verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public float fixedWidth;

		public static implicit operator GUIStyle(string str) => new GUIStyle();
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public static class Gizmos
	{
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
