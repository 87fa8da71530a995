// Stand-in for PaperPlaneTools RateBox (rate-this-app dialog plugin): the store address, and the settings classes the game constructs.
using UnityEngine;

namespace PaperPlaneTools
{
	public class RateBox
	{
		public static string GetStoreUrl(string appStoreAppId, string googlePlayAppId)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				return "itms-apps://itunes.apple.com/app/id" + appStoreAppId;
			if (Application.platform == RuntimePlatform.Android)
				return "market://details?id=" + googlePlayAppId;
			return "https://play.google.com/store/apps/details?id=" + googlePlayAppId;
		}
	}

	public class RateBoxConditions
	{
	}

	public class RateBoxTextSettings
	{
	}

	public class RateBoxSettings
	{
	}
}
