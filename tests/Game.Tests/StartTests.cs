/*
 * Two xUnit tests boot the game through TestGame in a temp folder and check the engine log and
 * printed screen. The first expects a new profile.dat and the start profile's values on the menu.
 * The second saves changed values and expects a second start on the same folder to show them.
 */
using System.IO;
using Battle_Royale;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstStartSavesANewProfileAndShowsTheMainMenu()
		{
			string folder = TestGame.NewFolder();
			TestGame.Start(folder);

			// Building the expected lines from startProfile keeps the test valid whatever the
			// default values are.
			ProfileData start = Boot.Data.Game.startProfile;
			string screen = TestGame.Screen;
			Assert.Contains("Log: Creating New Profile", UnityEngine.EngineHost.Log);
			Assert.True(File.Exists(Path.Combine(folder, "profile.dat")));
			Assert.Contains("nick [input \"" + start.nick + "\"]", screen);
			Assert.Contains("money \"" + start.money + "\"", screen);
			Assert.Contains("radios \"" + start.radios + "\"", screen);
			Assert.Contains("grenadesCount \"" + start.grenadeCount + "\"", screen);
			Assert.Contains("molotovCount \"" + start.molotovCount + "\"", screen);
			Assert.Contains("btnPlay [button]", screen);
			Assert.Empty(TestGame.Errors);
		}

		[Fact]
		public void SecondStartLoadsTheSavedProfile()
		{
			string folder = TestGame.NewFolder();
			TestGame.Start(folder);
			Boot.Data.SetMoney(4321);
			Boot.Data.SetGrenades(7);
			// The server takes the profile too; a start takes the server's copy.
			TestGame.Frames(1);

			// Start quits the running game and clears Boot's static state first, so 4321 and 7
			// must come from the saved profile.
			TestGame.Start(folder);

			Assert.Contains("Log: Profile Loaded", UnityEngine.EngineHost.Log);
			Assert.Contains("money \"4321\"", TestGame.Screen);
			Assert.Contains("grenadesCount \"7\"", TestGame.Screen);
			Assert.Empty(TestGame.Errors);
		}
	}
}
