using System.Collections.Generic;
using Newtonsoft.Json;
using SimpleJSON;

namespace Battle_Royale
{
	/// <summary>
	/// A list written into a SimpleJSON tree as a bare JSON array, and read back from one.
	/// </summary>
	public class JsonListContainer<T>
	{
		public List<T> List;

		public JsonListContainer(List<T> list)
		{
			List = list;
		}

		public JsonListContainer(JSONNode node)
		{
			List = JsonConvert.DeserializeObject<List<T>>(node.ToString());
		}

		public JSONNode ToClearJson()
		{
			return JSON.Parse(JsonConvert.SerializeObject(List));
		}
	}
}
