// Stand-in for UnityEngine.WWW and WWWForm (Unity's old web requests): compile only; no request is ever made here.
using System;

namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url)
		{
			throw new NotSupportedException("No web requests in the stand-in: " + url);
		}

		public bool isDone { get { return false; } }
		public string error { get { return null; } }
		public float progress { get { return 0f; } }

		public void Dispose()
		{
		}
	}

	public class WWWForm
	{
	}
}
