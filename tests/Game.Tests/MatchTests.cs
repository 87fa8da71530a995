using System;
using System.Collections.Generic;
using System.Linq;
using Battle_Royale;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
	// The match against bots, played through the HUD: modes and stages, the helicopter, moving, the emote, the zone,
	// the bots, the result screens, zombies and the pause.
	public class MatchTests
	{
		// From the main menu into a match of the mode, skipping the lobby scene.
		static void Play(string mode)
		{
			TestGame.Click("btnPlay");
			TestGame.Click(mode);
			TestGame.Click("btnSkip");
			Until(() => Boot.Stager != null && Boot.Stager.Stage == BattleStage.Wait);
		}

		static void Land(bool stopBots = false)
		{
			Until(() => Boot.UIRoot.GetGameState == UIRoot.GameState.Parachute);
			TestGame.Click("btnParachute");
			if (stopBots)
				StopBotsTill(() => Self.Landed);
			else
				Until(() => Self.Landed);
		}

		// The bots wait in a row behind the own character, out of its way.
		static void ParkBots(IEnumerable<BotPlayer> bots)
		{
			int i = 0;
			foreach (BotPlayer bot in bots)
				bot.Character.transform.position = Self.transform.position - 20 * Self.transform.forward + 3 * i++ * Self.transform.right;
		}

		// A killing hit of the attacker's, sent as the game sends its hits.
		static void Kill(Character victim, Character attacker) => attacker.NetHit(victim, victim.Data.Health + victim.Data.Jacket, false, Vector3.zero, Vector3.zero);

		[Fact]
		public void EachModeOpensARoomWithItsMapAndBotsAndRunsTheStages()
		{
			TestGame.Start(TestGame.NewFolder());
			var modes = new[] { ("_btnBattleGround", GameMode.PlayAlone, "Map_Battle"), ("_btnSquad", GameMode.Group, "Map_Battle"), ("_btnZombies", GameMode.Zombies, "Map_Zombies") };
			foreach (var (button, mode, map) in modes)
			{
				TestGame.Click("btnPlay");
				TestGame.Click(button);
				if (mode == GameMode.PlayAlone)
				{
					// The lobby scene plays to its end and starts the match.
					Assert.Contains("btnSkip [button]", TestGame.Screen);
					Until(() => Boot.Stager != null, step: 1);
				}
				else
				{
					TestGame.Click("btnSkip");
				}
				Assert.Equal(mode, Boot.GameModeHandler.GameMode);
				Assert.Equal(map, Boot.MapBattle.name);
				Assert.NotNull(Self);

				var stages = new List<BattleStage>();
				Until(step: 1, condition: () =>
				{
					if (stages.LastOrDefault() != Boot.Stager.Stage)
						stages.Add(Boot.Stager.Stage);
					if (Boot.Stager.Stage == BattleStage.Wait)
						Assert.Contains("WAITING FOR PLAYERS", TestGame.Screen);
					if (Boot.Stager.Stage == BattleStage.Countdown)
						Assert.Contains("THE MATCH STARTS IN", TestGame.Screen);
					return Boot.Stager.Stage == BattleStage.Battle;
				});
				Assert.Equal(new[] { BattleStage.Created, BattleStage.Wait, BattleStage.Countdown, BattleStage.Battle }.Skip(mode == GameMode.PlayAlone ? 0 : 1), stages);
				Assert.NotEmpty(Bots);
				Assert.Equal(Bots.Count(), Boot.NetGame.Targets + Boot.NetGame.AlliesCount - 1);

				TestGame.Click("btnPause");
				TestGame.Click("btnQuit");
				TestGame.Click("btnYes");
				Until(() => TestGame.Screen.Contains("btnPlay [button]"));
			}
			NoErrors();
		}

		[Fact]
		public void BotsKeepJoiningAfterTheCountdownTillTheDataCountAndTheLateOnesLand()
		{
			TestGame.Start(TestGame.NewFolder());
			Boot.Starter.minBots = Boot.Starter.maxBots = 12;
			Play("_btnBattleGround");
			StopBotsTill(() => Bots.Count() == 12);
			Assert.Equal(BattleStage.Battle, Boot.Stager.Stage);
			// Each came down where it could land, none on another's head, and lives.
			Assert.All(Bots, b => Assert.True(b.Character.Landed && !b.Character.IsDead, b.PlayerName));
			NoErrors();
		}

		[Fact]
		public void TheHelicopterCarriesTheCharacterAndItJumpsAndLandsUnderItsParachute()
		{
			TestGame.Start(TestGame.NewFolder());
			Play("_btnBattleGround");
			Until(() => Boot.UIRoot.GetGameState == UIRoot.GameState.Chopper);
			Vector3 seat = Self.transform.position;
			Assert.Equal(Boot.Starter.heliHeight, seat.y, 1);
			Assert.DoesNotContain("btnParachute", TestGame.Screen);

			// The jump is offered once the helicopter is under way.
			Until(() => TestGame.Screen.Contains("btnParachute [button]"));
			Assert.NotEqual(seat, Self.transform.position);
			TestGame.Click("btnParachute");
			Assert.True(Self.Parachute.activeSelf);
			Assert.True(Self.transform.position.y < Boot.Starter.heliHeight);

			Until(() => Self.Landed);
			// A bot that jumped at the same moment may have come down under it: the bots down make way.
			ParkBots(Bots.Where(b => b.Character.Landed));
			Assert.Equal(UIRoot.GameState.Battle, Boot.UIRoot.GetGameState);
			Assert.Contains("btnJumpBig [button]", TestGame.Screen);
			TestGame.Frames(60);
			Assert.False(Self.Parachute.activeSelf);
			Assert.Equal(0, Self.transform.position.y, 1);
			NoErrors();
		}

		[Fact]
		public void TheStickTheKeysAndTheJumpButtonMoveTheCharacterWithItsStepsAndADragTurnsTheView()
		{
			TestGame.Start(TestGame.NewFolder());
			Play("_btnBattleGround");
			Land(true);
			ParkBots(Bots);
			TestGame.Frames(30);

			// Keys alone, then the stick, move the character the way the camera looks; its animation sends the steps (a
			// step sound other than the first, as the game picks them), none while it stands.
			AudioSource steps = Self.Skin.View.GetComponent<AudioSource>();
			steps.clip = null;
			TestGame.Frames(30);
			Assert.Null(steps.clip);
			Vector3 start = Self.transform.position;
			UIHost.PressKey(KeyCode.W);
			TestGame.Frames(30);
			Assert.Contains(steps.clip?.name, new[] { "Step2", "Step3" });
			UIHost.ReleaseKey(KeyCode.W);
			TestGame.Frames(30);
			Vector3 walked = Self.transform.position - start;
			Assert.True(walked.magnitude > 3, "walked " + walked);
			Assert.True(Vector3.Angle(walked, Quaternion.Euler(0, Boot.CommonCamera.Horizontal, 0) * Vector3.forward) < 5);
			Until(() => Self.GetComponent<Rigidbody>().velocity.magnitude < 0.01f, 300, 1);
			steps.clip = null;
			TestGame.Frames(30);
			Assert.Null(steps.clip);

			start = Self.transform.position;
			Assert.True(UIHost.Drag("UIStick", new Vector2(0, 100), 30));
			Assert.True((Self.transform.position - start).magnitude > 3);

			TestGame.Frames(30);
			TestGame.Click("btnJumpBig");
			Assert.True(Self.transform.position.y > 1);
			TestGame.Frames(60);
			Assert.Equal(0, Self.transform.position.y, 1);

			float heading = Boot.CommonCamera.Horizontal;
			Assert.True(UIHost.Drag("UIRotate", new Vector2(100, 0), 10));
			Assert.True(Boot.CommonCamera.Horizontal > heading);
			Assert.True(Vector3.Angle(Quaternion.Euler(0, Boot.CommonCamera.Horizontal, 0) * Vector3.forward, Self.transform.forward) < 0.1f);
			NoErrors();
		}

		[Fact]
		public void AnEmoteHidesTheBattleControlsTillItEndsOrTheCharacterMoves()
		{
			TestGame.Start(TestGame.NewFolder());
			Play("_btnBattleGround");
			Land(true);
			TestGame.Frames(30);
			string weapon = Self.Weapon.CurrentWeapon.name;

			TestGame.Click("btnEmodji");
			Assert.DoesNotContain("btnJumpBig", TestGame.Screen);
			// The emote's clip ends and the character is back in battle with its weapon.
			TestGame.Frames(90);
			Assert.Contains("btnJumpBig [button]", TestGame.Screen);
			Assert.Equal(weapon, Self.Weapon.CurrentWeapon.name);

			TestGame.Click("btnEmodji");
			Assert.DoesNotContain("btnJumpBig", TestGame.Screen);
			UIHost.PressKey(KeyCode.W);
			TestGame.Frames(5);
			UIHost.ReleaseKey(KeyCode.W);
			Assert.Contains("btnJumpBig [button]", TestGame.Screen);
			NoErrors();
		}

		[Fact]
		public void OutsideTheClosingZoneACharacterLosesHealthEverySecond()
		{
			TestGame.Start(TestGame.NewFolder());
			Boot.Starter.minBots = Boot.Starter.maxBots = 1;
			Play("_btnBattleGround");
			// Whoever stays aboard is put down at the end of the way, at the edge of the zone; the bot stands where it lands.
			StopBotsTill(() => Self.Landed);
			Assert.True(Boot.Stager.IsInZone(Self.transform.position));
			int health = Self.Health;
			TestGame.Frames(300);
			Assert.Equal(health, Self.Health);

			Until(() => !Boot.Stager.IsInZone(Self.transform.position));
			TestGame.Frames(35);
			health = Self.Health;
			TestGame.Frames(60);
			Assert.Equal(health - 2 * Boot.Stager.ZoneDamage, Self.Health);
			Assert.Contains("health \"" + Self.Health + "\"", TestGame.Screen);
			NoErrors();
		}

		[Fact]
		public void BotsWalkUpToTheirTargetsShootAndDie()
		{
			TestGame.Start(TestGame.NewFolder());
			// With the classic controls the own character fires only when told.
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			Play("_btnBattleGround");
			Land(true);

			// Two bots set off sixteen metres apart in the middle of the map, far from the own character; the others wait.
			var two = Bots.Where(b => !b.Character.IsDead).Take(2).ToList();
			ParkBots(Bots.Except(two));
			var start = new Dictionary<BotPlayer, Vector3>();
			for (int i = 0; i < 2; i++)
			{
				two[i].Character.transform.position = start[two[i]] = Boot.Stager.transform.position + (8 - 16 * i) * Self.transform.right;
				two[i].SetState(BotState.Active);
			}
			// Till one shot dead shows in the kill log.
			Func<BotPlayer, bool> shown = b => b.Character.IsDead && TestGame.Screen.Contains("victimNicknameText \"" + b.PlayerName + "\"");
			Until(() => two.Any(shown));
			BotPlayer dead = two.First(shown);
			// Its death reaches everyone on the next frame.
			TestGame.Frames(1);
			Assert.Equal(0, dead.Character.Data.Health);
			Assert.Equal(BotState.Disabled, dead.BotState);
			Assert.Contains(start, pair => (pair.Key.Character.transform.position - pair.Value).magnitude > 1);
			Assert.Contains(two, b => b.SelectedSlot != SlotType.Unknown && b.Character.Weapon.Slot.Clip < b.Character.Weapon.CurrentWeapon.clip);
			Assert.Contains("targets \"" + Boot.NetGame.Targets + "\"", TestGame.Screen);
			NoErrors();
		}

		[Fact]
		public void ADefeatPaysThePlaceRewardAnAdDoublesItAndLeavingReturnsToTheMenu()
		{
			TestGame.Start(TestGame.NewFolder());
			int money = (int)Boot.Data.Profile.money, rounds = Boot.Data.Profile.achievements[2], played = PlayerPrefs.GetInt("COUNT_PLAY", 0);
			Boot.Starter.minBots = Boot.Starter.maxBots = 1;
			Play("_btnBattleGround");
			// Put down at the edge of the zone, the character is the first the zone catches.
			Until(() => Boot.UIRoot.Defeat.gameObject.activeSelf, 6000);
			int reward = Boot.GameModeHandler.GetReward(1, 1, 0);
			Assert.Equal(BattleStage.Lose, Boot.Stager.Stage);
			Assert.Contains("textPlace \"2\"", TestGame.Screen);
			Assert.Contains("textReward \"" + reward + "\"", TestGame.Screen);
			Assert.Equal(money + reward, (int)Boot.Data.Profile.money);
			Assert.Equal(rounds + 1, Boot.Data.Profile.achievements[2]);
			Assert.Equal(played + 1, PlayerPrefs.GetInt("COUNT_PLAY", 0));

			// Collecting is refused for the first seconds of the screen.
			TestGame.Click("btnUnder");
			Assert.NotNull(Boot.MapBattle);
			TestGame.Click("btnDouble");
			Assert.Contains("textReward \"" + 2 * reward + "\"", TestGame.Screen);
			Assert.Equal(money + 2 * reward, (int)Boot.Data.Profile.money);
			TestGame.Frames(90);
			TestGame.Click("btnUnder");
			Until(() => TestGame.Screen.Contains("btnPlay [button]"));
			Assert.Contains("money \"" + (money + 2 * reward) + "\"", TestGame.Screen);
			Assert.DoesNotContain("textReward", TestGame.Screen);
			Assert.Null(PhotonNetwork.room);
			NoErrors();
		}

		[Fact]
		public void PauseResumesAndQuitsTheMatchOnlyAfterTheConfirmation()
		{
			TestGame.Start(TestGame.NewFolder());
			Play("_btnBattleGround");
			TestGame.Click("btnPause");
			Assert.True(Boot.UIRoot.Paused);
			Assert.Contains("btnUnpause [button]", TestGame.Screen);
			TestGame.Click("btnUnpause");
			Assert.False(Boot.UIRoot.Paused);
			Assert.Contains("btnPause [button]", TestGame.Screen);

			TestGame.Click("btnPause");
			TestGame.Click("btnQuit");
			Assert.Contains("header \"" + Boot.Localization.Get("quitMessage") + "\"", TestGame.Screen);
			TestGame.Click("btnNo");
			Assert.NotNull(Boot.MapBattle);
			Assert.NotNull(PhotonNetwork.room);

			TestGame.Click("btnQuit");
			TestGame.Click("btnYes");
			Until(() => TestGame.Screen.Contains("btnPlay [button]"));
			Assert.DoesNotContain("UIReady", TestGame.Screen);
			Assert.Null(Boot.MapBattle);
			Assert.Null(PhotonNetwork.room);
			NoErrors();
		}

		[Fact]
		public void TheCharacterStartsFiveUnitsAboveItsSpawnPoint()
		{
			TestGame.Start(TestGame.NewFolder());
			TestGame.Click("btnPlay");
			TestGame.Click("_btnBattleGround");
			Until(() => Boot.NetGame.SelfPlayer != null, step: 1);
			Assert.Equal(Boot.MapBattle.PlayerSpawns[0].transform.position.y + 5, Self.transform.position.y, 1);
			NoErrors();
		}

		[Fact]
		public void AHitOnABotByTheOwnCharacterShowsItsDamageNumber()
		{
			TestGame.Start(TestGame.NewFolder());
			Play("_btnBattleGround");
			Land(true);
			Character bot = Bots.First(b => !b.Character.IsDead).Character;
			int health = bot.Data.Health;
			// A hit as the network brings it: victim, damage, attacker, limb.
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.NetHit, CustomEvents.SendingTargets.ToAll, (short)bot.ViewId, (short)20, (short)Self.ViewId, (byte)BodyLimb.Body);
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.NetHit, CustomEvents.SendingTargets.ToAll, (short)bot.ViewId, (short)30, (short)Self.ViewId, (byte)BodyLimb.Head);
			TestGame.Frames(1);
			Assert.Equal(health - 50, bot.Data.Health);
			Assert.Contains("simple \"20\"", TestGame.Screen);
			Assert.Contains("head \"30\"", TestGame.Screen);
			NoErrors();
		}

		[Fact]
		public void ADeathWithNoKnownKillerLeavesTheKillLogAsItWas()
		{
			TestGame.Start(TestGame.NewFolder());
			Play("_btnBattleGround");
			Land();
			int shown = Boot.UIRoot.KillLog.GetComponentsInChildren<UIKillLogItem>().Length;
			// The death message as the network brings it: killer (none), victim, weapon, limb.
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.DeathLog, CustomEvents.SendingTargets.ToAll, (short)-1, (short)Bots.First().Character.ViewId, (byte)255, (byte)BodyLimb.Unknown);
			Assert.Equal(shown, Boot.UIRoot.KillLog.GetComponentsInChildren<UIKillLogItem>().Length);
			NoErrors();
		}

		[Fact]
		public void InZombiesAKilledHumanComesBackAsAZombieAndAZombieIsPaidPerKill()
		{
			TestGame.Start(TestGame.NewFolder());
			Play("_btnZombies");
			Land(true);
			// The bots wait out of the own character's reach (a zombie's claws strike by themselves).
			ParkBots(Bots);
			// The side is drawn: a human is made a zombie by a zombie's killing hit.
			if (!Self.IsZombi)
			{
				Kill(Self, Bots.First(b => b.Character.IsZombi && !b.Character.IsDead).Character);
				Until(() => Self.IsZombi, 300, 1);
			}
			TestGame.Frames(30);
			// Odd groups are the zombies: with claws for a weapon, no reload, scope, radio or grenades.
			Assert.True(Self.IsZombi);
			Assert.Equal(1, Self.GroupID % 2);
			Assert.Equal("Zombi", Self.Weapon.CurrentWeapon.name);
			Assert.Contains("btnJumpBig [button]", TestGame.Screen);
			foreach (string button in new[] { "btnReload", "btnRadio", "btnGrenade", "btnThrow" })
				Assert.DoesNotContain(button, TestGame.Screen);
			var humans = Bots.Where(b => !b.Character.IsZombi && !b.Character.IsDead).Select(b => b.Character).ToList();
			Assert.NotEmpty(humans);

			// A human the own character kills comes back as a zombie, whole.
			Character back = humans[0];
			Kill(back, Self);
			Until(() => back.IsZombi, 300, 1);
			Assert.False(back.IsDead);
			Assert.Equal(1, back.GroupID % 2);
			Assert.Equal(back.Data.maxHealth, back.Data.Health);
			Assert.Equal("Zombi", back.Weapon.CurrentWeapon.name);

			// With the last human a zombie the match ends, paid per kill.
			foreach (Character human in humans.Skip(1))
				Kill(human, Self);
			Until(() => Boot.UIRoot.Defeat.gameObject.activeSelf || Boot.UIRoot.Victory.gameObject.activeSelf, 300);
			int kills = Boot.NetGame.SelfPlayer.Kills;
			Assert.Equal(humans.Count, kills);
			Assert.Contains("victims \"" + kills + "\"", TestGame.Screen);
			Assert.Contains("textReward \"" + Boot.GameModeHandler.GetRewardByKill(kills) + "\"", TestGame.Screen);
			NoErrors();
		}

		[Fact]
		public void AVictoryPaysAndCountsTheWin()
		{
			TestGame.Start(TestGame.NewFolder());
			int money = (int)Boot.Data.Profile.money, wins = Boot.Data.Profile.achievements[0];
			Play("_btnBattleGround");
			Land(true);
			// The own character's hits take every enemy; the last one's death is the win.
			var enemies = Bots.Where(b => !b.Character.IsDead).Select(b => b.Character).ToList();
			foreach (Character bot in enemies)
				Kill(bot, Self);
			Until(() => Boot.UIRoot.Victory.gameObject.activeSelf || Boot.UIRoot.Defeat.gameObject.activeSelf, 300);
			Assert.Contains("WINNER!", TestGame.Screen);
			int kills = Boot.NetGame.SelfPlayer.Kills;
			Assert.Equal(enemies.Count, kills);
			int reward = Boot.GameModeHandler.GetReward(0, 1, kills);
			Assert.Contains("textReward \"" + reward + "\"", TestGame.Screen);
			Assert.Equal(money + reward, (int)Boot.Data.Profile.money);
			Assert.Equal(wins + 1, Boot.Data.Profile.achievements[0]);
			var boards = new Dictionary<string, string>();
			foreach (string board in new[] { "winners", "kills" })
				Boot.LeaderboardManager.GetLeaderboard(board, 10, rows => boards[board] = rows.Single().rate);
			TestGame.Frames(2);
			Assert.Equal("1", boards["winners"]);
			Assert.Equal(kills.ToString(), boards["kills"]);
			NoErrors();
		}
	}
}
