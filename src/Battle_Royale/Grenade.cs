/*
 * Pooled thrown grenade that also acts as the attacker for the damage it deals. Init binds it to
 * the throwing character, and Throw pushes it. Its first collision starts a timer of the weapon's
 * shot time, and when the timer ends Explode runs. Explode spawns the effect and, unless the
 * grenade is fake, sends one damage event to all players for each target in range, scaled by
 * distance. If the owner despawns first, Deinit stops the timer and despawns the grenade.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using Battle_Royale;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine;

namespace Battle_Royale
{
    public class Grenade : BaseObj, IAttacker
    {
        [SerializeField]
        private string name;

        [SerializeField]
        private GrenadeType type;

        public GrenadeType Type
        {
            get { return type; }
        }

        [SerializeField]
        private Rigidbody rigidbody;

        [SerializeField]
        protected new Collider collider;

        /// <summary>
        /// Looked up from the weapons data by the serialized name in Init; shot time, ranges and
        /// the view id come from it.
        /// </summary>
        protected WeaponData weaponData;

        protected Character _character;
        public int WeaponViewId { get { return weaponData.weaponID; } }

        public int Id { get; private set; }

        public Rigidbody Rigidbody
        {
            get { return rigidbody; }
        }
        /// <summary>
        /// A fake grenade shows the explosion but sends no damage.
        /// </summary>
        public bool isFake;

        public int OwnerId { get { return _character.OwnerId; } }
        public int ViewId { get { return _character.ViewId; } }
        public bool IsBot { get { return _character.IsBot; } }
        public Vector3 Pos { get { return gameObject.transform.position; } }
        public int GroupID { get { return Boot.IDCreator.GetGrenadeID(); } }

        /// <summary>
        /// Set on the first collision so later bounces do not restart the fuse; cleared in Init for
        /// pooled reuse.
        /// </summary>
        protected bool isDetonate = false;

        /// <summary>
        /// Init must run before Throw or any collision, because both read weaponData and the
        /// character.
        /// </summary>
        public virtual void Init(Character character)
        {
            weaponData = Boot.Data.Weapons.GetWeapon(name);
            Rigidbody.velocity = Vector3.zero;
            Rigidbody.angularVelocity = Vector3.zero;
            _character = character;
            // Removing the handler before adding it keeps a single subscription when a pooled
            // grenade is reused.
            _character.GrenadeModule.OnCharDespawn -= Deinit;
            _character.GrenadeModule.OnCharDespawn += Deinit;

            transform.rotation = Quaternion.identity;

            isDetonate = false;
        }

        /// <summary>
        /// Stopping the pending timer first keeps Explode from running on a grenade that is already
        /// despawned.
        /// </summary>
        public virtual void Deinit()
        {
            if (waitExplodeCoroutine != null)
            {
                Boot.Instance.StopCoroutine(waitExplodeCoroutine);
            }
            waitExplodeCoroutine = null;
            _character.GrenadeModule.OnCharDespawn -= Deinit;
            Despawn();
        }

        protected virtual void OnCollisionEnter(Collision col)
        {
            if (!isDetonate)
            {
                isDetonate = true;
                waitExplodeCoroutine = Boot.WaitTime(weaponData.shotTime, () =>
                {
                    Explode();
                });
            }
        }
        public void SetID(GrenadeIDCreator grenadeIDCreator)
        {
            Id = grenadeIDCreator.GetId();
        }

        private Coroutine waitExplodeCoroutine;
        public virtual void StartGrenadeCountdown()
        {
        }

        /// <summary>
        /// Force scales with the weapon's max range, so a longer range throws harder.
        /// </summary>
        public void Throw(Vector3 direction)
        {
            Rigidbody.AddForce(direction * weaponData.maxRange);
            Rigidbody.angularVelocity = new Vector3(
                10 * direction.y,
                10 * direction.y,
                10 * direction.y
                );
        }

        /// <summary>
        /// Damage as a fraction of the target's max health, from the inner zone outward.
        /// </summary>
        public const float FULL_DAMAGE_PERCENT = 0.5f;
        public const float HALF_LARGE_DAMAGE_PERCENT = 0.4f;
        public const float HALF_MIDDLE_DAMAGE_PERCENT = 0.3f;
        public const float HALF_SMALL_DAMAGE_PERCENT = 0.2f;

        protected virtual void Explode()
        {
            Boot.Data.Game.SpawnExplosionByName("GrenadeFX", gameObject.transform.position, Vector3.up);
            if (!isFake)
            {
                // Each collider in the effective range is checked. A target with several colliders
                // is handled once, because of the targets list.
                var colliders = Physics.OverlapSphere(gameObject.transform.position, weaponData.effectiveRange);
                var targets = new List<ITarget>();
                foreach (var col in colliders)
                {
                    var target = col.GetComponent<ITarget>();

                    if (target == null)
                    {
                        continue;
                    }

                    if (targets.Contains(target))
                    {
                        continue;
                    }

                    // Inside half the range the fraction is 0.5. Past that, each band is one sixth
                    // of the range. With range 12: below 6 gives 0.5, 6 to 8 gives 0.4, 8 to 10
                    // gives 0.3, and beyond gives 0.2.
                    var damagePercent = FULL_DAMAGE_PERCENT;
                    var distance = Vector3.Distance(transform.position, target.transform.position);
                    var fullDamageDistance = weaponData.effectiveRange / 2f;

                    if (distance >= fullDamageDistance)
                    {
                        var damageOffset = fullDamageDistance / 3f;
                        if (distance <= fullDamageDistance + damageOffset) //half large
                        {
                            damagePercent = HALF_LARGE_DAMAGE_PERCENT;
                        }
                        else if (distance <= fullDamageDistance + damageOffset * 2f) //half middle
                        {
                            damagePercent = HALF_MIDDLE_DAMAGE_PERCENT;
                        }
                        else //half small
                        {
                            damagePercent = HALF_SMALL_DAMAGE_PERCENT;
                        }
                    }
                    // All values are sent as shorts. A target with 100 max health at 0.4 gets 40
                    // damage.
                    var sendData = new object[] {
                    (short)_character.ViewId,
                    (short)target.ViewId,
                    (short)System.Math.Round(target.MaxHealth * damagePercent, 0),
                    (short)Id};

                    CustomEvents.EventDispatcher.Send(CustomEvents.EventName.UseGrenade, CustomEvents.SendingTargets.ToAll, new object[] { GrenadeNetActionType.GrenadeDamage, sendData });
                    targets.Add(target);
                }
            }

            Despawn();
            // Unsubscribes after despawning so a later owner despawn does not run Deinit on this
            // grenade again.
            _character.GrenadeModule.OnCharDespawn -= Deinit;
        }

        Transform IAttacker.transform
        {
            get { return transform; }
        }
    }
}
