using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The follow-up question when the player declines to rate: write to the developers instead.
	/// </summary>
	public class UIMessageBoxRateUsLow : UIMessageBox
	{
		public void ShowQuestion()
		{
			ShowQuestion(Boot.Localization.Get("rate_us_low_title"), Boot.Localization.Get("rate_us_low_message"), () =>
			{
				Application.OpenURL("mailto:support@gamestudio.example");
			}, null);
		}
	}
}
