/*
 * Callback type taking a Character and an int named killer.
 */
namespace Battle_Royale
{
	public delegate void CharHandler(Character character, int killer);
}
