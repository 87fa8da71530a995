/*
 * Fire grenade that starts burning on its first collision instead of exploding. On the owning
 * client, the fire zone is enabled and targets already inside it are burned, and MolotovFire
 * passes entering targets to BurnTarget. Each burned target gets one instant hit of 20% of its
 * MaxHealth and then periodic 1% ticks, all sent as GrenadeDamage events. After
 * weaponData.shotTime seconds, no new targets are accepted, and the object despawns once every
 * running burn has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Battle_Royale
{
    public class Molotov : Grenade
    {
        [SerializeField] private MolotovFire molotovFire;
        [SerializeField] private ParticleSystem fire;
        [SerializeField] private MeshRenderer renderer;
        
        /// <summary>
        /// Fractions of the target's MaxHealth. With MaxHealth 100, the instant hit is 20 and each
        /// tick is 1, rounded and sent as shorts.
        /// </summary>
        public const float INSTANT_DAMAGE_PERCENT = 0.2f;
        public const float TICK_DAMAGE_PERCENT    = 0.01f;

        private Coroutine waitBurningTargetsAndDespawnCoroutine;
        private Coroutine stopBurningCoroutine;
        /// <summary>
        /// One running Burning coroutine per target; despawn waits until this is empty.
        /// </summary>
        private Dictionary<ITarget, Coroutine> burningTargetCoroutines = new Dictionary<ITarget, Coroutine>();
        /// <summary>
        /// Targets that have already taken the instant hit during their current burn.
        /// </summary>
        private List<ITarget> damagedTargets = new List<ITarget>();
        private bool isBurning = true;

        /// <summary>
        /// Resets a pooled instance: visible, collidable, physics on, flames stopped and the fire
        /// zone inactive.
        /// </summary>
        public override void Init(Character character)
        {
            base.Init(character);
            isBurning = true;

            collider.enabled  = true;
            renderer.enabled  = true;

            fire.Stop();
            Rigidbody.isKinematic = false;
            molotovFire.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Stops the burn timer (started on Boot.Instance, so it is stopped there), the despawn
        /// wait and every per-target burn, then despawns at once without waiting for the burns.
        /// </summary>
        public override void Deinit()
        {
            if (waitBurningTargetsAndDespawnCoroutine != null)
            {
                StopCoroutine(waitBurningTargetsAndDespawnCoroutine);
            }
            waitBurningTargetsAndDespawnCoroutine = null;

            if (stopBurningCoroutine != null)
            {
                Boot.Instance.StopCoroutine(stopBurningCoroutine);
            }
            stopBurningCoroutine = null;

            foreach (var burningTargetCoroutine in burningTargetCoroutines)
            {
                StopCoroutine(burningTargetCoroutine.Value);
            }

            burningTargetCoroutines.Clear(); 
            damagedTargets.Clear();
            
            DespawnAll();
        }

        /// <summary>
        /// Only the first collision starts burning.
        /// </summary>
        protected override void OnCollisionEnter(Collision col)
        {
            if (!isDetonate)
            {
                isDetonate = true;
                StartBurning();
            }
        }

        /// <summary>
        /// Ignores the call once burning has ended, on non-owning clients, and for dead or inactive
        /// targets.
        /// </summary>
        public void BurnTarget(ITarget target)
        {
            if (!isBurning)
            {
                return;
            }

            if (isFake)
            {
                return;
            }

            if (target.IsDead)
            {
                return;   
            }

            if (!target.transform.gameObject.activeInHierarchy)
            {
                return;
            }

            // Restarting replaces the target's burn, so its tick count starts over for as long as
            // it stays in the fire.
            if(burningTargetCoroutines.ContainsKey(target))
            {
                StopCoroutine(burningTargetCoroutines[target]);
                burningTargetCoroutines[target] = StartCoroutine(Burning(target));
            } else
            {
                burningTargetCoroutines.Add(target, StartCoroutine(Burning(target)));
            }

            // The instant hit goes out once per burn. The entry is removed only when Burning runs
            // to completion, so a target re-entering during a restarted burn is not hit again.
            if (damagedTargets.Contains(target))
            {
                return;
            }
            
            damagedTargets.Add(target);
            var content = new object[] {
                (short) _character.ViewId, (short) target.ViewId, (short) Mathf.Round(target.MaxHealth * INSTANT_DAMAGE_PERCENT), 
                        (short) Id
            };
            CustomEvents.EventDispatcher.Send(CustomEvents.EventName.UseGrenade, CustomEvents.SendingTargets.ToAll, 
                new object[] {GrenadeNetActionType.GrenadeDamage, content});
        }

        private void StartBurning()
        {
            // With the default SetParent, the zone keeps its world position after detaching, and
            // LookAt points it along world forward whatever way the bottle landed.
            molotovFire.transform.SetParent(transform.parent);
            molotovFire.transform.LookAt(molotovFire.transform.position + Vector3.forward);
            fire.Play();
            Rigidbody.isKinematic = true;
            renderer.enabled      = false;
            collider.enabled      = false;
            isBurning             = true;

            // Burning lasts weaponData.shotTime seconds; the timer runs on Boot, which Deinit
            // takes into account.
            stopBurningCoroutine = Boot.WaitTime(weaponData.shotTime, StopBurning);

            if (!isFake)
            {
                molotovFire.gameObject.SetActive(true);
                // Checks the zone at once for targets inside it, with lossyScale passed as the box
                // half extents and only the player layer tested. A target also reported by the
                // trigger just has its burn restarted.
                var collisions = Physics.OverlapBox(molotovFire.transform.position, molotovFire.transform.lossyScale, molotovFire.transform.rotation, Boot.LayerPlayer);
                foreach (var col in collisions)
                {
                    var target = col.GetComponent<ITarget>();
                    if (target == null)
                    {
                        continue;
                    }
                    BurnTarget(target);
                }
            }
        }

        /// <summary>
        /// New targets are refused from here on; existing burns run to their end before the
        /// despawn.
        /// </summary>
        private void StopBurning()
        {
            isBurning = false;
            waitBurningTargetsAndDespawnCoroutine = StartCoroutine(WaitBurningTargetAndDespawn());
        }

        private IEnumerator WaitBurningTargetAndDespawn()
        {
            while (burningTargetCoroutines.Count > 0)
            {
                yield return null;
            }

            DespawnAll();
        }

        /// <summary>
        /// Puts the fire zone back under the bottle so it is pooled with it, then despawns and
        /// stops listening for the owner's despawn.
        /// </summary>
        private void DespawnAll()
        {
            molotovFire.transform.SetParent(transform);
            molotovFire.gameObject.SetActive(false);
            Despawn();
            _character.GrenadeModule.OnCharDespawn -= Deinit;
        }

        /// <summary>
        /// The tick count is reloadTime divided by shotDelay, rounded; for example, 3 s with a 0.5
        /// s delay gives 6 ticks of 1% MaxHealth each. Missing, dead or inactive targets skip a
        /// tick, but the count still advances.
        /// </summary>
        private IEnumerator Burning(ITarget target)
        {
            var time = weaponData.reloadTime;
            var ticks = (int) System.Math.Round(time / weaponData.shotDelay);
            for (var i = 0; i < ticks; i++)
            {
                var tickTime = new WaitForSeconds(weaponData.shotDelay);
                yield return tickTime;

                if (target == null)
                {
                    continue;
                }

                if (target.IsDead)
                {
                    continue;
                }

                if (!target.transform.gameObject.activeInHierarchy)
                {
                    continue;
                }
                
                var content = new object[] {
                    (short) _character.ViewId, (short) target.ViewId, (short) Mathf.Round(target.MaxHealth * TICK_DAMAGE_PERCENT), (short) Id
                };
                CustomEvents.EventDispatcher.Send(CustomEvents.EventName.UseGrenade, CustomEvents.SendingTargets.ToAll, 
                    new object[] {GrenadeNetActionType.GrenadeDamage, content});
            }
            // Removing both entries ends this burn, allows a new instant hit for the target and
            // lets the despawn wait finish.
            damagedTargets.Remove(target);
            burningTargetCoroutines.Remove(target);
        }
    }
}
