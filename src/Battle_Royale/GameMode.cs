namespace Battle_Royale
{
	/// <summary>
	/// Match mode; its number is stored in the room property "m".
	/// </summary>
	public enum GameMode
	{
		PlayAlone,
		Group,
		Zombies
	}
}
