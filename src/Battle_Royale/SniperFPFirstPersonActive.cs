/*
 * Unzoomed first-person state. After the base reset it switches the player to first person and
 * marks the view button and the shared flag as first person. CheckMelee runs on entry and after
 * each weapon change. For empty hands or a knife it uses the melee camera config with the view
 * pitched -19.13 degrees about X. Other weapons get the normal first-person config with no tilt,
 * and APC, tank or jeep machine gun slots get no change.
 */
using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    public class SniperFPFirstPersonActive : SniperFPDefaultState
    {
        #region Methods of Super Class SniperFPState

        public override void InitState()
        {
            // This has to come before the lines below, because the base method clears the flag
            // they set.
            base.InitState();
            Boot.NetGame.SelfPlayer.SetFirstPerson();
            Boot.UIRoot.Battle.BtnSwitchPersonView.SetChecked(true);
            Boot.UIRoot.Battle.switchPersonViewButtonChecked = true;
            CheckMelee();
        }

        public override void OnSwitchPersonViewButton()
        {
            Boot.UIRoot.Battle.SniperFPState = new SniperFPThirdPersonActive();
        }

        #endregion

        private void CheckMelee()
        {
            if (character.Weapon != null && character.Weapon.Slot.type != SlotType.APC &&
                character.Weapon.Slot.type != SlotType.Tank && character.Weapon.Slot.type != SlotType.JeepMachineGun)
            {
                if (character.Weapon.Slot.type == SlotType.Empty || character.Weapon.Slot.type == SlotType.Knife)
                {
                    Boot.CameraSetTarget(character.transform, Boot.CameraFPMeleeConfig);
                    character.Skin.View.transform.localRotation = Quaternion.Euler(new Vector3(-19.13f, 0, 0));
                }
                else
                {
                    Boot.CameraSetTarget(character.transform, Boot.CameraFPConfig);
                    character.Skin.View.transform.localRotation = Quaternion.identity;
                }
            }
        }

        public override void OnChangeWeapon()
        {
            base.OnChangeWeapon();
            CheckMelee();
        }
    }
}
