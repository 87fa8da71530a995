namespace Battle_Royale
{
	/// <summary>
	/// The player's PlayFab account: login, the profile copy on the server, the display name.
	/// </summary>
	public class PlayFabClient
	{
		public void SetUserData(Profile profile)
		{
			// TODO(issue 3)
		}

		public void SetNick(string nick, string extra)
		{
			// TODO(issue 3)
		}
	}
}
