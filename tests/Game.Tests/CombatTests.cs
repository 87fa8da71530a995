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
	// Combat in a solo match: loot, weapon slots, shooting and hits, healing, the views and the scope, the
	// grenades. The own character lands; the bots stop where they land and wait in a row behind it, and a test places one
	// where it needs it. The loot lies at the map's centre.
	public class CombatTests
	{
		static Transform Cam => Boot.CamMain.transform;

		static PlayerSlot Slot(SlotType type) => Self.Data.slots[(int)type];

		static List<Character> waiting;

		static void Until(Func<bool> condition, int max = 3000) => TestGame.Until(condition, max, 5);

		static void Land()
		{
			TestGame.Start(TestGame.NewFolder());
			// As many bots as join before the ride: none comes later to fire.
			Boot.Starter.minBots = Boot.Starter.maxBots = 4;
			TestGame.Click("btnPlay");
			TestGame.Click("_btnBattleGround");
			TestGame.Click("btnSkip");
			Until(() => TestGame.Screen.Contains("btnParachute"));
			TestGame.Click("btnParachute");
			StopBotsTill(() => Self.Landed, step: 5);
			waiting = Bots.Select(b => b.Character).Where(b => !b.IsDead).ToList();
			for (int i = 0; i < waiting.Count; i++)
				waiting[i].transform.position = Self.transform.position - 20 * Self.transform.forward + 3 * i * Self.transform.right;
			// Whoever was pushed onto a bot's head is down again.
			TestGame.Frames(30);
		}

		// The next bot of the row that waits.
		static Character NextBot()
		{
			Character bot = waiting[0];
			waiting.RemoveAt(0);
			return bot;
		}

		// A bot that stands where the middle of the view meets the ground at that distance (plus the offset).
		static Character PlaceBot(float distance, Vector3 offset = default)
		{
			Character bot = NextBot();
			Vector3 at = Cam.position + Cam.forward * distance;
			bot.transform.position = new Vector3(at.x, 0, at.z) + offset;
			TestGame.Frames(1);
			return bot;
		}

		// Four metres before the loot, which lies round the map item spawner (the map's centre), then short steps on the
		// stick towards its middle, each till the character stands again, till it stands within half a metre of it: in
		// every item.
		static void WalkIntoLoot()
		{
			Vector3 loot = MapItemSpawner.Instance.transform.position;
			Self.transform.position = loot - 4 * Self.transform.forward;
			for (int i = 0; i < 20 && Utils.PlaneDistSquared(Self.transform.position, loot) > 0.25f; i++)
			{
				UIHost.Drag("UIStick", StickTowards(loot - Self.transform.position), 3);
				Until(() => Self.GetComponent<Rigidbody>().velocity.magnitude < 0.01f, 60);
			}
			TestGame.Frames(5);
		}

		// Holds the weapon of that slot with 60 rounds, loaded.
		static void Hold(string weapon, SlotType slot)
		{
			Self.SetWeapon(slot, 60, weapon);
			Until(() => Slot(slot).Clip == Self.Weapon.CurrentWeapon.clip);
			Assert.Equal(weapon, Self.Weapon.CurrentWeapon.name);
		}

		// What lies on the ground at the own character's feet, dropped as the network brings it. Its contents come
		// after its trigger met the character: a step off and back takes them in.
		static PlayerDrop DropAtFeet(params ItemData[] items)
		{
			Self.NetPlayerDrop(items.ToList());
			TestGame.Frames(3);
			StepOffAndBack();
			return Object.FindObjectsOfType<PlayerDrop>().Single();
		}

		static void StepOffAndBack()
		{
			Vector3 at = Self.transform.position;
			Self.transform.position = at + 10 * Vector3.right;
			TestGame.Frames(3);
			Self.transform.position = at;
			TestGame.Frames(3);
		}

		static ItemData Weapon(string name, int ammo) => new ItemData { type = ItemType.Weapon, weapon = name, name = name, amount = ammo, modules = new List<WeaponModule>() };

		// Chooses the grenade in the tab, throws it, and waits till it lies on the ground (or on a grenade there).
		static Grenade Throw(GrenadeType type)
		{
			TestGame.Click("btnGrenade");
			TestGame.Click("tab" + type);
			TestGame.Click("btnThrow");
			Func<Grenade> thrown = () => Object.FindObjectsOfType<Grenade>().FirstOrDefault(g => g.Type == type);
			Until(() => thrown() != null && thrown().transform.position.y < 0.5f, 300);
			return thrown();
		}

		static Character PlaceBotAt(Vector3 at)
		{
			Character bot = NextBot();
			bot.transform.position = new Vector3(at.x, 0, at.z);
			TestGame.Frames(1);
			return bot;
		}

		[Fact]
		public void WalkingIntoTheLootTakesItAndTheSlotsSwapAWeaponAndFitAModule()
		{
			Land();
			WalkIntoLoot();

			// The weapons went into empty slots (the second rifle's rounds into the first), medkits and jacket taken.
			Assert.Equal(2, Self.Data.MedKits);
			Assert.Equal(500, Self.Data.Jacket);
			Assert.Equal("Rifle_SVD", Slot(SlotType.Rifles).weapon);
			Assert.Equal(40, Slot(SlotType.Rifles).Ammo);
			Assert.Contains("slotRifles [button] \"40\"", TestGame.Screen);
			Assert.Contains("btnHeal [button] \"2\"", TestGame.Screen);
			// A bot that joins now takes its own weapons, not the own slots.
			PhotonNetwork.InstantiateSceneObject("BotCharacter", Self.transform.position + 30 * Vector3.right, Quaternion.identity, 0, null);
			Until(() => Bots.Count() == 5);
			Assert.Contains("slotRifles [button] \"40\"", TestGame.Screen);
			// The other assault rifle is offered in its slot, the collimator to both weapons.
			string taken = Slot(SlotType.Automatics).weapon, offered = taken == "AssaultRifle_ak47" ? "AssaultRifle_m16" : "AssaultRifle_ak47";
			Assert.Contains("pickupAutomatics [button]", TestGame.Screen);
			Assert.Contains("moduleAutomatics [button]", TestGame.Screen);
			Assert.Contains("moduleRifles [button]", TestGame.Screen);

			TestGame.Click("slotAutomatics");
			TestGame.Click("pickupAutomatics");
			Assert.Equal(offered, Slot(SlotType.Automatics).weapon);
			Assert.Equal(taken, Object.FindObjectOfType<PlayerDrop>().Data.Single().weapon);
			TestGame.Frames(20);
			Assert.Equal(offered, Self.Weapon.CurrentWeapon.name);

			TestGame.Click("moduleAutomatics");
			Assert.Equal(new[] { WeaponModule.ColimatorAim }, Slot(SlotType.Automatics).modules);
			Assert.Equal(new[] { WeaponModule.ColimatorAim }, Self.Weapon.CurrentWeaponPrefab.Modules);
			Assert.DoesNotContain("module", TestGame.Screen);
			Assert.DoesNotContain(Object.FindObjectsOfType<MapItem>(), item => item.prefabItemSettings.type == ItemType.WeaponModule);
			NoErrors();
		}

		[Fact]
		public void TheHeldFireButtonShootsAHitShowsItsNumberAndAKillTheLogAndTheMarker()
		{
			Land();
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			Self.SetWeapon(SlotType.Pistols, 34, "Pistol_glock");
			Hold("AssaultRifle_ak47", SlotType.Automatics);
			TestGame.Click("slotPistols");
			TestGame.Frames(20);
			Assert.Equal("Pistol_glock", Self.Weapon.CurrentWeapon.name);
			TestGame.Click("slotAutomatics");
			TestGame.Frames(20);
			Assert.Equal("AssaultRifle_ak47", Self.Weapon.CurrentWeapon.name);

			// The clip is empty: the first pull of the trigger reloads.
			Character bot = PlaceBot(10);
			Assert.True(UIHost.PointerDown("btnFire"));
			Until(() => bot.Data.Health < 100);
			Assert.Contains("simple \"24\"", TestGame.Screen);
			Until(() => bot.IsDead);
			Assert.True(UIHost.PointerUp("btnFire"));
			Assert.Contains("killerNicknameText \"" + Boot.Data.Profile.nick + "\"", TestGame.Screen);
			Assert.Contains("victimNicknameText \"" + bot.Player.PlayerName + "\"", TestGame.Screen);
			Assert.Contains("text \"KILL\"", TestGame.Screen);
			TestGame.Frames(10);
			int clip = Slot(SlotType.Automatics).Clip;
			Assert.True(clip < 30);
			TestGame.Click("btnReload");
			TestGame.Frames(70);
			Assert.Equal(30, Slot(SlotType.Automatics).Clip);
			Assert.Contains("slotAutomatics [button] \"30 / ", TestGame.Screen);

			// A hit from the right turns the arrow of the hit direction a quarter clockwise, to the right.
			Character shooter = Bots.First(b => !b.Character.IsDead).Character;
			shooter.transform.position = Self.transform.position + 5 * Self.transform.right;
			TestGame.Frames(1);
			shooter.NetHit(Self, 30, false, Vector3.zero, Vector3.zero);
			Assert.Equal(70, Self.Data.Health);
			Assert.Equal(270, Boot.UIRoot.DamageDirection.transform.Find("Pivot").eulerAngles.z, 1);
			NoErrors();
		}

		// A drag from the held fire button turns the view, also while the aim holds an enemy it caught before.
		[Fact]
		public void ADragFromTheFireButtonTurnsTheViewWhileTheAimHoldsAnEnemy()
		{
			Land();
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			Hold("AssaultRifle_ak47", SlotType.Automatics);
			Character bot = PlaceBot(10);
			UIHost.Drag("UIRotate", new Vector2(0.01f, 0), 2);
			TestGame.Frames(60);

			Vector3 forward = Self.transform.forward;
			Assert.True(UIHost.Drag("btnFire", new Vector2(200, 0), 10));
			Assert.False(bot.IsDead);
			Assert.True(Vector3.Angle(forward, Self.transform.forward) > 5);
			NoErrors();
		}

		[Fact]
		public void AMedkitHealsTheWoundedCharacterToFull()
		{
			Land();
			short sent = 0;
			CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.RpcHealth, args => sent = args.Get<short>(1));
			Self.AddMedKits(2);
			Bots.First().Character.NetHit(Self, 60, false, Vector3.zero, Vector3.zero);
			Assert.Contains("health \"40\"", TestGame.Screen);

			TestGame.Click("btnHeal");
			Assert.Equal(100, Self.Data.Health);
			Assert.Equal(1, Self.Data.MedKits);
			Assert.Contains("health \"100\"", TestGame.Screen);
			Assert.Contains("btnHeal [button] \"1\"", TestGame.Screen);
			// The others are told the health it has after healing.
			Assert.Equal(100, sent);
			NoErrors();
		}

		[Fact]
		public void TheViewSwitchesBetweenFirstAndThirdPersonAndTheScopeZoomsAndReturns()
		{
			Land();
			bool first = Boot.UIRoot.Battle.switchPersonViewButtonChecked;
			TestGame.Click("btnSwitchPersonView");
			Assert.Equal(!first, Boot.UIRoot.Battle.switchPersonViewButtonChecked);
			Assert.Equal(first ? -((CameraConfig)Boot.CameraCharConfig).distance : 0, Cam.localPosition.z, 2);
			TestGame.Click("btnSwitchPersonView");
			Assert.Equal(first ? 0 : -((CameraConfig)Boot.CameraCharConfig).distance, Cam.localPosition.z, 2);

			// The scope has its own fire button, shown with the classic controls.
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			Hold("Rifle_SVD", SlotType.Rifles);
			Self.AddJacket(100);
			TestGame.Click("btnZoom");
			TestGame.Frames(30);
			Assert.Contains("_btnFire [button]", TestGame.Screen);
			Assert.Equal(20, Boot.CamMain.Cam.fieldOfView, 1);
			// The scope hides the own model, the jacket too.
			Assert.False(Self.Skin.Jacket.gameObject.activeSelf);
			TestGame.Click("btnZoom");
			TestGame.Frames(30);
			Assert.DoesNotContain("_btnFire", TestGame.Screen);
			Assert.Equal(60, Boot.CamMain.Cam.fieldOfView, 1);
			NoErrors();
		}

		[Fact]
		public void EachGrenadeDoesItsWorkWhereItFalls()
		{
			Land();
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			int frags = Boot.Data.Profile.grenadeCount;

			// The frag bursts a second after it lands: half the health near it (beyond it), a fifth at the edge of its reach
			// (beside it).
			Grenade frag = Throw(GrenadeType.Grenade);
			Assert.Contains("btnGrenade [button] \"" + (frags - 1) + "\"", TestGame.Screen);
			Character near = PlaceBotAt(frag.transform.position + Self.transform.forward);
			Character edge = PlaceBotAt(frag.transform.position + 6.2f * Self.transform.right);
			TestGame.Frames(40);
			Assert.Equal(50, near.Data.Health);
			Assert.Equal(80, edge.Data.Health);

			// The smoke stops a shot at a bot behind it.
			Hold("AssaultRifle_ak47", SlotType.Automatics);
			TestGame.Frames(90);
			Throw(GrenadeType.SmokeGrenade);
			Character hidden = PlaceBot(20);
			UIHost.PointerDown("btnFire");
			TestGame.Frames(90);
			UIHost.PointerUp("btnFire");
			Assert.True(Slot(SlotType.Automatics).Clip < 30);
			Assert.Equal(100, hidden.Data.Health);

			// The molotov's fire burns who stands in it: a fifth at once, then a little every half second.
			Grenade molotov = Throw(GrenadeType.Molotov);
			Character burnt = PlaceBotAt(molotov.transform.position);
			TestGame.Frames(5);
			Assert.Equal(80, burnt.Data.Health);
			TestGame.Frames(100);
			Assert.Equal(74, burnt.Data.Health);

			// The flash, bursting in view, turns the screen white.
			Throw(GrenadeType.FlashGrenade);
			TestGame.Frames(40);
			Assert.Equal(1, Boot.UIRoot.Blind.GetComponentInChildren<UnityEngine.UI.Image>().color.a);
			// The game logs the blinding as an error: the only one.
			Assert.Equal(new[] { "Error: Blind" }, Errors);
		}

		[Fact]
		public void AFlashBehindAWallBlindsNobody()
		{
			Land();
			Grenade flash = Throw(GrenadeType.FlashGrenade);
			// A wall (of the layer the flash looks through) between the flash and the eye.
			var wall = new GameObject("Wall", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("weapon") };
			wall.GetComponent<BoxCollider>().size = new Vector3(6, 6, 0.5f);
			wall.transform.SetPositionAndRotation((flash.transform.position + Cam.position) / 2, Quaternion.LookRotation(Cam.position - flash.transform.position));
			TestGame.Frames(40);
			Assert.False(flash.gameObject.activeInHierarchy);
			Assert.Equal(0, Boot.UIRoot.Blind.GetComponentInChildren<UnityEngine.UI.Image>().color.a);
			Assert.DoesNotContain("Error: Blind", EngineHost.Log);
			NoErrors();
		}

		[Fact]
		public void AHeadshotDealsThreeTimesTheDamageAndTheJacketTakesItFirst()
		{
			Land();
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			Hold("AssaultRifle_ak47", SlotType.Automatics);
			// The bot stands lower, still, so that the middle of the view meets its head.
			Character bot = PlaceBot(10);
			bot.GetComponent<Rigidbody>().isKinematic = true;
			bot.transform.position += 0.25f * Vector3.down;
			bot.Data.SetJacket(50);

			UIHost.PointerDown("btnFire");
			for (int n = 0; n < 120 && bot.Data.Health == 100; n++)
				TestGame.Frames(1);
			UIHost.PointerUp("btnFire");
			Assert.Equal(0, bot.Data.Jacket);
			Assert.Equal(100 - (3 * 24 - 50), bot.Data.Health);
			NoErrors();
		}

		[Fact]
		public void AFriendIsNeitherHurtByTheOwnShotsNorHurtsTheOwnCharacter()
		{
			Land();
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			Hold("AssaultRifle_ak47", SlotType.Automatics);
			Character friend = PlaceBot(10);
			friend.GroupID = Self.GroupID;

			UIHost.PointerDown("btnFire");
			TestGame.Frames(90);
			UIHost.PointerUp("btnFire");
			Assert.True(Slot(SlotType.Automatics).Clip < 30);
			Assert.Equal(100, friend.Data.Health);
			friend.NetHit(Self, 30, false, Vector3.zero, Vector3.zero);
			Assert.Equal(100, Self.Data.Health);
			NoErrors();
		}

		[Fact]
		public void AnEmptyClipReloadsFromTheSpareRoundsAndTheLastRoundLeavesTheSlotEmpty()
		{
			Land();
			Settings.Inst.Controller.SetInt((int)ControllerType.Classic);
			Hold("AssaultRifle_ak47", SlotType.Automatics);
			PlayerSlot slot = Slot(SlotType.Automatics);
			slot.SetClip(1);
			slot.SetAmmo(20);

			UIHost.PointerDown("btnFire");
			TestGame.Frames(2);
			UIHost.PointerUp("btnFire");
			Assert.Equal(0, slot.Clip);
			TestGame.Frames(70);
			Assert.Equal(20, slot.Clip);
			Assert.Equal(0, slot.Ammo);

			slot.SetClip(1);
			UIHost.PointerDown("btnFire");
			TestGame.Frames(2);
			UIHost.PointerUp("btnFire");
			Assert.Equal(string.Empty, slot.weapon);
			NoErrors();
		}

		[Fact]
		public void AModuleIsFittedFromItsOwnEntryOfADrop()
		{
			Land();
			Hold("AssaultRifle_ak47", SlotType.Automatics);
			PlayerDrop drop = DropAtFeet(new ItemData { type = ItemType.WeaponModule, modules = new List<WeaponModule> { WeaponModule.Silencer } }, Weapon("AssaultRifle_m16", 60));

			TestGame.Click("moduleAutomatics");
			Assert.Equal(new[] { WeaponModule.Silencer }, Slot(SlotType.Automatics).modules);
			// The silencer is gone from the drop, the rifle beside it is still there to take.
			Assert.DoesNotContain(drop.Data, item => item.type == ItemType.WeaponModule && item.modules.Count > 0);
			Assert.Equal("AssaultRifle_m16", drop.Data.Single(item => item.type == ItemType.Weapon).weapon);
			Assert.Contains("pickupAutomatics [button]", TestGame.Screen);
			// A step back onto the drop offers the rifle again; the emptied module entry offers nothing.
			StepOffAndBack();
			Assert.Contains("pickupAutomatics [button]", TestGame.Screen);
			Assert.DoesNotContain("moduleAutomatics", TestGame.Screen);
			NoErrors();
		}

		[Fact]
		public void AWeaponTakenIntoAnotherSlotLeavesTheModulesOfTheHeldWeapon()
		{
			Land();
			Slot(SlotType.Automatics).modules.Add(WeaponModule.ColimatorAim);
			Hold("AssaultRifle_ak47", SlotType.Automatics);

			// A pistol with a silencer goes into its empty slot; the next rifle held keeps the rifle slot's modules.
			ItemData pistol = Weapon("Pistol_glock", 14);
			pistol.modules.Add(WeaponModule.Silencer);
			Self.NetPlayerDrop(new List<ItemData> { pistol });
			TestGame.Frames(3);
			StepOffAndBack();
			Assert.Equal("Pistol_glock", Slot(SlotType.Pistols).weapon);
			Hold("AssaultRifle_m16", SlotType.Automatics);
			Assert.Equal(new[] { WeaponModule.ColimatorAim }, Self.Weapon.CurrentWeaponPrefab.Modules);

			// Swapping the pistol for another while the rifle is held leaves the rifle's modules too.
			DropAtFeet(Weapon("Pistol_kolt", 14));
			TestGame.Click("pickupPistols");
			TestGame.Frames(5);
			Assert.Equal("Pistol_kolt", Slot(SlotType.Pistols).weapon);
			Assert.Equal(new[] { WeaponModule.ColimatorAim }, Self.Weapon.CurrentWeaponPrefab.Modules);
			NoErrors();
		}

		[Fact]
		public void AJacketLeftOnTheGroundHidesNothingThatLiesWithIt()
		{
			Land();
			Self.AddJacket(Self.MaxJacket);
			Hold("AssaultRifle_ak47", SlotType.Automatics);
			DropAtFeet(Weapon("AssaultRifle_m16", 60), Weapon("Pistol_kolt", 14), new ItemData { type = ItemType.Jacket, amount = 300 });

			// With the own jacket whole, the pistol still goes into its empty slot; the rifle is offered on the next
			// step onto what is left, and stays offered.
			Assert.Equal("Pistol_kolt", Slot(SlotType.Pistols).weapon);
			StepOffAndBack();
			Assert.Contains("pickupAutomatics [button]", TestGame.Screen);
			TestGame.Click("slotPistols");
			Assert.Contains("pickupAutomatics [button]", TestGame.Screen);
			NoErrors();
		}
	}
}
