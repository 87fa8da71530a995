using System;

namespace Battle_Royale
{
	/// <summary>
	/// A resource being loaded by ResourcesManager; Subscribe runs the action with it once loaded.
	/// </summary>
	public class AsyncResource<T> where T : UnityEngine.Object
	{
		public void Subscribe(Action<T> onLoaded)
		{
			// TODO(issue 3)
		}
	}
}
