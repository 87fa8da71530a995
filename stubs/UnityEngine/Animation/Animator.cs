// Stand-in for UnityEngine.Animator, AnimatorStateInfo, StateMachineBehaviour and HumanBodyBones (Unity engine): the
// parameters the game sets and reads, and a controller described in the prefab data ("states", format in README.md,
// "Game data"): states entered by a trigger or a parameter, played for their length after Update each frame, sending
// their animation events to the object and calling their StateMachineBehaviours; the bones.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HumanBodyBones
	{
		LeftUpperLeg = 1, RightUpperLeg = 2, LeftLowerLeg = 3, RightLowerLeg = 4, Spine = 7, Head = 10,
		LeftUpperArm = 13, RightUpperArm = 14, LeftLowerArm = 15, RightLowerArm = 16
	}

	public struct AnimatorStateInfo { }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	// One state of the controller (stand-in data, not Unity API). The first state of a layer is its default state.
	[Serializable]
	internal sealed class AnimatorStateData
	{
		public string name;
		public int layer;
		// Entered from any state of its layer, itself too, when this trigger is set; the trigger is used up.
		public string trigger;
		// Or entered while this bool or int parameter equals value (a float one is above it), and left when it no longer does.
		public string parameter;
		public float value;
		// Seconds; at the end the layer goes to next, or to its default state. A looping state, or one without a
		// length, does not end by itself.
		public float length;
		public bool loop;
		public string next;
		public List<AnimatorEventData> events = new List<AnimatorEventData>();
		// StateMachineBehaviour type names: OnStateEnter on entry, OnStateUpdate each later frame, OnStateExit on leaving.
		public List<string> behaviours = new List<string>();
	}

	// An animation event: the method called by name on the animator's object at that time of the state.
	[Serializable]
	internal sealed class AnimatorEventData
	{
		public float time;
		public string function;
	}

	public class Animator : Behaviour
	{
		const double Epsilon = 1e-4;
		static readonly List<Animator> s_Live = new List<Animator>();

		public bool applyRootMotion;
		[SerializeField] internal List<AnimatorStateData> states = new List<AnimatorStateData>();

		internal readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		internal readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		internal readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		internal readonly List<int> m_Triggers = new List<int>();
		internal readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
		// The state each layer plays and its time.
		sealed class Play { internal int layer; internal AnimatorStateData state; internal double time; }
		readonly List<Play> m_Playing = new List<Play>();
		bool m_Started;

		static Animator()
		{
			EngineHost.AfterUpdate += () =>
			{
				foreach (Animator a in s_Live.ToArray())
					if (a.m_EngineEnabled)
						a.Advance(Time.deltaTime);
			};
			EngineHost.Resetting += s_Live.Clear;
		}

		internal override void OnEngineEnable() => s_Live.Add(this);

		// A disabled animator keeps its state; one whose object is deactivated starts over from its default states.
		internal override void OnEngineDisable()
		{
			s_Live.Remove(this);
			if (enabled)
			{
				m_Playing.Clear();
				m_Triggers.Clear();
				m_Started = false;
			}
		}

		internal override void OnEngineDestroy() => s_Live.Remove(this);

		// FNV-1a: the same name always gives the same id.
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name)
				h = (h ^ c) * 16777619;
			return (int)h;
		}

		public void SetBool(string name, bool value) => m_Bools[StringToHash(name)] = value;
		public void SetBool(int id, bool value) => m_Bools[id] = value;
		public bool GetBool(string name) => m_Bools.TryGetValue(StringToHash(name), out bool v) && v;
		public void SetFloat(string name, float value) => m_Floats[StringToHash(name)] = value;
		public void SetFloat(int id, float value) => m_Floats[id] = value;
		public void SetInteger(string name, int value) => m_Ints[StringToHash(name)] = value;
		public void SetInteger(int id, int value) => m_Ints[id] = value;

		public void SetTrigger(string name)
		{
			int id = StringToHash(name);
			if (!m_Triggers.Contains(id))
				m_Triggers.Add(id);
		}

		// The controller's behaviour of that type; the stand-in's controller holds one of each type, made when first
		// asked for by the game or by a state.
		public T GetBehaviour<T>() where T : StateMachineBehaviour => (T)GetBehaviour(typeof(T));

		StateMachineBehaviour GetBehaviour(Type type)
		{
			foreach (StateMachineBehaviour b in m_Behaviours)
				if (type.IsInstanceOfType(b))
					return b;
			var created = (StateMachineBehaviour)ScriptableObject.CreateInstance(type);
			m_Behaviours.Add(created);
			return created;
		}

		// The descendant named after the bone (e.g. "Head"), else the animator's own transform.
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			string name = humanBoneId.ToString();
			foreach (Transform t in GetComponentsInChildren<Transform>(true))
				if (t.name == name)
					return t;
			return transform;
		}

		// One frame: default states on the first, then the triggers set since the last frame (in the order set; those
		// that start no state are dropped), the parameter states, and the time of the states already playing.
		void Advance(float dt)
		{
			var entered = new HashSet<int>();
			if (!m_Started)
			{
				m_Started = true;
				foreach (AnimatorStateData s in states)
				{
					foreach (string name in s.behaviours)
						if (Prefabs.FindType(name, typeof(StateMachineBehaviour)) == null)
							Debug.LogWarning($"Animator {this.name}: unknown StateMachineBehaviour {name}");
					if (entered.Add(s.layer))
						Enter(s.layer, s);
				}
			}
			int[] triggers = m_Triggers.ToArray();
			m_Triggers.Clear();
			foreach (int id in triggers)
			{
				AnimatorStateData s = states.Find(x => !string.IsNullOrEmpty(x.trigger) && StringToHash(x.trigger) == id);
				if (s != null)
				{
					Enter(s.layer, s);
					entered.Add(s.layer);
				}
			}
			foreach (AnimatorStateData s in states)
			{
				if (string.IsNullOrEmpty(s.parameter))
					continue;
				int id = StringToHash(s.parameter);
				bool on = m_Bools.TryGetValue(id, out bool b) ? (b ? 1f : 0f) == s.value : m_Ints.TryGetValue(id, out int i) ? i == s.value : m_Floats.TryGetValue(id, out float f) && f > s.value;
				bool current = Layer(s.layer).state == s;
				if (on != current)
				{
					Enter(s.layer, on ? s : Default(s.layer));
					entered.Add(s.layer);
				}
			}
			foreach (Play p in m_Playing.ToArray())
			{
				AnimatorStateData s = p.state;
				if (s == null || entered.Contains(p.layer))
					continue;
				double time = p.time, now = time + dt;
				p.time = now;
				if (s.loop && s.length > 0f)
				{
					Events(s, time, now);
					if (now + Epsilon >= s.length)
					{
						p.time = now - s.length;
						Events(s, -1.0, p.time);
					}
				}
				else
					Events(s, time, Math.Min(now, s.length));
				if (p.state == s)
					Call(s, (bh, info) => bh.OnStateUpdate(this, info, p.layer));
				if (p.state == s && !s.loop && s.length > 0f && now + Epsilon >= s.length)
					Enter(p.layer, states.Find(x => x.layer == p.layer && x.name == s.next) ?? Default(p.layer));
			}
		}

		Play Layer(int layer)
		{
			Play p = m_Playing.Find(x => x.layer == layer);
			if (p == null)
				m_Playing.Add(p = new Play { layer = layer });
			return p;
		}

		AnimatorStateData Default(int layer) => states.Find(x => x.layer == layer);

		// Leaves the layer's state and enters s at time 0 (its events at time 0 are sent at once).
		void Enter(int layer, AnimatorStateData s)
		{
			if (!m_EngineEnabled)
				return;
			Play p = Layer(layer);
			AnimatorStateData old = p.state;
			p.state = null;
			if (old != null)
				Call(old, (b, info) => b.OnStateExit(this, info, layer));
			if (s == null || !m_EngineEnabled || p.state != null)
				return;
			p.state = s;
			p.time = 0.0;
			Call(s, (b, info) => b.OnStateEnter(this, info, layer));
			Events(s, -1.0, 0.0);
		}

		void Call(AnimatorStateData s, Action<StateMachineBehaviour, AnimatorStateInfo> call)
		{
			foreach (string name in s.behaviours)
			{
				Type type = Prefabs.FindType(name, typeof(StateMachineBehaviour));
				if (type != null && m_EngineEnabled)
				{
					StateMachineBehaviour b = GetBehaviour(type);
					Messages.Run(() => call(b, new AnimatorStateInfo()));
				}
			}
		}

		// The events of s with from < time <= to.
		void Events(AnimatorStateData s, double from, double to)
		{
			foreach (AnimatorEventData e in s.events)
				if (e.time > from + Epsilon && e.time <= to + Epsilon && m_EngineEnabled)
					gameObject.SendMessage(e.function);
		}
	}
}
