/*
 * Round-trips a ProfileData with its fields filled through SaveMaster in binary format and checks
 * that each public field comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Battle_Royale;
using Xunit;

namespace Game.Tests
{
	public class ProfileSaveTests
	{
		[Fact]
		public void BinarySaveKeepsEveryProfileField()
		{
			var data = new ProfileData {
				guid = Guid.NewGuid(), nick = "Nick", skin = "Skin", money = 120, daily = "{\"day\":2}", dailyChristmas = "{\"day\":1}",
				emodji = 3, radios = 4, lang = Localization.PseudoLanguage.German, adsOff = true,
				grenadeCount = 5, smokeGrenadeCount = 6, flashGrenadeCount = 7, molotovCount = 8,
				currentWeaponSkins = new Dictionary<int, int> { { 1, 2 } },
				weaponSkins = new Dictionary<int, List<int>> { { 1, new List<int> { 2, 3 } } },
				skins = new List<string> { "A", "B" }, emodjis = new List<int> { 1 }, slots = new List<int> { 0, 1 },
				slotsUpgrade = new List<int> { 2 }, slotsVehiclesUpgrade = new List<int> { 3 }, achievements = new List<int> { 4, 5, 6 },
			};
			var file = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid() + ".dat");
			var master = new SaveMaster();
			master.Init(typeof(ProfileData), SaveFormat.Binary);

			master.Save(file, data);
			var loaded = master.Load(file) as ProfileData;
			// The temp file is deleted before the assertions, so a failing check does not leave it
			// behind.
			File.Delete(file);

			Assert.NotNull(loaded);
			// Fields are compared as JSON text, so lists and dictionaries match by content and
			// order rather than by reference, and a field the binary format dropped would come
			// back as its default and differ.
			foreach (var field in typeof(ProfileData).GetFields(BindingFlags.Public | BindingFlags.Instance))
				Assert.Equal(Newtonsoft.Json.JsonConvert.SerializeObject(field.GetValue(data)), Newtonsoft.Json.JsonConvert.SerializeObject(field.GetValue(loaded)));
		}
	}
}
