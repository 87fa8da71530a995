namespace Battle_Royale
{
	/// <summary>
	/// The match's network game.
	/// </summary>
	public interface INetGame
	{
	}
}
