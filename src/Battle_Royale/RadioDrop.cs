/*
 * Animates a networked supply crate falling under a parachute: an RPC places it above the target
 * point, and a per-frame countdown lowers it until the fall time runs out.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class RadioDrop : BaseDrop
    {
        [SerializeField] private GameObject parachute;


        /// <summary>
        /// Remaining fall time in seconds; any negative value means the crate is not falling.
        /// Example: height 100 and speed 10 give 10 seconds at 10 units per second, ending near
        /// dropPos.
        /// </summary>
        protected float dropping = -1; 

        protected override void OnPhotonDespawn()
        {
            base.OnPhotonDespawn();

            parachute.gameObject.SetActive(false);
            dropping = -1;
        }

        // Call instead of spawn
        protected override void OnPhotonSpawn()
        {
            base.OnPhotonSpawn();

            parachute.gameObject.SetActive(false);
            dropping = -1;
        }

        public void NetRadioDrop(Vector3 dropPos)
        {
            // Buffered via the server, so players who join later also run the drop.
            photonView.RPC("RpcRadioDrop",PhotonTargets.AllBufferedViaServer, dropPos);
        }

        [PunRPC]
        public void RpcRadioDrop(Vector3 dropPos)
        {
            parachute.gameObject.SetActive(true);
            transform.position = dropPos + Vector3.up * Boot.Starter.radioDropHeight;
            dropping = Boot.Starter.radioDropHeight/Boot.Starter.radioDropSpeed;
        }

        protected virtual void Update()
        {
            if (dropping < 0) return;

            transform.Translate(0, -Boot.Starter.radioDropSpeed * Time.deltaTime, 0);
            dropping -= Time.deltaTime;

            if (dropping < 0)
            {
                parachute.gameObject.SetActive(false);
            }
        }
    }
}
