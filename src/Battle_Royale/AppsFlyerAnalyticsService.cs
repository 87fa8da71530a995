using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The AppsFlyer analytics service (logged here).
	/// </summary>
	public class AppsFlyerAnalyticsService : BaseObj, IAnalyticsService
	{
		public void Flush()
		{
			Debug.Log("AppsFlyer: flush");
		}
	}
}
