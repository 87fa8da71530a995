/*
 * Decides what a locally owned character takes from the world items it stands on. StepOnWorldItem
 * applies jackets, medkits, weapons for empty slots and ammo for the held weapon at once, then
 * sends the item's remaining data over the network; StepOutWorldItem stops tracking an item.
 * UpdatePickup, run from the equipment UI's UpdateInputEvent, re-shows pickup slots for the
 * tracked items, swaps weapons when the UI selects one and remembers a module to offer, which
 * SetModule then fits. Init must run first: the step and update methods return early before it,
 * after OnDespawn, and for characters that are not IsMine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Modules.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class CharPickup : BaseObj
    {
        /// <summary>
        /// Set by Init and cleared by OnDespawn; the step and update entry points return early
        /// while it is false.
        /// </summary>
        private bool inited;

        private Character character;

        /// <summary>
        /// The module and the world item holding it, chosen in UpdatePickup and consumed by
        /// SetModule, which clears both; SetModule needs them set before it is called.
        /// </summary>
        private WeaponModule module;
        private IWorldItem selectedItem;

        private SlotType moduleSlot;

        /// <summary>
        /// World items the character stands on that still hold something it did not take
        /// automatically; an item is never added twice.
        /// </summary>
        private List<IWorldItem> items = new List<IWorldItem>();

        private bool itemsChanged;

        private WeaponsData weapons;

        private UIEquipment uiEquipment;

        public override int PreSpawn
        {
            get
            {
                return 8;
            }
        }

        protected override void OnDespawn()
        {
            // Undoes the subscription made in Init, and clearing inited makes every guarded entry
            // point a no-op until the next Init; items is emptied by Init, not here.
            Boot.Get<UIEquipment>().UpdateInputEvent -= OnUpdatePickup;
            uiEquipment = null;
            weapons = null;
            character = null;
            itemsChanged = false;
            inited = false;
        }

        public void Init(Character owner)
        {
            items.Clear();

            character = owner;
            weapons = Boot.Data.Weapons;

            uiEquipment = Boot.UIRoot.Equipment;

            itemsChanged = false;

            inited = true;

            // Subscribed on every Init and removed on despawn.
            Boot.Get<UIEquipment>().UpdateInputEvent += OnUpdatePickup;
        }

        public void StepOnWorldItem(IWorldItem item)
        {
            if (!inited)
            {
                return;
            }

            if (!character.IsMine)
            {
                return;
            }

            if (!character.CanPickUp())
            {
                return;
            }

            moduleSlot = SlotType.Unknown;

            // An item already in the list is not processed again until StepOutWorldItem removes
            // it.
            if (items.Contains(item))
            {
                return;
            }

            // Added before anything is taken so UpdatePickup can still list it; it is removed at
            // the end only if something was taken.
            items.Add(item);

            itemsChanged = true;

            bool updateItem = false;

            int i = 0;
            // The pre-decrement caps the loop at 999 passes. Each case must either remove the
            // entry at i, which slides the next entry into place, or increment i.
            int iterations = 1000;
            item.Data.Reverse();
            while (i < item.Data.Count && --iterations > 0)
            {
                ItemData data = item.Data[i];
                switch (data.type)
                {
                    case ItemType.Jacket:

                        // A jacket entry is taken whole, and only when its amount is positive and
                        // the character is below MaxJacket; otherwise it stays on the ground.
                        if (data.amount > 0 && character.Jacket < character.MaxJacket)
                        {
                            character.AddJacket(data.amount);
                            updateItem = true;
                            item.Data.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }

                        break;

                    case ItemType.Medkit:

                        // Medkit entries are always removed; one with a zero amount is discarded
                        // without counting as a pickup.
                        if (data.amount > 0)
                        {
                            character.AddMedKits(data.amount);
                            updateItem = true;
                        }

                        item.Data.RemoveAt(i);

                        break;

                    case ItemType.Weapon:

                        WeaponData weapon = weapons.GetWeapon(data.weapon);
                        // The weapon's slot enum value is used as the index into the character's
                        // slots array.
                        PlayerSlot weaponSlot = character.Data.slots[(int) weapon.slot];

                        if (weaponSlot.Locked)
                        {
                            i++;
                            break;
                        }

                        // For an empty slot, the weapon is equipped with the entry's amount and
                        // the entry's modules are copied to the slot data and its UI slot.
                        if (weaponSlot.LackWeapon)
                        {
                            updateItem = true;

                            character.Weapon.PickupWeapon(weapon, data.amount);

                            var itemModules = data.modules;

                            character.Data.slots[(int) weapon.slot].modules = itemModules;
                            uiEquipment.GetPlayerSlot(weaponSlot.type).SetModules(itemModules);

                            // Modules reach the weapon view through OnSpawnWeaponNetView, only
                            // when the current slot is this weapon's slot; each such pickup adds
                            // another handler.
                            character.Weapon.OnSpawnWeaponNetView += () =>
                            {
                                if (character.Weapon.Slot.type == weapon.slot)
                                    character.Weapon.CurrentWeaponPrefab.SetModules(itemModules);
                            };

                            item.Data.RemoveAt(i);
                        }
                        else if (weaponSlot.weapon == data.weapon && data.amount > 0)
                        {
                            updateItem = true;

                            int remain = character.Weapon.AddAmmo(weapon.slot, data.amount);

                            if (remain > 0)
                            {
                                data.amount = remain;

                                i++;
                            }
                            else
                            {
                                item.Data.RemoveAt(i);
                            }
                        }
                        else
                        {
                            i++;
                        }

                        break;

                    case ItemType.WeaponModule:

                        i++;

                        break;

                    default:

                        throw new Exception("Unsupported Item Type " + data.type);
                }
            }

            // Only when something was taken is the item dropped from tracking and its reduced data
            // sent over the network.
            if (updateItem)
            {
                items.Remove(item);

                character.NetUpdateWorldItem(item.ViewId, item.Data);
            }
        }

        private void OnSpawnWeaponNetViewAction()
        {

        }

        public void StepOutWorldItem(IWorldItem item)
        {
            if (!inited)
            {
                return;
            }

            if (!character.IsMine)
            {
                return;
            }

            if (items.Contains(item))
            {
                items.Remove(item);
                itemsChanged = true;
            }
        }

        /// <summary>
        /// Fits the module chosen in UpdatePickup into slotType. The data layer returns the module
        /// it displaced, or Unknown, and a displaced module is dropped back into the world at the
        /// end.
        /// </summary>
        public void SetModule(SlotType slotType)
        {
            WeaponModule drop = character.Data.SetModule(slotType, module);

            List<WeaponModule> modules = character.Data.slots.Where(s => s.type == slotType).FirstOrDefault().modules;

            // The live weapon and its network modules change only when the fitted slot is the one
            // in hand; the UI slot is updated either way.
            if (character.Weapon.CurrentWeaponPrefab != null && character.Weapon.Slot.type == slotType)
            {
                character.Weapon.CurrentWeaponPrefab.SetModules(modules);
                character.SetNetModules(modules);
            }

            uiEquipment.GetPlayerSlot(slotType).SetModules(modules);

            // Reticle scale and laser follow the new module list only for the local player's
            // current slot; the laser shows while the list contains Lcu.
            if (character.IsMine && character.Weapon.Slot.type == slotType)
            {
                Boot.UIRoot.Battle.ReticleScale.UpdateByModules(modules);
            }

            if (character.IsMine && character.Weapon.Slot.type == slotType)
            {
                Boot.UIRoot.Battle.ReticleScale.SetLaser(modules.Contains(WeaponModule.Lcu));
            }

            // The ground entry keeps its place with an empty module list, which UpdatePickup
            // skips; First throws if no module entry on the item holds this module.
            selectedItem.Data.First(d => d.type == ItemType.WeaponModule && d.modules.Contains(module)).modules = new List<WeaponModule>();
            items.Remove(selectedItem);

            character.NetUpdateWorldItem(selectedItem.ViewId, selectedItem.Data);

            if (character.IsMine)
                Boot.UIRoot.Equipment.HideModules();

            if (drop != WeaponModule.Unknown)
            {
                character.NetPlayerDrop(new List<ItemData>{
                    new ItemData
                    {
                        type = ItemType.WeaponModule,
                        modules = new List<WeaponModule>{ drop }
                    }
                });
            }

            module = WeaponModule.Unknown;
            selectedItem = null;
        }

        private void OnUpdatePickup(object sender, EventArgs e)
        {
            UpdatePickup();
        }

        public void UpdatePickup()
        {
            if (!inited)
            {
                return;
            }

            if (!character.IsMine)
            {
                return;
            }

            // There is nothing to redo unless items changed or the UI has a pickup slot, a clicked
            // module or a weapon selection pending.
            if (!itemsChanged && uiEquipment.SelectedPickupSlot == SlotType.Unknown
                && uiEquipment.ClickedModule == SlotType.Unknown && !uiEquipment.SelectWeapon)
                return;

            itemsChanged = false;

            uiEquipment.HideAllPickupSlots();

            if (items.Count == 0)
            {
                return;
            }

            int i = 0;
            int itemIterations = 1000;
            // i advances before an item is processed, so RemoveAt(--i) at the end removes that
            // same item and the next item, now at its index, is visited next. With three items,
            // emptying the second moves i from 2 back to 1.
            while (i < items.Count && --itemIterations > 0)
            {
                IWorldItem item = items[i];
                i++;

                int n = 0;
                int iterations = 1000;
                item.Data.Reverse();
                while (n < item.Data.Count && --iterations > 0)
                {
                    ItemData data = item.Data[n];

                    switch (data.type)
                    {
                        case ItemType.Weapon:
                            // An entry without a weapon name ends the whole update, leaving any
                            // later entries and items unprocessed.
                            if (data.weapon == null)
                            {
                                return;
                            }

                            WeaponData weapon = weapons.GetWeapon(data.weapon);
                            int ammo = data.amount;
                            PlayerSlot weaponSlot = character.Data.slots[(int) weapon.slot];

                            if (weaponSlot.Locked)
                            {
                                n++;
                                break;
                            }

                            if (weaponSlot.weapon == data.weapon)
                            {
                                n++;
                                break;
                            }

                            // Until the UI selects this weapon's pickup slot, the weapon is only
                            // shown with its icon, rarity and modules; once that slot is selected,
                            // the held weapon is swapped for this one.
                            if (uiEquipment.SelectedPickupSlot != weapon.slot)
                            {
                                uiEquipment.ShowPickup(weapon.slot, weapon.View.icon, weapon.View.rarity);

                                uiEquipment.GetPickupSlot(weapon.slot).SetModules(data.modules);

                                n++;
                            }
                            else
                            {
                                // Order matters in the swap: ammo and the ground modules are read
                                // before the entry is removed, and the drop reads the held
                                // weapon's name, ammo plus clip, and modules before they are
                                // overwritten, so the old weapon goes back to the ground intact.
                                item.Data.RemoveAt(n);
                                List<WeaponModule> groundModules = data.modules;
                                character.NetUpdateWorldItem(item.ViewId, item.Data);

                                character.NetPlayerDrop(new List<ItemData>{
                                    new ItemData
                                    {
                                        type = data.type,
                                        amount = weaponSlot.Ammo + weaponSlot.Clip,
                                        weapon = weaponSlot.weapon,
                                        name = weaponSlot.weapon,
                                        modules = character.Data.slots[(int) weapon.slot].modules
                                    }
                                });

                                character.Data.slots[(int) weapon.slot].modules = groundModules;

                                uiEquipment.GetPlayerSlot(weaponSlot.type).SetModules(groundModules);

                                weaponSlot.weapon = string.Empty;
                                character.Weapon.PickupWeapon(weapon, ammo);

                                if (character.Weapon.CurrentWeaponPrefab != null && character.Weapon.Slot.type == weapon.slot)
                                    character.Weapon.CurrentWeaponPrefab.SetModules(groundModules);
                            }

                            break;

                        case ItemType.Medkit:

                            n++;
                            break;

                        case ItemType.Jacket:

                            n++;
                            break;

                        case ItemType.WeaponModule:

                            n++;

                            // An entry whose module was fitted already is left empty.
                            if (data.modules.Count == 0)
                                break;
                            // Only the first module of an entry is offered. Every non-empty module
                            // entry overwrites module and selectedItem, so SetModule fits the last
                            // one seen.
                            module = data.modules[0];

                            selectedItem = item;


                            var slots = character.Data.GetEquipmentSlots();

                            // The module is offered on each equipped slot whose weapon accepts it
                            // and does not already carry it.
                            foreach (PlayerSlot slot in slots)
                            {
                                if (!string.IsNullOrEmpty(slot.weapon))
                                {
                                    WeaponData slotWeapon = weapons.GetWeapon(slot.weapon);

                                    if (slotWeapon.View.availableModules.Contains(module) && !slot.modules.Contains(module))
                                        uiEquipment.ShowPickupModule(slot.type, module);
                                }
                            }

                            break;

                        default:

                            throw new Exception("Unsupported Item Type " + data.type);
                    }
                }

                // An item with no entries counts as empty; otherwise BaseDrop decides from the raw
                // data. Empty items are dropped from tracking.
                var isEmpty = true;
                if (item.Data.Count != 0)
                {
                    BaseDrop.NetWorldItemDataBase(DataUtils.ItemsDataToRaw(item.Data), out isEmpty);
                }

                if (isEmpty)
                {
                    items.RemoveAt(--i);
                }
            }
        }
    }
}
