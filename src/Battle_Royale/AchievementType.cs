namespace Battle_Royale
{
	/// <summary>
	/// Achievement counter.
	/// </summary>
	public enum AchievementType
	{
		Kills,
		Wins,
		Rounds
	}
}
