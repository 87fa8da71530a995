// Stand-in for UnityEngine.GameObject, Component and Behaviour (Unity engine): components, activation,
// GetComponent* searches and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Holds a GameObject's components in a list whose first entry is its transform, works out
	/// activity from the parent chain, and hands registration, activation and lifecycle calls to
	/// EngineLoop; Component forwards its lookups and SendMessage to its GameObject.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool inScene)
		{
			m_Name = name;
			// Every GameObject here gets a RectTransform as its transform, unlike Unity, where an
			// ordinary GameObject has a plain Transform and only UI objects have a RectTransform.
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (inScene)
				EngineLoop.Register(this);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored here, unlike Unity, which rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, and CompareTag only compares strings, unlike
		/// Unity, which reports an error for a tag not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
		internal bool ActiveInScene => m_InScene && !m_Destroyed && activeInHierarchy;

		public bool CompareTag(string tag) => this.tag == tag;

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = ActiveInScene;
			m_ActiveSelf = value;
			EngineLoop.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return m_Transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError($"AddComponent: '{type}' is not a component type that can be added.");
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null)
						AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_InScene)
				EngineLoop.Register(c);
			if (ActiveInScene)
				EngineLoop.Activate(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t)
					return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t)
					l.Add(t);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(l, includeInactive, true);
			return l.Count > 0 ? l[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive, false); return l.ToArray(); }
		public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); Collect(results, false, false); }

		bool Collect<T>(List<T> results, bool includeInactive, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy)
				return false;
			foreach (Component c in m_Components)
				if (c is T t)
				{
					results.Add(t);
					if (firstOnly)
						return true;
				}
			foreach (Transform child in m_Transform.m_Children)
				if (child.m_GameObject.Collect(results, includeInactive, firstOnly) && firstOnly)
					return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (t.m_GameObject.activeInHierarchy && t.m_GameObject.GetComponent<T>() is T found)
					return found;
			return default;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed)
					continue;
				MethodInfo mi = Messages.FindMethod(c.GetType(), methodName, value != null ? 1 : 0) ?? Messages.FindMethod(c.GetType(), methodName, value != null ? 0 : 1);
				if (mi == null)
					continue;
				received = true;
				object[] args = mi.GetParameters().Length == 0 ? null : new[] { value };
				try { mi.Invoke(c, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				catch (Exception e) { Debug.LogException(e); }
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError($"SendMessage {methodName} has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in EngineLoop.s_Objects)
					if (go.m_Transform.m_Parent == null && go.m_Name == parts[0] && go.ActiveInScene)
					{
						Transform t = parts.Length > 1 ? go.m_Transform.Find(parts[1]) : go.m_Transform;
						if (t != null && t.m_GameObject.ActiveInScene)
							return t.m_GameObject;
					}
				return null;
			}
			foreach (GameObject go in EngineLoop.s_Objects)
				if (go.m_Name == name && go.ActiveInScene)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_EngineEnabled;

		public GameObject gameObject => m_GameObject;
		public Transform transform => this as Transform ?? m_GameObject.transform;
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(List<T> results) => m_GameObject.GetComponentsInChildren(results);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);

		// Engine-internal hooks for stand-in components (not Unity API): called when the component becomes /
		// stops being active and enabled in the scene, and when it is destroyed.
		internal virtual void OnEngineEnable() { }
		internal virtual void OnEngineDisable() { }
		internal virtual void OnEngineDestroy() { }
		internal virtual bool EngineEnabled => true;
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public virtual bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
		internal override bool EngineEnabled => m_Enabled;
	}
}
