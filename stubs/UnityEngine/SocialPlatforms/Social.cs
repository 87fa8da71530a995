// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (platform sign-in and achievements): sign-in succeeds at once; achievements are plain records.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
	}

	internal class LocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			callback(true);
		}
	}

	internal class Achievement : IAchievement
	{
		public string id { get; set; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	// The game only imports this namespace; a namespace with no type does not reach other assemblies.
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();

		public static SocialPlatforms.IAchievement CreateAchievement()
		{
			return new SocialPlatforms.Achievement();
		}
	}
}
