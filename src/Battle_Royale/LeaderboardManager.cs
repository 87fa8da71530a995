namespace Battle_Royale
{
	/// <summary>
	/// The player's statistics on the PlayFab leaderboards.
	/// </summary>
	public class LeaderboardManager
	{
		public void UpdatePlayerStatistics(int value, string statisticName)
		{
			// TODO(issue 5)
		}
	}
}
