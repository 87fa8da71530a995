namespace Battle_Royale
{
	/// <summary>
	/// Phase of a match; the order matters (Stage >= Lose means lost or later).
	/// </summary>
	public enum BattleStage
	{
		Idle,
		Created,
		Wait,
		Countdown,
		Battle,
		Lose
	}
}
