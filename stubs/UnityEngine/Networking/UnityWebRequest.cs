// Stand-in for UnityEngine.Networking.UnityWebRequest and its download handlers (Unity web requests): compile only; no request is ever made here.
using System;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UnityWebRequest
	{
		public DownloadHandler downloadHandler { get; set; }
		public string error { get; private set; }

		public static UnityWebRequest Get(string uri)
		{
			throw new NotSupportedException("No web requests in the stand-in: GET " + uri);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			throw new NotSupportedException("No web requests in the stand-in: POST " + uri);
		}

		public void SetRequestHeader(string name, string value)
		{
		}

		public AsyncOperation Send()
		{
			return null;
		}

		public void Dispose()
		{
		}
	}
}
