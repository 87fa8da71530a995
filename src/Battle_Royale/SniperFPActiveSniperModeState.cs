/*
 * Drives the HUD while the local player aims through a scope or sight. Entering it hides the
 * reticle, the right hand and the player model, and shows a full-screen aim overlay. The overlay
 * type comes from the current weapon's slot modules: an optic module wins over a collimator
 * module, and the weapon view's own aim type is the fallback. Every transition assigns a new state
 * to Boot.UIRoot.Battle.SniperFPState, whose setter runs the new state's InitState at once.
 * Tapping zoom leaves for first or third person according to the shared
 * switchPersonViewButtonChecked flag.
 */
using System;
using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    public class SniperFPActiveSniperModeState : SniperFPState
    {
        public override void InitState()
        {
            Boot.UIRoot.Battle.ReticleScale.gameObject.SetActive(false);
            Character character = Boot.NetGame.SelfPlayer.Character;
            character.Skin.RightHand.gameObject.SetActive(false);
            // Slot data is looked up by the numeric value of the current weapon's slot type.
            bool isCollimator =
                character.Data.slots[(int) character.Weapon.CurrentWeapon.slot].modules.Contains(WeaponModule.ColimatorAim);
            bool isOpticAim =
                character.Data.slots[(int) character.Weapon.CurrentWeapon.slot].modules.Contains(WeaponModule.OpticAim);
            
            Boot.UIRoot.Battle.BtnZoom.SetChecked(true);
            if (isOpticAim)
            {
                Boot.UIRoot.ShowSniperAim(false, SniperAimType.Acog);
            }
            else if (isCollimator)
            {
                Boot.UIRoot.ShowSniperAim(false, SniperAimType.Collimator);
            }
            else
            {
                // With neither module fitted, the aim type comes from the view data of the weapon
                // stored in that same slot.
                Boot.UIRoot.ShowSniperAim(false, Boot.Data.Weapons.GetView(character.Data.slots[(int) character.Weapon.CurrentWeapon.slot].weapon).sniperAimType);
            }
            Boot.NetGame.SelfPlayer.HideModel();
        }

        public override void OnSniperAimButtonTap()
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

        /// <summary>
        /// Unlike InitState, this checks the weapon's built-in sniper aim before the modules. The
        /// first match refreshes the open overlay in place without a state change.
        /// </summary>
        public override void OnChangeWeapon()
        {
            Character character = Boot.NetGame.SelfPlayer.Character;
            bool isCollimator =
                character.Data.slots[(int) character.Weapon.CurrentWeapon.slot].modules.Contains(WeaponModule.ColimatorAim);
            bool isOpticAim =
                character.Data.slots[(int) character.Weapon.CurrentWeapon.slot].modules.Contains(WeaponModule.OpticAim);
            bool isInSniperMode = false;
            if (character.Weapon.CurrentWeapon.View.hasSniperAim)
            {
                isInSniperMode = true;
                Boot.UIRoot.SniperAim.SetEnabled(true);
                Boot.UIRoot.SniperAim.UpdateZoom(true, character.Weapon.CurrentWeapon.View.sniperAimType);
                Boot.UIRoot.SniperAim.SetSniperAimType(character.Weapon.CurrentWeapon.View.sniperAimType);
            }
            else if (isOpticAim)
            {
                isInSniperMode = true;
                Boot.UIRoot.SniperAim.SetEnabled(true);
                Boot.UIRoot.SniperAim.UpdateZoom(true, SniperAimType.Acog);
                Boot.UIRoot.SniperAim.SetSniperAimType(SniperAimType.Acog);
            }
            else if (isCollimator)
            {
                isInSniperMode = true;
                Boot.UIRoot.SniperAim.SetEnabled(true);
                Boot.UIRoot.SniperAim.UpdateZoom(true, SniperAimType.Collimator);
                Boot.UIRoot.SniperAim.SetSniperAimType(SniperAimType.Collimator);
            }
            else if (character.Weapon.CurrentWeapon.slot != SlotType.APC &&
                     character.Weapon.CurrentWeapon.slot != SlotType.JeepMachineGun &&
                     character.Weapon.CurrentWeapon.slot != SlotType.Tank)
            {
                // With no aim at all on a non-vehicle weapon, zoom continues without optic. A
                // vehicle weapon without aim leaves the state as it is.
                Boot.UIRoot.Battle.SniperFPState = new SniperFPActiveSniperModeWithoutOptic();
            }

            // SniperFPActiveSniperModeWithoutOptic inherits this handler, so when that state picks
            // up a weapon with an aim it returns to the scoped state. The exact type test cannot
            // match the state just set above, because isInSniperMode is false on that path.
            if (Boot.UIRoot.Battle.SniperFPState.GetType() == typeof(SniperFPActiveSniperModeWithoutOptic) && isInSniperMode)
            {
                Boot.UIRoot.Battle.SniperFPState = new SniperFPActiveSniperModeState();
            }
        }

        public override void OnInVehicle()
        {
            Boot.UIRoot.Battle.SniperFPState = new SniperFPInVehicle();
        }

        /// <summary>
        /// This only flips the flag. The view takes effect when the next zoom tap picks the
        /// following state.
        /// </summary>
        public override void OnSwitchPersonViewButton()
        {
            Boot.UIRoot.Battle.switchPersonViewButtonChecked = !Boot.UIRoot.Battle.switchPersonViewButtonChecked;
        }
    }
}
