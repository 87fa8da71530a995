namespace Battle_Royale
{
	/// <summary>
	/// Aim assist of a character.
	/// </summary>
	public interface ICharacterAutoAim
	{
	}
}
