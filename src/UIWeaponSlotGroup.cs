/*
 * Groups the player, pickup and module slots of one weapon row and exposes them read-only; Init
 * passes the same slot type to all three.
 */
using UnityEngine;

public class UIWeaponSlotGroup : MonoBehaviour
{
    [SerializeField] Battle_Royale.UISlot playerSlot;
    [SerializeField] Battle_Royale.UISlot pickupSlot;
    [SerializeField] UIModule moduleSlot;

    public Battle_Royale.UISlot PlayerSlot { get { return playerSlot; } }
    public Battle_Royale.UISlot PickupSlot { get { return pickupSlot; } }
    public UIModule ModuleSlot { get { return moduleSlot; } }

    public void Init(Battle_Royale.SlotType type)
    {
        playerSlot.Init(type);
        pickupSlot.Init(type);
        moduleSlot.Init(type);
    }
}
