using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Weapon slots, the pickup offers and the modules of the battle HUD: one group (the player's
	/// slot, the pickup offer and the module offer) per slot type. Taps are kept until the next
	/// UpdateInput, which hands them to the game for that one frame.
	/// </summary>
	public class UIEquipment : BaseUI
	{
		public event EventHandler UpdateInputEvent;

		[SerializeField] private List<UIWeaponSlotGroup> groups;

		private SlotType tappedPlayerSlot = SlotType.Unknown;
		private SlotType tappedPickupSlot = SlotType.Unknown;
		private SlotType tappedModule = SlotType.Unknown;

		public SlotType SelectedPlayerSlot { get; private set; } = SlotType.Unknown;
		public SlotType SelectedPickupSlot { get; private set; } = SlotType.Unknown;
		public SlotType ClickedModule { get; private set; } = SlotType.Unknown;
		public bool SelectWeapon { get; private set; }

		/// <summary>
		/// Readies the slots for the own character: locked as the profile has them, no offers.
		/// </summary>
		public void Init()
		{
			foreach (UIWeaponSlotGroup group in groups)
			{
				SlotType type = group.PlayerSlot.Type;
				group.Init(type);
				group.PlayerSlot.SetLocked(Boot.Data.Profile.LackSlot((int)type));
				group.PlayerSlot.OnClick += slot => tappedPlayerSlot = slot;
				group.PickupSlot.OnClick += slot => tappedPickupSlot = slot;
				group.ModuleSlot.OnClick = slot => tappedModule = slot;
			}
			tappedPlayerSlot = tappedPickupSlot = tappedModule = SlotType.Unknown;
			HideAllPickupSlots();
		}

		/// <summary>
		/// Once a frame: the taps since the last call become this frame's choices, the pickup
		/// offers follow them (a chosen pickup is swapped in) and a chosen module is fitted.
		/// </summary>
		public void UpdateInput()
		{
			SelectedPlayerSlot = tappedPlayerSlot;
			SelectedPickupSlot = tappedPickupSlot;
			ClickedModule = tappedModule;
			SelectWeapon = SelectedPlayerSlot != SlotType.Unknown;
			tappedPlayerSlot = tappedPickupSlot = tappedModule = SlotType.Unknown;

			UpdateInputEvent.SafeRaise(this, EventArgs.Empty);
			if (ClickedModule != SlotType.Unknown)
			{
				Boot.NetGame.SelfPlayer.Character.Pickup.SetModule(ClickedModule);
			}
		}

		public bool ContainsUISlot(SlotType type)
		{
			return Group(type) != null;
		}

		public UISlot GetPlayerSlot(SlotType type)
		{
			return Group(type).PlayerSlot;
		}

		public UISlot GetPickupSlot(SlotType type)
		{
			return Group(type).PickupSlot;
		}

		public void ShowPickup(SlotType type, Sprite icon, WeaponRarity rarity)
		{
			UISlot slot = GetPickupSlot(type);
			slot.SetEnabled(true);
			slot.SetWeaponIcon(icon);
			slot.SetWeaponRarity(rarity);
		}

		public void ShowPickupModule(SlotType type, WeaponModule module)
		{
			UIModule moduleSlot = Group(type).ModuleSlot;
			moduleSlot.SetIcon(module);
			moduleSlot.SetEnabled(true);
		}

		public void HideAllPickupSlots()
		{
			foreach (UIWeaponSlotGroup group in groups)
			{
				group.PickupSlot.SetEnabled(false);
			}
			HideModules();
		}

		public void HideModules()
		{
			foreach (UIWeaponSlotGroup group in groups)
			{
				group.ModuleSlot.SetEnabled(false);
			}
		}

		public void SetSlotsInactive()
		{
			foreach (UIWeaponSlotGroup group in groups)
			{
				group.PlayerSlot.SetInactive();
			}
		}

		private UIWeaponSlotGroup Group(SlotType type)
		{
			return groups.Find(group => group.PlayerSlot.Type == type);
		}
	}
}
