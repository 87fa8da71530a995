// Not Unity API: the UI / input control of the stand-in for the host and the tests. PrintScreen is the game's only
// screen; Click, Drag and PointerDown/PointerUp (a held press) send pointer events through the EventSystems dispatch
// as Unity's touch input does; the keys feed Input. Notes (not found, ambiguous, not interactable) go to the log as "UIHost: ...".
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class UIHost
	{
		// One line per shown object under an active canvas: name, widget marks, texts in quotes; the texts of a
		// button's (toggle's...) plain children are shown on its line.
		public static string PrintScreen()
		{
			var sb = new StringBuilder();
			foreach (GameObject root in Roots())
				PrintTree(sb, root.transform, -1);
			return sb.ToString();
		}

		// depth < 0: not yet under a canvas. Inside a Selectable, plain objects are not printed (their texts are on
		// its line) but widgets below them are. A plain object without text is printed only as the parent of
		// printed lines.
		static void PrintTree(StringBuilder sb, Transform t, int depth, bool insideWidget = false)
		{
			GameObject go = t.gameObject;
			if (!go.activeInHierarchy)
				return;
			int start = sb.Length;
			string line = null;
			if (depth < 0)
			{
				Canvas canvas = go.GetComponent<Canvas>();
				if (canvas != null && canvas.enabled)
				{
					sb.Append(go.name).Append(" [canvas]\n");
					depth = 0;
				}
			}
			else if (!insideWidget || Marks(go) != null)
			{
				bool widget = go.GetComponent<Selectable>() != null;
				var texts = new StringBuilder();
				AppendText(texts, go);
				if (widget)
					foreach (Transform c in t)
						FoldTexts(texts, c);
				line = new string(' ', depth * 2) + go.name + Marks(go) + texts + "\n";
				if (Marks(go) != null || texts.Length > 0)
				{
					sb.Append(line);
					line = null;
				}
				insideWidget = widget;
			}
			int children = sb.Length;
			foreach (Transform c in t)
				PrintTree(sb, c, depth < 0 ? -1 : depth + 1, insideWidget);
			if (line != null && sb.Length > children)
				sb.Insert(start, line);
		}

		// The texts below a Selectable, down to the next widget (which gets its own line).
		static void FoldTexts(StringBuilder texts, Transform t)
		{
			if (!t.gameObject.activeInHierarchy || Marks(t.gameObject) != null)
				return;
			AppendText(texts, t.gameObject);
			foreach (Transform c in t)
				FoldTexts(texts, c);
		}

		static void AppendText(StringBuilder sb, GameObject go)
		{
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
				sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
		}

		// " [button]", " [toggle on] [off]", ...; null when the object takes no pointer input.
		static string Marks(GameObject go)
		{
			Selectable s = go.GetComponent<Selectable>();
			string mark;
			if (s is Button)
				mark = " [button]";
			else if (s is Toggle toggle)
				mark = toggle.isOn ? " [toggle on]" : " [toggle off]";
			else if (s is InputField input)
				mark = " [input \"" + input.text + "\"]";
			else if (s is Slider slider)
				mark = " [slider " + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "]";
			else if (Handles<IDragHandler>(go) || Handles<IBeginDragHandler>(go))
				return " [drag]";
			else if (Handles<IPointerClickHandler>(go) || Handles<IPointerDownHandler>(go))
				return " [touch]";
			else
				return null;
			return s.IsInteractable() ? mark : mark + " [off]";
		}

		static bool Handles<T>(GameObject go) where T : class, IEventSystemHandler
		{
			foreach (T h in go.GetComponents<T>())
				if (!(h is Behaviour b) || b.isActiveAndEnabled)
					return true;
			return false;
		}

		// Sends pointer enter, down, up, click and exit to the object, as a tap on it; the tap is also a touch
		// (Input.GetTouch, EventSystem.RaycastAll) during the next frame.
		public static bool Click(string pathOrName)
		{
			GameObject go = Target(pathOrName);
			if (go == null)
				return false;
			PointerEventData e = Press(go);
			GameObject press = PressTarget(go, e);
			Release(go, e, press, true);
			return true;
		}

		// Presses the object, then moves the pointer by delta in the given number of steps, one frame each
		// (begin drag, drag per step), and releases it.
		public static bool Drag(string pathOrName, Vector2 delta, int steps)
		{
			GameObject go = Target(pathOrName);
			if (go == null)
				return false;
			steps = Mathf.Max(1, steps);
			PointerEventData e = Press(go);
			GameObject press = PressTarget(go, e);
			GameObject drag = EventDispatch.GetEventHandler<IDragHandler>(go);
			bool eligibleForClick = true;
			if (drag != null)
			{
				// The drag begins at the press position (no drag threshold).
				EventDispatch.Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
				if (press != drag)
				{
					EventDispatch.Execute<IPointerUpHandler>(press, h => h.OnPointerUp(e));
					eligibleForClick = false;
					press = null;
				}
			}
			for (int i = 0; i < steps; i++)
			{
				e.delta = delta / steps;
				e.position += e.delta;
				if (drag != null)
					EventDispatch.Execute<IDragHandler>(drag, h => h.OnDrag(e));
				if (i > 0)
					Input.AddTouch(e.position, TouchPhase.Moved, go);
				EngineHost.RunFrames(1);
			}
			e.delta = Vector2.zero;
			Release(go, e, press, eligibleForClick);
			if (drag != null)
				EventDispatch.Execute<IEndDragHandler>(drag, h => h.OnEndDrag(e));
			return true;
		}

		// A held press (e.g. the fire button): pointer down now, pointer up (no click) when PointerUp names the
		// same object.
		static readonly Dictionary<GameObject, (PointerEventData e, GameObject press)> held = new Dictionary<GameObject, (PointerEventData, GameObject)>();

		static UIHost() => EngineHost.Resetting += held.Clear;

		public static bool PointerDown(string pathOrName)
		{
			GameObject go = Target(pathOrName);
			if (go == null)
				return false;
			PointerEventData e = Press(go);
			held[go] = (e, PressTarget(go, e));
			return true;
		}

		public static bool PointerUp(string pathOrName)
		{
			GameObject go = Target(pathOrName);
			if (go == null || !held.Remove(go, out var h))
				return false;
			Release(go, h.e, h.press, false);
			return true;
		}

		public static void PressKey(KeyCode key) => Input.Press(key);
		public static void ReleaseKey(KeyCode key) => Input.Release(key);
		public static void TapKey(KeyCode key) => Input.Tap(key);

		static PointerEventData Press(GameObject go)
		{
			if (EventSystem.current == null)
				new GameObject("EventSystem", typeof(EventSystem));
			Vector2 pos = go.transform.position;
			var e = new PointerEventData(EventSystem.current) { position = pos };
			Input.AddTouch(pos, TouchPhase.Began, go);
			for (Transform t = go.transform; t != null; t = t.parent)
				EventDispatch.Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(e));
			return e;
		}

		// Pointer down to the first handler up the hierarchy; the pressed object is that one or the click handler.
		static GameObject PressTarget(GameObject go, PointerEventData e)
			=> EventDispatch.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(e))
				?? EventDispatch.GetEventHandler<IPointerClickHandler>(go);

		static void Release(GameObject go, PointerEventData e, GameObject press, bool eligibleForClick)
		{
			EventDispatch.Execute<IPointerUpHandler>(press, h => h.OnPointerUp(e));
			if (eligibleForClick && press != null && press == EventDispatch.GetEventHandler<IPointerClickHandler>(go))
				EventDispatch.Execute<IPointerClickHandler>(press, h => h.OnPointerClick(e));
			for (Transform t = go.transform; t != null; t = t.parent)
				EventDispatch.Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(e));
		}

		// By path ("UIMain/btnPlay": below any active object of the first name, e.g. a canvas or a root) or by
		// name; among several, the interactable one, else the first in hierarchy order.
		static GameObject Target(string pathOrName)
		{
			string[] parts = pathOrName.Split(new[] { '/' }, 2);
			var found = new List<GameObject>();
			foreach (GameObject root in Roots())
				Collect(root.transform, parts, found);
			if (found.Count == 0)
			{
				Debug.Log($"UIHost: no active object '{pathOrName}'");
				return null;
			}
			GameObject go = found[0];
			if (found.Count > 1)
			{
				List<GameObject> live = found.FindAll(o => Marks(o) != null && !Marks(o).EndsWith("[off]"));
				go = live.Count > 0 ? live[0] : found[0];
				Debug.Log($"UIHost: '{pathOrName}' names {found.Count} objects ({live.Count} interactable); used {Path(go)}");
			}
			Selectable s = go.GetComponent<Selectable>();
			if (s != null && !s.IsInteractable())
			{
				Debug.Log($"UIHost: '{Path(go)}' is not interactable");
				return null;
			}
			return go;
		}

		static void Collect(Transform t, string[] parts, List<GameObject> found)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			if (t.name == parts[0])
			{
				Transform target = parts.Length > 1 ? t.Find(parts[1]) : t;
				if (target != null && target.gameObject.activeInHierarchy && !found.Contains(target.gameObject))
					found.Add(target.gameObject);
			}
			foreach (Transform c in t)
				Collect(c, parts, found);
		}

		static string Path(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			return path;
		}

		static IEnumerable<GameObject> Roots()
		{
			foreach (GameObject go in EngineLoop.s_Objects.ToArray())
				if (go.transform.parent == null && go.ActiveInScene)
					yield return go;
		}
	}
}
