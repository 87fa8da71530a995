using System;
using System.Collections.Generic;
using System.Linq;
using Battle_Royale;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// Vehicles and radio drops in a solo match. The own character jumps when the helicopter is over the
	// map's centre; the jeep and the tank stand a few metres from it.
	public class VehicleTests
	{
		static BaseVehicle Vehicle(string name) => Object.FindObjectsOfType<BaseVehicle>().Single(v => v.name == name);

		// A match from the main menu (after what the menu should do first), down at the map's centre, with the classic
		// controls (the own character fires only when told); the bots stop where they land, before they could fire, and
		// then wait in a row thirty metres south of the centre, clear of the vehicles, where the zone keeps them long.
		static void LandAtCentre(Action inMenu = null)
		{
			TestGame.Start(TestGame.NewFolder());
			inMenu?.Invoke();
			// As many bots as join before the ride: none comes later to walk in.
			Boot.Starter.minBots = Boot.Starter.maxBots = 4;
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			TestGame.Click("btnPlay");
			TestGame.Click("_btnBattleGround");
			TestGame.Click("btnSkip");
			Until(() => Boot.UIRoot.GetGameState == UIRoot.GameState.Parachute);
			Until(() => Utils.PlaneDistSquared(Self.transform.position, Boot.Stager.transform.position) < 1, step: 1);
			TestGame.Click("btnParachute");
			StopBotsTill(() => Self.Landed);
			int i = 0;
			foreach (BotPlayer bot in Bots)
				bot.Character.transform.position = new Vector3(-9 + 3 * i++, 0, -30);
			// Whoever was pushed onto a bot's head is down again.
			TestGame.Frames(30);
		}

		// Steps on the stick towards the vehicle till its get-in button shows.
		static void WalkTo(BaseVehicle vehicle)
		{
			for (int i = 0; i < 20 && !TestGame.Screen.Contains("btnGetIn [button]"); i++)
				UIHost.Drag("UIStick", StickTowards(vehicle.transform.position - Self.transform.position), 5);
			Assert.Contains("btnGetIn [button]", TestGame.Screen);
		}

		// Breaks in for sure and waits till the character is in.
		static void GetIn(BaseVehicle vehicle)
		{
			BrakeData hack = Boot.BrakeManager.GetBrakeData(vehicle.VehicleType, 0);
			hack.chance = 100;
			WalkTo(vehicle);
			TestGame.Click("btnGetIn");
			Assert.Contains("text \"HIJACKING...\"", TestGame.Screen);
			TestGame.Frames(hack.time * 30);
			Assert.Same(vehicle, Self.ActiveVehicle);
		}

		[Fact]
		public void TheCharacterBreaksIntoATankDrivesItFiresItsGunAndGetsOutAtItsSide()
		{
			LandAtCentre();
			string weapon = Self.Weapon.CurrentWeapon.name;
			BaseVehicle tank = Vehicle("Tank");
			GetIn(tank);
			Assert.Equal(UIRoot.GameState.Car, Boot.UIRoot.GetGameState);
			Assert.Contains("btnGetOut [button]", TestGame.Screen);
			Assert.Contains("btnFire [button]", TestGame.Screen);
			Assert.DoesNotContain("btnGetIn", TestGame.Screen);

			// Back on the stick drives it backwards, and it rolls out when let go.
			Vector3 start = tank.transform.position;
			Assert.True(UIHost.Drag("UIStick", new Vector2(0, -100), 60));
			Assert.True(Vector3.Dot(tank.transform.position - start, tank.transform.forward) < -5, "drove " + (tank.transform.position - start));
			Until(() => tank.GetComponent<BaseVehicleController>().SpeedKPH == 0, 150, 5);

			// The tank's gun is the weapon now: it loads, then a shell fired along the view kills a bot ahead, beyond where
			// the character got in.
			Assert.Equal("Tank", Self.Weapon.CurrentWeapon.name);
			Transform cam = Boot.CamMain.transform;
			Character bot = Bots.First().Character;
			Vector3 ahead = cam.position + cam.forward * 25;
			bot.transform.position = new Vector3(ahead.x, 0, ahead.z);
			Assert.True(UIHost.Drag("UIRotate", new Vector2(0, -20), 5));
			TestGame.Frames(90);
			Assert.True(UIHost.PointerDown("btnFire"));
			Until(() => bot.IsDead, 30, 1);
			Assert.True(UIHost.PointerUp("btnFire"));

			TestGame.Click("btnGetOut");
			Assert.Null(Self.ActiveVehicle);
			Assert.Equal(UIRoot.GameState.Battle, Boot.UIRoot.GetGameState);
			Assert.Equal(tank.GetOutPos.position.x, Self.transform.position.x, 1);
			Assert.Equal(tank.GetOutPos.position.z, Self.transform.position.z, 1);
			TestGame.Frames(20);
			Assert.Equal(weapon, Self.Weapon.CurrentWeapon.name);
			Assert.Contains("btnGetIn [button]", TestGame.Screen);
			NoErrors();
		}

		[Fact]
		public void ShotsTakeTheVehiclesHealthAndAtZeroItExplodesAndPutsTheDriverOut()
		{
			LandAtCentre();
			BaseVehicle jeep = Vehicle("Jeep");
			GetIn(jeep);
			// Hits as a bot's shots send them: the character in the jeep takes them for it.
			Character shooter = Bots.First().Character;
			shooter.NetHit(jeep, 400, false, Vector3.zero, Vector3.zero);
			TestGame.Frames(2);
			Assert.Equal(600, jeep.Health);
			Assert.Contains("health \"60\"", TestGame.Screen);
			Assert.Equal(Self.Data.maxHealth, Self.Data.Health);

			shooter.NetHit(jeep, 600, false, Vector3.zero, Vector3.zero);
			TestGame.Frames(2);
			Assert.True(jeep.IsDead);
			Assert.False(jeep.gameObject.activeSelf);
			Assert.Null(Self.ActiveVehicle);
			Assert.Equal(jeep.GetOutPos.position.x, Self.transform.position.x, 1);
			Assert.Equal(UIRoot.GameState.Battle, Boot.UIRoot.GetGameState);
			Assert.Contains("health \"100\"", TestGame.Screen);
			Assert.DoesNotContain("btnGetIn", TestGame.Screen);
			NoErrors();
		}

		[Fact]
		public void AJeepThatRunsIntoABotHurtsIt()
		{
			LandAtCentre();
			BaseVehicle jeep = Vehicle("Jeep");
			GetIn(jeep);
			Character bot = Bots.First().Character;
			bot.transform.position = jeep.transform.position + 9 * jeep.transform.forward;
			Assert.True(UIHost.Drag("UIStick", new Vector2(0, 100), 60));
			Assert.True(bot.Data.Health < bot.Data.maxHealth, "health " + bot.Data.Health);
			NoErrors();
		}

		[Fact]
		public void ABreakInTakesTheTimeOfTheUpgradeLevelAndMayFailAndBeTriedAgain()
		{
			// One vehicle upgrade bought in the menu: 9 s for the jeep instead of 10.
			LandAtCentre(() =>
			{
				TestGame.Click("btnUpgrade");
				TestGame.Click("vehiclesTabBtn");
				TestGame.Click("Jeep/btn");
				TestGame.Click("btnYes");
				TestGame.Click("btnBack");
			});
			BaseVehicle jeep = Vehicle("Jeep");
			BrakeData hack = Boot.BrakeManager.GetBrakeData(VehicleType.Jeep, 1);
			Assert.Equal(9, hack.time);
			hack.chance = 0;
			WalkTo(jeep);
			TestGame.Click("btnGetIn");
			TestGame.Frames(9 * 30 - 15);
			Assert.Contains("text \"HIJACKING...\"", TestGame.Screen);
			TestGame.Frames(10);
			Assert.Contains("text \"THE HIJACK FAILED\"", TestGame.Screen);
			Assert.Null(Self.ActiveVehicle);
			Assert.Contains("btnGetIn [button]", TestGame.Screen);

			hack.chance = 100;
			TestGame.Click("btnGetIn");
			TestGame.Frames(9 * 30);
			Assert.Same(jeep, Self.ActiveVehicle);
			NoErrors();
		}

		[Fact]
		public void WalkingAwayStopsTheBreakIn()
		{
			LandAtCentre();
			BaseVehicle jeep = Vehicle("Jeep");
			Boot.BrakeManager.GetBrakeData(VehicleType.Jeep, 0).chance = 100;
			WalkTo(jeep);
			TestGame.Click("btnGetIn");
			Assert.True(UIHost.Drag("UIStick", StickTowards(Self.transform.position - jeep.transform.position), 30));
			Assert.DoesNotContain("btnGetIn", TestGame.Screen);
			Assert.DoesNotContain("HIJACKING", TestGame.Screen);
			TestGame.Frames(300);
			Assert.Null(Self.ActiveVehicle);
			NoErrors();
		}

		[Fact]
		public void ARadioCallsACrateThatFallsToTheCharacterAndARandomDropComesDuringTheMatch()
		{
			LandAtCentre();
			int medkits = Self.Data.MedKits;
			Assert.Equal(1, (int)Boot.Data.Profile.radios);
			TestGame.Click("btnRadio");
			Assert.Equal(0, (int)Boot.Data.Profile.radios);
			Assert.Contains("textRadio \"0\"", TestGame.Screen);
			Assert.DoesNotContain("btnRadio", TestGame.Screen);

			// It comes down under its parachute from the drop height at the drop speed, onto the character.
			RadioDrop crate = Object.FindObjectsOfType<RadioDrop>().Single();
			Assert.InRange(crate.transform.position.y - Self.transform.position.y, Boot.Starter.radioDropHeight - 4, Boot.Starter.radioDropHeight);
			Assert.True(crate.transform.Find("Parachute").gameObject.activeSelf);
			TestGame.Frames((int)(Boot.Starter.radioDropHeight / Boot.Starter.radioDropSpeed * 30) + 5);
			Assert.Equal(Self.transform.position.y, crate.transform.position.y, 0);
			Assert.False(crate.transform.Find("Parachute").gameObject.activeSelf);
			// The character stands in it and takes what it can carry: the medkits.
			Assert.Equal(medkits + 3, Self.Data.MedKits);
			Assert.Contains("btnHeal [button] \"" + (medkits + 3) + "\"", TestGame.Screen);

			// A random drop comes down at a place in the zone and smokes once it is down.
			Func<RandomRadioDrop> random = () => Object.FindObjectsOfType<RandomRadioDrop>().FirstOrDefault();
			Until(() => random() != null, 2400, 30);
			Assert.True(random().transform.position.y > 100);
			Assert.True(Boot.Stager.IsInZone(random().transform.position));
			Until(() => random().transform.Find("Smoke").GetComponent<ParticleSystem>().isPlaying, 600, 30);
			Assert.True(random().transform.position.y < 0.5f);
			Assert.NotEmpty(random().Data);
			NoErrors();
		}
	}
}
