/*
 * Zoom state for weapons with no scope or sight. Entering it shows the reticle and the right hand,
 * hides the aim overlay, eases the camera with SetFovSmoothly(50, 10) and keeps the view chosen by
 * switchPersonViewButtonChecked. Zoom taps, weapon changes and vehicle entry use the inherited
 * scoped-state handlers.
 */
using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    public class SniperFPActiveSniperModeWithoutOptic : SniperFPActiveSniperModeState
    {
        public override void InitState()
        {
            Boot.UIRoot.Battle.ReticleScale.gameObject.SetActive(true);
            Character character = Boot.NetGame.SelfPlayer.Character;
            Boot.UIRoot.HideSniperAim();
            Boot.CamMain.SetFovSmoothly(50, 10);
            character.Skin.RightHand.gameObject.SetActive(true);
            if (Boot.UIRoot.Battle.switchPersonViewButtonChecked)
            {
                Boot.NetGame.SelfPlayer.SetFirstPerson();
            }
            else
            {
                Boot.NetGame.SelfPlayer.SetThirdPerson();
            }
        }

        /// <summary>
        /// Unlike the parent, the view changes immediately, and the button check and the flag are
        /// kept in step.
        /// </summary>
        public override void OnSwitchPersonViewButton()
        {
            if (Boot.UIRoot.Battle.switchPersonViewButtonChecked)
            {
                Boot.NetGame.SelfPlayer.SetThirdPerson();
                Boot.UIRoot.Battle.BtnSwitchPersonView.SetChecked(false);
                Boot.UIRoot.Battle.switchPersonViewButtonChecked = false;
            }
            else
            {
                Boot.NetGame.SelfPlayer.SetFirstPerson();
                Boot.UIRoot.Battle.BtnSwitchPersonView.SetChecked(true);
                Boot.UIRoot.Battle.switchPersonViewButtonChecked = true;
            }
        }
    }
}
