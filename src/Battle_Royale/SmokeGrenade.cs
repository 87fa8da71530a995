/*
 * Smoke grenade that detonates on its first collision rather than on a countdown. It plays smoke
 * for existingTime seconds and shows the aimWall object for aimWallExistingTime seconds, then
 * despawns. Both timers run on Boot, and Deinit cancels them there.
 */
using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    public class SmokeGrenade : Grenade
    {
        [SerializeField] private ParticleSystem smoke;
        [SerializeField] private float existingTime;
        [SerializeField] private float aimWallExistingTime;
        [SerializeField] private Transform aimWall;

        private Coroutine aimWallExistingCoroutine;
        private Coroutine existingCoroutine;

        /// <summary>
        /// Stops the smoke each time the pooled object is enabled.
        /// </summary>
        private void OnEnable()
        {
            smoke.Stop();
        }

        public override void Deinit()
        {
            if (aimWallExistingCoroutine != null)
            {
                Boot.Instance.StopCoroutine(aimWallExistingCoroutine);
            }
            
            aimWallExistingCoroutine = null;
            
            if (existingCoroutine != null)
            {
                Boot.Instance.StopCoroutine(existingCoroutine);
            }

            existingCoroutine = null;
            _character.GrenadeModule.OnCharDespawn -= Deinit;
            Despawn();
        }

        private void Update()
        {
            // Keeps aimWall facing world forward whatever the grenade's rotation.
            aimWall.LookAt(transform.position + Vector3.forward);
        }

        protected override void OnCollisionEnter(Collision col)
        {
            if (!isDetonate)
            {
                isDetonate = true;
                Explode();
            }
        }

        /// <summary>
        /// Left empty, so there is no timed detonation; only OnCollisionEnter calls Explode.
        /// </summary>
        public override void StartGrenadeCountdown()
        {
        }

        protected override void Explode()
        {
            smoke.Play();
            aimWall.gameObject.SetActive(true);
            aimWallExistingCoroutine = Boot.WaitTime(aimWallExistingTime, () => aimWall.gameObject.SetActive(false));
            existingCoroutine = Boot.WaitTime(existingTime, () =>
            {
                smoke.Stop();
                Despawn();
                _character.GrenadeModule.OnCharDespawn -= Deinit;
            });
        }
    }
}
