/*
 * Holds the player profile together with the weapon and game tables, and is the layer other code
 * uses to change profile values. Init builds the tables, loads the profile from a local binary
 * file or builds one from the game's start profile, and ties each save request to rewriting that
 * file. Each setter changes one profile field, requests a save and, for most fields, raises a
 * change event so the UI can refresh. The two PlayFab callbacks merge server data into the
 * profile, either from one JSON Profile record or from older per-field records. They then refresh
 * the UI and call SavePlayFab, so later saves also upload.
 */
namespace Battle_Royale {
	using PlayFab;
	using PlayFab.ClientModels;
	using System;
	using System.Collections.Generic;

	public delegate void ProfileHandler();
	public class Data : BaseObj {
		bool inited;
		SaveMaster saveMaster;

		UnityEngine.Coroutine loadCloudSave;

		/// <summary>
		/// Every event starts with an empty handler, so raising one that has no subscribers does
		/// not throw.
		/// </summary>
		public event ProfileHandler OnNickChanged = delegate { };
		public event ProfileHandler OnMoneyChanged = delegate { };
		public event ProfileHandler OnRadiosChanged = delegate { };
		public event ProfileHandler OnUpgradeSlotsChanged = delegate { };
		public event ProfileHandler OnGrenadesChanged = delegate { };
		public event ProfileHandler OnSmokeGrenadeChanged = delegate { };
		public event ProfileHandler OnFlashGrenadeChanged = delegate { };
		public event ProfileHandler OnMolotovChanged = delegate { };

		public WeaponsData Weapons { get; private set; }
		public GameData Game { get; private set; }
		public Profile Profile { get; private set; }

		/// <summary>
		/// Init must run before the other members, since they all read Profile, Weapons or Game.
		/// Weapons is built first because Game.Init takes it, and Game must exist before the load
		/// so that its start profile can fill gaps in a loaded file.
		/// </summary>
		public void Init() {
			Profile = new Profile();
			Weapons = Boot.Create<WeaponsData>();
			Weapons.Init();

			Game = Boot.Create<GameData>();
			Game.Init(Weapons);

			saveMaster = new SaveMaster();
			saveMaster.Init(typeof(ProfileData), SaveFormat.Binary);

			var data = saveMaster.Load(Constants.ProfileFilename) as ProfileData;
			// A loaded file can have null achievements, null upgrade slot lists or an empty daily
			// string. Each one is filled from the start profile before conversion; daily instead
			// gets the JSON of a day 0, time "0" record.
			if(data != null) {
				if(data.achievements == null) {
					data.achievements = Game.startProfile.achievements;
				}
				if(data.slotsVehiclesUpgrade == null) {
					data.slotsVehiclesUpgrade = Game.startProfile.slotsVehiclesUpgrade;
				}
				if(data.slotsUpgrade == null) {
					data.slotsUpgrade = Game.startProfile.slotsUpgrade;
				}
				if(data.daily == null || data.daily == string.Empty) {
					var dailyData = new DailyData();
					dailyData.day = 0;
					dailyData.time = "0";
					data.daily = UnityEngine.JsonUtility.ToJson(dailyData);
				}
				Profile = Profile.ToProfile(data);
				UnityEngine.Debug.Log("Profile Loaded");
			} else {
				UnityEngine.Debug.Log("Creating New Profile");

				// With no save file, the profile is built from a clone of the start profile and
				// given a new random guid.
				Profile = Profile.ToProfile(ObjectCopier.Clone(Game.startProfile));
				Profile.guid = System.Guid.NewGuid();
			}

			// From here on, each SaveRequest on the profile writes it to the local file. Nothing
			// is uploaded until SavePlayFab installs its own listener.
			Profile.SetSaveRequestedListener(()=> {
				saveMaster.Save(Constants.ProfileFilename, Profile.ToProfileData());
			});

			inited = true;
		}

		/// <summary>
		/// Installs a listener that writes the local file and also sends the profile through
		/// PlayFabClient.SetUserData. It then requests one save at once, so both happen now, and
		/// every later setter call keeps uploading through this listener.
		/// </summary>
		public void SavePlayFab() {
			Profile.SetSaveRequestedListener(()=> {
				saveMaster.Save(Constants.ProfileFilename, Profile.ToProfileData());
				Boot.PlayFabClient.SetUserData(Profile);
			});
			Profile.SaveRequest();
		}

		/// <summary>
		/// Fetches only the Messages user-data key. A failed request, a missing key or an empty
		/// messagesTops list does nothing.
		/// </summary>
		public void GetMessages() {
			var request = new GetUserDataRequest();
			request.Keys = new List<string>() { "Messages" };
			PlayFabClientAPI.GetUserData(
				request,
				(result) => {
					if(false == result.Data.ContainsKey("Messages")) {
						return;
					}

					var item = result.Data["Messages"];
					var messages = UnityEngine.JsonUtility.FromJson<Messages>(item.Value);
					if(messages.messagesTops.Length < 1) {
						return;
					}

					// Each top entry is worth 10 radios, so three entries give 30. The first entry
					// uses the plain message text, each further one is appended with the "and"
					// text, and the total prize comes last.
					int radioPrize = 0;
					string message = string.Empty;
					for(int i = 0; i < messages.messagesTops.Length; i++) {
						radioPrize += 10;
						if(i == 0) {
							message += string.Format(Boot.Localization.Get("tops_rewards_message"), Boot.Localization.Get(messages.messagesTops[i].LocKey));
						} else {
							message += " " + string.Format(Boot.Localization.Get("tops_rewards_message_and"), Boot.Localization.Get(messages.messagesTops[i].LocKey));
						}
					}
					message += "\n\n" + string.Format(Boot.Localization.Get("tops_rewards"), radioPrize);

					// The prize is granted only when the message box is confirmed. AddRadios runs
					// first, so ClaimTopsPrize uploads a radio count that already includes the
					// prize.
					Boot.UIRoot.MessageBox.ShowMessage(Boot.Localization.Get("tops_rewards_title"), message, ()=> {
						AddRadios(radioPrize);
						ClaimTopsPrize();
					});
				},
				(error) => { },
				null
				);
		}

		/// <summary>
		/// Overwrites Messages with an empty messagesTops array, so the next GetMessages returns
		/// early, and stores the current radio count. Success and failure are both ignored.
		/// </summary>
		public void ClaimTopsPrize() {
			var request = new UpdateUserDataRequest();
			request.Data = new Dictionary<string, string>() {
				{"Messages", "{\"messagesTops\" : []}" },
				{"Radios", Profile.radios.ToString() }
			};
			PlayFabClientAPI.UpdateUserData(
				request,
				(result) => { },
				(error) => { },
				null
				);
		}

		/// <summary>
		/// Handles server data in the current format. Without a Profile record nothing happens;
		/// otherwise its JSON is parsed into the existing profile.
		/// </summary>
		public void PlayFabGetDataCallBack(Dictionary<string, UserDataRecord> data) {
			if(data == null) {
				return;
			}
			if(false == data.ContainsKey("Profile")) {
				return;
			}

			Boot.Data.Profile.ParseJson(data["Profile"].Value);

			if(string.IsNullOrEmpty(Boot.Data.Profile.dailyChristmas.time)) {
				Boot.Data.Profile.dailyChristmas.time = "0";
			}

			// After parsing, the prize check starts, the nick is pushed to the server and the main
			// menu, and the change events fire so the UI shows the server values. SavePlayFab
			// comes last, storing the merged profile locally and uploading it.
			GetMessages();

			Boot.PlayFabClient.SetNick(Profile.nick, string.Empty);
			Boot.Get<UIMain>().SetNick(Profile.nick);
			OnNickChanged();

			OnMoneyChanged();
			OnRadiosChanged();
			if(OnGrenadesChanged != null) {
				OnGrenadesChanged();
			}
			if(OnSmokeGrenadeChanged != null) {
				OnSmokeGrenadeChanged();
			}
			if(OnFlashGrenadeChanged != null) {
				OnFlashGrenadeChanged();
			}
			if(OnMolotovChanged != null) {
				OnMolotovChanged();
			}
			if(Profile.adsOff) {
				Boot.Get<UIMenuMoney>().DisableAdsOff();
			}
			Boot.UIRoot.AchievementsMenu.UpdateAchievements();
			Boot.UIRoot.UpgradeWeapons.UpgradeSlotsChanged();
			SavePlayFab();
		}

		/// <summary>
		/// Handles the older layout, where each profile field is its own key. List values are
		/// comma-separated strings. A null record is skipped, and a non-numeric number string makes
		/// Convert.ToInt32 throw.
		/// </summary>
		public void PlayFabGetDataOldCallBack(Dictionary<string, UserDataRecord> data) {
			if(data == null) {
				return;
			}
			foreach(KeyValuePair<string, UserDataRecord> kvp in data) {
				if(kvp.Value == null) {
					continue;
				}
				if(kvp.Key == "Nick") {
					Boot.Get<UIMain>().SetNick(kvp.Value.Value);
					Profile.nick = kvp.Value.Value;
					OnNickChanged();
				}
				if(kvp.Key == "Money") {
					Profile.money = Convert.ToInt32(kvp.Value.Value);
					OnMoneyChanged();
				}
				// Skins and emodjis are merged: a server entry is added only if the profile lacks
				// it, so local entries are kept.
				if(kvp.Key == "Skins") {
					var items = kvp.Value.Value.Split(',');
					for(int i = 0; i < items.Length; i++) {
						if(false == Profile.skins.Contains(items[i])) {
							Profile.AddSkin(items[i]);
						}
					}
				}
				if(kvp.Key == "Emodjis") {
					var items = kvp.Value.Value.Split(',');
					for(int i = 0; i < items.Length; i++) {
						if(false == Profile.emodjis.Contains(Convert.ToInt32(items[i]))) {
							Profile.AddEmodji(Convert.ToInt32(items[i]));
						}
					}
				}
				if(kvp.Key == "Radios") {
					Profile.radios = Convert.ToInt32(kvp.Value.Value);
					OnRadiosChanged();
				}
				if(kvp.Key == "UpgradeSlots") {
					if(kvp.Value.Value == null) {
						continue;
					}
					var items = kvp.Value.Value.Split(',');
					// The loop runs over the slots both lists hold. Empty entries count as level 0,
					// and each slot is saved through SetUpgradeSlot.
					for(int i = 0; i < Profile.slotsUpgrade.Count && i < items.Length; i++) {
						if(items[i] == null || items[i] == string.Empty) items[i] = "0";
						Profile.slotsUpgrade[i] = Convert.ToInt32(items[i]);
						SetUpgradeSlot(i, Convert.ToInt32(items[i]));
					}
				}
				if(kvp.Key == "Achievements") {
					if(kvp.Value.Value == null) {
						continue;
					}
					var items = kvp.Value.Value.Split(',');
					// Same bounds as the upgrade slots above. For each entry, SetAchievementsStats
					// also updates the achievement menu and requests a save.
					for(int i = 0; i < Profile.achievements.Count && i < items.Length; i++) {
						if(items[i] == null || items[i] == string.Empty) items[i] = "0";
						SetAchievementsStats(i, Convert.ToInt32(items[i]));
					}
				}
				if(kvp.Key == "UpgradeSlotsVehicles") {
					if(kvp.Value.Value == null) {
						continue;
					}
					var items = kvp.Value.Value.Split(',');
					for(int i = 0; i < Profile.slotsVehiclesUpgrade.Count && i < items.Length; i++) {
						if(items[i] == null || items[i] == string.Empty) items[i] = "0";
						Profile.slotsVehiclesUpgrade[i] = Convert.ToInt32(items[i]);
						SetUpgradeVehiclesSlot(i, Convert.ToInt32(items[i]));
					}
				}
				if(kvp.Key == "AdsOff") {
					Profile.adsOff = Convert.ToBoolean(kvp.Value.Value);
					if(Profile.adsOff) {
						Boot.Get<UIMenuMoney>().DisableAdsOff();
					}
				}
				if(kvp.Key == "Daily") {
					Profile.daily = UnityEngine.JsonUtility.FromJson<DailyData>(kvp.Value.Value);
					UnityEngine.Debug.Log("Load daily " + Profile.daily.day);
				}
			}
			// Without an Achievements key, every achievement index counted from the start profile
			// is reset to 0.
			if(false == data.ContainsKey("Achievements")) {
				for(int i = 0; i < Boot.Data.Game.startProfile.achievements.Count; i++) {
					SetAchievementsStats(i, 0);
				}
			}

			GetMessages();

			Boot.PlayFabClient.SetNick(Profile.nick, string.Empty);
			SavePlayFab();
		}

		public void SetNick(string val) {
			Profile.nick = val;
			Profile.SaveRequest();
			OnNickChanged();
		}

		public void SetSkin(string val) {
			Profile.skin = val;
			Profile.SaveRequest();
		}

		public void SetWeaponSkin(int weaponID, int skinID) {
			Profile.SetWeaponSkin(weaponID, skinID);
			Profile.SaveRequest();
		}

		public void SetEmodji(int val) {
			Profile.emodji = val;
			Profile.SaveRequest();
		}

		public void SetLanguage(Localization.PseudoLanguage val) {
			Profile.lang = val;
			Profile.SaveRequest();
		}

		public void SetMoney(int val) {
			Profile.money = val;
			Profile.SaveRequest();
			OnMoneyChanged();
		}

		public void SetGrenades(int val) {
			Profile.grenadeCount = val;
			Profile.SaveRequest();
			if(OnGrenadesChanged != null) {
				OnGrenadesChanged();
			}
		}

		/// <summary>
		/// Dispatches to the setter for that grenade type. An unknown type only logs an error and
		/// changes nothing.
		/// </summary>
		public void SetGrenadesByType(GrenadeType type, int val) {
			switch(type) {
				case GrenadeType.Grenade:
				SetGrenades(val);
				break;
				case GrenadeType.SmokeGrenade:
				SetSmokeGrenades(val);
				break;
				case GrenadeType.FlashGrenade:
				SetFlashGrenades(val);
				break;
				case GrenadeType.Molotov:
				SetMolotov(val);
				break;
				default:
				UnityEngine.Debug.LogError("Unknown grenade type: " + type);
				break;
			}

		}

		public void SetSmokeGrenades(int val) {
			Profile.smokeGrenadeCount = val;
			Profile.SaveRequest();
			if(OnSmokeGrenadeChanged != null) {
				OnSmokeGrenadeChanged();
			}
		}

		public void SetFlashGrenades(int val) {
			Profile.flashGrenadeCount = val;
			Profile.SaveRequest();
			if(OnFlashGrenadeChanged != null) {
				OnFlashGrenadeChanged();
			}
		}

		public void SetMolotov(int val) {
			Profile.molotovCount = val;
			Profile.SaveRequest();
			if(OnMolotovChanged != null) {
				OnMolotovChanged();
			}
		}

		/// <summary>
		/// AddMoney has no upper clamp. SubMoney clamps at zero, so money 50 minus 80 gives 0, not
		/// -30.
		/// </summary>
		public void AddMoney(int val) {
			SetMoney(Profile.money + val);
		}

		public void SubMoney(int val) {
			SetMoney(UnityEngine.Mathf.Max(0, Profile.money - val));
		}

		public void SetRadios(int val) {
			Profile.radios = val;
			Profile.SaveRequest();
			OnRadiosChanged();
		}

		public void AddRadios(int val) {
			Profile.radios += val;
			Profile.SaveRequest();
			OnRadiosChanged();
		}

		/// <summary>
		/// The menu progress is set before the profile value. The index must be valid for
		/// Profile.achievements.
		/// </summary>
		public void SetAchievementsStats(int index, int stats) {
			Boot.Get<UIAchievementMenu>().SetProgress(index, stats);
			Profile.achievements[index] = stats;
			Profile.SaveRequest();
		}

		public void SetUpgradeSlot(int index, int lvl) {
			Profile.slotsUpgrade[index] = lvl;
			Profile.SaveRequest();
		}

		/// <summary>
		/// Raises the level by one with no upper bound. The index must lie within slotsUpgrade.
		/// </summary>
		public void UpgradeSlot(int index) {
			Profile.slotsUpgrade[index]++;
			Profile.SaveRequest();
		}

		public void SetUpgradeVehiclesSlot(int index, int lvl) {
			Profile.slotsVehiclesUpgrade[index] = lvl;
			Profile.SaveRequest();
			// Only the vehicle setter raises OnUpgradeSlotsChanged. The increment methods and the
			// weapon slot setters do not.
			OnUpgradeSlotsChanged();
		}

		public void UpgradeVehiclesSlot(int index) {
			Profile.slotsVehiclesUpgrade[index]++;
			Profile.SaveRequest();
		}
	}
}
