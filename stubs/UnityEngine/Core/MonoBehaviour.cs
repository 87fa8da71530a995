// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines, Invoke, and the message methods
// (Awake, Update, ...) found by reflection on each subclass, private ones included, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// MonoBehaviour starts coroutines through Coroutines and timers through Invokes; Messages
	/// finds methods by name and parameter count, caches the lookups per type, and compiles the
	/// parameterless ones into delegates that EngineLoop calls each frame, with Run logging any
	/// exception from a callback so the loop goes on.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Started, m_PendingStart;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = Messages.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
			{
				Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
				return null;
			}
			return Coroutines.Start(this, (IEnumerator)Messages.Invoke(mi, this, value), methodName);
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.m_Done = true; }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines) if (c.m_Root == routine) c.m_Done = true; }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in m_Coroutines) if (c.m_Method == methodName) c.m_Done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines) c.m_Done = true; m_Coroutines.Clear(); }

		public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time);

	}

	// The message methods of one MonoBehaviour type, as compiled calls (null when the type has none).
	internal sealed class Messages
	{
		static readonly Dictionary<Type, Messages> s_Types = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<MethodInfo, Func<object, object>> s_Calls = new Dictionary<MethodInfo, Func<object, object>>();

		internal Func<object, object> Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;

		internal static Messages For(Type type)
		{
			if (!s_Types.TryGetValue(type, out Messages m))
				s_Types[type] = m = new Messages
				{
					Awake = Call(type, "Awake"), OnEnable = Call(type, "OnEnable"), Start = Call(type, "Start"),
					FixedUpdate = Call(type, "FixedUpdate"), Update = Call(type, "Update"), LateUpdate = Call(type, "LateUpdate"),
					OnDisable = Call(type, "OnDisable"), OnDestroy = Call(type, "OnDestroy"),
				};
			return m;
		}

		// Finds an instance method of any access with that name and parameter count, the most derived first,
		// below MonoBehaviour.
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			if (s_Methods.TryGetValue((type, name, paramCount), out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && !mi.ContainsGenericParameters && mi.GetParameters().Length == paramCount)
					{
						found = mi;
						break;
					}
			return s_Methods[(type, name, paramCount)] = found;
		}

		internal static Func<object, object> Call(Type type, string name)
		{
			MethodInfo mi = FindMethod(type, name, 0);
			if (mi == null)
				return null;
			if (!s_Calls.TryGetValue(mi, out Func<object, object> f))
			{
				ParameterExpression p = Expression.Parameter(typeof(object));
				Expression call = Expression.Call(Expression.Convert(p, mi.DeclaringType), mi);
				Expression body = mi.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
				s_Calls[mi] = f = Expression.Lambda<Func<object, object>>(body, p).Compile();
			}
			return f;
		}

		internal static object Invoke(MethodInfo mi, object target, object arg)
		{
			try { return mi.Invoke(target, mi.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		// Runs one engine callback: an exception is logged and the loop goes on, as in Unity.
		internal static object Run(object target, Func<object, object> f)
		{
			if (f == null)
				return null;
			try { return f(target); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		internal static void Run(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	// Invoke / InvokeRepeating timers, fired after the coroutines of each frame (also on inactive objects, as in Unity).
	internal static class Invokes
	{
		sealed class Entry { internal MonoBehaviour owner; internal string name; internal double due; internal long tick; internal bool done; }
		static readonly List<Entry> s_List = new List<Entry>();
		static long s_Tick;

		internal static void Add(MonoBehaviour mb, string name, float time)
		{
			if (Messages.Call(mb.GetType(), name) == null)
			{
				Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{name} couldn't be called.");
				return;
			}
			s_List.Add(new Entry { owner = mb, name = name, due = Time.s_Time + time, tick = s_Tick });
		}

		internal static void Cancel(MonoBehaviour mb)
		{
			foreach (Entry e in s_List)
				if (e.owner == mb)
					e.done = true;
		}

		internal static void Run()
		{
			long tick = ++s_Tick;
			for (int i = 0, n = s_List.Count; i < n; i++)
			{
				Entry e = s_List[i];
				if (e.done || e.tick >= tick || Time.s_Time < e.due - Time.Epsilon)
					continue;
				if (e.owner.m_Destroyed)
				{
					e.done = true;
					continue;
				}
				e.done = true;
				Messages.Run(e.owner, Messages.Call(e.owner.GetType(), e.name));
			}
			s_List.RemoveAll(e => e.done);
		}

		internal static void Clear() => s_List.Clear();
	}
}
