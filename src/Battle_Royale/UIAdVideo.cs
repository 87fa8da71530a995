namespace Battle_Royale
{
	/// <summary>
	/// Player of the game's own video ads; UIRoot creates it, nothing shows it.
	/// </summary>
	public class UIAdVideo : BaseUI
	{
	}
}
