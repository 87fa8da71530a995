namespace Battle_Royale
{
	/// <summary>
	/// An analytics service that Analytics passes the calls on to.
	/// </summary>
	public interface IAnalyticsService
	{
		void Flush();
	}
}
