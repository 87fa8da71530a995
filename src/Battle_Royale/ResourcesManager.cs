namespace Battle_Royale
{
	/// <summary>
	/// Loads resources asynchronously and keeps them by category until the category is cleared.
	/// </summary>
	public class ResourcesManager
	{
		public AsyncResource<T> GetResourceAsync<T>(string path, ResourceCategory category) where T : UnityEngine.Object
		{
			return new AsyncResource<T>(); // TODO(issue 3)
		}

		public void ClearCategory(ResourceCategory category)
		{
			// TODO(issue 3)
		}
	}
}
