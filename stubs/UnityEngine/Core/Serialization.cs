// Stand-in for Unity's serialization rules and UnityEngine.JsonUtility (Unity engine), on Newtonsoft JSON:
// serialized fields are public or [SerializeField] fields (not static/const/readonly/[NonSerialized]) of
// primitives, strings, enums, UnityEngine.Object references, [Serializable] types and lists/arrays of those.
// The same rules drive the prefab loader and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrWhiteSpace(json))
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			JObject o;
			try { o = JObject.Parse(json); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
			// A type derived from UnityEngine.Object is created and filled here like any other,
			// whereas Unity's FromJson rejects such types with an ArgumentException and leaves
			// them to FromJsonOverwrite.
			object target = Serialization.New(type);
			Serialization.ApplyFields(target, o, null, 0);
			return target;
		}

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			var sw = new System.IO.StringWriter();
			using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
				Serialization.ToToken(obj, obj.GetType(), 0).WriteTo(w);
			return sw.ToString();
		}
	}

	internal static class Serialization
	{
		const int MaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] Fields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] found))
				return found;
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				chain.Insert(0, t);
			var list = new List<FieldInfo>();
			foreach (Type t in chain)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, false))
						list.Add(f);
			return s_Fields[type] = list.ToArray();
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		static bool IsSerializable(Type t, bool element)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray || IsList(t))
				return !element && (t.IsArray ? t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), true) : IsSerializable(t.GetGenericArguments()[0], true));
			return !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System");
		}

		internal static object New(Type type)
		{
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			try { return Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
		}

		// Instantiate: serialized fields copied deep; references to objects in map go to their copies.
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string)
				return v;
			if (v is Object o)
				return map != null && map.TryGetValue(o, out Object c) ? c : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum)
				return v;
			if (depth > MaxDepth)
				return null;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (v is IList l)
			{
				var r = (IList)Activator.CreateInstance(t, l.Count);
				foreach (object e in l)
					r.Add(Copy(e, map, depth + 1));
				return r;
			}
			object d = t.IsValueType ? v : New(t);
			CopyFields(v, d, map, depth + 1);
			return d;
		}

		// Sets the fields named in o. With a prefab context, strings name objects (see Resources), and public
		// settable properties are accepted too (the stand-in components keep some state behind properties).
		internal static void ApplyFields(object target, JObject o, Prefabs.Context ctx, int depth)
		{
			Type type = target.GetType();
			foreach (JProperty p in o.Properties())
			{
				FieldInfo f = Array.FindLast(Fields(type), x => x.Name == p.Name);
				if (f != null)
				{
					if (ctx != null && p.Value.Type == JTokenType.Null)
						Prefabs.s_KeepNull.Add((target, f.Name));
					f.SetValue(target, FromToken(p.Value, f.FieldType, ctx, depth));
					continue;
				}
				if (ctx == null)
					continue;
				PropertyInfo prop = FindProperty(type, p.Name);
				if (prop != null)
					prop.SetValue(target, FromToken(p.Value, prop.PropertyType, ctx, depth));
				else
					Debug.LogWarning($"{ctx.file}: {type.Name} has no serialized field '{p.Name}'");
			}
		}

		static PropertyInfo FindProperty(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
				if (t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly) is PropertyInfo p && p.CanWrite && p.GetIndexParameters().Length == 0)
					return p;
			return null;
		}

		internal static object FromToken(JToken tok, Type type, Prefabs.Context ctx, int depth)
		{
			if (tok == null || tok.Type == JTokenType.Null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string))
				return tok.Type == JTokenType.String ? (string)tok : tok.ToString(Formatting.None);
			if (type.IsEnum)
				return tok.Type == JTokenType.String ? Enum.Parse(type, (string)tok, true) : Enum.ToObject(type, (long)tok);
			if (type.IsPrimitive)
				return tok.ToObject(type);
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (ctx != null && tok.Type == JTokenType.String)
					return ctx.Resolve((string)tok, type);
				if (ctx != null && tok is JObject so && typeof(ScriptableObject).IsAssignableFrom(type))
					return Prefabs.LoadScriptable(so, type, "", ctx.file);
				return null;
			}
			if (tok is JArray arr)
			{
				if (type.IsArray || IsList(type))
				{
					Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					IList items = type.IsArray ? Array.CreateInstance(et, arr.Count) : (IList)Activator.CreateInstance(type);
					for (int i = 0; i < arr.Count; i++)
					{
						object e = FromToken(arr[i], et, ctx, depth + 1);
						if (type.IsArray)
							items[i] = e;
						else
							items.Add(e);
					}
					return items;
				}
				if (type == typeof(LayerMask))
					return (LayerMask)LayerMask.GetMask(arr.Select(x => (string)x).ToArray());
				float[] f = arr.Select(x => (float)x).ToArray();
				float F(int i, float dflt = 0f) => i < f.Length ? f[i] : dflt;
				if (type == typeof(Vector2)) return new Vector2(F(0), F(1));
				if (type == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
				if (type == typeof(Vector4)) return new Vector4(F(0), F(1), F(2), F(3));
				if (type == typeof(Color)) return new Color(F(0), F(1), F(2), F(3, 1f));
				if (type == typeof(Rect)) return new Rect(F(0), F(1), F(2), F(3));
				if (type == typeof(Quaternion)) return f.Length == 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(F(0), F(1), F(2));
			}
			if (tok is JValue jv && Implicit(type, jv) is object converted)
				return converted;
			if (tok is JObject obj && depth <= MaxDepth)
			{
				object target = New(type);
				ApplyFields(target, obj, ctx, depth + 1);
				return target;
			}
			return tok.ToObject(type);
		}

		// A value type written as a plain JSON value through its implicit conversion (e.g. ObscuredInt from 5).
		static object Implicit(Type type, JValue v)
		{
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (m.Name != "op_Implicit" || m.ReturnType != type)
					continue;
				Type p = m.GetParameters()[0].ParameterType;
				bool number = v.Type == JTokenType.Integer || v.Type == JTokenType.Float;
				if (p.IsPrimitive && p != typeof(bool) && p != typeof(char) && number || p == typeof(bool) && v.Type == JTokenType.Boolean || p == typeof(string) && v.Type == JTokenType.String)
					return m.Invoke(null, new[] { v.ToObject(p) });
			}
			return null;
		}

		internal static JToken ToToken(object v, Type type, int depth)
		{
			if (type == typeof(string))
				return new JValue((string)v ?? "");
			if (type.IsEnum)
				return new JValue(Convert.ToInt64(v));
			if (type.IsPrimitive)
				return new JValue(v);
			if (typeof(Object).IsAssignableFrom(type))
				return new JObject { ["instanceID"] = (v as Object)?.GetInstanceID() ?? 0 };
			if (type.IsArray || IsList(type))
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var arr = new JArray();
				if (v != null)
					foreach (object e in (IList)v)
						arr.Add(ToToken(e, et, depth + 1));
				return arr;
			}
			var o = new JObject();
			if (depth > MaxDepth)
				return o;
			v ??= New(type);
			foreach (FieldInfo f in Fields(type))
				o[f.Name] = ToToken(f.GetValue(v), f.FieldType, depth + 1);
			return o;
		}
	}
}
