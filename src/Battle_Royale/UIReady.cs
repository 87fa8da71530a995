namespace Battle_Royale
{
	/// <summary>
	/// Match screen that UIRoot creates; nothing shows it.
	/// </summary>
	public class UIReady : BaseUI
	{
	}
}
