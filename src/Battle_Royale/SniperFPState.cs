/*
 * Base of the aim and view state machine held by UIBattle. Every hook is an empty virtual method,
 * so a state ignores any event it does not override.
 */
using System;

namespace Battle_Royale
{
    [Serializable]
    public class SniperFPState
    {
        public virtual void InitState() { }

        public virtual void OnSwitchPersonViewButton() { }
        
        public virtual void OnSniperAimButtonTap() { }
        
        public virtual void OnChangeWeapon() { }
        
        public virtual void OnInVehicle() { }
        
        public virtual void OnOutVehicle() { }
    }
}
