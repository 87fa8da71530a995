/*
 * Declares a BaseDrop subtype that adds no members of its own.
 */
namespace Battle_Royale
{
	public class PlayerDrop : BaseDrop
	{
	}
}
