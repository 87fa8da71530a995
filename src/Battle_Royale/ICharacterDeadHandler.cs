namespace Battle_Royale
{
	/// <summary>
	/// Handles a character's death.
	/// </summary>
	public interface ICharacterDeadHandler
	{
	}
}
