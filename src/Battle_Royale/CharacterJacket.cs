/*
 * A spawnable jacket object exposing its serialized view; IsActive reports whether the local
 * player's character has jacket points above zero, and is false when there is no player or
 * character.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CharacterJacket : BaseObj
    {
        [SerializeField]
        private GameObject _view;

        public override int PreSpawn
        {
            get
            {
                return 8;
            }
        }

        public GameObject View => _view;

        public bool IsActive()
        {
            if (Boot.NetGame.SelfPlayer == null)
                return false;

            if (Boot.NetGame.SelfPlayer.Character == null)
                return false;

            return Boot.NetGame.SelfPlayer.Character.Jacket > 0;
        }
    }
}
