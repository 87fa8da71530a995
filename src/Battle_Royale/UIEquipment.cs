using System;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Weapon slots, the pickup offers and the modules of the battle HUD.
	/// </summary>
	public class UIEquipment : BaseUI
	{
		public event EventHandler UpdateInputEvent;

		public SlotType SelectedPlayerSlot { get; private set; } = SlotType.Unknown;
		public SlotType SelectedPickupSlot { get; private set; } = SlotType.Unknown;
		public SlotType ClickedModule { get; private set; } = SlotType.Unknown;
		public bool SelectWeapon { get; private set; }

		public void Init()
		{
			// TODO(issue 7)
		}

		public void UpdateInput()
		{
			// TODO(issue 7)
		}

		public bool ContainsUISlot(SlotType type)
		{
			return false; // TODO(issue 7)
		}

		public UISlot GetPlayerSlot(SlotType type)
		{
			return null; // TODO(issue 7)
		}

		public UISlot GetPickupSlot(SlotType type)
		{
			return null; // TODO(issue 7)
		}

		public void ShowPickup(SlotType type, Sprite icon, WeaponRarity rarity)
		{
			// TODO(issue 7)
		}

		public void ShowPickupModule(SlotType type, WeaponModule module)
		{
			// TODO(issue 7)
		}

		public void HideAllPickupSlots()
		{
			// TODO(issue 7)
		}

		public void HideModules()
		{
			// TODO(issue 7)
		}

		public void SetSlotsInactive()
		{
			// TODO(issue 7)
		}
	}
}
