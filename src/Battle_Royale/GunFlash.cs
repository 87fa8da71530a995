/*
 * Plays and stops a muzzle-flash particle system assigned through SetFlash; Lock can suppress new
 * plays.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class GunFlash
    {
        private ParticleSystem _flash;
        private UIBattle _battle;

        private bool _lock = false;
        private bool _fire = false;

        public void Init()
        {
            _battle = Boot.Get<UIBattle>(null);
        }

        public void SetFlash(ParticleSystem flash) {
            _flash = flash;
        }
        public void Show()
        {
            _fire = true;
            // Does nothing without a flash or while locked; locking doesn't stop a flash that is
            // already playing.
            if(_flash == null || _lock)
                return;
            _flash.Play();
        }
        public void Hide()
        {
            _fire = false;
            if(_flash != null)
                _flash.Stop();
        }

        public void Lock(bool val)
        {
            Debug.Log("Lock : " + val);
            _lock = val;
            
        }
    }
}
