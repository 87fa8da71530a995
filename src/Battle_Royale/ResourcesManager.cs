/*
 * Caches assets loaded through Resources by category. A cached path gives an AsyncResource that is
 * already loaded; any other path starts an async load that fills both the cache and the resource
 * when it completes. Clearing a category drops its cache, so later requests load again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Loads resources asynchronously and keeps them by category until the category is cleared.
	/// </summary>
	public class ResourcesManager
	{
		private readonly Dictionary<ResourceCategory, Dictionary<string, Object>> loaded = new Dictionary<ResourceCategory, Dictionary<string, Object>>();

		public AsyncResource<T> GetResourceAsync<T>(string path, ResourceCategory category) where T : Object
		{
			var resource = new AsyncResource<T>();
			Dictionary<string, Object> kept;
			if (!loaded.TryGetValue(category, out kept))
			{
				kept = new Dictionary<string, Object>();
				loaded.Add(category, kept);
			}

			Object asset;
			if (kept.TryGetValue(path, out asset))
			{
				resource.SetLoaded((T)asset);
				return resource;
			}

			var request = Resources.LoadAsync<T>(path);
			// The cache entry is written only on completion, so a second request for the same path
			// before then starts its own load.
			request.completed += operation =>
			{
				kept[path] = request.asset;
				resource.SetLoaded((T)request.asset);
			};
			return resource;
		}

		public void ClearCategory(ResourceCategory category)
		{
			loaded.Remove(category);
		}
	}
}
