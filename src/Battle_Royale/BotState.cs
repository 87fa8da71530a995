namespace Battle_Royale
{
	/// <summary>
	/// State of a bot's driver.
	/// </summary>
	public enum BotState
	{
		Disabled
	}
}
