/*
 * Callback type that receives the ButtonAdvanced instance raising the event.
 */
namespace Battle_Royale
{
	public delegate void ButtonHandler(ButtonAdvanced button);
}
