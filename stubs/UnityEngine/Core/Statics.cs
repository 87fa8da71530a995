// Stand-in for UnityEngine.Random, LayerMask and the script attributes (Unity engine). Random is Unity's
// xorshift128, seeded by EngineHost.Reset; the layer names come from <ResourcesRoot>/TagManager.json.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;

		/// <summary>
		/// The generator starts from seed 1, so its sequence repeats on every run until InitState
		/// is called, while Unity seeds it differently at each start.
		/// </summary>
		static Random() => InitState(1);

		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1;
			s2 = s1 * 1812433253u + 1;
			s3 = s2 * 1812433253u + 1;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
		}

		public static float value => (Next() & 0x7FFFFF) / 8388607f;
		public static float Range(float min, float max) => min + (max - min) * value;

		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			int r = (int)(Next() % (uint)Math.Abs((long)max - min));
			return max > min ? min + r : min - r;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = value * 2f * Mathf.PI, r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
			}
		}
	}

	[Serializable]
	public struct LayerMask
	{
		[SerializeField] int m_Mask;
		internal static string[] s_Names;

		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
				if (Names[i] != "" && Names[i] == layerName)
					return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0)
					mask |= 1 << l;
			}
			return mask;
		}

		// {"layers": {"0": "Default", "8": "Ground", ...}}: the project's layer table (Unity's TagManager).
		static string[] Names
		{
			get
			{
				if (s_Names != null)
					return s_Names;
				var names = new string[32];
				Array.Fill(names, "");
				string file = Path.Combine(EngineHost.ResourcesRoot, "TagManager.json");
				if (File.Exists(file) && JObject.Parse(File.ReadAllText(file))["layers"] is JObject layers)
					foreach (JProperty p in layers.Properties())
						names[int.Parse(p.Name)] = (string)p.Value;
				return s_Names = names;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
}

// Stand-in for the UnityEngine.Assertions namespace: HttpConnection.cs imports it but calls nothing in it.
namespace UnityEngine.Assertions
{
	public static class Assert { }
}
