/*
 * Unzoomed third-person state. After the base reset it switches the player to third person,
 * unchecks the view button and clears the shared flag. The view button moves to the first-person
 * state.
 */
using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    public class SniperFPThirdPersonActive : SniperFPDefaultState
    {
        public override void InitState()
        {
            base.InitState();
            Boot.NetGame.SelfPlayer.SetThirdPerson();
            Boot.UIRoot.Battle.BtnSwitchPersonView.SetChecked(false);
            Boot.UIRoot.Battle.switchPersonViewButtonChecked = false;
        }

        public override void OnSwitchPersonViewButton()
        {
            Boot.UIRoot.Battle.SniperFPState = new SniperFPFirstPersonActive();
        }
    }
}
