// Stand-in for UnityEngine.Animator, AnimatorStateInfo, StateMachineBehaviour and HumanBodyBones (Unity engine):
// the parameters the game sets and reads, the controller's behaviours and the bones; no states are played yet.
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

	public class Animator : Behaviour
	{
		public bool applyRootMotion;

		internal readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		internal readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		internal readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		internal readonly HashSet<int> m_Triggers = new HashSet<int>();
		internal readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();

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
		public void SetTrigger(string name) => m_Triggers.Add(StringToHash(name));

		// The controller's behaviour of that type; the stand-in's controller holds one of each type asked for.
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (StateMachineBehaviour b in m_Behaviours)
				if (b is T t)
					return t;
			T created = ScriptableObject.CreateInstance<T>();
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
	}
}
