// Stand-in for Unity's player loop and UnityEngine.Time (Unity engine), plus EngineHost, the control API the
// host and tests drive it with (not Unity API): deterministic frames of 1/30 s, Unity's message order.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Each RunFrame advances the clock by one fixed 1/30 s frame, then runs the pending Starts, as
	/// many FixedUpdate steps as the scaled time owes, Update, coroutines, Invokes, LateUpdate and
	/// end-of-frame coroutines, with EngineHost hooks between the phases, and finally the Destroys
	/// that have come due.
	/// </summary>
	public static class Time
	{
		internal const float Frame = 1f / 30f;
		internal const double Epsilon = 1e-6;
		internal static double s_Time, s_Unscaled, s_FixedAccum;
		internal static int s_Frame;
		internal static bool s_InFixed;

		/// <summary>
		/// Every frame lasts exactly 1/30 s times timeScale here, unlike Unity, where deltaTime is
		/// the measured length of the last frame.
		/// </summary>
		public static float deltaTime => s_InFixed ? fixedDeltaTime : Frame * timeScale;
		/// <summary>
		/// Fixed at 1/30 s and read-only here, unlike Unity, where fixedDeltaTime defaults to 0.02
		/// s and can be set.
		/// </summary>
		public static float fixedDeltaTime => Frame;
		public static float time => (float)s_Time;
		/// <summary>
		/// Advances by 1/30 s each frame here instead of following the wall clock as in Unity, and
		/// timeScale does not change it.
		/// </summary>
		public static float realtimeSinceStartup => (float)s_Unscaled;
		public static float timeScale { get; set; } = 1f;
	}

	public static class EngineHost
	{
		internal static readonly List<string> s_Log = new List<string>();

		public static event Action Resetting;
		public static event Action FrameStart;
		public static event Action<float> PhysicsStep;
		public static event Action AfterUpdate;
		public static event Action FrameEnd;

		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string Version { get; set; } = "1.0";
		public static IReadOnlyList<string> Log => s_Log;
		public static bool EchoLog { get; set; } = true;

		// Destroys every scene object without callbacks and starts over: time 0, caches cleared, Random reseeded.
		public static void Reset(string persistentDataPath = null, int randomSeed = 1)
		{
			PlayerPrefs.Flush();
			foreach (GameObject go in EngineLoop.s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			EngineLoop.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			Resources.Clear();
			LayerMask.s_Names = null;
			Time.s_Time = Time.s_Unscaled = Time.s_FixedAccum = 0;
			Time.s_Frame = 0;
			Time.timeScale = 1f;
			Random.InitState(randomSeed);
			s_Log.Clear();
			Application.Reset(persistentDataPath);
			Raise(Resetting);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
				EngineLoop.RunFrame();
		}

		internal static void Raise(Action hook)
		{
			if (hook != null)
				foreach (Action h in hook.GetInvocationList())
					Messages.Run(h);
		}

		internal static void RaisePhysics(float dt)
		{
			if (PhysicsStep != null)
				foreach (Action<float> h in PhysicsStep.GetInvocationList())
					Messages.Run(() => h(dt));
		}

		internal static void RaiseFrameStart() => Raise(FrameStart);
		internal static void RaiseAfterUpdate() => Raise(AfterUpdate);
		internal static void RaiseFrameEnd() => Raise(FrameEnd);
	}

	// The scene: live GameObjects and MonoBehaviours in creation order, lifecycle and the frame's phases.
	internal static class EngineLoop
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<(Object obj, double due)> s_PendingDestroy = new List<(Object, double)>();

		internal static void Clear()
		{
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_PendingStart.Clear();
			s_PendingDestroy.Clear();
		}

		internal static void Register(GameObject go)
		{
			go.m_InScene = true;
			s_Objects.Add(go);
			foreach (Component c in go.m_Components)
				Register(c);
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb)
				s_Behaviours.Add(mb);
		}

		// A cloned tree enters the scene: registered, then Awake/OnEnable once the whole clone is built.
		internal static void EnterScene(GameObject root)
		{
			RegisterTree(root);
			if (root.ActiveInScene)
				Activate(root);
		}

		static void RegisterTree(GameObject go)
		{
			Register(go);
			foreach (Transform c in go.transform.m_Children)
				RegisterTree(c.m_GameObject);
		}

		internal static void ActivationChanged(GameObject go, bool was)
		{
			bool now = go.ActiveInScene;
			if (now && !was)
				Activate(go);
			else if (was && !now)
				Deactivate(go);
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.ActiveInScene)
					return;
				Activate(c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.transform && go.ActiveInScene)
					Activate(child.m_GameObject);
		}

		internal static void Activate(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (c is MonoBehaviour mb)
					Messages.Run(mb, Messages.For(mb.GetType()).Awake);
			}
			if (!c.m_Destroyed && c.EngineEnabled && c.m_GameObject.ActiveInScene)
				Enable(c);
		}

		static void Enable(Component c)
		{
			if (c.m_EngineEnabled)
				return;
			c.m_EngineEnabled = true;
			Messages.Run(c.OnEngineEnable);
			if (c is MonoBehaviour mb)
			{
				if (!mb.m_Started && !mb.m_PendingStart)
				{
					mb.m_PendingStart = true;
					s_PendingStart.Add(mb);
				}
				Messages.Run(mb, Messages.For(mb.GetType()).OnEnable);
			}
		}

		static void Disable(Component c)
		{
			if (!c.m_EngineEnabled)
				return;
			c.m_EngineEnabled = false;
			if (c is MonoBehaviour mb)
				Messages.Run(mb, Messages.For(mb.GetType()).OnDisable);
			Messages.Run(c.OnEngineDisable);
		}

		// The object stopped being active in the scene: OnDisable, and its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				Disable(c);
				if (c is MonoBehaviour mb)
					mb.StopAllCoroutines();
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf)
					Deactivate(child.m_GameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.m_Awoken || !b.m_GameObject.ActiveInScene)
				return;
			if (b.m_Enabled)
				Enable(b);
			else
				Disable(b);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (!ReferenceEquals(obj, null) && !obj.m_Destroyed)
				s_PendingDestroy.Add((obj, Time.s_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.ActiveInScene)
					Deactivate(go);
				DestroyTree(go);
				go.transform.SetParentNoNotify(null);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				Disable(c);
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else
				obj.m_Destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				DestroyComponent(c);
			foreach (Transform child in go.transform.m_Children.ToArray())
				DestroyTree(child.m_GameObject);
			go.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				Invokes.Cancel(mb);
				if (c.m_Awoken && c.m_GameObject.m_InScene)
					Messages.Run(mb, Messages.For(mb.GetType()).OnDestroy);
			}
			Messages.Run(c.OnEngineDestroy);
			c.m_Destroyed = true;
		}

		internal static List<Object> FindAll(Type type, bool firstOnly)
		{
			var found = new List<Object>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.ActiveInScene)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
						found.Add(c);
				if (firstOnly && found.Count > 0)
					break;
			}
			return found;
		}

		// Copies a tree (not yet in the scene): new objects and components, serialized fields copied deep with
		// references into the tree remapped through map.
		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var pairs = new List<(Component, Component)>();
			GameObject root = CloneObjects(src, null, map, pairs);
			foreach ((Component s, Component d) in pairs)
				Serialization.CopyFields(s, d, map);
			return root;
		}

		static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.m_Name, false) { m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag, isStatic = src.isStatic };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			go.transform.SetParentNoNotify(parent);
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.m_GameObject = go;
				if (c is Behaviour b)
					((Behaviour)d).m_Enabled = b.m_Enabled;
				go.m_Components.Add(d);
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (Transform child in src.transform.m_Children)
				if (!child.m_Destroyed)
					CloneObjects(child.m_GameObject, go.transform, map, pairs);
			return go;
		}

		internal static void RunFrame()
		{
			Time.s_Frame++;
			Time.s_Unscaled += Time.Frame;
			Time.s_Time += Time.deltaTime;
			Coroutines.CompleteAsync();
			EngineHost.RaiseFrameStart();
			RunStarts();
			for (Time.s_FixedAccum += Time.Frame * Time.timeScale; Time.s_FixedAccum >= Time.Frame - Time.Epsilon; Time.s_FixedAccum -= Time.Frame)
			{
				Time.s_InFixed = true;
				RunMessage(m => m.FixedUpdate);
				EngineHost.RaisePhysics(Time.fixedDeltaTime);
				Time.s_InFixed = false;
			}
			RunMessage(m => m.Update);
			Coroutines.Run(Coroutines.Frame);
			Invokes.Run();
			EngineHost.RaiseAfterUpdate();
			RunMessage(m => m.LateUpdate);
			Coroutines.Run(Coroutines.EndOfFrame);
			EngineHost.RaiseFrameEnd();
			RunDestroys();
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		static void RunStarts()
		{
			while (s_PendingStart.Count > 0)
			{
				MonoBehaviour[] batch = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.m_PendingStart = false;
					if (mb.m_Started || mb.m_Destroyed || !mb.m_EngineEnabled)
						continue;
					mb.m_Started = true;
					if (Messages.Run(mb, Messages.For(mb.GetType()).Start) is System.Collections.IEnumerator e)
						Coroutines.Start(mb, e, null);
				}
			}
		}

		static void RunMessage(Func<Messages, Func<object, object>> pick)
		{
			for (int i = 0, n = s_Behaviours.Count; i < n; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (!mb.m_Started || !mb.m_EngineEnabled || mb.m_Destroyed)
					continue;
				Func<object, object> f = pick(Messages.For(mb.GetType()));
				if (f != null)
					Messages.Run(mb, f);
			}
		}

		static void RunDestroys()
		{
			while (true)
			{
				List<(Object obj, double due)> due = s_PendingDestroy.FindAll(p => p.due <= Time.s_Time + Time.Epsilon);
				if (due.Count == 0)
					return;
				s_PendingDestroy.RemoveAll(due.Contains);
				foreach ((Object obj, double _) in due)
					Messages.Run(() => DestroyNow(obj));
			}
		}
	}
}
