/*
 * Spawns a character's skin model and drives its Animator. SetSkin disposes the previous skin,
 * spawns the prefab under this transform, looks up hand and chest joints, adds an inactive jacket
 * and raises OnSkinChanged; once InitBodyCollidersConfig has run, that event rebuilds the limb
 * collider objects on the new model's bones. UpdateSkin forwards movement and the shoot and reload
 * flags to the animator only when they change, using cached last values. SetDeath sets _dead,
 * which stops most animator setters until the next SetSkin. OnDespawn removes the skin, jacket and
 * colliders.
 */
using System;
using System.Collections.Generic;
using Modules.Sound;
using UnityEngine;

namespace Battle_Royale
{
    public class CharSkin : BaseObj
    {
        public CharacterBodyCollidersConfig BodyCollidersConfig { get; private set; }

        public event Action OnSkinChanged;

        /// <summary>
        /// Holds, for each covered bone, the MeshRenderer of the first descendant of its spawned
        /// collider object; SetColliders fills it, and it is emptied whenever the colliders are
        /// disposed.
        /// </summary>
        public readonly Dictionary<HumanBodyBones, MeshRenderer> Limbs = new Dictionary<HumanBodyBones, MeshRenderer>();

        private SkinData skin;

        private GameObject view;

        /// <summary>
        /// animatorView sits on the spawned skin and is the one exposed as Animator; animator is on
        /// this object and only receives speed and the FP flag.
        /// </summary>
        private Animator animatorView;
        private Animator animator;

        private Transform leftHand;
        private Transform rightHand;

        private bool shoot;
        private bool autoShoot;

        private bool reload;

        private Transform _jacketParent;
        private CharacterJacket _jacket;

        /// <summary>
        /// These are the last values UpdateSkin sent, so unchanged values are not set again.
        /// ResetStates returns them to false and 0, so after a new skin or a death a speed of 0 is
        /// not re-sent, but any other value is.
        /// </summary>
        private bool _lastGrounded;
        private bool _lastJump;
        private float _lastSpeed;
        private bool _lastReload;
        private bool _lastAutoShoot;
        private bool _lastShoot;

        private bool _dead;
        private bool bodyCollidersInit;
        private List<GameObject> limbObjects = new List<GameObject>();

        public override int PreSpawn
        {
            get
            {
                return 8;
            }
        }

        public GameObject View => view;

        public Animator Animator => animatorView;

        public Transform LeftHand => leftHand;

        public Transform RightHand => rightHand;

        public CharacterJacket Jacket => _jacket;

        public CharAudio CharAudio { get; private set; }

        public bool Shoot => shoot;

        public void SetShoot(bool val)
        {
            shoot = val;
        }

        public bool AutoShoot => autoShoot;

        public void SetAutoShoot(bool val)
        {
            autoShoot = val;
        }

        public bool Reload => reload;

        public void SetReloadVal(bool val)
        {
            reload = val;
        }

        /// <summary>
        /// Returns the skin's speedBonus, or 1 when no skin is set.
        /// </summary>
        public float SpeedCoeff
        {
            get
            {
                if (skin != null)
                {
                    return skin.speedBonus;
                }

                return 1;
            }
        }

        protected override void OnDespawn()
        {
            DisposeSkin();

            DeinitBodyColliders();
        }

        /// <summary>
        /// Needs a skin, since bone transforms come from its Animator. Ten bones are covered, and
        /// Spine takes the chest prefab.
        /// </summary>
        public void SetColliders(CharacterBodyCollidersConfig config)
        {
            SetBoneCollider(config, HumanBodyBones.Head);
            SetBoneCollider(config, HumanBodyBones.Spine);
            SetBoneCollider(config, HumanBodyBones.LeftUpperArm);
            SetBoneCollider(config, HumanBodyBones.RightUpperArm);
            SetBoneCollider(config, HumanBodyBones.LeftLowerArm);
            SetBoneCollider(config, HumanBodyBones.RightLowerArm);
            SetBoneCollider(config, HumanBodyBones.RightLowerLeg);
            SetBoneCollider(config, HumanBodyBones.RightUpperLeg);
            SetBoneCollider(config, HumanBodyBones.LeftLowerLeg);
            SetBoneCollider(config, HumanBodyBones.LeftUpperLeg);
        }

        private void SetBoneCollider(CharacterBodyCollidersConfig config, HumanBodyBones bone)
        {
            // A bone that already has a collider is logged and skipped, so a second call without
            // disposing adds nothing.
            if(Limbs.ContainsKey(bone))
            {
                Debug.LogError(bone);
                return;
            }
            // Spawned objects are tracked in limbObjects for disposal and are placed on the bone
            // with no local offset or rotation.
            var col = Boot.Spawn(config.GetBone(bone));
            limbObjects.Add(col);
            col.transform.SetParent(Animator.GetBoneTransform(bone));
            col.transform.localPosition = Vector3.zero;
            col.transform.localRotation = Quaternion.identity;
            // GetComponentsInChildren includes the object's own Transform at index 0, so index 1
            // is its first descendant, which must exist.
            Limbs.Add(bone, col.GetComponentsInChildren<Transform>()[1].GetComponent<MeshRenderer>());
        }

        /// <summary>
        /// The jacket is despawned even without a skin; everything else is released only when a
        /// skin is set. The OnSkinChanged subscription survives, so the next SetSkin rebuilds the
        /// colliders.
        /// </summary>
        private void DisposeSkin()
        {
            if (_jacket != null)
            {
                _jacket.Despawn();
                _jacket = null;
            }

            if (skin == null)
            {
                return;
            }

            rightHand = null;
            leftHand = null;
            animator = null;
            Boot.Despawn(view);
            view = null;
            skin = null;
            shoot = false;
            autoShoot = false;
            reload = false;
            DisposeBodyColliders();
            ResetStates();
        }

        private void OnSkinChangeBodyColliders()
        {
            DisposeBodyColliders();
            SetColliders(BodyCollidersConfig);
        }

        public void InitBodyCollidersConfig(CharacterBodyCollidersConfig config)
        {
            BodyCollidersConfig = config;

            bodyCollidersInit = true;
            // Removing before adding keeps a single subscription however often this is called. The
            // colliders are then built at once, which needs the skin already set.
            OnSkinChanged -= OnSkinChangeBodyColliders;
            OnSkinChanged += OnSkinChangeBodyColliders;
            OnSkinChangeBodyColliders();
        }

        private void DeinitBodyColliders()
        {
            if(!bodyCollidersInit)
            {
                return;
            }

            OnSkinChanged -= OnSkinChangeBodyColliders;
            bodyCollidersInit = false;

            DisposeBodyColliders();
        }

        private void DisposeBodyColliders()
        {
            foreach(var col in limbObjects){
                Boot.Despawn(col);
            }
            limbObjects.Clear();
            Limbs.Clear();
        }

        private void ResetStates()
        {
            _lastGrounded = false;
            _lastJump = false;
            _lastSpeed = 0;
            _lastReload = false;
            _lastAutoShoot = false;
            _lastShoot = false;
        }

        public void SetSkin(SkinData skinData)
        {
            DisposeSkin();

            skin = skinData;
            view = Boot.Spawn(transform, skin.prefab);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            view.transform.localPosition = Vector3.zero;
            view.transform.localRotation = Quaternion.identity;

            var switchView = view.GetComponent<SwitchPersonView>();

            if (switchView != null)
            {
                switchView.ThirdPerson();
            }

            animatorView = view.GetComponent<Animator>();
            animator = GetComponent<Animator>();

            animatorView.applyRootMotion = false;

            // These joint paths must exist in the skin prefab; Find returns null for any missing
            // one.
            leftHand = view.transform.Find("Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Left_jnt/Arm_Left_jnt/Forearm_Left_jnt/Hand_Left_jnt");
            rightHand = view.transform.Find("Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Right_jnt/Arm_Right_jnt/Forearm_Right_jnt/Hand_Right_jnt");

            _jacketParent = view.transform.Find("Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt");
            // The jacket is spawned under the chest joint but starts inactive; UpdateJacket
            // toggles it.
            _jacket = Boot.Spawn<CharacterJacket>(_jacketParent);
            _jacket.Deactivate();

            CharAudio = view.GetComponent<CharAudio>();

            ResetStates();

            // Raised after animatorView and the joints are assigned, since the collider handler
            // reads bones from Animator.
            if (OnSkinChanged != null)
            {
                OnSkinChanged();
            }

            // Cleared last, which re-enables the guarded animator setters after a death.
            _dead = false;
        }

        public void SetEmodji(EmodjiData emodji)
        {
            animatorView.SetTrigger("Cancel_Emodji");
            animatorView.SetInteger("Emodji_Id", emodji.id);
            animatorView.SetTrigger("Emodji");
        }

        public void SetDirection(float x, float y)
        {
            if (!_dead)
            {
                animatorView.SetFloat("Direct_x_f", x);
                animatorView.SetFloat("Direct_y_f", y);
            }
        }

        public void SetSpeed(float val)
        {
            if (!_dead)
            {
                animatorView.SetFloat(AnimHash.Speed_f, val);
                animator.SetFloat(AnimHash.Speed_f, val);
            }
        }

        public void SetFP(bool val)
        {
            if (!_dead)
            {
                animator.SetBool("FP", val);
            }
        }

        public void SetJump(bool val)
        {
            if (!_dead)
            {
                animatorView.SetBool(AnimHash.Jump_b, val);
            }
        }

        public void SetGrounded(bool val)
        {
            if (!_dead)
            {
                animatorView.SetBool(AnimHash.Grounded, val);
            }
        }

        public void SetWeapon(AnimWeapon val)
        {
            if (!_dead)
            {
                animatorView.SetInteger(AnimHash.WeaponType_int, (int) val);
            }
        }

        public void SetMelee(AnimMelee val)
        {
            if (!_dead)
            {
                animatorView.SetInteger(AnimHash.MeleeType_int, (int) val);
            }
        }

        public void SetReload(bool val)
        {
            if (!_dead)
            {
                animatorView.SetBool(AnimHash.Reload_b, val);
                reload = val;
            }
        }

        public void SetBodyHorizontal(float val)
        {
            if (!_dead)
            {
                animatorView.SetFloat(AnimHash.Body_Horivontal_f, val);
            }
        }

        public void SetBodyVertical(float val)
        {
            if (!_dead)
            {
                animatorView.SetFloat(AnimHash.Body_Vertical_f, val);
            }
        }

        public void SetHeadHorizontal(float val)
        {
            if (!_dead)
            {
                animatorView.SetFloat(AnimHash.Head_Horivontal_f, val);
            }
        }

        public void SetHeadVertical(float val)
        {
            if (!_dead)
            {
                animatorView.SetFloat(AnimHash.Head_Vertical_f, val);
            }
        }

        /// <summary>
        /// Not guarded by _dead, which lets SetDeath clear the firing parameters.
        /// </summary>
        public void SetFire(bool val, bool auto = false)
        {
            animatorView.SetBool(AnimHash.Shoot_b, val);
            animatorView.SetBool(AnimHash.FullAuto_b, auto);

            shoot = val;
            autoShoot = auto;
        }

        public void ChangeWeapon()
        {
            animatorView.SetTrigger("Change_Weapon");
        }

        public void SetDeath()
        {
            _dead = true;
            // Integer Random.Range excludes its upper bound, so the death type is 1 or 2.
            animatorView.SetInteger(AnimHash.DeathType_int, UnityEngine.Random.Range(1, 3));
            animatorView.SetBool(AnimHash.Death_b, true);

            shoot = false;
            autoShoot = false;
            reload = false;
            SetFire(shoot, autoShoot);

            ResetStates();
        }

        /// <summary>
        /// Returns while dead. Otherwise each value goes to the animator only when it differs from
        /// the last one sent, and the shoot and reload flags set through the setters above are
        /// pushed the same way.
        /// </summary>
        public void UpdateSkin(float speed, bool grounded, bool doJump)
        {
            if (_dead)
            {
                return;
            }

            if (_lastSpeed != speed)
            {
                _lastSpeed = speed;
                SetSpeed(speed);
            }

            if (_lastGrounded != grounded)
            {
                _lastGrounded = grounded;
                SetGrounded(grounded);
            }

            if (_lastJump != doJump)
            {
                _lastJump = doJump;
                SetJump(doJump);
            }

            // Shoot and auto are compared and sent as a pair because SetFire sets both parameters.
            if (Shoot != _lastShoot || _lastAutoShoot != AutoShoot)
            {
                _lastShoot = Shoot;
                _lastAutoShoot = AutoShoot;
                SetFire(Shoot, AutoShoot);
            }

            if (_lastReload != Reload)
            {
                _lastReload = Reload;
                SetReload(Reload);
            }
        }

        public bool IsGrounded()
        {
            return animatorView.GetBool("Grounded");
        }

        public void UpdateJacket(bool enabledJacket)
        {
            // Unity's bool conversion is false for a destroyed jacket as well as for null.
            if (_jacket)
            {
                _jacket.gameObject.SetActive(enabledJacket);
            }
        }
    }
}
