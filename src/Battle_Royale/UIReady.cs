using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// Before the battle: the wait for players, then the countdown to the start.
	/// </summary>
	public class UIReady : BaseUI
	{
		[SerializeField] private Text text;

		public void ShowWait()
		{
			Activate();
			text.text = Boot.Localization.Get("ready_wait");
		}

		public void ShowCountdown(int seconds)
		{
			Activate();
			text.text = string.Format(Boot.Localization.Get("ready_countdown"), seconds);
		}
	}
}
