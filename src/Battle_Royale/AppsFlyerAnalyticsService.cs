namespace Battle_Royale
{
	/// <summary>
	/// The AppsFlyer analytics service.
	/// </summary>
	public class AppsFlyerAnalyticsService : BaseObj, IAnalyticsService
	{
		public void Flush()
		{
			// TODO(issue 3)
		}
	}
}
