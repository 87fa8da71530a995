using System;

namespace Battle_Royale
{
	/// <summary>
	/// A resource being loaded by ResourcesManager; Subscribe runs the action with it once loaded.
	/// </summary>
	public class AsyncResource<T> where T : UnityEngine.Object
	{
		private T asset;
		private bool isLoaded;
		private Action<T> onLoaded;

		public void Subscribe(Action<T> onLoaded)
		{
			if (isLoaded)
			{
				onLoaded(asset);
				return;
			}
			this.onLoaded += onLoaded;
		}

		internal void SetLoaded(T asset)
		{
			this.asset = asset;
			isLoaded = true;
			if (onLoaded != null)
			{
				onLoaded(asset);
			}
			onLoaded = null;
		}
	}
}
