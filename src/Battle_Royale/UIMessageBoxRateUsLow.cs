namespace Battle_Royale
{
	/// <summary>
	/// The follow-up question when the player declines to rate.
	/// </summary>
	public class UIMessageBoxRateUsLow : UIMessageBox
	{
		public void ShowQuestion()
		{
			// TODO(issue 4)
		}
	}
}
