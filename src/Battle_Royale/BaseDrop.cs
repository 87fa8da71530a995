/*
 * A networked pickup container whose items arrive as a flat int array. NetWorldItemData checks the
 * array through NetWorldItemDataBase. If nothing usable is in it, the network object is destroyed;
 * otherwise a buffered RPC sends it so every client, including later joiners, fills data through
 * RpcWorldItemData. Spawn and despawn hook and unhook a trigger whose enter and exit events tell a
 * stepping character's Pickup about this drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale {
    public class BaseDrop : PhotonObj, IWorldItem {
        /// <summary>
        /// Child trigger whose enter and exit events drive pickup; it is active only between spawn
        /// and despawn.
        /// </summary>
        [SerializeField]
        private ColliderTrigger _trigger;
        private Animation illuminatorAnimation;
        private MapItemIlluminator mapItemIlluminator;

        /// <summary>
        /// Parsed items offered to characters; filled by RpcWorldItemData and cleared on both spawn
        /// and despawn so each spawn starts with an empty list.
        /// </summary>
        protected List<ItemData> data = new List<ItemData>(8);
        public List<ItemData> Data { get { return data; } }

        /// <summary>
        /// Undoes the subscriptions made in OnPhotonSpawn; without this the next spawn would add a
        /// second pair of handlers and pickup would run twice per step.
        /// </summary>
        protected override void OnPhotonDespawn() {
            _trigger.TriggerEnter -= OnTriggerEnterEvent;
            _trigger.TriggerExit -= OnTriggerExitEvent;
            _trigger.gameObject.SetActive(false);
            data.Clear();
        }

        /// <summary>
        /// Reuses an existing Animation component when there is one, sets the shared illuminator
        /// clip as its default, registers that clip under its own name and plays it.
        /// </summary>
        void InitIlluminator() {
            illuminatorAnimation = gameObject.GetComponent<Animation>();
            if (illuminatorAnimation == null) {
                illuminatorAnimation = gameObject.AddComponent<Animation>();
            }

            illuminatorAnimation.clip = Boot.Data.Game.illuminatorAnimation;
            illuminatorAnimation.AddClip(illuminatorAnimation.clip, illuminatorAnimation.clip.name);
            illuminatorAnimation.Play();

            mapItemIlluminator = gameObject.GetComponent<MapItemIlluminator>();
            if (mapItemIlluminator == null) {
                gameObject.AddComponent<MapItemIlluminator>();
            }
        }

        protected override void OnPhotonSpawn() {
            _trigger.TriggerEnter += OnTriggerEnterEvent;
            _trigger.TriggerExit += OnTriggerExitEvent;
            _trigger.gameObject.SetActive(true);
            photonView = GetComponent<PhotonView>();
            data.Clear();
            InitIlluminator();
        }

        /// <summary>
        /// Records are four ints: type, amount, itemID, flags. Ints left over past the last full
        /// record are ignored, so an array of 1 to 3 ints counts as empty. A record counts as
        /// non-empty if it is a weapon with itemID 0 or more, a medkit or jacket with amount above
        /// 0, or a module with nonzero flags. For example, {Medkit, 0, 7, 0} and {Weapon, 1, -1, 0}
        /// both leave empty true. Any other type throws.
        /// </summary>
        public static void NetWorldItemDataBase(int[] raw, out bool empty) {
            empty = true;
            int count = raw.Length / 4;

            for ( int i = 0; i < count; i++ ) {
                var type = (ItemType)raw[i * 4];
                var amount = raw[i * 4 + 1];
                var itemID = raw[i * 4 + 2];
                // flags for module
                var flags = raw[i * 4 + 3];

                switch ( type ) {
                    case ItemType.Weapon:
                        if ( itemID >= 0 ) {
                            empty = false;
                        }
                        break;
                    case ItemType.Medkit:
                        if ( amount > 0 ) {
                            empty = false;
                        }
                        break;
                    case ItemType.Jacket:
                        if ( amount > 0) {
                            empty = false;
                        }
                        break;
                    case ItemType.WeaponModule:
                        if (flags != 0) {
                            empty = false;
                        }
                        break;
                    default:
                        throw new Exception( "Unsupported Item Type " + type );
                }
            }
        }

        /// <summary>
        /// An empty or item-less array destroys the drop on all clients instead of broadcasting it.
        /// Otherwise the array goes out as a buffered RPC through the server, so clients that join
        /// later still receive it.
        /// </summary>
        public void NetWorldItemData( int[] raw ) {
            var empty = raw.Length == 0;

            if ( !empty ) {
                NetWorldItemDataBase(raw, out empty);
            }

            if ( empty ) {
                PhotonNetwork.Destroy( photonView );
                return;
            }

            photonView.RPC( "RpcWorldItemData", PhotonTargets.AllBufferedViaServer, raw );
        }

        /// <summary>
        /// Runs on every client, the sender included, because the RPC targets all.
        /// </summary>
        [PunRPC]
        public void RpcWorldItemData( int[] raw ) {
            DataUtils.ParseRawItemsData( raw, data );
        }

        /// <summary>
        /// Only colliders carrying a Character count; the character records this drop and refreshes
        /// its pickup state. The exit handler mirrors this with StepOutWorldItem.
        /// </summary>
        void OnTriggerEnterEvent(object sender, EventArgsGeneric<Collider> e) {
            var character = e.SomeObject.GetComponent<Character>();
            if ( character == null ) {
                return;
            }
            character.Pickup.StepOnWorldItem( this );
            character.Pickup.UpdatePickup();
        }

        void OnTriggerExitEvent(object sender, EventArgsGeneric<Collider> e) {
            var character = e.SomeObject.GetComponent<Character>();
            if ( character == null ) {
                return;
            }
            character.Pickup.StepOutWorldItem( this );
            character.Pickup.UpdatePickup();
        }

        /// <summary>
        /// Both ids return -1 while photonView is still null.
        /// </summary>
        public int OwnerId {
            get {
                if ( photonView != null ) {
                    return photonView.ownerId;
                }
                return -1;
            }
        }

        public int ViewId {
            get {
                if ( photonView != null ) {
                    return photonView.viewID;
                }
                return -1;
            }
        }
    }
}
