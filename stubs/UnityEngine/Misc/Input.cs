// Stand-in for UnityEngine.Input, KeyCode, Touch, TouchPhase and TouchScreenKeyboard (Unity engine): keys and touches
// come from UIHost; the per-frame states (key down/up, touches) last until the end of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, A = 97, D = 100, S = 115, W = 119 }

	public enum TouchPhase { Began, Moved }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>(), s_Tapped = new HashSet<KeyCode>();
		// Each touch with the object UIHost touched, which EventSystem.RaycastAll reports under it.
		internal static readonly List<(Touch touch, GameObject target)> s_Touches = new List<(Touch, GameObject)>();

		static Input()
		{
			EngineHost.FrameEnd += EndFrame;
			EngineHost.Resetting += () => { EndFrame(); s_Held.Clear(); };
		}

		public static bool GetKey(KeyCode key) => s_Held.Contains(key);
		public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
		public static int touchCount => s_Touches.Count;
		public static Touch GetTouch(int index) => s_Touches[index].touch;

		internal static void Press(KeyCode key)
		{
			s_Held.Add(key);
		}

		internal static void Release(KeyCode key)
		{
			if (s_Held.Remove(key))
				s_Up.Add(key);
		}

		// Held, down and up all during the next frame.
		internal static void Tap(KeyCode key)
		{
			Press(key);
			s_Up.Add(key);
			s_Tapped.Add(key);
		}

		internal static void AddTouch(Vector2 position, TouchPhase phase, GameObject target)
			=> s_Touches.Add((new Touch { position = position, phase = phase }, target));

		static void EndFrame()
		{
			s_Held.ExceptWith(s_Tapped);
			s_Tapped.Clear();
			s_Up.Clear();
			s_Touches.Clear();
		}
	}

	public class TouchScreenKeyboard
	{
		public string text { get; set; }
		// No on-screen keyboard: input is never finished.
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text) => new TouchScreenKeyboard { text = text ?? "" };
	}
}
