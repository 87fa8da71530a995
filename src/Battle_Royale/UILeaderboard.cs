namespace Battle_Royale
{
	/// <summary>
	/// The leaderboard screen.
	/// </summary>
	public class UILeaderboard : BaseUI
	{
		public void Initialize()
		{
			// TODO(issue 5)
		}
	}
}
