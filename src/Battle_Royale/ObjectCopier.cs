using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Battle_Royale
{
	/// <summary>
	/// Deep copy of a [Serializable] object graph through BinaryFormatter.
	/// </summary>
	public static class ObjectCopier
	{
		public static T Clone<T>(T source)
		{
			var formatter = new BinaryFormatter();
			using (var stream = new MemoryStream())
			{
				formatter.Serialize(stream, source);
				stream.Seek(0, SeekOrigin.Begin);
				return (T)formatter.Deserialize(stream);
			}
		}
	}
}
