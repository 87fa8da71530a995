// Stand-in for UnityEngine.Resources (Unity engine) and the prefab loader: assets are read from JSON files under
// EngineHost.ResourcesRoot (format in README.md, "Game data"), cached, kept out of the scene, and every serialized
// field the file leaves null is filled the way the editor would have wired it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			type ??= typeof(Object);
			Object asset = Prefabs.Load(path, type);
			if (asset == null || type.IsInstanceOfType(asset))
				return asset;
			return asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface) ? go.GetComponent(type) : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(EngineHost.ResourcesRoot, path);
			if (!Directory.Exists(dir))
				return new T[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.Where(f => Prefabs.Extensions.Contains(Path.GetExtension(f)))
				.Select(f => Path.ChangeExtension(Path.GetRelativePath(EngineHost.ResourcesRoot, f), null).Replace('\\', '/'))
				.Distinct().OrderBy(p => p, StringComparer.Ordinal)
				.Select(p => Load(p, typeof(T)) as T).Where(a => a != null).ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// The asset is loaded synchronously during this call, before the request is returned,
			// whereas Unity's LoadAsync loads it in the background.
			var r = new ResourceRequest { m_Asset = Load(path, type) };
			r.QueueNextFrame();
			return r;
		}

		/// <summary>
		/// Nothing is unloaded here; the call only returns an operation queued for the next frame,
		/// while Unity frees assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation().QueueNextFrame();

		internal static void Clear()
		{
			Prefabs.s_Cache.Clear();
			Prefabs.s_KeepNull.Clear();
		}
	}

	internal static class Prefabs
	{
		internal static readonly string[] Extensions = { ".json", ".txt", ".bytes" };
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		internal static readonly HashSet<(object, string)> s_KeepNull = new HashSet<(object, string)>();
		static readonly Dictionary<(string, Type), Type> s_Types = new Dictionary<(string, Type), Type>();
		static Type[] s_AllTypes;
		static int s_AssemblyCount;
		const int MaxFillDepth = 3;

		// Where a prefab's strings point: "./A/B" (or ".") inside the prefab, anything else a Resources path.
		internal sealed class Context
		{
			internal GameObject root;
			internal string file;

			internal Object Resolve(string s, Type type)
			{
				if (s != "." && !s.StartsWith("./"))
					return Resources.Load(s, type);
				Transform t = root == null ? null : s == "." ? root.transform : root.transform.Find(s.Substring(2));
				if (t == null)
				{
					Debug.LogWarning($"{file}: no object at '{s}'");
					return null;
				}
				return ObjectOn(t.gameObject, type);
			}
		}

		// The GameObject itself, or its component of that type (added when it has none).
		static Object ObjectOn(GameObject go, Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)))
				return go;
			return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
		}

		internal static bool IsAssetType(Type t) => typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract && !typeof(Component).IsAssignableFrom(t)
			&& t != typeof(GameObject) && !typeof(ScriptableObject).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

		internal static Object Load(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string file = Path.Combine(EngineHost.ResourcesRoot, path);
			string key = IsAssetType(type) ? path + "|" + type.FullName : path;
			if (s_Cache.TryGetValue(key, out Object cached))
				return cached;
			Object asset;
			string found = Extensions.Select(e => file + e).FirstOrDefault(File.Exists);
			if (type == typeof(TextAsset))
				asset = found == null ? null : new TextAsset(File.ReadAllBytes(found));
			else if (IsAssetType(type))
				asset = (Object)Activator.CreateInstance(type);
			else if (found != null && found.EndsWith(".json"))
				return LoadJson(path, name, found);
			else if (found != null)
				asset = new TextAsset(File.ReadAllBytes(found));
			else if (FindType(name, typeof(Component)) is Type ct)
			{
				var go = new GameObject(name, false);
				s_Cache[key] = go;
				go.AddComponent(ct);
				Fill(go);
				return go;
			}
			else if ((typeof(ScriptableObject).IsAssignableFrom(type) ? type : FindType(name, typeof(ScriptableObject))) is Type st && !st.IsAbstract)
				return LoadScriptable(new JObject(), st, name, path);
			else
				return null;
			if (asset != null)
				asset.m_Name = name;
			return s_Cache[key] = asset;
		}

		static Object LoadJson(string path, string name, string file)
		{
			string text = File.ReadAllText(file);
			if (!(JToken.Parse(text) is JObject o))
				return s_Cache[path] = new TextAsset(text) { m_Name = name };
			if (o["components"] == null && o["type"] != null && FindType((string)o["type"], typeof(ScriptableObject)) is Type st)
				return LoadScriptable(o, st, (string)o["name"] ?? name, path);
			var build = new List<(Component, JObject)>();
			var ctx = new Context { file = path };
			ctx.root = Build(o, name, null, build, ctx);
			s_Cache[path] = ctx.root;
			foreach ((Component c, JObject fields) in build)
				if (fields != null)
					Serialization.ApplyFields(c, fields, ctx, 0);
			Fill(ctx.root);
			return ctx.root;
		}

		internal static ScriptableObject LoadScriptable(JObject o, Type type, string name, string path)
		{
			if (o["type"] != null)
				type = FindType((string)o["type"], typeof(ScriptableObject)) ?? type;
			ScriptableObject so = ScriptableObject.CreateInstance(type);
			so.m_Name = name;
			if (name != "")
				s_Cache[path] = so;
			if (o["fields"] is JObject fields)
				Serialization.ApplyFields(so, fields, new Context { file = path }, 0);
			FillFields(so, null, 0, new List<Type> { type }, false);
			return so;
		}

		static GameObject Build(JObject o, string name, Transform parent, List<(Component, JObject)> build, Context ctx)
		{
			var go = new GameObject((string)o["name"] ?? name, false);
			go.transform.SetParentNoNotify(parent);
			go.m_ActiveSelf = (bool?)o["active"] ?? true;
			if (o["layer"] is JToken layer)
			{
				go.layer = layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
				if (go.layer < 0)
				{
					Debug.LogWarning($"{ctx.file}: unknown layer '{layer}'");
					go.layer = 0;
				}
			}
			if (!string.IsNullOrEmpty((string)o["tag"]))
				go.tag = (string)o["tag"];
			Transform t = go.transform;
			t.localPosition = (Vector3)Serialization.FromToken(o["position"] ?? new JArray(0, 0, 0), typeof(Vector3), ctx, 0);
			t.localRotation = (Quaternion)Serialization.FromToken(o["rotation"] ?? new JArray(0, 0, 0), typeof(Quaternion), ctx, 0);
			t.localScale = (Vector3)Serialization.FromToken(o["scale"] ?? new JArray(1, 1, 1), typeof(Vector3), ctx, 0);
			var claimed = new HashSet<Component>();
			foreach (JToken c in o["components"] ?? new JArray())
			{
				string typeName = c.Type == JTokenType.String ? (string)c : (string)c["type"];
				Type ct = FindType(typeName, typeof(Component));
				if (ct == null)
				{
					Debug.LogWarning($"{ctx.file}: unknown component type '{typeName}'");
					continue;
				}
				// A component that RequireComponent already added is taken by the entry that names it.
				Component comp = go.m_Components.FirstOrDefault(x => x.GetType() == ct && !claimed.Contains(x) && !(x is Transform)) ?? go.AddComponent(ct);
				claimed.Add(comp);
				build.Add((comp, c as JObject == null ? null : c["fields"] as JObject));
			}
			foreach (JToken child in o["children"] ?? new JArray())
				Build((JObject)child, "GameObject", go.transform, build, ctx);
			return go;
		}

		// Resolves a component or ScriptableObject type by full or simple name over the loaded assemblies.
		internal static Type FindType(string name, Type baseType)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			if (s_AllTypes == null || asms.Length != s_AssemblyCount)
			{
				s_AssemblyCount = asms.Length;
				s_AllTypes = asms.Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft"))
					.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
					.Where(t => typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).OrderBy(t => t.FullName, StringComparer.Ordinal).ToArray();
				s_Types.Clear();
			}
			if (!s_Types.TryGetValue((name, baseType), out Type found))
				s_Types[(name, baseType)] = found = s_AllTypes.Where(t => baseType.IsAssignableFrom(t))
					.FirstOrDefault(t => t.FullName == name || t.FullName.Replace('+', '.') == name)
					?? s_AllTypes.FirstOrDefault(t => baseType.IsAssignableFrom(t) && t.Name == name);
			return found;
		}

		// Unity-editor wiring stand-in: every serialized field of the tree's components still null gets a value
		// (the children made here are filled as they are made, to the depth limit).
		static void Fill(GameObject root)
		{
			foreach (Component c in root.GetComponentsInChildren<Component>(true))
				if (!(c is Transform))
					FillFields(c, c.m_GameObject, 0, new List<Type> { c.GetType() }, true);
		}

		static void FillFields(object target, GameObject owner, int depth, List<Type> path, bool direct)
		{
			foreach (FieldInfo f in Serialization.Fields(target.GetType()))
			{
				object v = f.GetValue(target);
				if (v == null)
				{
					if (s_KeepNull.Contains((target, f.Name)))
						continue;
					bool engineField = f.DeclaringType.Assembly == typeof(Object).Assembly;
					v = NewValue(f.FieldType, f.Name, owner, depth, path, direct && !engineField, !engineField);
					if (v != null)
						f.SetValue(target, v);
				}
				else if (FillNested(v, owner, depth, path))
					f.SetValue(target, v);
			}
		}

		// Fills inside lists and [Serializable] values; true when v is a value type to be stored back.
		static bool FillNested(object v, GameObject owner, int depth, List<Type> path)
		{
			Type t = v.GetType();
			if (v is string || v is Object || t.IsPrimitive || t.IsEnum || depth > MaxFillDepth * 3)
				return false;
			if (v is System.Collections.IList list)
			{
				for (int i = 0; i < list.Count; i++)
					if (list[i] is object e && FillNested(e, owner, depth + 1, path))
						list[i] = e;
				return false;
			}
			FillFields(v, owner, depth + 1, path, false);
			return t.IsValueType;
		}

		static object NewValue(Type t, string name, GameObject owner, int depth, List<Type> path, bool reuseChild, bool makeObjects)
		{
			if (t == typeof(string))
				return "";
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsValueType || t.IsAbstract && !typeof(Object).IsAssignableFrom(t))
				return null;
			if (!typeof(Object).IsAssignableFrom(t))
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					return Activator.CreateInstance(t);
				if (path.Contains(t))
					return null;
				object o = Serialization.New(t);
				path.Add(t);
				FillFields(o, owner, depth + 1, path, false);
				path.RemoveAt(path.Count - 1);
				return o;
			}
			if (IsAssetType(t))
			{
				var a = (Object)Activator.CreateInstance(t);
				a.m_Name = name;
				return a;
			}
			if (!makeObjects || t.IsAbstract || depth >= MaxFillDepth || path.Contains(t))
				return null;
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				ScriptableObject so = ScriptableObject.CreateInstance(t);
				so.m_Name = name;
				path.Add(t);
				FillFields(so, null, depth + 1, path, false);
				path.RemoveAt(path.Count - 1);
				return so;
			}
			Transform existing = reuseChild && owner != null ? owner.transform.Find(name) : null;
			GameObject child = existing?.m_GameObject ?? new GameObject(name, false);
			if (existing == null)
				child.transform.SetParentNoNotify(owner?.transform);
			if (t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t))
				return t == typeof(GameObject) ? child : (Object)child.transform;
			Component c = child.GetComponent(t);
			if (c != null)
				return c;
			c = child.AddComponent(t);
			path.Add(t);
			foreach (Component added in child.m_Components.ToArray())
				if (!(added is Transform))
					FillFields(added, child, depth + 1, path, true);
			path.RemoveAt(path.Count - 1);
			return c;
		}
	}
}
