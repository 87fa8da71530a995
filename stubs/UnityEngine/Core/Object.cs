// Stand-in for UnityEngine.Object, ScriptableObject and the asset classes (Unity engine): names, instance ids,
// the "alive" test, Destroy, Instantiate (deep copy with references remapped) and FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Instantiate copies a lone asset field by field, or clones a whole GameObject tree through
	/// EngineLoop, places it, and only then enters it into the scene.
	/// </summary>
	public class Object
	{
		static int s_NextId;
		int m_Id = ++s_NextId;
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get => this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name;
			set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		public int GetInstanceID() => m_Id;
		public override string ToString() => $"{name} ({GetType().FullName})";
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

		public static void Destroy(Object obj, float t = 0f) => EngineLoop.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
		/// <summary>
		/// Does nothing here, while in Unity the object is kept when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (ReferenceEquals(original, null))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_Id = ++s_NextId;
				copy.m_Destroyed = false;
				copy.m_Name = original.m_Name + "(Clone)";
				Serialization.CopyFields(original, copy, null);
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = EngineLoop.CloneTree(go, map);
			clone.m_Name = go.m_Name + "(Clone)";
			Transform t = clone.transform, src = go.transform;
			t.SetParentNoNotify(parent);
			if (worldStays || parent == null)
				t.CopyWorld(src);
			if (pos.HasValue)
			{
				t.position = pos.Value;
				t.rotation = rot.Value;
			}
			EngineLoop.EnterScene(clone);
			return map[original];
		}

		public static T FindObjectOfType<T>() where T : Object => EngineLoop.FindAll(typeof(T), true).FirstOrDefault() as T;
		public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.FindAll(typeof(T), false).Cast<T>().ToArray();
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		/// <summary>
		/// Only constructs the object here, unlike Unity, which also calls its Awake and OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
	}

	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] data) { bytes = data; text = Encoding.UTF8.GetString(data); }

		public string text { get; }
		public byte[] bytes { get; }
		public override string ToString() => text;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class Shader : Object { }
	public class Mesh : Object { }

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}
}
