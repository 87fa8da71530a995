// Stand-in for Unity's coroutines and yield instructions (Unity engine): a coroutine runs to its first yield
// at once, then resumes in the player loop by what it yielded; nested IEnumerators run inside it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_Method;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal double m_Until;
		internal int m_Frame;
		internal long m_Tick;
		internal bool m_Done;
		internal List<Coroutine> m_Waiters;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal int m_Frame = Time.s_Frame;
		Action<AsyncOperation> m_Completed;

		public bool isDone => m_Done;
		/// <summary>
		/// This is only 0 before completion and 1 after, whereas Unity also reports values in
		/// between while loading.
		/// </summary>
		public float progress => m_Done ? 1f : 0f;

		public event Action<AsyncOperation> completed
		{
			add { if (m_Done) Messages.Run(() => value(this)); else m_Completed += value; }
			remove => m_Completed -= value;
		}

		// Completed at the start of the next frame (stand-ins with their own operations queue them the same way).
		internal AsyncOperation QueueNextFrame()
		{
			Coroutines.s_Async.Add(this);
			return this;
		}

		internal void Complete()
		{
			m_Done = true;
			Action<AsyncOperation> c = m_Completed;
			m_Completed = null;
			if (c != null)
				foreach (Action<AsyncOperation> h in c.GetInvocationList())
					Messages.Run(() => h(this));
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset => m_Asset;
	}

	internal static class Coroutines
	{
		internal const int Frame = 1, EndOfFrame = 2;
		static readonly List<Coroutine> s_Running = new List<Coroutine>();
		internal static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();
		static long s_Tick;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (!owner.m_GameObject.ActiveInScene)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
			co.m_Stack.Push(routine);
			owner.m_Coroutines.RemoveAll(c => c.m_Done);
			owner.m_Coroutines.Add(co);
			s_Running.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0)
				{
					Finish(co);
					return;
				}
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.m_Done)
					return;
				if (!moved)
				{
					co.m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					co.m_Stack.Push(nested);
					continue;
				}
				if (y is Coroutine child && !child.m_Done)
					(child.m_Waiters ??= new List<Coroutine>()).Add(co);
				else if (y is Coroutine || y is AsyncOperation op && op.m_Done)
					y = null;
				co.m_Wait = y;
				co.m_Frame = Time.s_Frame;
				co.m_Tick = s_Tick;
				if (y is WaitForSeconds w)
					co.m_Until = Time.s_Time + w.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			if (co.m_Waiters != null)
				foreach (Coroutine w in co.m_Waiters)
					if (!w.m_Done && w.m_Wait == co)
						Step(w);
		}

		internal static void Run(int phase)
		{
			long tick = ++s_Tick;
			for (int i = 0, n = s_Running.Count; i < n; i++)
			{
				Coroutine co = s_Running[i];
				if (co.m_Done || co.m_Tick >= tick)
					continue;
				object w = co.m_Wait;
				bool ready = phase == EndOfFrame ? w is WaitForEndOfFrame
					: w is WaitForSeconds ? Time.s_Time >= co.m_Until - Time.Epsilon
					: w is AsyncOperation op ? op.m_Done
					: !(w is Coroutine || w is WaitForEndOfFrame) && co.m_Frame < Time.s_Frame;
				if (ready)
					Step(co);
			}
			s_Running.RemoveAll(c => c.m_Done);
		}

		internal static void CompleteAsync()
		{
			List<AsyncOperation> due = s_Async.FindAll(op => op.m_Frame < Time.s_Frame);
			s_Async.RemoveAll(due.Contains);
			foreach (AsyncOperation op in due)
				op.Complete();
		}

		internal static void StopAll(MonoBehaviour mb) => mb.StopAllCoroutines();

		internal static void Clear()
		{
			s_Running.Clear();
			s_Async.Clear();
		}
	}
}
