using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// The match's pause button and pause panel (quit, sensitivity, controls, quality, music);
	/// UISettings builds the menu's settings screen on it.
	/// </summary>
	public class UIPause : BaseUI
	{
		[SerializeField] private ButtonAdvanced btnPause;
		[SerializeField] private ButtonAdvanced btnUnpause;
		[SerializeField] private ButtonAdvanced btnQuit;

		[SerializeField] protected Slider sliderSens;
		[SerializeField] protected ButtonAdvanced btnNew;
		[SerializeField] protected ButtonAdvanced btnClassic;
		[SerializeField] protected ButtonAdvanced btnLQ;
		[SerializeField] protected ButtonAdvanced btnMQ;
		[SerializeField] protected ButtonAdvanced btnHQ;
		[SerializeField] protected ButtonAdvanced MusicOn;
		[SerializeField] protected ButtonAdvanced MusicOff;

		[Header("Localization")]
		[SerializeField] protected Text labelSensitivity;
		[SerializeField] protected Text labelController;
		[SerializeField] protected Text labelNew;
		[SerializeField] protected Text labelClassic;
		[SerializeField] protected Text labelLow;
		[SerializeField] protected Text labelMed;
		[SerializeField] protected Text labelHigh;
		[SerializeField] protected Text labelQuality;
		[SerializeField] protected Text labelMusic;

		protected Localization localization;
		protected SettingVar sensitivityVar;
		protected SettingVar controllerVar;
		protected SettingVar qualityVar;

		public ButtonAdvanced BtnPause { get { return btnPause; } }
		public ButtonAdvanced BtnUnpause { get { return btnUnpause; } }
		public ButtonAdvanced BtnQuit { get { return btnQuit; } }

		protected override void OnSpawn()
		{
			base.OnSpawn();
			localization = Boot.Localization;
			// TODO(issue 5)
		}

		public virtual void OnInit()
		{
			// TODO(issue 5)
		}

		public virtual void InitLocalization()
		{
			// TODO(issue 5)
		}

		public void UpdateState()
		{
			// TODO(issue 5)
		}

		public void UpdateQuality(int quality)
		{
			// TODO(issue 5)
		}

		public void SetPaused(bool paused)
		{
			// TODO(issue 5)
		}
	}
}
