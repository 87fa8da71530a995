/*
 * Drives the upgrade screen, with a weapons tab and a vehicles tab. OnSpawn wires the tab buttons
 * and one buy handler per sector, then draws every slot from the profile's level lists. For
 * weapons a slot's level indexes the price list; for vehicles it indexes the brake-manager table.
 * The price shown is always the next level's. A purchase goes through Boot.Game.TryBuy with a
 * callback that raises the level in Boot.Data and redraws that slot, while the
 * OnUpgradeSlotsChanged event redraws all slots.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIUpgradeWeapons : BaseUI
    {
        /// <summary>
        /// A sector's position in this list is its slot index into the profile's slotsUpgrade list.
        /// The same pairing holds for dataVehicles and slotsVehiclesUpgrade.
        /// </summary>
        [SerializeField] private List<UIUpgradeSector> dataWeapons;
        [SerializeField] private List<UIUpgradeSector> dataVehicles;

        [SerializeField] private ButtonAdvanced weaponsTabBtn;
        [SerializeField] private ButtonAdvanced vehiclesTabBtn;
        [SerializeField] private GameObject weaponsTab;
        [SerializeField] private UpgradeTabButtonView weaponTabButtonView;
        [SerializeField] private GameObject vehiclesTab;
        [SerializeField] private UpgradeTabButtonView vehiclesTabButtonView;

        [Header("Localization")]
        [SerializeField] private Text weapontTabTitle;
        [SerializeField] private Text vehiclesTabTitle;
        [SerializeField] private Text psedoWeapontTabTitle;
        [SerializeField] private Text psedoVehiclesTabTitle;

        private Localization localization;

        /// <summary>
        /// Index n is the cost of reaching level n, and Count - 1 is the top level. Entry 0 is not
        /// read here while levels stay at 0 or above, because every read uses level + 1.
        /// </summary>
        private List<ObscuredInt> slotUpgradeWeaponsPrices;
        private List<ObscuredInt> slotUpgradeVehiclesPrices;

        private IBrakerManager brakeManager;

        protected override void OnSpawn()
        {
            this.brakeManager = Boot.BrakeManager;

            // Subscribe and read the price lists before the first refresh, since
            // UpgradeSlotsChanged reads both price lists.
            Boot.Data.OnUpgradeSlotsChanged += UpgradeSlotsChanged;

            this.slotUpgradeWeaponsPrices = Boot.Data.Game.slotUpgradeWeaponsPrices;
            this.slotUpgradeVehiclesPrices = Boot.Data.Game.slotUpgradeVehiclesPrices;

            UpgradeSlotsChanged();

            this.localization = Boot.Localization;
            this.localization.OnLanguageChanged += InitLocalization;

            // The two tab handlers mirror each other, so after either click one tab and its
            // highlighted button are shown and the other pair is dimmed.
            weaponsTabBtn.OnClick += (btn) =>
            {
                weaponsTab.gameObject.SetActive(true);
                weaponTabButtonView.SetActive(true);

                vehiclesTab.gameObject.SetActive(false);
                vehiclesTabButtonView.SetActive(false);
            };

            vehiclesTabBtn.OnClick += (btn) =>
            {
                weaponsTab.gameObject.SetActive(false);
                weaponTabButtonView.SetActive(false);

                vehiclesTab.gameObject.SetActive(true);
                vehiclesTabButtonView.SetActive(true);
            };

            foreach(var data in dataWeapons)
            {
                data.SlotWeaponData.btn.OnClick += (btn) =>
                {
                    // The index is looked up at click time. If the same sector were listed twice,
                    // both entries would map to its first position.
                    int index = dataWeapons.IndexOf(data);

                    // The charge is the entry after the current level: at level 2 this charges
                    // slotUpgradeWeaponsPrices[3]. The callback raises the level and redraws only
                    // this slot.
                    Boot.Game.TryBuy(slotUpgradeWeaponsPrices[Boot.Data.Profile.slotsUpgrade[index] + 1], Boot.Localization.Get("upgrade_2"), () =>
                    {
                        UpgradeWeaponsSlot(index, data.SlotWeaponData, slotUpgradeWeaponsPrices);
                    });

                    return;
                };
            }

            foreach(var data in dataVehicles)
            {
                data.SlotVehiclesData.btn.OnClick += (btn) =>
                {
                    int index = dataVehicles.IndexOf(data);

                    // The vehicle cost is the price field of the brake data for the next level of
                    // this slot's vehicle type.
                    Boot.Game.TryBuy(this.brakeManager.GetBrakeData(data.SlotVehiclesData.type, Boot.Data.Profile.slotsVehiclesUpgrade[index] + 1).price, Boot.Localization.Get("upgrade_2"), () =>
                    {
                        UpgradeVehiclesSlot(index, data.SlotVehiclesData);
                    });

                    return;
                };
            }
        }

        public void InitLocalization()
        {
            weapontTabTitle.text = localization.Get("upgradeWeapons");
            vehiclesTabTitle.text = localization.Get("vehicles");
            psedoWeapontTabTitle.text = localization.Get("upgradeWeapons");
            psedoVehiclesTabTitle.text = localization.Get("vehicles");
        }

        public void SetSlotUpgradeData(int lvl, SlotUpgradeData data, List<ObscuredInt> slotUpgradePrices)
        {
      
            
            // The per-upgrade bonus label is fixed at one percent at every level.
            data.perText.text = "+1%";
          

            // The top level is Count - 1. With six prices, levels 0..4 show the next price and
            // level 5 shows none.
            if (lvl < slotUpgradePrices.Count - 1)
            {
                data.price.text = slotUpgradePrices[lvl + 1].ToString();
            }
            else
            {
                data.price.text = string.Empty;
            }

            // Stats shows the total bonus, so level 3 gives "+3%". At level 0 there is no bonus,
            // so the label is hidden.
            if (lvl == 0)
            {
                data.stats.gameObject.SetActive(false);
            }
            else
            {              
                data.stats.text = "+" + lvl + "%";
                data.stats.gameObject.SetActive(true);
            }

            // Below the top level, the normal background and buy button sector are shown. At the
            // top level they swap for the full background, the max marker and the light.
            bool isActive = lvl < slotUpgradePrices.Count - 1;

            data.backObj.SetActive(isActive);
            data.backFullObj.SetActive(!isActive);
            data.maxUpgrade.SetActive(!isActive);
            data.upgradeButtonSector.SetActive(isActive);
            data.lightObj.SetActive(!isActive);

            // progress is the current share of the top level, and progressPlus the share after one
            // more upgrade. With six prices and level 2 they are 0.4 and 0.6; at level 5 both are
            // 1.
            float progressValue = (float)lvl / (slotUpgradePrices.Count - 1);
            float progressValuePlus = lvl < slotUpgradePrices.Count - 1 ? (float)(lvl + 1) / (slotUpgradePrices.Count - 1) : 1f;

            data.progress.fillAmount = progressValue;
            data.progressPlus.fillAmount = progressValuePlus;
        }

        public void SetSlotUpgradeVehiclesData(int lvl, SlotUpgradeVehiclesData data)
        {
            // Chance, time and upgrade chance come from the brake data for the slot's current
            // level, with one table lookup per field.
            data.percText.text = this.brakeManager.GetBrakeData(data.type, lvl).chance + "%";
            data.timeText.text = this.brakeManager.GetBrakeData(data.type, lvl).time + "s";
            data.perText.text = this.brakeManager.GetBrakeData(data.type, lvl).upgradeChance + "%";

            // Vehicle slots use a fixed top level of 5 rather than a list length, so brake data is
            // read for levels 0..5.
            int maxIndex = 5;

            if (lvl < maxIndex)
            {
                data.price.text = this.brakeManager.GetBrakeData(data.type, lvl + 1).price.ToString();
            }
            else
            {
                data.price.text = string.Empty;
            }

            bool isActive = lvl < maxIndex;

            data.back.gameObject.SetActive(isActive);
            data.maxBack.gameObject.SetActive(!isActive);
            data.lightImage.gameObject.SetActive(!isActive);
            data.maxObj.gameObject.SetActive(!isActive);
            
            data.buttonSector.SetActive(isActive);

            // Same fill scheme as for weapons: level 3 gives 0.6 and 0.8, and level 5 gives 1 and
            // 1.
            float progressValue = (float)lvl / maxIndex;
            float progressValuePlus = lvl < maxIndex ? (float)(lvl + 1) / maxIndex : 1f;

            data.progress.fillAmount = progressValue;
            data.progressPlus.fillAmount = progressValuePlus;
        }

        private void UpgradeWeaponsSlot(int index, SlotUpgradeData data, List<ObscuredInt> slotUpgradePrices)
        {
            // The profile is updated first, so the redraw below reads the new level.
            Boot.Data.UpgradeSlot(index);

            SetSlotUpgradeData(Boot.Data.Profile.slotsUpgrade[index], data, slotUpgradePrices);
        }

        private void UpgradeVehiclesSlot(int index, SlotUpgradeVehiclesData data)
        {
            Boot.Data.UpgradeVehiclesSlot(index);

            SetSlotUpgradeVehiclesData(Boot.Data.Profile.slotsVehiclesUpgrade[index], data);
        }

        public void UpgradeSlotsChanged()
        {
            List<int> upgrades = Boot.Data.Profile.slotsUpgrade;

            foreach (var sector in dataWeapons)
            {
                int id = dataWeapons.IndexOf(sector);

                // Weapon slots are drawn only once the profile's level list has entries.
                if(id >= 0 && upgrades.Count > 0)
                {
                    SetSlotUpgradeData(upgrades[id], sector.SlotWeaponData, slotUpgradeWeaponsPrices);
                }
            }

            List<int> vehicleUpgrades = Boot.Data.Profile.slotsVehiclesUpgrade;

            foreach (var sector in dataVehicles)
            {
                int id = dataVehicles.IndexOf(sector);

                SetSlotUpgradeVehiclesData(vehicleUpgrades[id], sector.SlotVehiclesData);
            }
        }

        /// <summary>
        /// Inspector-wired widgets of one weapon slot, which SetSlotUpgradeData fills and toggles.
        /// </summary>
        [Serializable]
        public class SlotUpgradeData
        {
            public Text headerText;

            public Image progress;

            public Image progressPlus;

            public ButtonAdvanced btn;

            public Text price;

            public Text stats;

            public Text perText;

            public Image Icon;

            public GameObject backObj;

            public GameObject backFullObj;

            public GameObject lightObj;

            public GameObject maxUpgrade;

            public GameObject upgradeButtonSector;
        }


        /// <summary>
        /// Widgets of one vehicle slot. type selects which brake data applies to it.
        /// </summary>
        [Serializable]
        public class SlotUpgradeVehiclesData
        {

            public Image progress;

            public Image progressPlus;

            public ButtonAdvanced btn;

            public Text price;

            public Text perText;

            public Text percText;

            public Text timeText;

            public VehicleType type;

            public GameObject buttonSector;

            public Text maxObj;

            public Image lightImage;

            public Image maxBack;

            public Image back;
        }

        [Serializable]
        public class UpgradeTabButtonView
        {
            [SerializeField] private Image icon;
            [SerializeField] private Text text;
            [SerializeField] private RectTransform rectTransform;
            [SerializeField] private Vector3 inactiveScale;
            [SerializeField] private float inactiveAlpha;

            /// <summary>
            /// Active shows the tab button at full scale and opacity. Inactive uses the inspector's
            /// scale and alpha, and the colour stays white in both cases.
            /// </summary>
            public void SetActive(bool active)
            {
                if (active)
                {
                    rectTransform.localScale = Vector3.one;
                    icon.color = new Color(1f, 1f, 1f, 1f);
                    text.color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    rectTransform.localScale = inactiveScale;
                    icon.color = new Color(1, 1, 1, inactiveAlpha);
                    text.color = new Color(1, 1, 1, inactiveAlpha);
                }
            }
        }
    }
}
