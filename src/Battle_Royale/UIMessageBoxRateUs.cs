namespace Battle_Royale
{
	/// <summary>
	/// The "rate us" question after a match.
	/// </summary>
	public class UIMessageBoxRateUs : UIMessageBox
	{
	}
}
