/*
 * Runs one networked battle royale character: movement physics, health and armor, death or
 * conversion to the zombie group, vehicles, the helicopter drop and emotes, all kept in step over
 * Photon. Three kinds of copy take different branches: the local player (IsMine), a bot driven by
 * the master (IsMasterBot), and remote copies, which only mirror health and jacket in the sync
 * fields. OnPhotonSpawn must run before Init, which builds skin, weapon, pickup and grenade
 * module, asks the master for a group ID and subscribes to the hit, miss, fire and health events;
 * OnPhotonDespawn undoes all of this. Each frame, FrameUpdateChar or FrameUpdateBotChar gathers
 * input and animates, and Update does the ground check and applies forces. Hits are broadcast
 * events filtered by ViewId, passed through HitLogic into TakeDamage, where only the owner or
 * master bot lowers jacket and then health and hands death to GameModeHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CustomEvents;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Battle_Royale
{
	public class Character : PhotonObj, IPunObservable, ITarget, IAttacker, IMapItemSpawnPointUser
	{
		/// <summary>
		/// Group placeholder that Init restores. It stays in place until the master answers
		/// RpcRequestGroupID for this character's ViewId.
		/// </summary>
		public const int DEFAULT_GROUP_ID = -1;

		/// <summary>
		/// Set by SetZombi and cleared by Init. TakeDamage reads it to pick the death handler, and
		/// HandleDead reads it to skip the item drop.
		/// </summary>
		private bool isZombi;
		/// <summary>
		/// True from EnterHeli until HeliDrop, and reset by Init. While set, OnEndEmodji and
		/// RpcResponseGroupID leave the sniper camera state alone.
		/// </summary>
		private bool inHeli;
		/// <summary>
		/// Starts with an empty handler, so RpcDeath can invoke it with no null check.
		/// </summary>
		public event CharHandler OnDeath = delegate { };
		[SerializeField] private bool ShieldForTests = false;

		public override int  PreSpawn
		{
			get { return 8; }
		}

		/// <summary>
		/// Each force property scales its raw field by forceFactor. With the defaults, WalkForce is
		/// 2 * 10000 = 20000 before Update multiplies it by deltaTime and the other factors.
		/// </summary>
		private float WalkForce
		{
			get { return this.walkForce * this.forceFactor; }
		}

		private float RunForce
		{
			get { return this.runForce * this.forceFactor; }
		}

		private float JumpForce
		{
			get { return this.jumpForce * this.forceFactor; }
		}

		private float AirGravity
		{
			get { return this.airGravity * this.forceFactor; }
		}

		/// <summary>
		/// Only marks the flag and switches the local HUD to zombie mode. The group change itself
		/// goes through HandleReincarnation and ChangeGroupID.
		/// </summary>
		public void SetZombi()
		{
			isZombi = true;
			if (IsMine)
			{
				Boot.UIRoot.HideSniperAim();
				Boot.UIRoot.Equipment.Deactivate();
				Boot.UIRoot.Battle.SetZombiMode();
				Boot.UIRoot.Player.SetZombiMode();
			}
		}

		[SerializeField] private bool isBot = false;
		[SerializeField] private Collider contextCollider;
		[SerializeField] private AudioClip jumpSound;
		[SerializeField] private AudioClip groundSound;
		[SerializeField] private List<AudioClip> stepSounds;
		[SerializeField] private Player player;
		[SerializeField] private PlayerHealthbarChecker healthbarChecker;
		[SerializeField] private float mass = 10;
		[SerializeField] private float drag = 3;
		[SerializeField] private float angularDrag = 20;
		[SerializeField] private float forceFactor = 10000;
		[SerializeField] private float walkForce = 2;
		[SerializeField] private float runForce = 10;
		[SerializeField] private float jumpForce = 1.5f;
		[SerializeField] private float airGravity = 5;
		[SerializeField] private float shellOffset = 0.1f;
		[SerializeField] private float groundCheckDistance = 0.01f;
		[SerializeField] private float stickGroundDistance = 0.5f;
		[SerializeField] private float stickGroundAngle = 85;
		/// <summary>
		/// Maps ground slope in degrees (from Vector3.Angle of groundNormal to up) to a force
		/// multiplier. With the default keys, flat ground gives 1 and the value falls to 0 at 90
		/// degrees, so steep slopes get little push.
		/// </summary>
		[SerializeField] private AnimationCurve slopeCurveModifier = new AnimationCurve(new Keyframe(-90.0f, 1.0f), new Keyframe(0.0f, 1.0f), new Keyframe(90.0f, 0.0f));

		private Rigidbody body;
		private CapsuleCollider capsule;
		private CharSkin skin;
		private CharWeapon weapon;
		private CharPickup pickup;
		private PlayerData data;
		private GrenadeModule grenadeModule;
		/// <summary>
		/// Stick direction for the current frame. FrameUpdateChar adds input to it and Update
		/// consumes it and resets it to zero.
		/// </summary>
		private Vector2 move;
		/// <summary>
		/// Stick deflection. It scales both the move force and the local animation direction.
		/// </summary>
		private float moveVal;
		private float speed;
		private bool grounded;
		private bool prevGrounded;
		private Vector3 groundNormal;
		/// <summary>
		/// A jump request queued by FrameUpdateChar and consumed, then cleared, by Update. It is
		/// also streamed to remote copies for animation.
		/// </summary>
		private bool doJump;
		/// <summary>
		/// Stays true from the jump until the next landing. While it is set, Update skips the
		/// ground-stick cast.
		/// </summary>
		private bool jumping;
		private UIEnemyEx _uiEnemy;
		/// <summary>
		/// Mirrors of the owner's values, used on copies that are not the local player. Init sets
		/// health to int.MaxValue over int.MaxValue, so the enemy bar reads 1 (full) until
		/// RpcMaxHealth and RpcHealth arrive.
		/// </summary>
		private int syncMaxHealth;
		private int syncHealth;
		private int syncMaxJacket;
		private int syncJacket;

		public AudioClip JumpSound { get { return jumpSound; } }

		public AudioClip GroundSound { get { return groundSound; } }

		public List<AudioClip> StepSounds { get { return stepSounds; } }

		public Player Player { get { return player; } }
		public CapsuleCollider Capsule { get { return capsule; } }
		public CharSkin Skin { get { return skin; } }
		public CharWeapon Weapon { get { return weapon; } }
		public CharPickup Pickup { get { return pickup; } }
		public PlayerData Data { get { return data; } }
		public GrenadeModule GrenadeModule { get { return grenadeModule; } }

		public float Speed { get { return speed; } }

		private bool boarded = false;
		public bool Boarded { get { return boarded; } }
		public void SetBoarded()
		{
			boarded = true;
		}

		private bool dropped = false;
		public bool Dropped { get { return dropped; } }

		public void SetDropped()
		{
			dropped = true;
		}

		private bool landed = false;
		public bool Landed { get { return landed; } }

		private bool dead = false;
		public bool IsDead { get { return dead; } }
		public bool NotDead { get { return !dead; } }
		public bool IsZombi { get { return isZombi; } }
		public bool IsBot { get { return isBot; } }
		public bool NotBot { get { return !isBot; } }
		/// <summary>
		/// NotMasterBot is true only for a bot while IsMaster is false. It is false for every
		/// non-bot, so checks that use it filter bots only.
		/// </summary>
		public bool IsMasterBot { get { return IsBot && IsMaster; } }
		public bool NotMasterBot { get { return IsBot && !IsMaster; } }
		/// <summary>
		/// Bots are excluded, so a bot is never treated as the local player even on the client that
		/// owns its view. The same holds for NotMine, which is therefore false for every bot.
		/// </summary>
		public override bool IsMine { get { return base.IsMine && !IsBot; } }
		public override bool NotMine { get { return base.NotMine && !IsBot; } }

		/// <summary>
		/// A snapshot of IsMine taken at Init, which Update uses to decide the landing UI and the
		/// animation direction.
		/// </summary>
		private bool isMineCached = false;
		public bool IsMineCached { get { return isMineCached; } }

		private bool inCar = false;
		public bool InCar { get { return inCar; } }

		private bool inited = false;
		public bool Inited { get { return inited; } }

		/// <summary>
		/// Loop flag for RequestGroupID. It is set only when RpcResponseGroupID answers this
		/// ViewId.
		/// </summary>
		private bool _isInitedID = false;

		/// <summary>
		/// Loop flag for ChangeGroupID. It is set only when RpcResponseChangeGroupID answers this
		/// ViewId.
		/// </summary>
		private bool changeGroupIDRequestInited = false;

		private bool shoot = false;
		private bool shootAuto = false;
		private bool reload = false;
		 
		public void SetShoot(bool shootBool)
		{
			shoot = shootBool;
		}

		public void SetShootAuto(bool shootAutoBool)
		{
			shootAuto = shootAutoBool;
		}

		public void SetReload(bool reloadBool)
		{
			reload = reloadBool;
		}

		private GameObject parachute = null;
		public GameObject Parachute { get { return parachute; } }

		private float zoneTime = 0;

		private IVehicle _vehicle;

		/// <summary>
		/// Hit events address the vehicle's ViewId while the character drives, so matching against
		/// this value lets the driver receive damage dealt to the vehicle.
		/// </summary>
		private int ViewIdWithVehicle
		{
			get
			{
				return _vehicle == null ? ViewId : _vehicle.ViewId;
			}
		}

		private Localization localization;

		private bool fp = false;

		private BotPlayer _cachedPlayerAsBot;

		public BotPlayer PlayerBot
		{
			get
			{
				return player as BotPlayer;
			}
		}

		public bool CanTakeVehicle()
		{
			return !(IsDead || IsZombi);
		}

		public bool CanPickUp()
		{
			return !(IsDead || IsZombi);
		}

		public void Blind(float phase1, float phase2)
		{
			Debug.LogError("Blind");

			if (IsMine)
			{
				Boot.UIRoot.Blind.StartBlind(phase1, phase2);
			}
		}

		/// <summary>
		/// The owner reads its authoritative PlayerData. Other copies read the value last received
		/// through RpcHealth.
		/// </summary>
		public int Health
		{
			get
			{
				if (IsMine)
				{
					return data.Health;
				}
				else
				{
					return syncHealth;
				}
			}
		}

		public int MaxHealth
		{
			get
			{
				if (IsMine)
				{
					return data.maxHealth;
				}
				else
				{
					return syncMaxHealth;
				}
			}
		}

		public int Jacket
		{
			get
			{
				if (IsMine)
				{
					return data.Jacket;
				}
				else
				{
					return syncJacket;
				}
			}
		}

		/// <summary>
		/// Read from game config, so every copy and every character shares the same cap.
		/// </summary>
		public int MaxJacket
		{
			get
			{
				return Boot.Data.Game.jacketMaxHP;
			}
		}

		private int _groupID = DEFAULT_GROUP_ID;

		public int GroupID
		{
			get
			{
				return _groupID;
			}

			set
			{
				_groupID = value;
			}
		}

		/// <summary>
		/// Attack is allowed only across groups, and only while the capsule is on. The capsule is
		/// off in vehicles, in the helicopter, and after a grounded death.
		/// </summary>
		public bool CanBeAttacked(Character character)
		{
			return GroupID != character.GroupID && capsule != null && capsule.enabled;
		}

		private List<IVehicle> _vehicles = new List<IVehicle>();

		/// <summary>
		/// Used only on the master. It maps a requester's ViewId to its assigned group, so the
		/// request resent every 3 seconds gets the same ID instead of a new one.
		/// </summary>
		private Dictionary<int, int> _requestersGroup = new Dictionary<int, int>();

		/// <summary>
		/// Damage multiplier per hit limb. For example, 20 damage becomes 60 on the head and 14 on
		/// an arm or leg; an unknown limb logs an error and counts as 1.
		/// </summary>
		public static float LimbDamageModifier(BodyLimb limb)
		{
			switch (limb)
			{
				case BodyLimb.Head:
					return 3f;

				case BodyLimb.Body:
					return 1f;

				case BodyLimb.Leg:
					return 0.7f;

				case BodyLimb.Arm:
					return 0.7f;

				default:
					UnityEngine.Debug.LogError("Unknown damage limb: " + limb);
					return 1f;
			}
		}

		/// <summary>
		/// Tests the ray against each limb renderer's world bounds, in the order of Skin.Limbs, and
		/// returns the first mapped bone that is hit. Bounds are axis-aligned boxes, so where boxes
		/// overlap the order decides; a hit on an unmapped bone does not stop the loop, and no hit
		/// gives Unknown.
		/// </summary>
		public BodyLimb GetLimb(Vector3 rayPosition, Vector3 rayDirection)
		{
			foreach (KeyValuePair<HumanBodyBones, MeshRenderer> pair in Skin.Limbs)
			{
				if (pair.Value.bounds.IntersectRay(new Ray(rayPosition, rayDirection)))
				{
					if (pair.Key == HumanBodyBones.Head)
					{
						return BodyLimb.Head;
					}
					else if (pair.Key == HumanBodyBones.LeftUpperArm || pair.Key == HumanBodyBones.LeftLowerArm || pair.Key == HumanBodyBones.RightUpperArm || pair.Key == HumanBodyBones.RightLowerArm)
					{
						return BodyLimb.Arm;
					}
					else if (pair.Key == HumanBodyBones.LeftUpperLeg || pair.Key == HumanBodyBones.LeftLowerLeg || pair.Key == HumanBodyBones.RightUpperLeg || pair.Key == HumanBodyBones.RightLowerLeg)
					{
						return BodyLimb.Leg;
					}
					else if (pair.Key == HumanBodyBones.Spine)
					{
						return BodyLimb.Body;
					}
				}
			}

			return BodyLimb.Unknown;
		}

		/// <summary>
		/// Emote state: _emodjiLock is true while the character moves and blocks new emotes,
		/// _activeEmodji marks one in progress, and _fpView records the view mode at its start.
		/// </summary>
		private bool _emodjiLock = false;
		private bool _fpView = false;
		private bool _activeEmodji = false;

		/// <summary>
		/// PlayEmodji is subscribed in Init and removed while an emote runs, so raising StartEmodji
		/// cannot start a second emote before OnEndEmodji resubscribes it.
		/// </summary>
		public EventHandler StartEmodji;
		/// <summary>
		/// Holds CancelEmodji only while an emote runs. Moving, jumping, weapon changes, vehicles,
		/// the helicopter and death raise it to cancel the emote.
		/// </summary>
		private EventHandler EndEmodji;

		/// <summary>
		/// Forces third person for the emote when in first person, hides the battle HUD and weapon,
		/// and fires the buffered emote trigger on all clients.
		/// </summary>
		public void PlayEmodji(object sender, EventArgs e)
		{
			if (_emodjiLock)
			{
				return;
			}
			_activeEmodji = true;
			// Unsubscribes itself so further StartEmodji raises do nothing until OnEndEmodji.
			StartEmodji -= PlayEmodji;
			_fpView = fp;
			if (fp)
			{
				(player as PlayerSelf).SetThirdPerson();
			}
			Boot.UIRoot.Battle.SetBattle(false);
			photonView.RPC("RpcSetEmodji", PhotonTargets.AllBuffered);
			weapon.HideWeapon();
			EndEmodji += CancelEmodji;
		}

		/// <summary>
		/// Sends the cancel trigger and detaches itself, so a second EndEmodji raise sends nothing.
		/// Restoring the view is left to OnEndEmodji.
		/// </summary>
		public void CancelEmodji(object sender, EventArgs e)
		{
			photonView.RPC("RpcSetBatlle", PhotonTargets.AllBuffered);
			EndEmodji -= CancelEmodji;
		}

		/// <summary>
		/// Returns at once unless an emote is active. Outside the helicopter it restores first or
		/// third person from the HUD toggle, shows the weapon, enables the battle HUD only in the
		/// Battle game state, and lets StartEmodji trigger again.
		/// </summary>
		public void OnEndEmodji()
		{
			if (!_activeEmodji)
			{
				return;
			}
			_activeEmodji = false;
			if (!inHeli)
			{
				if (Boot.UIRoot.Battle.switchPersonViewButtonChecked)
				{
					Boot.UIRoot.Battle.SniperFPState = new SniperFPFirstPersonActive();
				}
				else
				{
					Boot.UIRoot.Battle.SniperFPState = new SniperFPThirdPersonActive();
				}
			}
			weapon.ShowWeapon();
			Boot.UIRoot.Battle.SetBattle(Boot.UIRoot.GetGameState == UIRoot.GameState.Battle);
			StartEmodji += PlayEmodji;
		}

		[PunRPC]
		public void RpcSetEmodjiId(int id)
		{
			Skin.Animator.SetInteger("Emodji_Id", id);
		}
		[PunRPC]
		public void RpcSetEmodji()
		{
			Skin.Animator.SetTrigger("Emodji");
		}

		[PunRPC]
		public void RpcSetBatlle()
		{
			Skin.Animator.SetTrigger("Cancel_Emodji");
		}

		/// <summary>
		/// Skipped entirely in offline bot games. Writes six values; the reader must take them in
		/// the same order and types, and any cast failure is only logged, leaving the rest of that
		/// packet unread.
		/// </summary>
		public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			if (Boot.NetGame.IsOfflineBotGame)
			{
				return;
			}

			if (stream.isWriting)
			{
				stream.SendNext(speed);
				stream.SendNext(grounded);
				stream.SendNext(doJump);
				stream.SendNext(Skin.Shoot);  
				stream.SendNext(Skin.AutoShoot); 
				stream.SendNext(Skin.Reload); 
			}
			else
			{
				try
				{
					speed = (float)stream.ReceiveNext();
					grounded = (bool)stream.ReceiveNext();
					doJump = (bool)stream.ReceiveNext();
					Skin.SetShoot((bool)stream.ReceiveNext());
					Skin.SetAutoShoot((bool)stream.ReceiveNext());
					Skin.SetReloadVal((bool)stream.ReceiveNext());
					UpdateSkin();
				}
				catch (Exception ex)
				{
					Debug.LogError("## " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Looks up the view by ViewId and returns its owner.
		/// </summary>
		public PhotonPlayer GetPhotonPlayer()
		{
			return PhotonView.Find(ViewId).owner;
		}

		/// <summary>
		/// The enemy bar is created once per pooled object and reused on later spawns. inited stays
		/// false until Init runs.
		/// </summary>
		protected override void OnPhotonSpawn()
		{
			if (_uiEnemy == null)
			{
				_uiEnemy = Boot.Spawn<UIEnemyEx>(transform);
			}
			inited = false;
			Boot.NetGame.OnCharSpawned(this);
			localization = Boot.Localization;
			if (IsMine)
			{
				Boot.UIRoot.Battle.SniperFPState = new SniperFPFirstPersonActive();
			}
		}

		/// <summary>
		/// The order matters: physics components come before skin creation, the skin before SetSkin
		/// and the parachute lookup, and data before weapon.Init. The event subscriptions at the
		/// end are paired with the unsubscriptions in OnPhotonDespawn.
		/// </summary>
		public void Init(Player owner)
		{
			isMineCached = IsMine;
			if (IsMine)
			{
				Boot.UIRoot.HideSniperAim();
				Boot.UIRoot.Battle.ResetZombiMode();
				healthbarChecker.Init(this);
			}
			else if (!isBot)
			{
				healthbarChecker.gameObject.SetActive(false);
			}

			_isInitedID = false;
			GroupID = DEFAULT_GROUP_ID;
			player = owner;
			body = GetComponent<Rigidbody>();
			capsule = GetComponent<CapsuleCollider>();
			if (NotBot)
			{
				contextCollider.enabled = true;
			}

			_requestersGroup.Clear();

			capsule.enabled = true;
			capsule.isTrigger = false;

			body.mass = mass;
			body.drag = drag;
			body.angularDrag = angularDrag;
			body.useGravity = true;
			// Only the owner simulates physics; remote player copies are kinematic. NotMine is
			// false for bots, so bot bodies stay dynamic on every client.
			body.isKinematic = NotMine;
			body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

			move = Vector2.zero;
			doJump = false;
			grounded = true;
			prevGrounded = true;
			groundNormal = Vector3.up;
			dead = false;
			boarded = false;
			dropped = false;
			landed = false;
			inCar = false;

			_vehicle = null;
			_vehicles.Clear();

			_uiEnemy.Deactivate();

			skin = Boot.Spawn<CharSkin>(transform);

			if (IsBot)
			{
				if (IsMaster)
				{
					// The master clones the start data so each bot owns a separate PlayerData,
					// then fills health to max and zeroes medkits.
					data = ObjectCopier.Clone<PlayerData>(Boot.Data.Game.startPlayer);
					data.SetHealth(data.maxHealth);
					data.SetMedKits(0);

					string botSkin = PlayerBot.SpecialValues.Skin;
					SetSkin(botSkin);
					photonView.RPC("RpcSetSkin", PhotonTargets.AllBufferedViaServer, botSkin);

					photonView.RPC("RpcMaxHealth", PhotonTargets.AllBufferedViaServer, data.maxHealth);

					CustomEvents.EventDispatcher.Send(CustomEvents.EventName.RpcHealth, CustomEvents.SendingTargets.ToAll, (short)ViewId, (short)data.Health);

					photonView.RPC("RpcMaxJacket", PhotonTargets.AllViaServer, MaxJacket);

					// Locks every slot first, then unlocks only the slots named in the bot's
					// weapon set. Slot index comes from the weapon's slot type, so a later cell
					// with the same slot overwrites an earlier one.
					data.slots.ForEach(delegate(PlayerSlot slot)
					{
						slot.locked = true;
					});

					PlayerBot.SpecialValues.WeaponSet.Cells.ForEach(delegate(BotSystemData.BotWeaponCell w)
					{
						WeaponData weaponData = Boot.Data.Weapons.GetWeapon(w.Name);
						PlayerSlot slot = data.slots[(int) weaponData.slot];
						slot.locked = false;
						slot.ammo = w.Ammo;
						slot.weapon = w.Name;
						slot.type = weaponData.slot;
					});
				}
				else
				{
					SetSkin(Boot.Data.Game.defaultSkin);
				}

				// Every bot copy, the master's included, starts its mirrors at full so bars read 1
				// before real values arrive.
				syncHealth = int.MaxValue;
				syncMaxHealth = int.MaxValue;
				syncJacket = 0;
				syncMaxJacket = int.MaxValue;

				UpdateUIEnemy();
			}
			else if (IsMine)
			{
				data = ObjectCopier.Clone<PlayerData>(Boot.Data.Game.startPlayer);
				data.SetHealth(data.maxHealth);
				data.SetMedKits(0);

				Boot.UIRoot.Player.Init();
				UpdateUIPlayer();

				photonView.RPC("RpcMaxHealth", PhotonTargets.AllBufferedViaServer, data.maxHealth);

				CustomEvents.EventDispatcher.Send(CustomEvents.EventName.RpcHealth, CustomEvents.SendingTargets.ToAll, (short)ViewId, (short)data.Health);

				photonView.RPC("RpcMaxJacket", PhotonTargets.AllViaServer, MaxJacket);

				// Unlocks only the slot indices the profile owns.
				data.slots.ForEachI(
					delegate(PlayerSlot slot, int i)
					{
						slot.locked = !(Boot.Data.Profile.HasSlot(i));
					}
				);

				Boot.UIRoot.Equipment.Init();

				SetSkin(Boot.Data.Profile.skin);
				skin.UpdateJacket(false);
				photonView.RPC("RpcSetSkin", PhotonTargets.AllBufferedViaServer, Boot.Data.Profile.skin);
				photonView.RPC("RpcSetEmodjiId", PhotonTargets.AllBufferedViaServer, Boot.Data.Profile.emodji);
			}
			else
			{
				syncHealth = int.MaxValue;
				syncMaxHealth = int.MaxValue;
				syncJacket = 0;
				syncMaxJacket = int.MaxValue;

				UpdateUIEnemy();

				SetSkin(Boot.Data.Game.defaultSkin);
				skin.UpdateJacket(false);
			}

			// Starts the resend loop that runs until the master assigns this character's group.
			StartCoroutine(RequestGroupID());

			parachute = skin.View.transform.Find("SA_Parachute").gameObject;
			weapon = Boot.Spawn<CharWeapon>(transform);
			weapon.Init(this);
			pickup = Boot.Spawn<CharPickup>(transform);
			pickup.Init(this);

			if (grenadeModule == null)
			{
				grenadeModule = gameObject.AddComponent<GrenadeModule>();
			}

			Skin.View.GetComponent<CharAudio>().Init(stepSounds, jumpSound, groundSound);
			grenadeModule.Init(this);

			skin.InitBodyCollidersConfig(Boot.Data.Game.StandartBodyColliders);

			weapon.ResetWeapon();

			isZombi = false;
			inited = true;
			// Removing before adding keeps exactly one subscription across repeated Init calls.
			StartEmodji -= PlayEmodji;
			StartEmodji += PlayEmodji;

			inHeli = false;

			CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.NetHit, OnNetHit);
			CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.NetHitExplode, OnNetHitExplode);
			CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.NetMiss, OnMiss);
			CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.RpcFire, RpcFire);
			CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.RpcHealth, RpcHealth);
		}

		/// <summary>
		/// Does nothing before data exists, for example after despawn.
		/// </summary>
		public void LockAllWeapon()
		{
			if (data == null || data.slots == null)
			{
				return;
			}

			for (var i = 0; i < data.slots.Count; i++)
			{
				data.slots[i].locked = true;
			}
		}

		public void UnLockAllWeapon()
		{
			for (var i = 0; i < data.slots.Count; i++)
			{
				data.slots[i].locked = false;
			}
		}

		/// <summary>
		/// Cancels any emote, fills the slot for the given type, and selects it immediately.
		/// Nothing happens when data or slots are missing.
		/// </summary>
		public void SetWeapon(SlotType type, int ammo, string name)
		{
			EndEmodji.SafeRaise(this, EventArgs.Empty);
			if (data != null && data.slots != null)
			{
				PlayerSlot slot = data.slots[(int) type];
				slot.locked = false;
				slot.ammo = ammo;
				slot.weapon = name;
				slot.type = type;
				Weapon.StartSelectSlot(type, true);
			}
		}

		/// <summary>
		/// The master bot and the local player set the skin and send it buffered to everyone. Every
		/// other copy changes only its own view.
		/// </summary>
		public void UpdateSkin(string name)
		{
			if (IsBot)
			{
				if (IsMaster)
				{
					SetSkin(name);
					photonView.RPC("RpcSetSkin", PhotonTargets.AllBufferedViaServer, name);
				}
				else
				{
					SetSkin(name);
				}
			}
			else if (IsMine)
			{
				SetSkin(name);
				photonView.RPC("RpcSetSkin", PhotonTargets.AllBufferedViaServer, name);
			}
			else
			{
				SetSkin(name);
			}
		}

		internal bool IsValidView()
		{
			return photonView != null;
		}

		/// <summary>
		/// Sends a request to the master every 3 seconds until RpcResponseGroupID sets _isInitedID
		/// for this ViewId, so an early or lost request is retried.
		/// </summary>
		private IEnumerator RequestGroupID()
		{
			var wait = new WaitForSeconds(3);
			while (!_isInitedID)
			{
				photonView.RPC("RpcRequestGroupID", PhotonTargets.MasterClient, ViewId);
				yield return wait;
			}
		}

		/// <summary>
		/// Only the master answers. A repeated requester gets the ID stored in _requestersGroup; a
		/// new one gets a fresh ID from IDCreator.
		/// </summary>
		[PunRPC]
		private void RpcRequestGroupID(int requesterID)
		{
			if (IsMaster)
			{
				int grpID = 0;
				if (_requestersGroup.ContainsKey(requesterID))
				{
					grpID = _requestersGroup[requesterID];
				}
				else
				{
					grpID = Boot.IDCreator.GetID();
					_requestersGroup[requesterID] = grpID;
				}

				photonView.RPC("RpcResponseGroupID", PhotonTargets.AllBufferedViaServer, requesterID, grpID);
			}
		}

		/// <summary>
		/// Resends the change request with the current group every 3 seconds until the master's
		/// response arrives for this ViewId.
		/// </summary>
		private IEnumerator ChangeGroupID(int attackerID)
		{
			changeGroupIDRequestInited = false;
			var wait = new WaitForSeconds(3);
			while (!changeGroupIDRequestInited)
			{
				photonView.RPC("RpcChangeGroupID", PhotonTargets.MasterClient, ViewId, GroupID, attackerID);
				yield return wait;
			}
		}

		[PunRPC]
		private void RpcChangeGroupID(int requesterID, int currentID, int attackerID)
		{
			if (IsMaster)
			{
				int grpID = Boot.IDCreator.GetID(currentID);
				photonView.RPC("RpcResponseChangeGroupID", PhotonTargets.AllBufferedViaServer, requesterID, grpID, attackerID);
			}
		}

		/// <summary>
		/// Runs on every client. Non-masters sync IDCreator to the issued ID, only the requester's
		/// own copy adopts it, and NetGame and the skin refresh every time.
		/// </summary>
		[PunRPC]
		private void RpcResponseGroupID(int requester, int idGroup)
		{
			if (!IsMaster)
			{
				Boot.IDCreator.SetLastID(idGroup);
			}
			if (requester == ViewId)
			{
				GroupID = idGroup;
				_isInitedID = true;
			}

			Boot.NetGame.UpdateGroupID(requester, idGroup);
			Boot.NetGame.UpdateCharacterArray();
			Boot.GameModeHandler.UpdateSkin(this);

			if (IsMine && !inHeli)
			{
				Boot.UIRoot.Battle.SniperFPState = new SniperFPFirstPersonActive();
			}
		}

		/// <summary>
		/// On the requester's copy this switches to the new group, locks all slots and equips the
		/// "Zombi" melee weapon, then clears dead, which HandleReincarnation had set. On every
		/// client the attacker is credited with a kill and NetGame switches the requester's side.
		/// </summary>
		[PunRPC]
		private void RpcResponseChangeGroupID(int requester, int idGroup, int attackerID)
		{
			if (!IsMaster)
			{
				Boot.IDCreator.SetLastID(idGroup);
			}
			if (requester == ViewId)
			{
				GroupID = idGroup;
				changeGroupIDRequestInited = true;
				Boot.GameModeHandler.UpdateSkin(this);
				if (IsMine && !inHeli)
				{
					Boot.UIRoot.Battle.SniperFPState = new SniperFPFirstPersonActive();
				}
				LockAllWeapon();
				SetWeapon(SlotType.Melees, 0, "Zombi");
				dead = false;
			}

			if (attackerID >= 0)
			{
				Player attacker = Boot.NetGame.Get(attackerID);
				if (attacker != null)
				{
					attacker.Character.TakeKill();
				}
			}
			Boot.NetGame.SwitchSide(requester, idGroup);
			Boot.NetGame.Reincarnation(this);
		}

		/// <summary>
		/// Allies get a blue bar, shown for every ally except the local player and hidden while
		/// that ally is in a car; enemies get a red bar, hidden here. Nothing happens before Init
		/// or while the local character is missing.
		/// </summary>
		public void UpdateGroup()
		{
			if (Boot.NetGame.SelfPlayer == null || Boot.NetGame.SelfPlayer.Character == null)
			{
				return;
			}

			if (!inited)
			{
				return;
			}

			if (GroupID == Boot.NetGame.SelfPlayer.Character.GroupID)
			{
				_uiEnemy.SetProgressColor(Color.blue);
				if (!IsMine)
				{
					_uiEnemy.Activate();
				}

				if (inCar)
				{
					_uiEnemy.Deactivate();
				}
			}
			else
			{
				_uiEnemy.SetProgressColor(Color.red);
				_uiEnemy.Deactivate();
			}
		}

		/// <summary>
		/// ClearCars runs before body and capsule are nulled, because ResetBody needs them. Weapon,
		/// pickup and skin go back to their pools, and the event unsubscriptions mirror Init.
		/// </summary>
		protected override void OnPhotonDespawn()
		{
			_vehicle = null;
			if (IsMine)
			{
				Boot.UIRoot.HideSniperAim();
				healthbarChecker.Deinit();
			}

			if (grenadeModule != null)
			{
				grenadeModule.Deinit();
			}

			ClearCars();

			if (parachute != null)
			{
				parachute.SetActive(false);
			}

			Boot.NetGame.OnCharDespawned(this);

			if (weapon != null)
			{
				weapon.ResetWeapon();
				weapon.Despawn();
			}

			if (pickup != null)
			{
				pickup.Despawn();
			}

			if (skin != null)
			{
				skin.Despawn();
			}

			weapon = null;
			pickup = null;
			skin = null;
			data = null;
			capsule = null;
			body = null;
			player = null;
			inited = false;
			inCar = false;

			CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.NetHit, OnNetHit);
			CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.NetHitExplode, OnNetHitExplode);
			CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.NetMiss, OnMiss);
			CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.RpcFire, RpcFire);
			CustomEvents.EventDispatcher.Unsubscribe(CustomEvents.EventName.RpcHealth, RpcHealth);
		}

		/// <summary>
		/// The flag set and the emote cancel happen before the null checks. The character is
		/// parented to the seat at zero local pose, with its capsule off and a kinematic body, so
		/// it rides the helicopter.
		/// </summary>
		public void EnterHeli(Transform seat)
		{
			inHeli = true;
			EndEmodji.SafeRaise(this, EventArgs.Empty);
			if (seat == null || transform == null || capsule == null || body == null)
			{
				return;
			}

			_uiEnemy.Deactivate();

			transform.SetParent(seat, false);
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			SetBoarded();
			capsule.enabled = false;
			body.isKinematic = true;
		}

		/// <summary>
		/// Asks every client to run RPCReward with this character's ViewId.
		/// </summary>
		public void Reward()
		{
			Debug.Log("Reward = " + ViewId);
			photonView.RPC("RPCReward", PhotonTargets.All, ViewId);
		}

		/// <summary>
		/// The reward is computed from remaining targets, the allies count and the local player's
		/// kills, then added to money and shown on the victory screen.
		/// </summary>
		[PunRPC]
		public void RPCReward(int idReceiver)
		{
			Debug.Log("Reward ???? = " + idReceiver + " " + ViewId);
			if (idReceiver == ViewId)
			{
				int reward = Boot.GameModeHandler.GetReward(Boot.NetGame.Targets, Boot.NetGame.AlliesCount, Boot.NetGame.GetSelfPlayerKills());
				Boot.Data.AddMoney(reward);
				Boot.NetGame.ShowVictory(reward);
			}
		}

		/// <summary>
		/// Restores the camera mode from the HUD toggle, turns physics back on, reparents to
		/// Boot.Transform at the drop point, and starts the parachute watcher. Other clients run
		/// their part in RpcDrop.
		/// </summary>
		public void HeliDrop(Transform drop)
		{
			inHeli = false;
			if (IsMine)
			{
				if (Boot.UIRoot.Battle.switchPersonViewButtonChecked)
				{
					Boot.UIRoot.Battle.SniperFPState = new SniperFPFirstPersonActive();
				}
				else
				{
					Boot.UIRoot.Battle.SniperFPState = new SniperFPThirdPersonActive();
				}
			}
			capsule.enabled = true;
			body.isKinematic = false;
			transform.SetParent(Boot.Transform, false);
			transform.SetPositionAndRotation(drop.position, drop.rotation);
			SetDropped();
			StartCoroutine(ParachuteHiddenProc());
			photonView.RPC("RpcDrop", PhotonTargets.Others);
			UpdateGroup();
		}

		/// <summary>
		/// Shows the parachute, schedules the stuck check 10 seconds later, then after 1 second
		/// polls every 0.5 seconds and hides the parachute once the skin reports ground.
		/// </summary>
		private IEnumerator ParachuteHiddenProc()
		{
			parachute.SetActive(true);
			Invoke("KillMeIfIStuck", 10f);
			yield return new WaitForSeconds(1);
			while (parachute.activeSelf)
			{
				if (Skin.IsGrounded())
				{
					parachute.SetActive(false);
				}
				yield return new WaitForSeconds(0.5f);
			}
		}

		/// <summary>
		/// Runs 10 seconds after the drop. A bot still airborne or still under its parachute takes
		/// 9999 damage; with no attacker, the group check in TakeDamage is skipped. Non-bots are
		/// left alone here.
		/// </summary>
		private void KillMeIfIStuck()
		{
			if (Skin == null)
			{
				return;
			}
			if (!Skin.IsGrounded() || parachute.activeSelf)
			{
				if (IsBot)
				{
					TakeDamage(null, 9999, false);

					if (parachute != null)
					{
						parachute.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// On remote copies: finds the parachute again, since it is found per skin, starts the
		/// watcher, and unparents from the helicopter while keeping the body kinematic.
		/// </summary>
		[PunRPC]
		public void RpcDrop()
		{
			if (IsMine)
			{
				return;
			}

			parachute = skin.View.transform.Find("SA_Parachute").gameObject;
			StartCoroutine(ParachuteHiddenProc());
			transform.SetParent(Boot.Transform, false);
			body.isKinematic = true;
			capsule.enabled = true;
		}

		/// <summary>
		/// The local player and the master bot have already set their skin directly, so only the
		/// other copies apply the broadcast name.
		/// </summary>
		[PunRPC]
		public void RpcSetSkin(string skinName)
		{
			if (NotMine || NotMasterBot)
			{
				SetSkin(skinName);
				skin.UpdateJacket(false);
			}
		}

		/// <summary>
		/// The modules arrive packed in one int by DataUtils.Bit4ListToSingleInt. They are unpacked
		/// with IntTo4bitList and each value is cast back to WeaponModule.
		/// </summary>
		[PunRPC]
		public void RpcSetWeapon(string weaponName, short weaponSkinId, int modules)
		{
			if (NotMine || NotMasterBot)
			{
				List<WeaponModule> weaponModules = new List<WeaponModule>();

				foreach (byte m in DataUtils.IntTo4bitList(modules))
				{
					weaponModules.Add((WeaponModule) m);
				}

				weapon.SetWeaponName(weaponName, weaponSkinId, weaponModules);
			}
		}

		/// <summary>
		/// Cancels any emote and sends other clients the weapon name, the profile's skin ID for
		/// that weapon and the slot's modules, packed. The message is buffered, so late joiners
		/// receive it too.
		/// </summary>
		public void NetSetWeapon(string weaponName)
		{
			EndEmodji.SafeRaise(this, EventArgs.Empty);
			WeaponData weaponData = Boot.Data.Weapons.GetWeapon(weaponName);
			int weaponSkinId = Boot.Data.Profile.GetWeaponSkin(weaponData.weaponID);
			List<int> modules = new List<int>();
			foreach (WeaponModule m in data.slots[(int) weaponData.slot].modules)
			{
				modules.Add((int) m);
			}

			photonView.RPC("RpcSetWeapon", PhotonTargets.OthersBuffered, weaponName, (short) weaponSkinId, DataUtils.Bit4ListToSingleInt(modules));
		}

		public void SetNetModules(List<WeaponModule> modules)
		{
			List<int> moduleIds = new List<int>();

			foreach (WeaponModule m in modules)
			{
				moduleIds.Add((int) m);
			}
			photonView.RPC("RpcSetNetModules", PhotonTargets.OthersBuffered, DataUtils.Bit4ListToSingleInt(moduleIds));
		}

		/// <summary>
		/// Applies packed modules to the currently shown weapon prefab on the receiving copies.
		/// </summary>
		[PunRPC]
		public void RpcSetNetModules(int modules)
		{
			List<WeaponModule> weaponModules = new List<WeaponModule>();

			foreach (byte m in DataUtils.IntTo4bitList(modules))
			{
				weaponModules.Add((WeaponModule) m);
			}

			weapon.CurrentWeaponPrefab.SetModules(weaponModules);
		}

		/// <summary>
		/// Owners keep their own data; only mirrors record the max and refresh the bar.
		/// </summary>
		[PunRPC]
		public void RpcMaxHealth(int val)
		{
			if (IsMine)
			{
				return;
			}

			syncMaxHealth = val;
			UpdateUIEnemy();
		}

		[PunRPC]
		public void RpcMaxJacket(int val)
		{
			if (IsMine)
			{
				return;
			}

			syncMaxJacket = val;
			UpdateUIEnemy();
		}

		/// <summary>
		/// Delivered through EventDispatcher rather than Photon RPC, so every subscribed character
		/// receives every health event. Argument 0 is the ViewId filter and argument 1 is the new
		/// health.
		/// </summary>
		public void RpcHealth(BBParams args)
		{
			if (args.Get<short>(0) != this.ViewId)
			{
				return;
			}

			if (IsMine)
			{
				return;
			}

			syncHealth = args.Get<short>(1);
			UpdateUIEnemy();
		}

		/// <summary>
		/// Runs on every client. An airborne character becomes a dynamic body of mass 50 and
		/// GroundedDeath freezes it once it is grounded; a grounded one freezes at once. Then
		/// OnDeath fires, the killer is credited through TakeKill, and NetGame is told.
		/// </summary>
		[PunRPC]
		public void RpcDeath(int killer)
		{
			EndEmodji.SafeRaise(this, EventArgs.Empty);
			dead = true;
			if (_uiEnemy != null)
			{
				_uiEnemy.Deactivate();
			}
			if (capsule != null)
			{
				capsule.enabled = true;
				if (!grounded)
				{
					if (body != null)
					{
						body.isKinematic = false;
						body.useGravity = true;
						body.mass = 50;
					}
					StartCoroutine(GroundedDeath());
				}
				else
				{
					capsule.enabled = false;
					body.isKinematic = true;
				}
			}
			if (contextCollider != null)
			{
				contextCollider.enabled = false;
			}
			if (skin != null)
			{
				skin.SetDeath();
			}

			OnDeath(this, killer);

			if (killer >= 0)
			{
				Player attacker = Boot.NetGame.Get(killer);
				if (attacker != null)
				{
					attacker.Character.TakeKill();
				}
			}

			Boot.NetGame.OnCharDeath(this, killer);
		}

		private IEnumerator Wait(float time, System.Action done)
		{
			yield return new WaitForSeconds(time);
			if (done != null)
			{
				done();
			}
		}

		/// <summary>
		/// Needs at least one medkit. The callback runs right after the RPC is sent, before the
		/// heal is applied.
		/// </summary>
		public void Heal(System.Action callback)
		{
			if (data.MedKits <= 0)
			{
				return;
			}

			photonView.RPC("RpcHeal", PhotonTargets.AllViaServer);
			callback();
		}

		/// <summary>
		/// Only the local non-bot owner applies it: one medkit is removed, health is refilled to
		/// max, and the new health is broadcast.
		/// </summary>
		[PunRPC]
		public void RpcHeal()
		{
			if (NotMine || IsBot)
			{
				return;
			}

			RemoveMedKits(1);
			data.SetHealth(data.maxHealth);
			UpdateUIPlayer();

			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.RpcHealth, CustomEvents.SendingTargets.ToAll, (short)ViewId, (short)data.Health);
		}

		/// <summary>
		/// Remote copies record the owner's jacket and show the jacket mesh only while it is above
		/// zero.
		/// </summary>
		[PunRPC]
		public void RpcAddJacket(int val)
		{
			if (IsMine)
			{
				return;
			}

			syncJacket = val;
			UpdateUIEnemy();
			skin.UpdateJacket(syncJacket > 0);
		}

		[PunRPC]
		public void RpcSendChatMessage(string message, string nick)
		{
		}

		public void SendChatMessage(string message)
		{
			photonView.RPC("RpcSendChatMessage", PhotonTargets.AllViaServer, message, Boot.Data.Profile.nick);
		}

		public void AddMedKits(int val)
		{
			data.SetMedKits(data.MedKits + val);
			Boot.UIRoot.Player.SetMedkits(data.MedKits);
		}

		/// <summary>
		/// Clamps to the range 0 to MaxJacket. For example, a jacket of 30 with amount -50 becomes
		/// 0. The owner's HUD shows the fraction, and the jacket mesh is hidden in first person;
		/// the clamped value is broadcast.
		/// </summary>
		public void AddJacket(int amount)
		{
			int newValue = Mathf.Clamp(data.Jacket + amount, 0, MaxJacket);
			data.SetJacket(newValue);
			float jacketFraction = (float) data.Jacket / MaxJacket;
			if (IsMine)
			{
				Boot.UIRoot.Player.UpdateJacketIco(data.Jacket > 0);
				Debug.Log("ADD jacket " + jacketFraction + " " + amount);
				Boot.UIRoot.Player.SetJacket(jacketFraction);

				if (Boot.NetGame.SelfPlayer.IsFirstPersonMode)
				{
					skin.UpdateJacket(false);
				}
				else
				{
					skin.UpdateJacket(jacketFraction > 0);
				}
			}

			photonView.RPC("RpcAddJacket", PhotonTargets.AllViaServer, newValue);
		}

		public void RemoveMedKits(int val = 1)
		{
			data.SetMedKits(data.MedKits - val);
			Boot.UIRoot.Player.SetMedkits(data.MedKits);
		}

		/// <summary>
		/// It is called on the killer's Character on every client, but only the killer's own
		/// client, for a non-bot, counts the kill and the achievement.
		/// </summary>
		private void TakeKill()
		{
			if (NotMine || IsBot)
			{
				return;
			}

			PlayerSelf playerSelf = player as PlayerSelf;
			if (playerSelf != null)
			{
				playerSelf.IncreaseKills();
			}
			Boot.Achievements.IncrementAchievement(AchievementType.Kills);
		}

		/// <summary>
		/// Runs on every client that resolved the hit. All copies show effects, but only the owner
		/// or master bot changes data, and it broadcasts the new health.
		/// </summary>
		public void TakeDamage(IAttacker attacker, int damage, bool withKillingLog = false, int weaponID = 0, BodyLimb limb = BodyLimb.Unknown)
		{
			if (IsDead)
			{
				return;
			}

			if (attacker != null)
			{
				// Same group means no effect at all: no flesh, no damage.
				if (attacker.GroupID == GroupID)
				{
					return;
				}
				Boot.Data.Game.SpawnFlesh(transform.position + Vector3.up*capsule.height/2, (attacker.Pos - Pos + Vector3.forward).normalized);
			}

			if (IsMine)
			{
				if (attacker != null)
				{
					// Signed angle between facing and the attacker: the cross product's y gives
					// the side, so the HUD arrow points left or right.
					Vector3 direction = attacker.Pos - Pos;
					float angle = Vector3.Angle(transform.forward, direction);
					if (Vector3.Cross(direction, transform.forward).y < 0)
					{
						angle = -angle;
					}
					Boot.UIRoot.DamageDirection.Damage(angle);
				}
				Boot.Vibrator.Vibrate(100);
			}

			// The split uses the synced jacket, which only non-owner copies keep, so the
			// attacker's client can show numbers for armor and for health.
			DamageValues dmg = CalculateDamage(damage);

			if (dmg.JacketDamage > 0 && attacker != null && attacker.ViewId == Boot.NetGame.SelfPlayer.Character.ViewId && !IsMine)
			{
				Boot.UIRoot.DamageNumbers.ShowNumber(transform.position + Vector3.up, dmg.JacketDamage, DamageNumberType.Armor);
			}
			if (dmg.Damage > 0 && attacker != null && attacker.ViewId == Boot.NetGame.SelfPlayer.Character.ViewId && !IsMine)
			{
				Boot.UIRoot.DamageNumbers.ShowNumber(transform.position + Vector3.up, dmg.Damage, (limb == BodyLimb.Head) ? DamageNumberType.ArmorBreakDamage : DamageNumberType.Damage);
			}

			// Remote player copies stop here. Bots pass the NotMine check, and NotMasterBot then
			// leaves only the master's copy of a bot.
			if (NotMine)
			{
				return;
			}
			if (IsDead)
			{
				return;
			}
			if (NotMasterBot)
			{
				return;
			}

			// Jacket absorbs first. Jacket 30 with damage 50 leaves 20 for health and the jacket
			// clamps to 0; jacket 80 with damage 50 leaves 0 for health and 30 jacket.
			if (data.Jacket > 0)
			{
				int newDamage = Mathf.Max(0, damage - data.Jacket);
				AddJacket(-damage);
				damage = newDamage;
			}

			int newValue = Mathf.Max(0, data.Health - damage);
			data.SetHealth(newValue);
			UpdateUIPlayer();
			player.OnTakeDamage(attacker);

			// Both handlers go to GameModeHandler, which decides through HandleDeath which one
			// runs. A zombie passes HandleDead in both places.
			if (newValue == 0)
			{
				Boot.GameModeHandler.Set(HandleDead, isZombi ? new Action<IAttacker, PlayerData>(HandleDead) : new Action<IAttacker, PlayerData>(HandleReincarnation));
				Boot.GameModeHandler.HandleDeath(attacker, data);
				if (withKillingLog)
				{
					// Killer and victim are identified by ViewId for bots and by OwnerId for
					// players, with -1 when there is no attacker; weapon and limb travel as bytes.
					CustomEvents.EventDispatcher.Send(CustomEvents.EventName.DeathLog, CustomEvents.SendingTargets.ToAll,
					                                  (short)(attacker == null ? -1 : (attacker.IsBot ? attacker.ViewId : attacker.OwnerId)),
					                                  (short)(IsBot ? ViewId : OwnerId),
						                              (byte)weaponID,
													  (byte)limb);
				}
			}

			// Sent after every applied hit, even one fully absorbed by the jacket.
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.RpcHealth, CustomEvents.SendingTargets.ToAll, (short)ViewId, (short)data.Health);
		}

		/// <summary>
		/// Splits damage by the synced jacket. For example, syncJacket 30 and damage 50 give 30 to
		/// armor and 20 to health; with no jacket all damage goes to health.
		/// </summary>
		private DamageValues CalculateDamage(int damage)
		{
			DamageValues dmg = new DamageValues();

			if (syncJacket > 0)
			{
				int newDamage = Mathf.Max(0, damage - syncJacket);
				dmg.JacketDamage = damage - newDamage;
				dmg.Damage = newDamage;
			}
			else
			{
				dmg.JacketDamage = 0;
				dmg.Damage = damage;
			}
			return dmg;
		}

		/// <summary>
		/// Collects medkits, jacket and every unlocked slot holding a weapon, with clip plus ammo,
		/// as drop items; zombies drop nothing. It then announces the death with the killer's ID
		/// and removes the body after 60 seconds.
		/// </summary>
		private void HandleDead(IAttacker attacker, PlayerData data)
		{
			dead = true;
			_uiEnemy.Deactivate();

			List<ItemData> items = new List<ItemData>();

			if (data.MedKits > 0)
			{
				items.Add(new ItemData
				{
					type = ItemType.Medkit,
					amount = data.MedKits,
					weapon = string.Empty,
					name = "Medkits"
				});
			}

			if (data.Jacket > 0)
			{
				items.Add(new ItemData
				{
					type = ItemType.Jacket,
					amount = data.Jacket,
					weapon = string.Empty,
					name = "Jacket"
				});
			}

			for (int i = 0; i < this.Data.slots.Count; i++)
			{
				PlayerSlot slot = this.Data.slots[i];

				if (slot.Locked || slot.LackWeapon)
				{
					continue;
				}

				items.Add(new ItemData
				{
					type = ItemType.Weapon,
					amount = slot.Clip + slot.Ammo,
					weapon = slot.weapon,
					name = slot.weapon
				});
			}

			if (!isZombi)
			{
				NetPlayerDrop(items);
			}

			photonView.RPC("RpcDeath", PhotonTargets.AllViaServer, attacker != null?(attacker.IsBot ? attacker.ViewId : attacker.OwnerId):-1);

			StartCoroutine(DelayedDropChar());
		}

		/// <summary>
		/// Acts only for a non-zombie killed by an attacker. It refills health, marks the character
		/// dead until the group change lands, puts the local HUD and camera in zombie mode, and
		/// starts the change request with the attacker's ID.
		/// </summary>
		private void HandleReincarnation(IAttacker attacker, PlayerData data)
		{
			if (!isZombi && attacker != null)
			{
				dead = true;
				data.SetHealth(data.maxHealth);
				if (IsMine)
				{
					Boot.NetGame.ResetSelfKills();
					Boot.UIRoot.HideSniperAim();
					Boot.UIRoot.Equipment.Deactivate();
					Boot.UIRoot.Battle.SetZombiMode();
					Boot.UIRoot.Player.SetZombiMode();
					Boot.NetGame.SelfPlayer.SetThirdPerson();
				}
				UpdateUIPlayer();

				int attackerId = attacker != null ? (attacker.IsBot ? attacker.ViewId : attacker.OwnerId) : -1;
				StartCoroutine(ChangeGroupID(attackerId));
			}
		}

		private IEnumerator DelayedDropChar()
		{
			yield return new WaitForSeconds(60f);
			Boot.NetGame.RemoveBody(this);
		}

		/// <summary>
		/// Broadcasts the shooter's ViewId; each client's matching copy plays the shot.
		/// </summary>
		public void NetFire()
		{
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.RpcFire, CustomEvents.SendingTargets.ToAll, (short)ViewId);
		}

		/// <summary>
		/// A silencer module swaps in the quiet shot sound and suppresses the muzzle flash; without
		/// a current weapon prefab nothing plays.
		/// </summary>
		public void RpcFire(BBParams args)
		{
			if (args.Get<short>(0) != ViewId)
			{
				return;
			}

			if (Weapon == null || Weapon.CurrentWeaponPrefab == null)
			{
				return;
			}

			bool silencer = false;
			if (Weapon.CurrentWeaponPrefab.Modules != null)
			{
				silencer = Weapon.CurrentWeaponPrefab.Modules.Contains(WeaponModule.Silencer);
			}

			if (silencer)
			{
				Skin.View.GetComponent<CharAudio>().PlayShotSilencerAudio();
			}
			else
			{
				Skin.View.GetComponent<CharAudio>().PlayShotAudio();
			}

			if (!silencer)
			{
				weapon.GunFlash.Show();
			}
		}

		/// <summary>
		/// The comparison with null catches a destroyed Unity object. The skin is raised 2.35 and
		/// its view lowered by the same amount, so the model stays in place while the skin's pivot,
		/// which FrameUpdateChar pitches by the camera's vertical angle, sits 2.35 above the root.
		/// </summary>
		public void SetFirstPerson()
		{
			if (this == null)
			{
				return;
			}
			fp = true;
			if (Skin != null && Skin.Animator != null && Skin.View != null)
			{
				Skin.Animator.SetBool("FP", true);
				Skin.View.GetComponent<SwitchPersonView>().FirstPerson();

				Skin.transform.rotation = Quaternion.identity;
				Skin.transform.localPosition = new Vector3(0, 2.35f, 0);
				Skin.View.transform.localPosition = new Vector3(0, -2.35f, 0f);
			}
		}

		/// <summary>
		/// Undoes the first-person offsets and keeps only the skin's yaw, so no camera pitch is
		/// left on the model.
		/// </summary>
		public void SetThirdPerson()
		{
			if (this == null)
			{
				return;
			}
			fp = false;
			if (Skin != null && Skin.Animator != null && Skin.View != null)
			{
				Skin.Animator.SetBool("FP", false);
				Skin.View.GetComponent<SwitchPersonView>().ThirdPerson();
				Skin.transform.localPosition = Vector3.zero;
				Skin.transform.rotation = Quaternion.Euler(0, Skin.transform.rotation.eulerAngles.y, 0);
				Skin.View.transform.localPosition = Vector3.zero;
				Skin.View.transform.localRotation = Quaternion.identity;
			}
		}

		/// <summary>
		/// Broadcasts the reload, so every copy plays the reload sound.
		/// </summary>
		[PunRPC]
		public void NetReload()
		{
			photonView.RPC("RpcReload", PhotonTargets.AllViaServer);
		}

		[PunRPC]
		public void RpcReload()
		{
			Skin.View.GetComponent<CharAudio>().PlayReloadAudio();
		}

		/// <summary>
		/// Buffered, so a master client that joins later also hears that this character is ready.
		/// </summary>
		public void SendReady()
		{
			photonView.RPC("RpcReady", PhotonTargets.AllBuffered);
		}

		[PunRPC]
		public void RpcReady()
		{
			if (PhotonNetwork.isMasterClient)
			{
				Boot.Stager.OnCharacterReady(this);
			}
		}

		/// <summary>
		/// Items are packed into an int array; only the master spawns the PlayerDrop scene object
		/// at the character's position and gives it the data.
		/// </summary>
		public void NetPlayerDrop(List<ItemData> items)
		{
			if (items == null)
			{
				return;
			}

			int[] raw = DataUtils.ItemsDataToRaw(items);
			if (raw != null)
			{
				photonView.RPC("RpcPlayerDrop", PhotonTargets.AllBufferedViaServer, raw);
			}
		}

		[PunRPC]
		public void RpcPlayerDrop(int[] raw)
		{
			if (!IsMaster)
			{
				return;
			}

			GameObject obj = PhotonNetwork.InstantiateSceneObject("PlayerDrop", transform.position, transform.rotation, 0, null);
			PlayerDrop drop = obj.GetComponent<PlayerDrop>();
			drop.NetWorldItemData(raw);
		}

		/// <summary>
		/// Routes updated contents for the world item with the given view ID; only the master
		/// applies them through IWorldItem.
		/// </summary>
		public void NetUpdateWorldItem(int viewId, List<ItemData> items)
		{
			if (items == null)
			{
				return;
			}

			int[] raw = DataUtils.ItemsDataToRaw(items);
			if (raw != null)
			{
				photonView.RPC("RpcUpdateWorldItem", PhotonTargets.AllBufferedViaServer, viewId, raw);
			}
		}

		[PunRPC]
		public void RpcUpdateWorldItem(int viewId, int[] raw)
		{
			if (this == null || PhotonNetwork.networkingPeer == null)
			{
				return;
			}

			if (!IsMaster)
			{
				return;
			}

			PhotonView view = PhotonNetwork.networkingPeer.GetPhotonView(viewId);
			if (view == null)
			{
				return;
			}

			IWorldItem item = view.GetComponent<IWorldItem>();
			if (item != null)
			{
				item.NetWorldItemData(raw);
			}
		}

		/// <summary>
		/// Only the master spawns the radio drop, high above the character, fills it from the
		/// game's radioDrop config and gives it the character's position as the target.
		/// </summary>
		public void NetRadioDrop()
		{
			photonView.RPC("RpcRadioDrop", PhotonTargets.AllBufferedViaServer);
		}

		[PunRPC]
		public void RpcRadioDrop()
		{
			if (!IsMaster)
			{
				return;
			}

			GameObject obj = PhotonNetwork.InstantiateSceneObject("RadioDrop", transform.position + Vector3.up * 10000, transform.rotation, 0, null);
			RadioDrop drop = obj.GetComponent<RadioDrop>();
			drop.NetWorldItemData(DataUtils.ItemsDataToRaw(Boot.Data.Game.radioDrop));
			drop.NetRadioDrop(transform.position);
		}

		/// <summary>
		/// Bars show synced health and jacket as fractions of their synced maxima. The name is set
		/// only when the owning player has a character.
		/// </summary>
		private void UpdateUIEnemy()
		{
			if (IsMine)
			{
				return;
			}

			_uiEnemy.SetHealth((float) syncHealth/syncMaxHealth);
			float jacketFraction = (float) syncJacket / syncMaxJacket;
			_uiEnemy.SetJacketHealth(jacketFraction);
			if (player != null && player.Character != null)
			{
				_uiEnemy.SetName(NicknameWithoutPhotonHash());
			}
		}

		/// <summary>
		/// Bots use the player name, others the Photon nickname. Text from "##" onward is cut when
		/// "##" is past index 0, so "Bob##123" becomes "Bob", while "##x" stays as it is.
		/// </summary>
		public string NicknameWithoutPhotonHash()
		{
			string res = string.Empty;

			if (IsBot)
			{
				res = player.PlayerName;
			}
			else
			{
				res = player.Character.Nickname;
			}

			if (!String.IsNullOrEmpty(res))
			{
				int idx = res.IndexOf("##");
				if (idx > 0)
				{
					res = res.Substring(0, idx);
				}
			}

			return res;
		}

		/// <summary>
		/// Only for the local non-bot owner with data. The health and jacket fractions drive the
		/// HUD, and the jacket mesh is hidden in first person.
		/// </summary>
		private void UpdateUIPlayer()
		{
			if (NotMine || IsBot)
			{
				return;
			}

			if (data == null)
			{
				return;
			}

			Boot.UIRoot.Player.SetHealth((float) data.Health/data.maxHealth);
			float jacketFraction = (float) data.Jacket/MaxJacket;

			Boot.UIRoot.Player.SetJacket(jacketFraction);
			bool hasJacket = jacketFraction > 0f;
			Boot.UIRoot.Player.UpdateJacketIco(hasJacket);
			if (skin != null)
			{
				if (Boot.NetGame.SelfPlayer.IsFirstPersonMode)
				{
					skin.UpdateJacket(false);
				}
				else
				{
					skin.UpdateJacket(hasJacket);
				}
			}
		}

		private void SetSkin(string skinName)
		{
			skin.SetSkin(Boot.Data.Game.GetSkin(skinName));
		}

		/// <summary>
		/// Skips animation while in a car, where the skin is deactivated.
		/// </summary>
		private void UpdateSkin()
		{
			if (inCar)
			{
				return;
			}

			skin.UpdateSkin(speed, grounded, doJump);
		}

		/// <summary>
		/// Starts only after landing. zoneTime counts down 1 second between checks, so a character
		/// outside the zone takes ZoneDamage about once per second; because zoneTime starts at 0,
		/// the first check comes a frame after landing.
		/// </summary>
		private void UpdateZone()
		{
			if (!landed)
			{
				return;
			}

			if (zoneTime >= 0)
			{
				zoneTime -= Time.deltaTime;
			}
			else
			{
				zoneTime = 1;
				if (!Boot.Stager.IsInZone(transform.position))
				{
					TakeDamage(null, Boot.Stager.ZoneDamage);
				}
			}
		}

		/// <summary>
		/// Local input path. Dead characters do nothing, drivers only update the weapon, and
		/// passengers still in the helicopter skip movement but still take zone ticks.
		/// </summary>
		public void FrameUpdateChar()
		{
			if (dead)
			{
				return;
			}
			if (inCar)
			{
				weapon.UpdateWeapon();
				return;
			}

			if (IsMine || IsMasterBot)
			{
				UpdateZone();
			}

			if (boarded && !dropped)
			{
				return;
			}
			if (fp)
			{
				// In first person the whole skin pitches with the camera; the body always turns
				// only around the vertical axis.
				this.transform.rotation = Quaternion.Euler(0, Boot.CommonCamera.Horizontal, 0);
				Skin.transform.rotation = Quaternion.Euler(-Boot.CommonCamera.Vertical, Boot.CommonCamera.Horizontal, 0);
			}
			else
			{
				this.transform.rotation = Quaternion.Euler(0, Boot.CommonCamera.Horizontal, 0);
			}

			// Adds stick input to any leftover move and normalizes it; Update zeroes move after
			// applying force.
			move = (move + Boot.UIRoot.Stick.Input).normalized;
			moveVal = Boot.UIRoot.Stick.Deflection;
			// A jump is queued only while grounded and not already queued.
			if (grounded && !doJump && Boot.UIRoot.Battle.JumpPressed)
			{
				doJump = true;
			}

			speed = body.velocity.magnitude;

			UpdateSkin();

			// Before landing, weapons are not updated unless quick testing is on.
			if (!landed && !Boot.Starter.quickTesting)
			{
				return;
			}

			weapon.UpdateWeapon();
		}

		/// <summary>
		/// For the master bot only. The AI supplies speed, and move and doJump are cleared, so
		/// Update adds no stick force and no jump for bots.
		/// </summary>
		public void FrameUpdateBotChar(float botSpeed, bool updateWeapon)
		{
			if (NotMasterBot)
			{
				return;
			}

			UpdateZone();
			if (boarded && !dropped)
			{
				return;
			}
			speed = botSpeed;
			move = Vector2.zero;
			doJump = false;
			UpdateSkin();

			if (updateWeapon)
			{
				weapon.UpdateWeapon();
			}
		}

		/// <summary>
		/// Set by Point. When it runs out, Update hides the bar if this character is not in the
		/// local player's group.
		/// </summary>
		private float _showUIEnemyTime = 0f;

		/// <summary>
		/// Runs for every copy. It does the enemy bar timer, the ground check and first landing,
		/// then the animation direction, emote locking and physics forces; riding the helicopter or
		/// a car skips everything after the timer.
		/// </summary>
		public void Update()
		{
			if (_showUIEnemyTime > 0f)
			{
				_showUIEnemyTime -= Time.deltaTime;
				if (_showUIEnemyTime <= 0f && Boot.NetGame.SelfPlayer != null && GroupID != Boot.NetGame.SelfPlayer.Character.GroupID)
				{
					_uiEnemy.Deactivate();
				}
			}

			if (boarded && !dropped)
			{
				return;
			}
			if (inCar)
			{
				return;
			}

			// Grounded is recomputed every frame. The sphere cast starts one capsule height above
			// the feet, with the radius shrunk by shellOffset (10 percent by default), and reaches
			// capsule height plus groundCheckDistance down.
			prevGrounded = grounded;
			grounded = false;
			groundNormal = Vector3.up;
			RaycastHit hitInfo;
			bool hitGround;

			if (!boarded || dropped)
			{
				hitGround = Physics.SphereCast(new Vector3(transform.position.x, transform.position.y + capsule.height, transform.position.z),
				                          capsule.radius*(1f - shellOffset),
				                          Vector3.down,
				                          out hitInfo,
				                          capsule.height + groundCheckDistance,
				                          Boot.LayersAllButPlayer,
				                          QueryTriggerInteraction.Ignore);
				if (hitGround)
				{
					// The first ground contact after dropping marks landing: the local player's
					// HUD switches to battle and the player is notified once.
					if (dropped && !landed)
					{
						landed = true;
						if (IsMineCached)
						{
							Boot.UIRoot.SetBattle();
						}
						player.OnLanded();
					}
					grounded = true;
					groundNormal = hitInfo.normal;
				}
			}

			if (dead)
			{
				return;
			}
			if (!prevGrounded && grounded && jumping)
			{
				jumping = false;
			}
			if (skin != null)
			{
				// The local player animates from the stick, bots from their speed, and remote
				// players always forward.
				if (IsMineCached)
				{
					skin.SetDirection(move.x * moveVal, move.y * moveVal);
				}
				else if (IsBot)
				{
					skin.SetDirection(0, speed);
				}
				else
				{
					skin.SetDirection(0, 1);
				}
			}

			Vector3 dir = (transform.forward * move.y + transform.right * move.x).normalized;

			// Any movement cancels a running emote and blocks a new one until the character stands
			// still.
			if (dir != Vector3.zero)
			{
				EndEmodji.SafeRaise(this, EventArgs.Empty);
				_emodjiLock = true;
			}
			else
			{
				_emodjiLock = false;
			}

			float moveForce = WalkForce;
			float slopeFactor = slopeCurveModifier.Evaluate(Vector3.Angle(groundNormal, Vector3.up));

			if (body == null)
			{
				return;
			}

			// With the defaults, walking on flat ground at full deflection and deltaTime 0.02
			// gives 20000 * 0.02 = 400 force units per frame before SpeedCoeff.
			Vector3 force = dir*moveForce*slopeFactor*moveVal*Time.deltaTime*skin.SpeedCoeff;
			body.AddForce(force);
			if (grounded)
			{
				if (doJump)
				{
					// Clears vertical speed first, so every jump gets the same lift whatever the
					// fall speed.
					body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
					body.AddForce(Vector3.up*JumpForce);
					jumping = true;
					EndEmodji.SafeRaise(this, EventArgs.Empty);
				}
			}
			else
			{
				// Extra downward force while airborne, 5 * 10000 scaled by deltaTime.
				body.AddForce(Vector3.down * AirGravity * Time.deltaTime);
				// On the first frame off the ground without a jump, such as over a slope crest, a
				// longer cast checks for ground within stickGroundDistance. If that surface is
				// flatter than stickGroundAngle, velocity is projected onto it so the character
				// follows it instead of flying off.
				if (prevGrounded && !jumping)
				{
					hitGround = Physics.SphereCast(new Vector3(transform.position.x, transform.position.y + capsule.height, transform.position.z),
					                          capsule.radius*(1f - shellOffset),
					                          Vector3.down,
					                          out hitInfo,
					                          capsule.height + stickGroundDistance,
					                          Physics.DefaultRaycastLayers,
					                          QueryTriggerInteraction.Ignore);
					if (hitGround && Mathf.Abs(Vector3.Angle(hitInfo.normal, Vector3.up)) < stickGroundAngle)
					{
						body.velocity = Vector3.ProjectOnPlane(body.velocity, hitInfo.normal);
					} 
				}
			}

			// Inputs are consumed once per frame.
			move = Vector2.zero;
			doJump = false;
		}

		/// <summary>
		/// Ignored when already in a car. It hides the skin and turns off the body, capsule,
		/// context collider and healthbar collider.
		/// </summary>
		[PunRPC]
		private void RpcEnterCar()
		{
			if (inCar)
			{
				return;
			}
			inCar = true;
			body.isKinematic = true;
			capsule.enabled = false;
			contextCollider.enabled = false;
			healthbarChecker.GetComponent<Collider>().enabled = false;
			skin.Deactivate();
			UpdateGroup();
		}

		/// <summary>
		/// Places the character at the given exit, restores physics and skin, reselects the weapon
		/// for non-bots, and has the local player resend the emote ID.
		/// </summary>
		[PunRPC]
		private void RpcLeaveCar(Vector3 position)
		{
			transform.position = position;
			inCar = false;
			_vehicle = null;
			ResetBody();
			skin.Activate();

			if (NotBot && weapon != null) weapon.ReselectSlot();
			UpdateGroup();
			if (IsMine)
				photonView.RPC("RpcSetEmodjiId", PhotonTargets.AllBufferedViaServer, Boot.Data.Profile.emodji);
		}

		private void ResetBody()
		{
			if (body != null)
			{
				body.isKinematic = false;
			}
			if (capsule != null)
			{
				capsule.enabled = true;
			}
			if (contextCollider != null)
			{
				contextCollider.enabled = true;
			}
			if (healthbarChecker != null)
			{
				healthbarChecker.GetComponent<Collider>().enabled = true;
			}
		}

		public IVehicle ActiveVehicle
		{
			get
			{
				return _vehicle;
			}
			set
			{
				_vehicle = value;
			}
		}

		/// <summary>
		/// Cancels any emote, points the camera at the vehicle, tells every client to run
		/// RpcEnterCar, and shows or hides the reticle as the vehicle asks.
		/// </summary>
		public void OnGetInVehicle(IVehicle vehicle)
		{
			EndEmodji.SafeRaise(this, EventArgs.Empty);
			UnityEngine.Debug.Log("ENTER CAR");
			Boot.CameraSetTarget(vehicle.Transform, vehicle.GetConfig());
			_vehicle = vehicle;
			photonView.RPC("RpcEnterCar", PhotonTargets.All);
			Boot.UIRoot.SetCar();

			if (vehicle.IsShowReticle)
			{
				Boot.UIRoot.Battle.ShowReticle();
			}
			else
			{
				Boot.UIRoot.Battle.HideReticle();
			}
		}

		/// <summary>
		/// The leave RPC is sent only when an active vehicle is set. Any exception is caught and
		/// logged, so a failure partway leaves the remaining steps undone.
		/// </summary>
		public void OnGetOutCar(IVehicle vehicle)
		{
			try
			{
				_vehicles.Remove(vehicle);
				Boot.UIRoot.SetBattle();
				UpdateUIPlayer();
				if (_vehicle != null)
				{
					photonView.RPC("RpcLeaveCar", PhotonTargets.All, _vehicle.GetOutPos.position);
				}
				_vehicle = null;

				if (IsMine)
				{
					Boot.UIRoot.Battle.SniperFPState.OnOutVehicle();
				}
			}
			catch (System.Exception ex)
			{
				Debug.LogError("## " + ex.Message);
			}
		}

		public void InputGetIn(IVehicle vehicle)
		{
			vehicle.GetIn();
		}

		/// <summary>
		/// The active vehicle is saved first because RpcLeaveCar clears it; here RpcLeaveCar runs
		/// only locally, at the origin. Every car in range is then unsubscribed, reset and emptied,
		/// and then the active one.
		/// </summary>
		public void ClearCars()
		{
			IVehicle vehicle = _vehicle;
			if (_vehicle != null)
			{
				RpcLeaveCar(Vector3.zero);
			}
			else
			{
				ResetBody();
			}
			foreach (IVehicle car in _vehicles)
			{
				car.OnStateChanged -= Car_OnStateChanged;
				car.Reset();
				car.GetOut();
			}
			_vehicles.Clear();

			if (vehicle != null)
			{
				vehicle.Reset();
				vehicle.GetOut();
			}
			_vehicle = null;
		}

		/// <summary>
		/// Requires an active vehicle.
		/// </summary>
		public void InputGetOut()
		{
			Debug.LogFormat("CHAR InputGetOut {0} {1} {2} {3}", photonView.owner.NickName, photonView.ownerId, photonView.viewID, IsMaster ? "master" : "client");
			_vehicle.GetOut();
		}

		/// <summary>
		/// The get-in button of each nearby car is enabled only while that car has no character.
		/// </summary>
		private void UpdateCars()
		{
			for (int i = 0; i < _vehicles.Count; i++)
			{
				_vehicles[i].UIGetIn.SetEnabled(_vehicles[i].LackChar);
			}
		}

		private void Car_OnStateChanged(IVehicle vehicle)
		{
			UpdateCars();
		}

		/// <summary>
		/// Only the local live player tracks vehicles in range: a trigger whose rigidbody carries
		/// BaseVehicle is added once, with a state listener that refreshes the buttons.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if (NotMine || IsBot)
			{
				return;
			}
			if (!CanTakeVehicle())
			{
				return;
			}

			if (other.attachedRigidbody == null)
			{
				return;
			}
			BaseVehicle v = other.attachedRigidbody.GetComponent<BaseVehicle>();
			if (v == null)
			{
				return;
			}
			if (_vehicles.Contains(v))
			{
				return;
			}
			
			v.OnStateChanged += Car_OnStateChanged;
			_vehicles.Add(v);
			UpdateCars();
		}

		/// <summary>
		/// Leaving range drops the listener, disables the car's get-in button and removes the car
		/// from the list.
		/// </summary>
		private void OnTriggerExit(Collider other)
		{
			if (NotMine || IsBot)
			{
				return;
			}
			if (other.attachedRigidbody == null)
			{
				return;
			}
			
			BaseVehicle v = other.attachedRigidbody.GetComponent<BaseVehicle>();
			if (v == null)
			{
				return;
			}
			if (!_vehicles.Contains(v))
			{
				return;
			}
			v.OnStateChanged -= Car_OnStateChanged;
			v.UIGetIn.SetEnabled(false);
			_vehicles.Remove(v);
			UpdateCars();
			Boot.BrakeManager.ResetHack();
		}

		/// <summary>
		/// Ignored once dead. It shows the bar for enemyBarTime seconds, after which Update hides
		/// it again for enemies.
		/// </summary>
		public void Point(Character charWhoAim)
		{
			if (dead)
			{
				return;
			}
			_uiEnemy.Activate();
			_showUIEnemyTime = Boot.Data.Game.enemyBarTime;
		}

		/// <summary>
		/// Broadcasts the impact point, the normal, the explosion flag and the shooter's ID; only
		/// the shooter's copy on each client spawns the effect.
		/// </summary>
		public void NetMiss(Vector3 point, Vector3 normal, bool isExplosion, int attackerId)
		{
			CustomEvents.EventDispatcher.Send(CustomEvents.EventName.NetMiss, CustomEvents.SendingTargets.ToAll, point, normal, isExplosion, (short)attackerId);
		}

		public void OnMiss(BBParams args)
		{
			int attackerId = args.Get<short>(3);

			if (attackerId != ViewId)
			{
				return;
			}

			bool isExplosion = args.Get<bool>(2);
			Vector3 point = args.Get<Vector3>(0);
			Vector3 normal = args.Get<Vector3>(1);
			if (isExplosion)
			{
				Boot.Data.Game.SpawnExplosion(point, normal);
			}
			else
			{
				Boot.Data.Game.SpawnImpact(point, normal);
			}
		}

		/// <summary>
		/// Explosions carry point and normal for the effect, while plain hits carry the limb.
		/// Damage and IDs are sent as shorts.
		/// </summary>
		public void NetHit(ITarget target, int damage, bool isExplosion, Vector3 point, Vector3 normal, BodyLimb limb = BodyLimb.Unknown)
		{
			short victimId = (short) target.ViewId;
			short attackerId = (short) ViewId;

			if (isExplosion)
			{
				CustomEvents.EventDispatcher.Send(CustomEvents.EventName.NetHitExplode, CustomEvents.SendingTargets.ToAll, victimId, (short)damage, attackerId, point, normal);
			}
			else
			{
				CustomEvents.EventDispatcher.Send(CustomEvents.EventName.NetHit, CustomEvents.SendingTargets.ToAll, victimId, (short)damage, attackerId, (byte)limb);
			}
		}

		/// <summary>
		/// Matching on ViewIdWithVehicle lets the driver take vehicle hits. The explosion effect
		/// spawns on the victim's copy on each client.
		/// </summary>
		public void OnNetHitExplode(BBParams args)
		{
			int victimId = args.Get<short>(0);

			if (victimId != ViewIdWithVehicle)
			{
				return;
			}

			Vector3 point = args.Get<Vector3>(3);
			Vector3 normal = args.Get<Vector3>(4);
			var damage = args.Get<short>(1);
			var attackerId = args.Get<short>(2);
			Boot.Data.Game.SpawnExplosion(point, normal);

			HitLogic(victimId, attackerId, damage);
		}

		/// <summary>
		/// Reads the victim, damage, attacker and limb from a plain hit and passes them on to
		/// HitLogic.
		/// </summary>
		public void OnNetHit(BBParams args)
		{
			int victimId = args.Get<short>(0);

			if (victimId != ViewIdWithVehicle)
			{
				return;
			}
			var damage = args.Get<short>(1);
			var attackerId = args.Get<short>(2);
			var limb = (BodyLimb) args.Get<byte>(3);

			HitLogic(victimId, attackerId, damage, limb);
		}

		/// <summary>
		/// The view of a ViewId: a bot's ViewId carries an offset that its PhotonView's id has not.
		/// </summary>
		public static PhotonView FindView(int viewId)
		{
			// For example, with an offset of 1000, ID 1005 resolves to view 5 and ID 5 stays 5; an
			// ID equal to the offset is not reduced.
			int offset = Boot.Data.Game.botSystem.botFakeViewIdOffset;
			return PhotonView.Find(viewId > offset ? viewId - offset : viewId);
		}

		/// <summary>
		/// Resolves the victim and attacker views, which may be bot IDs with the offset. The weapon
		/// ID comes from the attacking player's current weapon, and damage goes to TakeDamage with
		/// the killing log on; a missing attacker view leaves the attacker null and the weapon ID
		/// at -1.
		/// </summary>
		private void HitLogic(int victimId, int attackerId, int damage, BodyLimb limb = BodyLimb.Unknown)
		{
			PhotonView victimView = FindView(victimId);
			if (victimView != null)
			{
				ITarget target = victimView.GetComponent<ITarget>();
				PhotonView attackerPhotonView = FindView(attackerId);
				IAttacker attacker = null;
				if (attackerPhotonView != null)
				{
					attacker = attackerPhotonView.GetComponent<IAttacker>();
				}

				int weaponID = -1;

				if (attacker != null)
				{
					var attackerPlayer = Boot.NetGame.Get(attacker.IsBot ? attacker.ViewId : attacker.OwnerId);
					weaponID = attackerPlayer.Character.Weapon.CurrentWeapon.weaponID;
				}
				if (target != null)
				{
					target.TakeDamage(attacker, damage, true, weaponID, limb);
				}
			}
		}

		public int OwnerId { get { return photonView.ownerId; } }
		/// <summary>
		/// The setter only logs; groups change through GroupID.
		/// </summary>
		public int GroupId { get { return GroupID; } private set { Debug.LogError("Couldnt set groupId"); } }
		/// <summary>
		/// Bots add botFakeViewIdOffset to their view ID; FindView removes it again.
		/// </summary>
		public int ViewId { get { return IsBot ? (photonView.viewID + Boot.Data.Game.botSystem.botFakeViewIdOffset) : photonView.viewID; } }
		public Vector3 Pos { get { return transform.position; } }
		public bool IsHostile { get { return true; } }

		public string Nickname
		{
			get { return photonView != null && photonView.owner != null ? photonView.owner.NickName : string.Empty; }
		}

		public TargetType Type { get { return TargetType.Character; } }
		/// <summary>
		/// Polls every 0.5 seconds until Update reports ground, then freezes the body and turns off
		/// the capsule.
		/// </summary>
		private IEnumerator GroundedDeath()
		{
			var wait = new WaitForSeconds(0.5f);
			while (!grounded)
			{
				yield return wait;
			}
			body.isKinematic = true;
			capsule.enabled = false;
		}
		/// <summary>
		/// Explicit interface members that return the component's own transform.
		/// </summary>
		Transform ITarget.transform { get { return transform; } }
		Transform IAttacker.transform { get { return transform; } }

		public bool IsCanTriggerSpawnPoint()
		{
			return true;
		}
	}
}
