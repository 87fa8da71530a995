/*
 * Runs a character's grenade throws as a two-step network exchange and applies grenade damage to
 * that character. A UseGrenade event naming a throw type and this character's view id puts a
 * grenade model in the right hand, triggers the throw animation and installs a callback on the
 * character audio. When that callback runs on the owning client, it broadcasts a matching mirror
 * action carrying the camera's vertical aim, and each receiving module for that character spawns
 * the real projectile through ThrowGrenade. Thrown grenades are kept in ActiveGrenades under ids
 * from a per-module GrenadeIDCreator, so a later GrenadeDamage event can find the attacker on the
 * owner's module. ModuleAvailable is false while the animator's grenade state is active.
 */
using System;
using Battle_Royale;
using UnityEngine;
using System.Collections.Generic;

namespace Battle_Royale
{
    /// <summary>
    /// Hands out increasing grenade ids. The first id after construction or Reset is 1, because
    /// GetId increments before returning.
    /// </summary>
    [System.Serializable]
    public class GrenadeIDCreator
    {
        /// <summary>
        /// Highest id issued or reported through CheckID; the next GetId returns one more than
        /// this.
        /// </summary>
        private int maximumID;

        public int GetId() {
            maximumID ++;
            return maximumID;
        }

        /// <summary>
        /// Raises the counter to an id seen from elsewhere, so later local ids start above it. For
        /// example, with maximumID 3, CheckID(7) makes the next GetId return 8, while CheckID(2)
        /// changes nothing.
        /// </summary>
        public void CheckID(int id)
        {
            maximumID = maximumID < id ? id : maximumID;
        }

        public void Reset() {
            maximumID = 0;
        }
    }

    public class GrenadeModule : BaseObj
    {
        private Character _character;
        /// <summary>
        /// Grenades thrown by this character, keyed by grenade id. OnGrenadeDamageEvent running on
        /// other characters' modules reads this and also adds FakeGrenade entries for ids this
        /// client never spawned.
        /// </summary>
        public readonly Dictionary<int, IAttacker> ActiveGrenades = new Dictionary<int, IAttacker>();
        private GrenadeIDCreator _grenadeIDCreator = new GrenadeIDCreator();
        private GrenadeAnimationBehaviour grenadeAnimationBehaviour;

        /// <summary>
        /// False between the enter and exit callbacks of the grenade animation state; the handlers
        /// attached in InitializeAnimatorBehaviour set it.
        /// </summary>
        public bool ModuleAvailable { get; private set; }

        /// <summary>
        /// Grenade model currently held in the character's right hand, or null.
        /// </summary>
        private GameObject view;

        /// <summary>
        /// Raised first in Deinit, while _character is still set; Molotov and SmokeGrenade remove
        /// their Deinit from it when they despawn.
        /// </summary>
        public event Action OnCharDespawn;

        /// <summary>
        /// Binds the module to a character. Removing the skin-change handler before adding it keeps
        /// a single subscription when Init runs again on a reused module, and any held view is
        /// despawned so the hand starts empty.
        /// </summary>
        public void Init(Character character)
        {
            _character = character;
            ModuleAvailable = true;
            InitializeAnimatorBehaviour();
            _character.Skin.OnSkinChanged -= InitializeAnimatorBehaviour;
            _character.Skin.OnSkinChanged += InitializeAnimatorBehaviour;

            DespawnGrenadeView();
        }

        /// <summary>
        /// Invokes OnCharDespawn before clearing _character so listeners can still reach the
        /// character; the hand model is removed afterwards.
        /// </summary>
        public void Deinit() {
            OnCharDespawn?.Invoke();
            _character.Skin.OnSkinChanged -= InitializeAnimatorBehaviour;
            _character = null;

            DespawnGrenadeView();
        }

        /// <summary>
        /// Fetches the GrenadeAnimationBehaviour from the current skin's animator, so it is redone
        /// on every skin change. The behaviour's Init clears both of its events, so after each call
        /// exactly one pair of ModuleAvailable toggles is attached rather than an accumulating set.
        /// </summary>
        private void InitializeAnimatorBehaviour() {
            grenadeAnimationBehaviour = _character.Skin.Animator.GetBehaviour<GrenadeAnimationBehaviour>();
            grenadeAnimationBehaviour.Init(_character);
            grenadeAnimationBehaviour.OnStateEnterAction += () => ModuleAvailable = false;
            grenadeAnimationBehaviour.OnStateExitAction += () => ModuleAvailable = true;
        }

        /// <summary>
        /// Event subscriptions follow the component's enabled state, not Init and Deinit.
        /// </summary>
        void OnEnable()
        {
            InitializeGrenadeEvents();
        }

        void OnDisable()
        {
            DeinitializeGrenadeEvents();
        }

        /// <summary>
        /// All nine handlers listen to the same UseGrenade event. Each one reads the action type
        /// from argument 0 and returns unless it matches, so one message is offered to all nine and
        /// at most the matching one acts.
        /// </summary>
        private void InitializeGrenadeEvents()
        {
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnThrowGrenade);
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnThrowSmokeGrenade);
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnThrowMolotov);
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnGrenadeDamageEvent);
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnGrenadeThrowMirrorAction);
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnSmokeGrenadeThrowMirrorAction);
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnMolotovThrowMirrorAction);
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnThrowFlashGrenade);
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.UseGrenade, OnFlashGrenadeThrowMirrorAction);
        }

        /// <summary>
        /// Must match InitializeGrenadeEvents handler for handler, or a disabled module would keep
        /// receiving UseGrenade messages.
        /// </summary>
        private void DeinitializeGrenadeEvents()
        {
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnThrowGrenade);
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnThrowSmokeGrenade);
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnThrowMolotov);
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnGrenadeDamageEvent);
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnGrenadeThrowMirrorAction);
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnSmokeGrenadeThrowMirrorAction);
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnMolotovThrowMirrorAction);
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnThrowFlashGrenade);
            CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.UseGrenade, OnFlashGrenadeThrowMirrorAction);
        }

        /// CustomEvents Grenade Handlers
        private void OnThrowGrenade(CustomEvents.BBParams args)
        {
            // First step of a throw: content[0] holds the throwing character's view id as a short,
            // and only that character's module goes on.
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.GrenadeThrow)
            {
                return;
            }

            var content = (object[]) args.Array[1];
            var characterViewId = (short) content[0];
            if (characterViewId != _character.ViewId)
            {
                return;
            }

            SpawnGrenadeView("Grenade");
            // Runs later, when CharAudio invokes it, and replaces any callback left from an
            // earlier throw. It drops the hand model on every client, but only the owning client
            // (IsMine) broadcasts the mirror action, so the projectile is spawned from a single
            // message.
            _character.Skin.CharAudio.throwGrenadeAction = () =>
            {
                DespawnGrenadeView();
                if (!_character.IsMine)
                {
                    return;
                }
                // The payload is the view id and the y component of the camera's forward vector,
                // which the mirror handler uses as the vertical part of the throw direction.
                var throwContent = new object[]
                {
                    (short) _character.ViewId, Boot.CommonCamera.CamSlot.forward.y
                };
                CustomEvents.EventDispatcher.Send(CustomEvents.EventName.UseGrenade, CustomEvents.SendingTargets.ToAll,
                    new object[] {GrenadeNetActionType.GrenadeThrowMirrorAction, throwContent});
            };
            _character.Skin.Animator.SetTrigger("ThrowGrenade");
        }

        private void OnGrenadeThrowMirrorAction(CustomEvents.BBParams args)
        {
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.GrenadeThrowMirrorAction)
            {
                return;
            }

            // content[0] is the thrower's view id and content[1] the vertical aim, both sent by
            // the throw callback above.
            var content = (object[]) args.Array[1];
            var characterViewId = (short) content[0];
            var verticalAngle = (float) content[1];
            
            if (characterViewId != _character.ViewId)
            {
                return;
            }

            // Combines the character's horizontal facing with the sender's camera pitch component.
            // The result isn't normalized here; for example, facing (0,0,1) with y 0.5 gives
            // (0,0.5,1).
            var horizontalForward = _character.transform.forward;
            var direction = new Vector3(horizontalForward.x, verticalAngle, horizontalForward.z);

            // The prefab path picks the grenade kind; the other mirror handlers differ only in
            // this path and in their action type.
            var grenade = Boot.Spawn<Grenade>("Grenades/Grenade");
            ThrowGrenade(grenade, direction);
        }

        /// <summary>
        /// Same flow as OnThrowGrenade with the SmokeGrenade hand model. The trigger is set before
        /// the callback is installed, and the broadcast type is SmokeGrenadeThrowMirrorAction.
        /// </summary>
        private void OnThrowSmokeGrenade(CustomEvents.BBParams args)
        {
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.SmokeGrenadeThrow)
            {
                return;
            }

            var content = (object[]) args.Array[1];
            var characterViewId = (short) content[0];
            if (characterViewId != _character.ViewId)
            {
                return;
            }

            SpawnGrenadeView("SmokeGrenade");
            _character.Skin.Animator.SetTrigger("ThrowGrenade");
            _character.Skin.CharAudio.throwGrenadeAction = () =>
            {
                DespawnGrenadeView();
                if (!_character.IsMine)
                {
                    return;
                }
                var throwContent = new object[]
                {
                    (short) _character.ViewId, Boot.CommonCamera.CamSlot.forward.y
                };
                CustomEvents.EventDispatcher.Send(CustomEvents.EventName.UseGrenade, CustomEvents.SendingTargets.ToAll,
                    new object[] {GrenadeNetActionType.SmokeGrenadeThrowMirrorAction, throwContent});
            };
        }

        private void OnSmokeGrenadeThrowMirrorAction(CustomEvents.BBParams args)
        {
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.SmokeGrenadeThrowMirrorAction)
            {
                return;
            }
            
            var content = (object[]) args.Array[1];
            var characterViewId = (short) content[0];
            var verticalAngle = (float) content[1];
            if (characterViewId != _character.ViewId)
            {
                return;
            }

            var horizontalForward = _character.transform.forward;
            var direction = new Vector3(horizontalForward.x, verticalAngle, horizontalForward.z);

            var grenade = Boot.Spawn<Grenade>("Grenades/SmokeGrenade");
            ThrowGrenade(grenade, direction);
        }

        /// <summary>
        /// Same flow as OnThrowSmokeGrenade with the Molotov hand model and the
        /// MolotovThrowMirrorAction broadcast.
        /// </summary>
        private void OnThrowMolotov(CustomEvents.BBParams args)
        {
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.MolotovThrow)
            {
                return;
            }

            var content = (object[]) args.Array[1];
            var characterViewId = (short) content[0];
            if (characterViewId != _character.ViewId)
            {
                return;
            }

            SpawnGrenadeView("Molotov");
            _character.Skin.Animator.SetTrigger("ThrowGrenade");

            _character.Skin.CharAudio.throwGrenadeAction = () =>
            {
                DespawnGrenadeView();
                if (!_character.IsMine)
                {
                    return;
                }
                var throwContent = new object[]
                {
                    (short) _character.ViewId, Boot.CommonCamera.CamSlot.forward.y
                };
                CustomEvents.EventDispatcher.Send(CustomEvents.EventName.UseGrenade, CustomEvents.SendingTargets.ToAll,
                    new object[] {GrenadeNetActionType.MolotovThrowMirrorAction, throwContent});
            };
        }

        private void OnMolotovThrowMirrorAction(CustomEvents.BBParams args)
        {
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.MolotovThrowMirrorAction)
            {
                return;
            }

            var content = (object[]) args.Array[1];
            var characterViewId = (short) content[0];
            var verticalAngle = (float) content[1];
            if (characterViewId != _character.ViewId)
            {
                return;
            }

            var horizontalForward = _character.transform.forward;
            var direction = new Vector3(horizontalForward.x, verticalAngle, horizontalForward.z);

            var grenade = Boot.Spawn<Grenade>("Grenades/Molotov");
            ThrowGrenade(grenade, direction);
        }

        /// <summary>
        /// Same flow with the FlashGrenade hand model; its mirror type is FlashGrenadeThrowMirror.
        /// </summary>
        private void OnThrowFlashGrenade(CustomEvents.BBParams args)
        {
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.FlashGrenadeThrow)
            {
                return;
            }

            var content = (object[]) args.Array[1];
            var characterViewId = (short) content[0];
            if (characterViewId != _character.ViewId)
            {
                return;
            }

            SpawnGrenadeView("FlashGrenade");
            _character.Skin.Animator.SetTrigger("ThrowGrenade");

            _character.Skin.CharAudio.throwGrenadeAction = () =>
            {
                DespawnGrenadeView();
                if (!_character.IsMine)
                {
                    return;
                }
                var throwContent = new object[]
                {
                    (short) _character.ViewId, Boot.CommonCamera.CamSlot.forward.y
                };
                CustomEvents.EventDispatcher.Send(CustomEvents.EventName.UseGrenade, CustomEvents.SendingTargets.ToAll,
                    new object[] {GrenadeNetActionType.FlashGrenadeThrowMirror, throwContent});
            };
        }

        private void OnFlashGrenadeThrowMirrorAction(CustomEvents.BBParams args)
        {
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.FlashGrenadeThrowMirror)
            {
                return;
            }
            
            var content = (object[]) args.Array[1];
            var characterViewId = (short) content[0];
            var verticalAngle = (float) content[1];
            if (characterViewId != _character.ViewId)
            {
                return;
            }

            var horizontalForward = _character.transform.forward;
            var direction = new Vector3(horizontalForward.x, verticalAngle, horizontalForward.z);

            var grenade = Boot.Spawn<Grenade>("Grenades/FlashGrenade");
            ThrowGrenade(grenade, direction);
        }

        /// <summary>
        /// Shared by all four mirror handlers. It initialises the projectile for this character,
        /// gives it an id from this module's creator and registers it; if the id is already
        /// present, the existing entry is kept.
        /// </summary>
        void ThrowGrenade(Grenade grenade, Vector3 direction)
        {
            grenade.Init(_character);
            grenade.SetID(_grenadeIDCreator);

            if (!ActiveGrenades.ContainsKey(grenade.Id))
            {
                ActiveGrenades.Add(grenade.Id, grenade);
            }

            // The start point is 4 units above the skin's position, not the hand model's position.
            grenade.transform.position = _character.Skin.transform.position + (Vector3.up * 4);
            grenade.Throw(direction);
            // Marks copies on non-owning clients; Molotov checks this before applying any damage.
            grenade.isFake = !_character.IsMine;
            grenade.StartGrenadeCountdown();

            // Only the owner's profile count drops, and it never goes below zero because the
            // decrement requires a count above 0; for example, a count of 1 becomes 0, and a count
            // of 0 stays 0.
            if (_character.IsMine && Boot.Data.Profile.GetGrenadeCount(grenade.Type) > 0)
            {
                Boot.Data.SetGrenadesByType(grenade.Type, (Boot.Data.Profile.GetGrenadeCount(grenade.Type) - 1));
            }
        }

        /// <summary>
        /// Despawns the held model if there is one and always clears the reference, so a second
        /// call does nothing.
        /// </summary>
        private void DespawnGrenadeView()
        {
            if (view != null)
            {
                Boot.Despawn(view);
            }

            view = null;
        }

        /// <summary>
        /// Replaces any held model with the named weapon view, parented to the right hand at the
        /// view's configured local offset and Euler rotation.
        /// </summary>
        private void SpawnGrenadeView(string name)
        {
            DespawnGrenadeView();
            var grenadeView = Boot.Data.Weapons.GetView(name);

            view = Boot.Spawn(grenadeView.prefab);
            view.transform.SetParent(_character.Skin.RightHand);
            view.transform.localPosition = grenadeView.offset;
            view.transform.localRotation = Quaternion.Euler(grenadeView.rotation.x, grenadeView.rotation.y, grenadeView.rotation.z);
        }

        /// <summary>
        /// Applies grenade damage on the target's own module. content holds the owner view id,
        /// target view id, damage and grenade id, all as shorts.
        /// </summary>
        private void OnGrenadeDamageEvent(CustomEvents.BBParams args)
        {
            var actionType = args.Get<GrenadeNetActionType>(0);
            if (actionType != GrenadeNetActionType.GrenadeDamage)
            {
                return;
            }

            var content = (object[]) args.Array[1];
            var ownerCharacterId     = (short) content[0];
            var targetCharacterId = (short) content[1];
            var damage            = (short) content[2];
            var grenadeId         = (short) content[3];

            var targetCharacterView = Character.FindView(targetCharacterId);
            if (targetCharacterId != _character.ViewId)
            {
                return;
            }

            if (targetCharacterView != null)
            {
                var targetCharacter = targetCharacterView.GetComponent<ITarget>();
                // Checks the found component's own view id again before damage is applied.
                if (targetCharacter.ViewId != _character.ViewId)
                {
                    return;
                }
                var grenadeOwnerView = Character.FindView(ownerCharacterId);
                IAttacker grenade = null;
                // Weapon view id passed to TakeDamage when no Grenade instance is registered under
                // the id; a registered Grenade supplies its own WeaponViewId instead.
                int weaponViewId = 30;
                // If the owner's view can't be found, damage is still applied with a null attacker
                // and the default weapon view id.
                if (grenadeOwnerView != null) {
                    var grenadeOwner = grenadeOwnerView.GetComponent<Character>();
                    if (grenadeOwner.GrenadeModule.ActiveGrenades.ContainsKey(grenadeId)) {
                        grenade = grenadeOwner.GrenadeModule.ActiveGrenades[grenadeId];
                        var grenadeObject = grenade as Grenade;
                        if (grenadeObject != null) {
                            weaponViewId = grenadeObject.WeaponViewId;
                        }
                    } else {
                        // The id is unknown on this client. This raises the owner's id counter to
                        // at least the incoming id, so the owner module's next local id is higher,
                        // and registers a FakeGrenade built from the owner's data to act as the
                        // attacker for this and later hits.
                        grenadeOwner.GrenadeModule._grenadeIDCreator.CheckID(grenadeId);
                        grenadeOwner.GrenadeModule.ActiveGrenades.Add(grenadeId, new FakeGrenade(grenadeOwnerView.ownerId, grenadeOwnerView.viewID, 
                        grenadeOwner.IsBot, grenadeOwner.Pos, grenadeOwner.transform));
                        grenade = grenadeOwner.GrenadeModule.ActiveGrenades[grenadeId];
                    }
                }
                if (targetCharacter != null)
                {
                    targetCharacter.TakeDamage(grenade, damage, true, weaponViewId, BodyLimb.Unknown);
                }
            }
        }
    }
}
