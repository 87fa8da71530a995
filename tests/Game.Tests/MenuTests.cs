/*
 * Drives the menus by control name through TestGame and UIHost. Each result is checked in two
 * places: substrings of TestGame.Screen, a text dump of the visible controls with their kinds,
 * states and texts, and the profile fields. Persistence tests keep one NewFolder and start it
 * again, so the second start loads what the first one saved. Every test ends by asserting that
 * TestGame.Errors is empty, so a logged error fails a flow even when its visible result looked
 * right.
 */
using System;
using System.Globalization;
using Battle_Royale;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The menu screens and the economy. A new profile has 1000 coins and 1 radio.
	public class MenuTests
	{
		/// <summary>
		/// Read through Boot.Data on each use, so after a second TestGame.Start it returns the
		/// profile that start loaded.
		/// </summary>
		static Profile Profile => Boot.Data.Profile;

		[Fact]
		public void TypedNickIsShownAndSaved()
		{
			string folder = TestGame.NewFolder();
			TestGame.Start(folder);

			TestGame.Type("nick", "Ghost");

			Assert.Contains("nick [input \"Ghost\"]", TestGame.Screen);
			// Starting again on the same folder reloads the profile, so this check passes only if
			// the nick was written to the save.
			TestGame.Start(folder);
			Assert.Contains("nick [input \"Ghost\"]", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void SkinBoughtForCoinsAfterConfirmationIsOwnedWornAndSaved()
		{
			string folder = TestGame.NewFolder();
			TestGame.Start(folder);

			TestGame.Click("btnShop");
			TestGame.Click("characterSkinsButton");
			TestGame.Click("skin2");
			// Tile skin2 costs 500 of the 1000 starting coins, which leaves the 500 that the money
			// label shows after the purchase.
			Assert.Contains("btnBuySkin [button] \"500\" \"BUY\"", TestGame.Screen);
			TestGame.Click("btnBuySkin");
			Assert.Contains("title \"BUY SOLDIER SKIN?\"", TestGame.Screen);
			TestGame.Click("btnYes");

			Assert.Contains("money \"500\"", TestGame.Screen);
			Assert.Contains("UIMain", TestGame.Screen);
			TestGame.Start(folder);
			Assert.True(Profile.HasSkin("Soldier"));
			Assert.Equal("Soldier", Profile.skin);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void SkinDearerThanTheMoneyShowsNotEnoughAndIsNotBought()
		{
			TestGame.Start(TestGame.NewFolder());

			TestGame.Click("btnShop");
			TestGame.Click("characterSkinsButton");
			// The premium group's first tile is Commando at 3000 coins, three times the starting
			// money, so buying opens the refusal box instead of a confirmation.
			TestGame.Click("groupPremBtn");
			TestGame.Click("skin1");
			TestGame.Click("btnBuySkin");

			Assert.Contains("header \"NOT ENOUGH COINS\"", TestGame.Screen);
			Assert.Contains("text \"You need 3000 coins to buy Commando skin\"", TestGame.Screen);
			TestGame.Click("btnClose");
			Assert.DoesNotContain("UIMessageBox", TestGame.Screen);
			Assert.Equal(1000, (int)Profile.money);
			Assert.False(Profile.HasSkin("Commando"));
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void NextAfterPickingASkinTileShowsTheSkinAfterIt()
		{
			TestGame.Start(TestGame.NewFolder());

			TestGame.Click("btnShop");
			TestGame.Click("characterSkinsButton");
			TestGame.Click("groupPremBtn");
			TestGame.Click("skin1");
			TestGame.Click("btnNext");

			Assert.Contains("textSkin \"Ninja\"", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void WeaponSkinBoughtForCoinsIsWorn()
		{
			TestGame.Start(TestGame.NewFolder());

			TestGame.Click("btnShop");
			TestGame.Click("weaponSkinsButton");
			TestGame.Click("Pistol_glock");
			TestGame.Click("skin2");
			TestGame.Click("btnBuy");
			Assert.Contains("title \"BUY TIGER WEAPON SKIN?\"", TestGame.Screen);
			TestGame.Click("btnYes");

			// Money going from 1000 to 700 means this skin costs 300; buying it also puts it in
			// use.
			Assert.Contains("money \"700\"", TestGame.Screen);
			Assert.Contains("inUseLabel \"IN USE\"", TestGame.Screen);
			Assert.True(Profile.HasWeaponSkin(6, 1));
			Assert.Equal(1, Profile.GetWeaponSkin(6));
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void EmoteBoughtForCoinsIsSelected()
		{
			TestGame.Start(TestGame.NewFolder());

			TestGame.Click("btnShop");
			TestGame.Click("emojiButton");
			// One Next moves to emote 1, priced 500, so buying it halves the starting coins.
			TestGame.Click("btnNext");
			Assert.Contains("btnBuyEmodji [button] \"500\" \"BUY\"", TestGame.Screen);
			TestGame.Click("btnBuyEmodji");
			TestGame.Click("btnYes");

			Assert.Contains("money \"500\"", TestGame.Screen);
			Assert.True(Profile.HasEmodji(1));
			Assert.Equal(1, (int)Profile.emodji);
			// Reopened, the shop shows the owned emote as one to select.
			TestGame.Click("btnShop");
			TestGame.Click("emojiButton");
			Assert.Contains("btnBuyEmodji [button] \"SELECT\"", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void GrenadesBoughtInAQuantityShowInTheMenuStrip()
		{
			TestGame.Start(TestGame.NewFolder());

			TestGame.Click("molotovButton");
			// Each right-arrow click raises the pack size; one click gives a 600-coin pack, and
			// after the purchase the strip counts 3 molotovs.
			TestGame.Click("molotovPanel/rightButton");
			Assert.Contains("priceText \"600\"", TestGame.Screen);
			TestGame.Click("molotovPanel/buyButton");

			Assert.Contains("money \"400\"", TestGame.Screen);
			Assert.Contains("molotovCount \"3\"", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void GrenadesDearerThanTheMoneyCannotBeBought()
		{
			TestGame.Start(TestGame.NewFolder());

			// Two clicks raise the flash pack to 1500, more than the 1000 coins, so the buy button
			// is drawn off and UIHost.Click reports that the click was not taken.
			TestGame.Click("flashGrenadeButton");
			TestGame.Click("flashPanel/rightButton");
			TestGame.Click("flashPanel/rightButton");

			Assert.Contains("priceText \"1500\"", TestGame.Screen);
			Assert.Contains("buyButton [button] [off]", TestGame.Screen);
			Assert.False(UIHost.Click("flashPanel/buyButton"));
			Assert.Equal(1000, (int)Profile.money);
			Assert.Equal(2, (int)Profile.flashGrenadeCount);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void WeaponSlotAndVehicleUpgradesForCoinsShowTheNextPrice()
		{
			TestGame.Start(TestGame.NewFolder());

			// After each confirmed upgrade the row button shows the next level's price: 600 for
			// pistols and 800 for the jeep.
			TestGame.Click("btnUpgrade");
			TestGame.Click("Pistols/btn");
			TestGame.Click("btnYes");
			Assert.Contains("btn [button] \"600\"", TestGame.Screen);
			TestGame.Click("vehiclesTabBtn");
			TestGame.Click("Jeep/btn");
			TestGame.Click("btnYes");

			Assert.Contains("percText \"40%\"", TestGame.Screen);
			Assert.Contains("btn [button] \"800\"", TestGame.Screen);
			// The two upgrades together cost 700 of the 1000 coins, and the first entry of each
			// upgrade list becomes level 1.
			Assert.Contains("money \"300\"", TestGame.Screen);
			Assert.Equal(1, Profile.slotsUpgrade[0]);
			Assert.Equal(1, Profile.slotsVehiclesUpgrade[0]);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void DailyRewardIsClaimed()
		{
			TestGame.Start(TestGame.NewFolder());

			TestGame.Click("btnDaily");
			TestGame.Click("_btnCollect");

			Assert.Contains("money \"1100\"", TestGame.Screen);
			Assert.DoesNotContain("UIDaily", TestGame.Screen);
			Assert.Equal(1, Profile.daily.day);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void SecondDailyClaimTheSameDayIsRefusedAfterARestart()
		{
			string folder = TestGame.NewFolder();
			TestGame.Start(folder);
			TestGame.Click("btnDaily");
			TestGame.Click("_btnCollect");

			// The restart makes the refusal depend on the saved claim time rather than on memory;
			// the panel opens without a collect button.
			TestGame.Start(folder);
			TestGame.Click("btnDaily");

			Assert.Contains("UIDaily", TestGame.Screen);
			Assert.DoesNotContain("_btnCollect", TestGame.Screen);
			Assert.Equal(1100, (int)Profile.money);
			Assert.Empty(TestGame.Errors);
		}

		// Claimed on a device whose numbers take a comma, the next claim times read the same on every device.
		[Fact]
		public void ClaimTimesAreKeptInAFormEveryLocaleReads()
		{
			// Both claims write their times under the comma culture, and the checks parse them
			// with the invariant culture, so a time saved with a comma would not read back into
			// range.
			TestGame.OnACommaLocale(() =>
			{
				TestGame.Start(TestGame.NewFolder());
				TestGame.Click("btnDaily");
				TestGame.Click("_btnCollect");
				TestGame.Click("ChristmasTree");
				TestGame.Frames(40);
				TestGame.Click("getButton");
			});

			// Seconds from the Unix epoch to now plus a day; each saved time must fall in the
			// minute before this value, e.g. a claim made 5 seconds earlier stores tomorrow - 5.
			double tomorrow = (DateTime.Now.AddDays(1) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			Assert.InRange(double.Parse(Profile.daily.time, CultureInfo.InvariantCulture), tomorrow - 60, tomorrow);
			Assert.InRange(double.Parse(Profile.dailyChristmas.time, CultureInfo.InvariantCulture), tomorrow - 60, tomorrow);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void TappedHolidayTreeShakesThenOpensTheGiftPopupAndGivesTheGift()
		{
			TestGame.Start(TestGame.NewFolder());

			TestGame.Click("ChristmasTree");
			Assert.DoesNotContain("UIChristmasTree", TestGame.Screen);
			// Right after the tap the popup is absent while the tree shakes; 40 frames let the
			// popup open.
			TestGame.Frames(40);

			Assert.Contains("getButton [button] \"GET\"", TestGame.Screen);
			Assert.Equal(1, Profile.dailyChristmas.day);
			// On 31 December and 1 January the gift is a skin, else money or radios.
			bool skinDay = DateTime.Now.Month == 12 && DateTime.Now.Day == 31 || DateTime.Now.Month == 1 && DateTime.Now.Day == 1;
			// A coin gift takes 1000 to 2000 and a radio gift takes the one starting radio to 4;
			// the profile already holds the gift before GET is tapped.
			Assert.True(skinDay || (int)Profile.money == 2000 || (int)Profile.radios == 4);
			TestGame.Click("getButton");
			Assert.DoesNotContain("UIChristmasTree", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void SecondTreeTapTheSameDayGivesNoGift()
		{
			TestGame.Start(TestGame.NewFolder());
			TestGame.Click("ChristmasTree");
			TestGame.Frames(40);
			TestGame.Click("getButton");
			int money = Profile.money, radios = Profile.radios;

			TestGame.Click("ChristmasTree");
			TestGame.Frames(40);

			Assert.DoesNotContain("UIChristmasTree", TestGame.Screen);
			Assert.Equal(money, (int)Profile.money);
			Assert.Equal(radios, (int)Profile.radios);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void BackFromEveryMenuScreenReturnsToTheMainMenu()
		{
			TestGame.Start(TestGame.NewFolder());
			// Each pair is a main-menu button and the screen it opens; Back must remove that
			// screen and show Play again.
			string[][] screens =
			{
				new[] { "btnShop", "UIShopTab" }, new[] { "buttonOpenShop", "UICashShop" }, new[] { "grenadeButton", "UIGrenadeShop" },
				new[] { "btnSettings", "UISettings" }, new[] { "btnBuyRadio", "UIRadio" }, new[] { "btnUpgrade", "UIUpgradeWeapons" },
				new[] { "btnLeaderBoard", "UILeaderboard" }, new[] { "btnAchievements", "UIAchievementMenu" }, new[] { "btnPlay", "UIGameModes" }
			};
			foreach (string[] s in screens)
			{
				TestGame.Click(s[0]);
				Assert.Contains(s[1], TestGame.Screen);
				TestGame.Click("btnBack");
				Assert.DoesNotContain(s[1], TestGame.Screen);
				Assert.Contains("btnPlay [button]", TestGame.Screen);
			}
			// Back from a shop tab must close the whole shop, not only the tab.
			foreach (string tab in new[] { "characterSkinsButton", "weaponSkinsButton", "emojiButton" })
			{
				TestGame.Click("btnShop");
				TestGame.Click(tab);
				TestGame.Click("btnBack");
				Assert.DoesNotContain("UIShopTab", TestGame.Screen);
			}
			TestGame.Click("btnDaily");
			TestGame.Click("_bgClose");
			Assert.DoesNotContain("UIDaily", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void EscapeOnTheMainMenuAsksToQuitAndYesQuits()
		{
			TestGame.Start(TestGame.NewFolder());

			UIHost.TapKey(KeyCode.Escape);
			// Ten frames let the key press reach the menu; Yes then calls Application.Quit, which
			// the engine host writes to its log.
			TestGame.Frames(10);
			Assert.Contains("header \"QUIT\"", TestGame.Screen);
			TestGame.Click("btnYes");

			Assert.Contains("Log: Application.Quit", EngineHost.Log);
			Assert.Empty(TestGame.Errors);
		}
	}
}
