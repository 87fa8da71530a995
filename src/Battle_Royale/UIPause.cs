/*
 * Binds the pause panel's controls to the shared setting values in Settings.Inst and keeps the
 * buttons in step with them. OnSpawn stores Boot.Localization, then calls the virtual OnInit,
 * which reads the setting objects and adds the handlers, and only then UpdateState, which reads
 * those objects, so an override of OnInit must set sensitivityVar, controllerVar and qualityVar
 * before that call. Every click writes a setting and then calls UpdateState so the buttons follow
 * it. SetPaused only swaps the pause button for the panel; it changes nothing else.
 */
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
		[SerializeField] private GameObject panel;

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
			// Stored before OnInit, whose handlers and InitLocalization read this field.
			localization = Boot.Localization;
			OnInit();
			UpdateState();
		}

		/// <summary>
		/// Wires the pause panel's settings; UISettings wires its own.
		/// </summary>
		public virtual void OnInit()
		{
			// The labels are filled by InitLocalization each time the language changes.
			localization.OnLanguageChanged += InitLocalization;
			sensitivityVar = Settings.Inst.Sensitivity;
			controllerVar = Settings.Inst.Controller;
			qualityVar = Settings.Inst.Quality;

			sliderSens.value = sensitivityVar.Float;
			// Each slider move writes straight to the setting; no refresh is needed since the
			// slider already shows the value.
			sliderSens.onValueChanged.AddListener(val => sensitivityVar.SetFloat(val));
			// Controller value 1 is the new scheme; UpdateState treats only 1 as new and any other
			// value as classic.
			btnNew.OnClick += btn => { controllerVar.SetInt(1); UpdateState(); };
			btnClassic.OnClick += btn => { controllerVar.SetInt((int)ControllerType.Classic); UpdateState(); };
			// Quality levels 0, 1 and 2 go with the low, medium and high labels.
			btnLQ.OnClick += btn => UpdateQuality(0);
			btnMQ.OnClick += btn => UpdateQuality(1);
			btnHQ.OnClick += btn => UpdateQuality(2);
			// MusicOn is shown while music plays, so tapping it turns the music off; MusicOff does
			// the reverse.
			MusicOn.OnClick += btn => { Settings.Inst.MusicActive.SetBool(false); UpdateState(); };
			MusicOff.OnClick += btn => { Settings.Inst.MusicActive.SetBool(true); UpdateState(); };
		}

		public virtual void InitLocalization()
		{
			labelSensitivity.text = localization.Get("labelSensitivity");
			labelController.text = localization.Get("labelController");
			labelNew.text = localization.Get("labelNew");
			labelClassic.text = localization.Get("labelClassic");
			labelLow.text = localization.Get("low");
			labelMed.text = localization.Get("medium");
			labelHigh.text = localization.Get("high");
			labelQuality.text = localization.Get("quality");
			labelMusic.text = localization.Get("labelSettingsMusic");
		}

		/// <summary>
		/// The other screen may have changed the settings meanwhile.
		/// </summary>
		protected override void OnShow()
		{
			UpdateState();
		}

		/// <summary>
		/// The chosen control scheme and quality cannot be chosen again; the music button shown is
		/// the one that switches it.
		/// </summary>
		public void UpdateState()
		{
			// Setting the value raises onValueChanged when it differs, which writes the same value
			// back to the setting.
			sliderSens.value = sensitivityVar.Float;
			btnNew.interactable = controllerVar.Int != 1;
			btnClassic.interactable = controllerVar.Int == 1;
			btnLQ.interactable = qualityVar.Int != 0;
			btnMQ.interactable = qualityVar.Int != 1;
			btnHQ.interactable = qualityVar.Int != 2;
			// A missing music button is skipped here instead of failing the whole update.
			if (MusicOn != null)
			{
				MusicOn.gameObject.SetActive(Settings.Inst.MusicActive.Bool);
			}
			if (MusicOff != null)
			{
				MusicOff.gameObject.SetActive(!Settings.Inst.MusicActive.Bool);
			}
		}

		public void UpdateQuality(int quality)
		{
			// Stored before Boot.QualityManager.UpdateQuality runs, then the buttons refresh:
			// UpdateQuality(2) leaves btnHQ non-interactive and btnLQ and btnMQ interactive.
			qualityVar.SetInt(quality);
			Boot.QualityManager.UpdateQuality();
			UpdateState();
		}

		/// <summary>
		/// Paused, the panel shows in place of the pause button.
		/// </summary>
		public void SetPaused(bool paused)
		{
			btnPause.gameObject.SetActive(!paused);
			panel.SetActive(paused);
		}
	}
}
