/*
 * Shared base of the unzoomed first- and third-person states. InitState caches the local character
 * in a field that the other handlers read, so it has to run before them; the SniperFPState setter
 * in UIBattle ensures this. A zoom tap goes to the scoped state when the weapon has a built-in aim
 * or an optic or collimator module, and to zoom without optic otherwise.
 */
using System;
using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    public class SniperFPDefaultState : SniperFPState
    {
        protected Character character;
        public override void InitState()
        {
            // This resets to third person; the first-person subclass sets the flag back to true
            // after calling this base method.
            Boot.UIRoot.Battle.switchPersonViewButtonChecked = false;
            character = Boot.NetGame.SelfPlayer.Character;
            character.Skin.RightHand.gameObject.SetActive(true);
            Boot.UIRoot.SniperAim.SetEnabled(false);
            // The reticle appears only while the UI is in the Battle game state.
            Boot.UIRoot.Battle.ReticleScale.gameObject.SetActive(Boot.UIRoot.GetGameState == UIRoot.GameState.Battle);
            Boot.UIRoot.Battle.ReticleScale.UpdateByModules(character.Data.slots[(int) character.Weapon.CurrentWeapon.slot].modules);
            Boot.UIRoot.HideSniperAim();
            Boot.UIRoot.Battle.BtnZoom.SetChecked(false);
        }

        public override void OnSniperAimButtonTap()
        {
            bool isCollimator =
                character.Data.slots[(int) character.Weapon.CurrentWeapon.slot].modules.Contains(WeaponModule.ColimatorAim);
            bool isOpticAim =
                character.Data.slots[(int) character.Weapon.CurrentWeapon.slot].modules.Contains(WeaponModule.OpticAim);
            if (character.Weapon.CurrentWeapon.View.hasSniperAim || isOpticAim || isCollimator)
            {
                Boot.UIRoot.Battle.SniperFPState = new SniperFPActiveSniperModeState();
            }
            else
            {
                Boot.UIRoot.Battle.SniperFPState = new SniperFPActiveSniperModeWithoutOptic();
            }
        }

        public override void OnChangeWeapon()
        {
            PlayerSlot playerSlot = character.Data.slots[(int) character.Weapon.CurrentWeapon.slot];
            Boot.UIRoot.Battle.ShowReticle();
            // The laser is set only when the slot has a module list, but UpdateByModules below
            // receives the list either way.
            if(playerSlot.modules != null)
                    Boot.UIRoot.Battle.ReticleScale.SetLaser(playerSlot.modules.Contains(WeaponModule.Lcu));
            Boot.UIRoot.Battle.ReticleScale.UpdateByModules(playerSlot.modules);
        }

        public override void OnInVehicle()
        {
            Boot.UIRoot.Battle.SniperFPState = new SniperFPInVehicle();
        }
    }
}
