// Stand-in for UnityEngine.EventSystems (Unity UI): EventSystem, the pointer event data, the handler interfaces
// and the dispatch of ExecuteEvents (to every enabled handler on an object, or the first object up the hierarchy).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();

		public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

		// The stand-in has no geometry: what lies under a pointer is the object UIHost touched there this frame.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach ((Touch touch, GameObject target) in Input.s_Touches)
				if (touch.position == eventData.position && target && target.activeInHierarchy)
					raycastResults.Add(new RaycastResult { gameObject = target });
		}

		internal override void OnEngineEnable() => s_Systems.Add(this);
		internal override void OnEngineDisable() => s_Systems.Remove(this);
		internal override void OnEngineDestroy() => s_Systems.Remove(this);

		static EventSystem() => EngineHost.Resetting += s_Systems.Clear;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		// Canvases of the stand-in are screen-space overlays: no camera.
		public Camera pressEventCamera => null;
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	// ExecuteEvents' rules: a handler gets the event when it is not a Behaviour or is active and enabled;
	// exceptions are logged and the dispatch goes on.
	internal static class EventDispatch
	{
		internal static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
		{
			if (!go)
				return false;
			bool handled = false;
			foreach (T handler in go.GetComponents<T>())
			{
				if (handler is Behaviour b && !b.isActiveAndEnabled)
					continue;
				handled = true;
				try { call(handler); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return handled;
		}

		internal static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
		{
			for (Transform t = go ? go.transform : null; t != null; t = t.parent)
				foreach (T handler in t.gameObject.GetComponents<T>())
					if (!(handler is Behaviour b) || b.isActiveAndEnabled)
						return t.gameObject;
			return null;
		}

		internal static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
		{
			GameObject target = GetEventHandler<T>(go);
			Execute(target, call);
			return target;
		}
	}
}
