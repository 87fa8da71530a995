/*
 * Delegate type for callbacks that receive one SlotType.
 */
namespace Battle_Royale
{
	public delegate void UISlotHandler(SlotType type);
}
