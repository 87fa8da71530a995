/*
 * State while the player is in a vehicle: zoom is unchecked, the sniper overlay is hidden, and the
 * reticle shows only for tank, jeep machine gun or APC slots. Zoom taps fall to the empty base
 * handler and do nothing. The view button only flips the shared flag, and leaving the vehicle
 * enters the first- or third-person state that flag selects.
 */
using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    public class SniperFPInVehicle : SniperFPState
    {
        public override void InitState()
        {
            Boot.UIRoot.Battle.BtnZoom.SetChecked(false);
            Character character = Boot.NetGame.SelfPlayer.Character;
            if (character.Weapon.CurrentWeapon.slot == SlotType.Tank ||
                character.Weapon.CurrentWeapon.slot == SlotType.JeepMachineGun ||
                character.Weapon.CurrentWeapon.slot == SlotType.APC)
            {
                Boot.UIRoot.Battle.ReticleScale.gameObject.SetActive(true);
            }
            else
            {
                Boot.UIRoot.Battle.ReticleScale.gameObject.SetActive(false);
            }

            Boot.UIRoot.HideSniperAim();
        }

        public override void OnOutVehicle()
        {
            if (Boot.UIRoot.Battle.switchPersonViewButtonChecked)
            {
                Boot.UIRoot.Battle.SniperFPState = new SniperFPFirstPersonActive();
            }
            else
            {
                Boot.UIRoot.Battle.SniperFPState = new SniperFPThirdPersonActive();
            }
        }

        public override void OnSwitchPersonViewButton()
        {
            Boot.UIRoot.Battle.switchPersonViewButtonChecked = !Boot.UIRoot.Battle.switchPersonViewButtonChecked;
        }
    }
}
