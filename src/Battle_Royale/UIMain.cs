using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	/// <summary>
	/// The main menu: play, skip the lobby scene, shop, settings, upgrades, radio, restore
	/// purchases, leaderboard, achievements, daily reward, and the player's nick.
	/// </summary>
	public class UIMain : BaseUI
	{
		[SerializeField] private ButtonAdvanced btnPlay;
		[SerializeField] private ButtonAdvanced btnSkip;
		[SerializeField] private ButtonAdvanced btnShop;
		[SerializeField] private ButtonAdvanced btnSettings;
		[SerializeField] private ButtonAdvanced btnUpgrade;
		[SerializeField] private ButtonAdvanced btnBuyRadio;
		public ButtonAdvanced btnRestorePurchasing;
		[SerializeField] private ButtonAdvanced btnLeaderBoard;
		[SerializeField] private ButtonAdvanced btnAchievements;
		[SerializeField] private ButtonAdvanced btnDaily;
		[SerializeField] private InputField nick;

		public ButtonAdvanced BtnPlay { get { return btnPlay; } }
		public ButtonAdvanced BtnSkip { get { return btnSkip; } }
		public ButtonAdvanced BtnShop { get { return btnShop; } }
		public ButtonAdvanced BtnSettings { get { return btnSettings; } }
		public ButtonAdvanced BtnUpgrade { get { return btnUpgrade; } }
		public ButtonAdvanced BtnBuyRadio { get { return btnBuyRadio; } }
		public ButtonAdvanced BtnRestorePurchasing { get { return btnRestorePurchasing; } }
		public ButtonAdvanced BtnLeaderBoard { get { return btnLeaderBoard; } }
		public ButtonAdvanced BtnAchievements { get { return btnAchievements; } }
		public ButtonAdvanced BtnDaily { get { return btnDaily; } }

		protected override void OnSpawn()
		{
			base.OnSpawn();
			Boot.Data.OnNickChanged += () => SetNick(Boot.Data.Profile.nick);
			SetNick(Boot.Data.Profile.nick);
			// The player changes the nick by typing in its field.
			nick.onValueChanged.AddListener(Boot.Data.SetNick);
			// Purchases are restored once: the button stays hidden after that.
			btnRestorePurchasing.gameObject.SetActive(PlayerPrefs.GetInt("Restored", 0) == 0);
		}

		/// <summary>
		/// No match can be played while offline.
		/// </summary>
		public void SetOffline(bool offline)
		{
			btnPlay.interactable = !offline;
		}

		/// <summary>
		/// The skip button shows only during the lobby scene before a match.
		/// </summary>
		public void SetSkip(bool skip)
		{
			btnSkip.gameObject.SetActive(skip);
		}

		public void SetNick(string nick)
		{
			this.nick.text = nick;
		}
	}
}
