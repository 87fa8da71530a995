// Stand-in for SimpleJSON (JSON, JSONNode and its kinds): a small JSON tree; reading and writing the text are handed to Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			// Dates stay text, as SimpleJSON keeps them.
			using (var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
				return JSONNode.FromToken(JToken.Load(reader));
		}
	}

	public abstract class JSONNode
	{
		// What a missing key reads as: equal to null, empty Value and Keys, additions dropped.
		private class Missing : JSONNode
		{
			internal override JToken ToToken() { return JValue.CreateNull(); }
		}
		private static readonly JSONNode missing = new Missing();

		public virtual JSONNode this[string aKey] { get { return missing; } }
		public virtual string Value { get { return ""; } }
		public virtual IEnumerable<JSONNode> Keys { get { yield break; } }

		public int AsInt
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
		}

		public bool AsBool
		{
			get
			{
				bool b;
				return bool.TryParse(Value, out b) && b;
			}
		}

		public virtual void Add(string aKey, JSONNode aItem) { }

		public override string ToString()
		{
			return ToToken().ToString(Formatting.None);
		}

		/// <summary>
		/// A JSON null read from text becomes a JSONValue here, so it does not compare equal to
		/// null, unlike SimpleJSON, where a JSONNull node compares equal to null.
		/// </summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null)
				return ReferenceEquals(a, null) || a is Missing;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		internal abstract JToken ToToken();

		internal static JToken ToToken(JSONNode node)
		{
			return ReferenceEquals(node, null) ? JValue.CreateNull() : node.ToToken();
		}

		internal static JSONNode FromToken(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var obj = new JSONObject();
					foreach (var property in (JObject)token)
						obj.Add(property.Key, FromToken(property.Value));
					return obj;
				case JTokenType.Array:
					var array = new JSONArray();
					foreach (var item in (JArray)token)
						array.Add(null, FromToken(item));
					return array;
				case JTokenType.String:
					return new JSONString((string)token);
				default:
					return new JSONValue((JValue)token);
			}
		}
	}

	public class JSONObject : JSONNode
	{
		private readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get { JSONNode node; return dict.TryGetValue(aKey, out node) ? node : base[aKey]; }
		}

		public override IEnumerable<JSONNode> Keys
		{
			get
			{
				foreach (var key in dict.Keys)
					yield return new JSONString(key);
			}
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			dict[aKey] = aItem;
		}

		internal override JToken ToToken()
		{
			var obj = new JObject();
			foreach (var pair in dict)
				obj[pair.Key] = ToToken(pair.Value);
			return obj;
		}
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> list = new List<JSONNode>();

		// The key is ignored: an array appends.
		public override void Add(string aKey, JSONNode aItem)
		{
			list.Add(aItem);
		}

		internal override JToken ToToken()
		{
			var array = new JArray();
			foreach (var item in list)
				array.Add(ToToken(item));
			return array;
		}
	}

	public class JSONString : JSONNode
	{
		private readonly string data;

		public JSONString(string aData)
		{
			data = aData;
		}

		public override string Value { get { return data; } }

		internal override JToken ToToken()
		{
			return new JValue(data);
		}
	}

	// Numbers, true/false and null as read from text.
	internal class JSONValue : JSONNode
	{
		private readonly JValue data;

		public JSONValue(JValue aData)
		{
			data = aData;
		}

		public override string Value
		{
			get
			{
				if (data.Type == JTokenType.Boolean)
					return (bool)data ? "true" : "false";
				return System.Convert.ToString(data.Value, CultureInfo.InvariantCulture) ?? "";
			}
		}

		internal override JToken ToToken()
		{
			return data;
		}
	}
}
