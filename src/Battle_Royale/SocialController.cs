/*
 * Starts authentication of the local user through Unity's Social API; the callback only logs
 * whether it succeeded.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class SocialController
    {
        public SocialController() { }

        public virtual void Init()
        {
            Social.localUser.Authenticate(onProcessAuthentication);
        }

        private void onProcessAuthentication(bool success)
        {
            Debug.Log("onProcessAuthentication: " + success);
        }

    }
}
