/*
 * Drives the running game through TestGame, UIHost and Boot, and reads results from the screen
 * dump, from Boot.Data's profile and Settings.Inst, and from EngineHost.Log. Ads, store purchases,
 * opened URLs and authentication write lines to that log, and the tests match against them.
 * AppStore.SetPaidForTests switches whether the store approves a purchase; unpaid purchases grant
 * nothing. Leaderboard tests call PlayFabClientAPI directly to seed the server before the game
 * reads the standings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Battle_Royale;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using Store;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Settings and languages, achievements, leaderboard, ads and the store.
	public class ServicesTests
	{
		/// <summary>
		/// Loads one language's text table from Localization/&lt;language&gt;.json under the
		/// resources root; the file is named after the PseudoLanguage member.
		/// </summary>
		static Dictionary<string, string> Table(string language) => JsonConvert.DeserializeObject<Dictionary<string, string>>(
			File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "Localization", language + ".json")));

		static int Money => Boot.Data.Profile.money;

		[Fact]
		public void SettingsChangeAreAppliedAndKeptAfterARestart()
		{
			string folder = TestGame.NewFolder();
			TestGame.Start(folder);
			TestGame.Click("btnSettings");
			TestGame.Click("btnLQ");
			TestGame.Click("btnClassic");
			TestGame.Click("MusicOn");
			Assert.True(UIHost.Drag("sliderSens", new Vector2(40, 0), 2));
			TestGame.Click("btnRu");
			TestGame.Click("btnFB");

			// The whole screen text is kept so that the reopened settings screen after the restart
			// can be compared with it exactly.
			string changed = TestGame.Screen;
			Assert.Contains("LanguageText \"ЯЗЫК\"", changed);
			Assert.Contains("btnClassic [button] [off] \"КЛАССИЧЕСКОЕ\"", changed);
			Assert.Contains("btnLQ [button] [off] \"НИЗКОЕ\"", changed);
			Assert.Contains("MusicOff [button]", changed);
			Assert.DoesNotContain("sliderSens [slider 0.3]", changed);
			// Turning the music off disables the lobby soundtrack, and it is already disabled on
			// the next start before the settings screen is opened.
			Assert.False(((MapLobby)Boot.MapMenu).SoundTrack.enabled);
			Assert.Contains("Log: Application.OpenURL: https://www.facebook.com/ExampleGameStudio/", EngineHost.Log);
			Assert.Empty(TestGame.Errors);

			TestGame.Start(folder);
			Assert.False(((MapLobby)Boot.MapMenu).SoundTrack.enabled);
			TestGame.Click("btnSettings");
			Assert.Equal(changed, TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		// The defaults are written with a dot; a device whose numbers take a comma reads them as they are.
		[Fact]
		public void SettingsReadTheirDefaultsOnALocaleWithADecimalComma()
		{
			TestGame.OnACommaLocale(() =>
			{
				TestGame.Start(TestGame.NewFolder());
				// Exact float equality holds only if the default strings are parsed with a dot as
				// the separator; under the comma culture a culture-dependent parse would give
				// other values.
				Assert.Equal(0.3f, Settings.Inst.Sensitivity.Float);
				Assert.Equal(1f, Settings.Inst.SoundVolume.Float);
			});
		}

		// A handler that leaves while an event is dispatched does not keep the next one from it.
		[Fact]
		public void AHandlerLeavingDuringADispatchLetsTheNextHandlerHaveTheEvent()
		{
			TestGame.Start(TestGame.NewFolder());
			int next = 0;
			// Declared before it is assigned, so the lambda can refer to itself and unsubscribe
			// from inside its own call.
			Action<CustomEvents.BBParams> leaving = null;
			leaving = args => CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.RpcHealth, leaving);
			CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.RpcHealth, leaving);
			CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.RpcHealth, args => next++);

			// The first Send runs the leaving handler, which removes itself mid-dispatch, and the
			// counting handler must still run; two sends give a count of 2.
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.RpcHealth, CustomEvents.SendingTargets.Local, (short)1, (short)1);
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.RpcHealth, CustomEvents.SendingTargets.Local, (short)1, (short)1);
			Assert.Equal(2, next);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void EveryLanguageHasEveryTextAndChangesTheScreen()
		{
			TestGame.Start(TestGame.NewFolder());
			TestGame.Click("btnSettings");
			var english = Table("English");
			// Indexed by the enum's integer value, so these buttons must stay in the same order as
			// Localization.PseudoLanguage's members.
			var buttons = new[] { "btnEn", "btnRu", "btnSp", "btnSpLat", "btnPt", "btnPtBr", "btnFr", "btnDe", "btnJa", "btnKr", "btnCn", "btnCnt" };
			var labels = new[] { "language", "labelSensitivity", "labelController", "labelNew", "labelClassic", "low", "medium", "high", "quality", "labelSettingsMusic" };

			foreach (Localization.PseudoLanguage language in Enum.GetValues(typeof(Localization.PseudoLanguage)))
			{
				TestGame.Click(buttons[(int)language]);
				var table = Table(language.ToString());
				// Every language table must hold exactly the English key set; sorting makes the
				// comparison ignore the order in the file.
				Assert.Equal(english.Keys.OrderBy(k => k), table.Keys.OrderBy(k => k));
				// Each label's translation must appear quoted on the screen, so a key that is
				// present in the table but not applied still fails.
				Assert.All(labels, key => Assert.Contains("\"" + table[key] + "\"", TestGame.Screen));
				Assert.Equal(language, Boot.Data.Profile.lang);
			}
			Assert.Empty(TestGame.Errors);
		}

		// Menus keep the high preset; in the match the setting applies at once from the pause panel.
		[Fact]
		public void QualityAppliesInTheMatchFromThePausePanel()
		{
			TestGame.Start(TestGame.NewFolder());
			TestGame.Click("btnSettings");
			TestGame.Click("btnLQ");
			Assert.Equal(1280, UnityEngine.Screen.width);

			// SetWait moves the game into the match; after ten frames the stored low preset gives
			// a width of 640 and a camera far clip plane of 300.
			Boot.UIRoot.SetWait();
			TestGame.Frames(10);
			Assert.Equal(640, UnityEngine.Screen.width);
			Assert.Equal(300, Boot.CamMain.Cam.farClipPlane);
			Assert.DoesNotContain("btnUnpause", TestGame.Screen);

			// Pausing shows Unpause and hides the touch stick; choosing high quality there
			// restores 1280 at once, and unpausing brings the stick back.
			TestGame.Click("btnPause");
			Assert.Contains("btnUnpause [button]", TestGame.Screen);
			Assert.DoesNotContain("UIStick", TestGame.Screen);
			TestGame.Click("btnHQ");
			Assert.Equal(1280, UnityEngine.Screen.width);
			TestGame.Click("btnUnpause");
			Assert.Contains("btnPause [button]", TestGame.Screen);
			Assert.Contains("UIStick", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		// The match counts through AchievementsController; the profile keeps them in the order Wins, Kills, Rounds,
		// and a restart shows them by that index.
		[Fact]
		public void AchievementsShowProgressAndLevelAndAreKept()
		{
			string folder = TestGame.NewFolder();
			TestGame.Start(folder);
			// Twelve kill increments, one round and one win give progress 12/50, 1/5 and 1/10
			// against the thresholds the screen shows.
			for (int i = 0; i < 12; i++)
				Boot.Achievements.IncrementAchievement(AchievementType.Kills);
			Boot.Achievements.IncrementAchievement(AchievementType.Rounds);
			Boot.Achievements.IncrementAchievement(AchievementType.Wins);
			Assert.Contains("Log: onProcessAuthentication: True", EngineHost.Log);

			TestGame.Click("btnAchievements");
			string shown = TestGame.Screen;
			Assert.Contains("Wins\n      title \"Win 10 matches\"\n      progress \"1/10\"", shown);
			Assert.Contains("Kills\n      title \"Kill 50 enemies\"\n      progress \"12/50\"", shown);
			Assert.Contains("Rounds\n      title \"Play 5 matches\"\n      progress \"1/5\"", shown);

			TestGame.Start(folder);
			TestGame.Click("btnAchievements");
			// An exact match of the whole screen after the restart shows that no counter was lost
			// or moved to another row.
			Assert.Equal(shown, TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void ARewardedAdGivesARadio()
		{
			TestGame.Start(TestGame.NewFolder());
			int radios = Boot.Data.Profile.radios;
			TestGame.Click("btnBuyRadio");
			// Declining leaves the radio count as it was; accepting plays a rewarded video, which
			// the ad host logs as Finished, and adds one radio.
			TestGame.Click("btnNo");
			Assert.Equal(radios, (int)Boot.Data.Profile.radios);

			TestGame.Click("btnBuyRadio");
			TestGame.Click("btnYes");
			Assert.Contains("Log: Ads: show rewardedVideo: Finished", EngineHost.Log);
			Assert.Equal(radios + 1, (int)Boot.Data.Profile.radios);
			Assert.Contains("radios \"" + (radios + 1) + "\"", TestGame.Screen);
			Assert.Contains("btnPlay [button]", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		// Calls before half a minute are not counted; then every call shows a video ad.
		[Fact]
		public void PeriodicAdShowsAVideoAfterHalfAMinute()
		{
			TestGame.Start(TestGame.NewFolder());
			PeriodicAdShower shower = Boot.Get<PeriodicAdShower>();
			shower.CheckShow();
			// The frame counts assume 30 frames to a second: 870 frames keep the second call under
			// the half minute, and 30 more reach it.
			TestGame.Frames(29 * 30);
			shower.CheckShow();
			Assert.DoesNotContain("Log: Ads: show video: Finished", EngineHost.Log);

			TestGame.Frames(30);
			shower.CheckShow();
			Assert.Contains("Log: Ads: show video: Finished", EngineHost.Log);
			Assert.Equal(0, Settings.Inst.AdShows.Int);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void CashShopBuyingIsRefusedAndTheSaleOpensAfterAnAd()
		{
			TestGame.Start(TestGame.NewFolder());
			int money = Money;
			TestGame.Click("buttonOpenShop");
			// The pack button shows its coin amount and its price; with the store unpaid, buying
			// only logs an unpaid purchase.
			Assert.Contains("coins_1000 [button] \"1000\" \"$0.99\"", TestGame.Screen);
			TestGame.Click("coins_1000");
			Assert.Contains("Log: Store: purchase coins_1000: unpaid", EngineHost.Log);

			// The sale button plays a rewarded video and replaces the 1000 pack with a 2000 sale
			// pack at the same price; the trailing space matches coins_1000 exactly rather than as
			// a prefix.
			TestGame.Click("saleBtn");
			Assert.Contains("Log: Ads: show rewardedVideo: Finished", EngineHost.Log);
			Assert.Contains("coins_2000_sale [button] \"2000\" \"$0.99\"", TestGame.Screen);
			Assert.DoesNotContain("coins_1000 ", TestGame.Screen);
			TestGame.Click("coins_2000_sale");
			Assert.Equal(money, Money);
			Assert.False(Boot.Data.Profile.adsOff);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void PaidCashPackAddsMoneyAndTurnsTheAdsOff()
		{
			string folder = TestGame.NewFolder();
			TestGame.Start(folder);
			int money = Money;
			// From here on the store approves purchases; a paid pack adds its 5000 coins and, as
			// the restart shows, also saves adsOff as true.
			AppStore.SetPaidForTests(true);
			TestGame.Click("buttonOpenShop");
			TestGame.Click("coins_5000");
			Assert.Equal(money + 5000, Money);
			Assert.Contains("money \"" + (money + 5000) + "\"", TestGame.Screen);

			TestGame.Start(folder);
			Assert.Equal(money + 5000, Money);
			Assert.True(Boot.Data.Profile.adsOff);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void PaidSkinEmoteAndWeaponSkinArePutOnByTheirScreens()
		{
			TestGame.Start(TestGame.NewFolder());
			TestGame.Click("btnShop");
			TestGame.Click("characterSkinsButton");
			TestGame.Click("groupExoticBtn");
			// The exotic group's first tile, SteelMan, is sold through the store: unpaid, the buy
			// button grants nothing; paid, it grants and wears the skin and returns to the main
			// menu.
			TestGame.Click("skin1");
			Assert.Contains("textSkin \"SteelMan\"", TestGame.Screen);
			TestGame.Click("btnBuySkin");
			Assert.False(Boot.Data.Profile.HasSkin("SteelMan"));

			AppStore.SetPaidForTests(true);
			TestGame.Click("btnBuySkin");
			Assert.True(Boot.Data.Profile.HasSkin("SteelMan"));
			Assert.Equal("SteelMan", Boot.Data.Profile.skin);
			Assert.Contains("btnPlay [button]", TestGame.Screen);

			TestGame.Click("btnShop");
			TestGame.Click("emojiButton");
			// Four Next clicks reach emote 4, Victory; with the store paid, one click on its buy
			// button grants and selects it without any confirmation.
			for (int i = 0; i < 4; i++)
				TestGame.Click("btnNext");
			Assert.Contains("textEmodji \"Victory\"", TestGame.Screen);
			TestGame.Click("btnBuyEmodji");
			Assert.True(Boot.Data.Profile.HasEmodji(4));
			Assert.Equal(4, Boot.Data.Profile.emodji);
			Assert.Contains("btnPlay [button]", TestGame.Screen);

			TestGame.Click("btnShop");
			TestGame.Click("weaponSkinsButton");
			// With no weapon picked, the skin3 tile buys weapon-skin index 2 for weapon 6 through
			// the donate button and puts it in use.
			TestGame.Click("skin3");
			TestGame.Click("btnBuyDonate");
			Assert.Equal(2, Boot.Data.Profile.GetWeaponSkin(6));
			Assert.Contains("inUseLabel \"IN USE\"", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		// Leaving a match shows the offers in turn: the characters, the weapon skin sets, the special offer.
		[Fact]
		public void SpecialOffersAskTheStoreAndDeliverWhenPaid()
		{
			TestGame.Start(TestGame.NewFolder());
			// Each ShowSpecialOffer opens the offer whose turn it is; the first is the
			// three-character pack, whose old price of $8.97 is three times the $2.99 it asks.
			Boot.UIRoot.ShowSpecialOffer();
			TestGame.Frames(2);
			string offer = TestGame.Screen;
			Assert.Contains("You get 300% of the value\\nThree exotic characters", offer);
			Assert.Contains("oldPrice \"$8.97\"", offer);
			Assert.Contains("price \"$2.99\"", offer);
			TestGame.Click("buyButton");
			Assert.False(Boot.Data.Profile.HasSkin("T99"));
			Assert.Contains("buyButton", TestGame.Screen);

			AppStore.SetPaidForTests(true);
			TestGame.Click("buyButton");
			Assert.True(new[] { "SteelMan", "T99", "Tachus F" }.All(Boot.Data.Profile.HasSkin));
			Assert.DoesNotContain("buyButton", TestGame.Screen);
			// Paid, all three characters are granted at once, the popup closes and currentOffer is
			// cleared.
			Assert.Null(Boot.UIRoot.currentOffer);

			// Next in turn, the Azimov weapon skins; the store refuses, then delivers when paid.
			AppStore.SetPaidForTests(false);
			Boot.UIRoot.ShowSpecialOffer();
			TestGame.Frames(2);
			Assert.Contains("oldPrice \"$2.99\"", TestGame.Screen);
			Assert.Contains("price \"$1.99\"", TestGame.Screen);
			TestGame.Click("buyButton");
			Assert.False(Boot.Data.Profile.HasWeaponSkin(14, 2));
			AppStore.SetPaidForTests(true);
			TestGame.Click("buyButton");
			Assert.True(Boot.Data.Profile.HasWeaponSkin(14, 2));

			Settings.Inst.CurrentOfferTurn.SetInt((int)UIOfferBase.OfferType.SpecialOffer);
			Boot.UIRoot.ShowSpecialOffer();
			TestGame.Frames(2);
			Assert.Contains("oldPrice \"19.99\"", TestGame.Screen);
			Assert.Contains("price \"$4.99\"", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		// Restoring gives back what was bought for good, without putting it on; packs are not given again.
		[Fact]
		public void RestorePurchasesGivesBackWhatWasBoughtForGood()
		{
			TestGame.Start(TestGame.NewFolder());
			AppStore.SetPaidForTests(true);
			TestGame.Click("buttonOpenShop");
			// The coin pack and emote 4 are both bought paid; the emote is then taken out of the
			// profile and the selection set to 0, so the restore has something to give back.
			TestGame.Click("coins_1000");
			TestGame.Click("emojiButton");
			for (int i = 0; i < 4; i++)
				TestGame.Click("btnNext");
			TestGame.Click("btnBuyEmodji");
			int money = Money;
			Boot.Data.Profile.emodjis.Remove(4);
			Boot.Data.SetEmodji(0);

			TestGame.Click("btnRestorePurchasing");
			Assert.True(Boot.Data.Profile.HasEmodji(4));
			Assert.Equal(0, Boot.Data.Profile.emodji);
			// Money equals the total after the coin pack, so the consumable pack is not credited
			// again; the restore button hides after use.
			Assert.Equal(money, Money);
			Assert.DoesNotContain("btnRestorePurchasing", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		// Purchases are restored once: after a restart the button stays hidden.
		[Fact]
		public void RestoreButtonStaysHiddenAfterARestart()
		{
			var folder = TestGame.NewFolder();
			TestGame.Start(folder);
			TestGame.Click("btnRestorePurchasing");
			TestGame.Start(folder);
			Assert.Contains("btnPlay", TestGame.Screen);
			Assert.DoesNotContain("btnRestorePurchasing", TestGame.Screen);
		}

		// Other players' statistics as the server holds them; the player's own come from the match.
		[Fact]
		public void LeaderboardShowsTheStandings()
		{
			TestGame.Start(TestGame.NewFolder());
			// Each other player gets their own account with a display name and a kills value on
			// the server.
			foreach (var (name, kills) in new[] { ("Anna", 5), ("Boris", 1) })
			{
				PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = name, CreateAccount = true }, null, null);
				PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name }, null, null);
				PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = "kills", Value = kills } } }, null, null);
			}
			// Logging back in as the profile's guid means the updates that follow are counted for
			// the game's player, not for the last seeded account.
			PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = Boot.Data.Profile.guid.ToString() }, null, null);
			TestGame.Frames(1);
			for (int i = 0; i < 3; i++)
				Boot.LeaderboardManager.UpdatePlayerStatistics(1, "kills");
			Boot.LeaderboardManager.UpdatePlayerStatistics(1, "winners");

			TestGame.Click("btnLeaderBoard");
			// Template for one dump row: index, position, name and score, at the dump's
			// indentation.
			string row = "\n      {0}\n        playerPosition \"{0}\"\n        playerName \"{1}\"\n        playerRate \"{2}\"";
			string board = "kills \"the best killers\"" + string.Format(row, 1, "Anna", 5) + string.Format(row, 2, "Player", 3) + string.Format(row, 3, "Boris", 1);
			Assert.Contains(board + "\n    winners \"the best winners\"" + string.Format(row, 1, "Player", 1) + "\n", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		// The server keeps its standings over a restart, under the nick that the next login sends.
		[Fact]
		public void LeaderboardKeepsTheStandingsOverARestart()
		{
			var folder = TestGame.NewFolder();
			TestGame.Start(folder);
			TestGame.Type("nick", "Ghost");
			Boot.LeaderboardManager.UpdatePlayerStatistics(1, "kills");
			TestGame.Frames(1);
			TestGame.Start(folder);
			TestGame.Click("btnLeaderBoard");
			Assert.Contains("kills \"the best killers\"\n      1\n        playerPosition \"1\"\n        playerName \"Ghost\"\n        playerRate \"1\"", TestGame.Screen);
		}

		[Fact]
		public void TopPlayersRewardIsShownAndGrantedOnce()
		{
			TestGame.Start(TestGame.NewFolder());
			// The Messages record names two top boards by localization key; the leaderboard screen
			// joins them into one message with a 20-radio reward.
			var record = new Dictionary<string, string> { { "Messages", "{\"messagesTops\":[{\"LocKey\":\"tops_kills\"},{\"LocKey\":\"tops_winners\"}]}" } };
			PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = record }, null, null);
			int radios = Boot.Data.Profile.radios;

			TestGame.Click("btnLeaderBoard");
			Assert.Contains("text \"You are among the best killers and among the best winners\\n\\nYour reward: 20 radios\"", TestGame.Screen);
			TestGame.Click("btnClose");
			Assert.Equal(radios + 20, (int)Boot.Data.Profile.radios);

			// Reopening the board must not show the message again or add radios, so the reward is
			// granted only once.
			TestGame.Click("btnBack");
			TestGame.Click("btnLeaderBoard");
			Assert.DoesNotContain("btnClose", TestGame.Screen);
			Assert.Equal(radios + 20, (int)Boot.Data.Profile.radios);
			Assert.Empty(TestGame.Errors);
		}
	}
}
