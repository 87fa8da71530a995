/*
 * Holds one weapon slot layout and one vehicle slot layout, set in the inspector, and exposes them
 * read-only. UIUpgradeWeapons reads one of the two, depending on which of its lists holds the
 * sector.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Battle_Royale
{
    public class UIUpgradeSector : MonoBehaviour
    {
        [SerializeField] private UIUpgradeWeapons.SlotUpgradeData _slotWeaponData;
        [SerializeField] private UIUpgradeWeapons.SlotUpgradeVehiclesData _slotVehicleData;

        public UIUpgradeWeapons.SlotUpgradeData SlotWeaponData
        {
            get { return _slotWeaponData; }
        }

        public UIUpgradeWeapons.SlotUpgradeVehiclesData SlotVehiclesData
        {
            get { return _slotVehicleData; }
        }
    }
}
