/*
 * Holds the game's named settings in one lazily created instance. Each setting is a SettingVar
 * registered in a list in construction order and is reachable both by property and by index.
 * LeavesForOffer is a separate static integer kept directly in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale
{
	public class Settings
	{
		private static Settings instance;

		/// <summary>
		/// Get reads this list, so valid indices run from 0 to Count - 1 in the constructor's
		/// order.
		/// </summary>
		private List<SettingVar> vars = new List<SettingVar>();

		private Settings()
		{
			SettingVar var = new SettingVar("ad_shows", "0");
			vars.Add(var);
			AdShows = var;

			var = new SettingVar("custom_ad_shows", "0");
			vars.Add(var);
			CustomAdShows = var;

			var = new SettingVar("sensitivity", "0.3");
			vars.Add(var);
			Sensitivity = var;

			var = new SettingVar("controller", "1");
			vars.Add(var);
			Controller = var;

			var = new SettingVar("sound_volume", "1.0");
			vars.Add(var);
			SoundVolume = var;

			var = new SettingVar("music_volume", "1.0");
			vars.Add(var);
			MusicVolume = var;

			var = new SettingVar("music_active", "1");
			vars.Add(var);
			MusicActive = var;

			// The default "2" selects the HQ preset in QualityManager.
			var = new SettingVar("quality", "2");
			vars.Add(var);
			Quality = var;

			var = new SettingVar("currentOfferTurn", "0");
			vars.Add(var);
			CurrentOfferTurn = var;

			var = new SettingVar("adOfferShows", "1");
			vars.Add(var);
			AdOfferShows = var;

		}

		public static Settings Inst
		{
			get
			{
				if (instance == null)
				{
					instance = new Settings();
				}
				return instance;
			}
		}

		public int Count { get { return vars.Count; } }

		public SettingVar Get(int index)
		{
			return vars[index];
		}


		public SettingVar AdShows { get; private set; }
		public SettingVar CustomAdShows { get; private set; }
		public SettingVar Sensitivity { get; private set; }
		public SettingVar Controller { get; private set; }
		public SettingVar SoundVolume { get; private set; }
		public SettingVar MusicVolume { get; private set; }
		public SettingVar MusicActive { get; private set; }
		public SettingVar Quality { get; private set; }
		public SettingVar CurrentOfferTurn { get; private set; }
		public SettingVar AdOfferShows { get; private set; } 

		public static int LeavesForOffer
		{
			get { return PlayerPrefs.GetInt("LeavesForOffer", 0); }
			set { PlayerPrefs.SetInt("LeavesForOffer", value); }
		}

		public void Reset()
		{
			// Deletes every PlayerPrefs key, including LeavesForOffer, which then reads 0; each
			// var then writes its default back and raises OnChanged.
			PlayerPrefs.DeleteAll();
			for (int i = 0; i < vars.Count; ++i)
			{
				vars[i].Reset();
			}
		}
	}
}
