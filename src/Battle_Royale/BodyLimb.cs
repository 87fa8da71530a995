namespace Battle_Royale
{
	/// <summary>
	/// Hit zone; travels as a byte in the NetHit and DeathLog events.
	/// </summary>
	public enum BodyLimb
	{
		Unknown,
		Head,
		Body,
		Arm,
		Leg
	}
}
