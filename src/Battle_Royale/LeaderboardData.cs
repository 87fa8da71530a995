namespace Battle_Royale
{
	/// <summary>
	/// One leaderboard row.
	/// </summary>
	public class LeaderboardData
	{
		public string name;
		public string rate;
		public string position;
	}
}
