namespace Battle_Royale
{
	/// <summary>
	/// State of a bot's driver: off until its character has landed.
	/// </summary>
	public enum BotState
	{
		Disabled,
		Active
	}
}
