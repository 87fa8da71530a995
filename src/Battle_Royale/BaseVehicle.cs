/*
 * A driveable networked vehicle that is also a damage target. In GetIn, the owning client
 * broadcasts RpcCarSetChar with its own character. Any other client first requests ownership and
 * sends that RPC from OnOwnershipTransfered once ownership arrives. GetOut broadcasts
 * RpcCarLeaveChar. Damage from collisions, the zone or attackers goes through TakeDamage, which
 * changes health only on the master client and spreads the new value through the RpcHealth event.
 * At zero health, RpcDeath deactivates the vehicle on all clients.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Battle_Royale {
    public class BaseVehicle : Photon.PunBehaviour, IPunObservable, ITarget, IVehicle, ICameraHolder, IMapItemSpawnPointUser {
        [SerializeField] private Transform uiPos;
        [SerializeField] private Transform getOutPos;
        [SerializeField] private Transform _carInfoParent;
        [SerializeField] private VehicleType _vehicleType;
        [SerializeField] int maxHealth = 1000;
        /// <summary>
        /// Collisions below this speed, in km/h, deal no damage.
        /// </summary>
        [SerializeField] private float hitSpeedKPH = 20.0f;
        /// <summary>
        /// Fraction of the struck character's MaxHealth dealt per collision hit.
        /// </summary>
        [Range( 0f, 1f )] [SerializeField]
        private float hitHealthMul = 0.5f;
        /// <summary>
        /// Seconds of PhotonNetwork time before the same target can be hit again.
        /// </summary>
        [SerializeField]
        private float hitTimeout = 1f;

        protected BaseVehicleController controller;
        private CarAudio carAudio;
        private Character _character;
        private UIGetIn uiGetIn;
        private UIEnemyEx _uiEnemy;
        /// <summary>
        /// Starts at maxHealth in Awake. Changed directly only on the master; elsewhere it comes
        /// from RpcHealth and the serialized stream.
        /// </summary>
        private int health = 0;
        private bool dead = false;
        /// <summary>
        /// Countdown to the next zone check in UpdateZone.
        /// </summary>
        private float zoneTime = 0;
        /// <summary>
        /// Seconds the enemy health bar stays visible after Point; Update hides the bar when this
        /// reaches zero.
        /// </summary>
        private float _showUIEnemyTime;

        public event System.Action<IVehicle> OnStateChanged = (a)=>{};
        public event EventHandler OutVehicle;
        public event EventHandler InVehicle;

        /// <summary>
        /// Maps a target's view id to the PhotonNetwork time until which further collision hits on
        /// it are ignored.
        /// </summary>
        protected Dictionary<int, double> timeouts = new Dictionary< int, double >( 3 );

        public virtual bool IsShowReticle {
            get {
                return false;
            }
        }

        public Transform UIPos {
            get {
                return uiPos;
            }
        }

        public Transform GetOutPos {
            get {
                return getOutPos;
            }
        }

        public Transform CarInfoParent {
            get { return _carInfoParent; }
        }

        public Transform Transform {
            get {
                return transform;
            }
        }

        public virtual bool CanShot {
            get {
                return false;
            }
        }

        public virtual Vector3 GunPosition {
            get {
                return transform.position;
            }
        }

        public virtual Vector3 GunForward {
            get {
                return transform.forward;
            }
        }

        public virtual Vector3 TurretForward {
            get {
                return Vector3.forward;
            }
        }

        public Character Character {
            get { return _character; }
        }

        public bool HasChar {
            get {
                return _character != null;
            }
        }

        public bool LackChar {
            get {
                return _character == null;
            }
        }

        public UIGetIn UIGetIn {
            get { return uiGetIn; }
        }

        public UIEnemyEx UIEnemyEx {
            get { return _uiEnemy; }
        }

        public Vector3 Forward { get; set; }

        public void Blind( float phase1, float phase2 ) {
            if ( HasChar && Character.IsMine ) {
                Boot.UIRoot.Blind.StartBlind( phase1, phase2 );
            }
        }

        public int Health {
            get { return health; }
        }

        public int MaxHealth {
            get { return maxHealth; }
        }

        public bool IsCharacter {
            get { return false; }
        }

        public VehicleType VehicleType {
            get { return _vehicleType; }
        }

        /// <summary>
        /// Returns before any setup when Boot.NotOk, which leaves controller and the UI references
        /// null; OnCollisionEnter checks controller for that case. Otherwise it creates the get-in
        /// indicator and a health bar under _carInfoParent, fills the bar, and subscribes to stick
        /// input and the RpcHealth event, which OnDestroy removes.
        /// </summary>
        void Awake() {
            if ( Boot.NotOk ) {
                return;
            }
            controller = GetComponent<BaseVehicleController>();
            carAudio = GetComponent<CarAudio>();
            uiGetIn = Boot.Spawn<UIGetIn>( Boot.UIRoot.Indicators.transform );
            uiGetIn.SetVehicle( this );

            var prefab = Resources.Load<GameObject>("UIEnemyVehicle");
            var newEnemyUI = Instantiate(prefab);
            newEnemyUI.transform.SetParent(_carInfoParent, false);
            _uiEnemy = newEnemyUI.GetComponent<UIEnemyEx>();

            health = maxHealth;
            _uiEnemy.SetHealth( (float)health / maxHealth );

            Boot.UIRoot.Stick.StickChanged += OnStickChanged;
            CustomEvents.EventDispatcher.Subscribe( CustomEvents.EventName.RpcHealth, RpcHealth );
        }
        
        void OnDestroy() {
            // Unsubscribes only while the UI root and its stick still exist.
            if ( Boot.UIRoot && Boot.UIRoot.Stick != null ) {
                Boot.UIRoot.Stick.StickChanged -= OnStickChanged;
            }

            if ( _uiEnemy != null ) {
                _uiEnemy.Deactivate();
            }

            uiGetIn.SetVehicle(null);
            uiGetIn.Despawn();
            uiGetIn = null;

            CustomEvents.EventDispatcher.Unsubscribe( CustomEvents.EventName.RpcHealth, RpcHealth );
        }

        public bool IsCanTriggerSpawnPoint() {
            return Character != null;
        }
        
        #region photon

        /// <summary>
        /// Write and read order must match: health, front wheel rotation as a Vector3, then rear
        /// wheel rotation as a float. Reordering either side misreads the stream.
        /// </summary>
        public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.isWriting) {
                stream.SendNext(health);
                stream.SendNext( controller.FrontWheelsRot );
                stream.SendNext( controller.RearWheelsRot );
            } else {
                health = (int)stream.ReceiveNext();
                controller.SetFrontWheelsRot((Vector3)stream.ReceiveNext());
                controller.SetRearWheelsRot( (float)stream.ReceiveNext() );
            }
        }

        public bool IsMine {
            get { return photonView.isMine; }
        }

        public bool NotMine {
            get { return !IsMine; }
        }

        public bool IsMeInCar {
            get { return HasChar && IsMine; }
        }

        public bool NotMeInCar {
            get { return !IsMeInCar; }
        }

        public virtual void DoFire () {
        }

        public virtual void SetWeapon() {
        }

        #endregion

        #region getin-getout

        /// <summary>
        /// Enters on the local controller at once. A client that does not own the vehicle requests
        /// ownership, and the character is announced only after OnOwnershipTransfered sees the
        /// transfer.
        /// </summary>
        public void GetIn() {
            controller.InVehicleAll();
            
            if ( IsMine ) {
                NetSetSelfChar();

                if (InVehicle != null) {
                    InVehicle(this, EventArgs.Empty);
                }
            } else {
                photonView.RequestOwnership();
            }
        }

        /// <summary>
        /// Broadcasts the leave to all clients, then resets the local controller and raises
        /// OutVehicle.
        /// </summary>
        public void GetOut() {
            photonView.RPC( "RpcCarLeaveChar", PhotonTargets.All);
            controller.OutVehicleAll();

            if (OutVehicle != null) {
                OutVehicle(this, EventArgs.Empty);
            }
        }

        public virtual ICameraConfig GetConfig() {
            return Boot.CameraCarConfig;
        }

        void NetSetSelfChar() {
            Boot.UIRoot.Battle.SniperFPState.OnInVehicle();
            photonView.RPC( "RpcCarSetChar", PhotonTargets.All, Boot.NetGame.SelfPlayer.Character.ViewId );
        }

        [PunRPC]
        public void RpcCarLeaveChar() {
            // Only the owning client runs the character's exit logic, and for any vehicle that is
            // not a Car it also removes the character's slot weapon.
            if ( Character != null && IsMine ) {
                Character.OnGetOutCar(this);
                if ( !( this is Car ) ) {
                    Character.Weapon.RemoveWeaponFromSlot();
                }
            }

            // Every client clears the driver and the controller inputs, whoever owns the vehicle.
            _character = null;
            controller.ResetAccelInput();
            controller.ResetRevs();
            
            if ( _uiEnemy != null ) {
                _uiEnemy.Deactivate();
            }
        }

        [PunRPC]
        public void RpcCarSetChar( int charViewId ) {
            Debug.LogFormat("CAR RpcCarSetChar {0} {1}", photonView.viewID, charViewId);

            // Resolves the driver from its view id on every client and links vehicle and character
            // both ways.
            var view = PhotonView.Find( charViewId );
            var ch = view.GetComponent<Character>();
            _character = ch;
            _character.ActiveVehicle = this;
            
            // Only the client whose character this is runs get-in logic. It shows the vehicle's
            // health in the player bar only when it also owns the vehicle.
            if ( ch.IsMine ) {
                ch.OnGetInVehicle( this );
                if (IsMeInCar) {
                    Boot.UIRoot.Player.SetHealth( (float)health / maxHealth );
                }
            }
            SetWeapon();
            OnStateChanged( this );
        }

        public override void OnOwnershipTransfered( object[] viewAndPlayers ) {
            PhotonView view = viewAndPlayers[0] as PhotonView;
            // The callback fires for any view's transfer, so it filters on this vehicle's view id
            // before announcing the local character.
            if ( view.viewID != photonView.viewID ) {
                return;
            }

            if ( IsMine ) {
                NetSetSelfChar();
            }
        }

        #endregion

        #region zone-life-input

        /// <summary>
        /// zoneTime counts down from 1, and the position is tested only on a frame where it is
        /// already below zero. Zone damage therefore lands about once per second plus one frame.
        /// Since it starts at 0, the first check comes on the second frame.
        /// </summary>
        void UpdateZone() {
            if (zoneTime >= 0f) {
                zoneTime -= Time.deltaTime;
            } else {
                zoneTime = 1f;
                if ( Boot.Stager != null && !Boot.Stager.IsInZone( transform.position ) ) {
                    TakeDamage( null, Boot.Stager.ZoneDamage, false );
                }
            }
        }

        void Update() {
            UpdateZone();

            // Hides the bar on the frame the countdown set by Point crosses zero, and not again
            // afterwards.
            if (_showUIEnemyTime > 0f) {
                _showUIEnemyTime -= Time.deltaTime;
                if ( _showUIEnemyTime <= 0f ) {
                    _uiEnemy.Deactivate();
                }
            }
        }

        protected virtual void OnCollisionEnter( Collision collision ) {
            if ( controller == null ) {
                return;
            }

            // ignore collisions at low speed
            if ( controller.SpeedKPH < hitSpeedKPH ) {
                return;
            }

            // The driver's view id, or -1 with no driver, goes to the target lookup along with the
            // collider.
            var viewId = LackChar ? -1 : _character.ViewId;
            var target = Utils.FindTarget( viewId, collision.collider );

            // ignore non-target objects
            if ( target == null ) {
                return;
            }
            if ( target.Type != TargetType.Character ) {
                return;
            }
            // A target never hit has no entry, so timeout stays 0 and the first hit passes.
            // Example: with hitTimeout 1, a hit at time 100 blocks this target until 101.
            double timeout = 0;
            timeouts.TryGetValue( target.ViewId, out timeout );
            if ( timeout > PhotonNetwork.time ) {
                return;
            }

            NetCarHit( target );
        }

        /// <summary>
        /// Stores the timeout on the client that saw the collision, then has all clients apply
        /// floor(MaxHealth × hitHealthMul). A 100-health target takes 50 at 0.5, or 33 at 0.33. The
        /// attacker id is the driver's view id, or -1 with no driver.
        /// </summary>
        public void NetCarHit( ITarget target ) {
            timeouts[ target.ViewId ] = PhotonNetwork.time + hitTimeout;
            photonView.RPC("RpcCarHit", PhotonTargets.All, target.ViewId,
                Mathf.FloorToInt( target.MaxHealth * hitHealthMul ),
                HasChar ? _character.ViewId : -1 );
        }

        [PunRPC]
        public void RpcCarHit( int victimId, int damage, int attackerId ) {
            // A missing victim view ends the hit. A driverless hit or an unknown attacker view
            // passes a null attacker. TakeDamage runs on every client; for a BaseVehicle victim,
            // only the master changes health.
            var viewVictim = Character.FindView( victimId );

            if ( viewVictim == null ) {
                return;
            }

            var target = viewVictim.GetComponent<ITarget>();

            var viewAttacker = Character.FindView( attackerId );
            IAttacker attacker = null;
            if ( attackerId >= 0 && viewAttacker != null) {
                attacker = viewAttacker.GetComponent<IAttacker>();
            }

            if ( target != null ) {
                target.TakeDamage( attacker, damage );
            }
        }

        /// <summary>
        /// Drives only when the local player's own character is the driver and the vehicle is not
        /// dead. Stick Y is passed as both the second and third Move arguments.
        /// </summary>
        void OnStickChanged( object sender, EventArgs e ) {
            if ( LackChar || Boot.NetGame.SelfPlayer.Character != _character ) {
                return;
            }
            if ( IsDead ) {
                return;
            }
            controller.Move( Boot.UIRoot.Stick.Input.x, Boot.UIRoot.Stick.Input.y, Boot.UIRoot.Stick.Input.y, 0f );
        }

        /// <summary>
        /// Shows the health bar to an aiming character unless that character can't take vehicles or
        /// is already the driver. The bar is green when the vehicle is empty, red when the driver
        /// is in another group, and blue for the same group. It hides after enemyBarTime.
        /// </summary>
        public void Point( Character charWhoAim ) {
            if ( !charWhoAim.CanTakeVehicle() ) {
                return;
            }

            if ( _character == charWhoAim ) {
                return;
            }

            var hpColor = CanBeAttacked( charWhoAim ) ? Color.red : Color.blue;
            if (_character == null) {
                hpColor = Color.green;
            }

            _uiEnemy.SetProgressColor( hpColor );
            _uiEnemy.Activate();
            _showUIEnemyTime = Boot.Data.Game.enemyBarTime;
        }
        
        #endregion

        #region ITarget
        public int OwnerId {
            get {
                return photonView.ownerId;
            }
        }

        public int ViewId {
            get {
                return photonView.viewID;
            }
        }

        public bool IsBot {
            get {
                return false;
            }
        }

        public bool IsDead {
            get {
                return dead;
            }
        }

        /// <summary>
        /// Counts as hostile only while someone is driving.
        /// </summary>
        public bool IsHostile {
            get {
                return HasChar;
            }
        }

        /// <summary>
        /// An empty vehicle reports the default group; the setter only logs an error.
        /// </summary>
        public int GroupId {
            get {
                return HasChar ? Character.GroupID : Character.DEFAULT_GROUP_ID;
            }

            private set {
                Debug.LogError("Couldnt set groupId");
            }
        }

        /// <summary>
        /// Damage numbers appear on the client whose character is the attacker, when that client
        /// does not own this vehicle. This runs before the master check, so non-master clients show
        /// them too. Only the master then lowers health, clamped at 0, and broadcasts it. At 0 the
        /// vehicle is marked dead, the driver is ejected and RpcDeath is sent with a killer id: the
        /// bot's view id, the human attacker's owner id, or -1.
        /// </summary>
        public void TakeDamage( IAttacker attacker, int damage, bool withKillingLog = false, int weaponID = 0, BodyLimb limb = BodyLimb.Unknown ) {
            if (damage > 0 && attacker != null && attacker.ViewId == Boot.NetGame.SelfPlayer.Character.ViewId && !IsMine) {
                Boot.UIRoot.DamageNumbers.ShowNumber(transform.position + Vector3.up, damage, limb == BodyLimb.Head ? DamageNumberType.Headshot : DamageNumberType.Default);
            }

            if ( !PhotonNetwork.isMasterClient ) {
                return;
            }
            if ( IsDead ) {
                return;
            }
            health = Mathf.Max( 0, health - damage );

            // View id and health travel as shorts, so both must fit that range for RpcHealth's id
            // match and health value to hold.
            CustomEvents.EventDispatcher.Send(CustomEvents.EventName.RpcHealth, CustomEvents.SendingTargets.ToAll,
                new object[] { (short)ViewId, (short)health } );

            if ( health == 0 ) {
                dead = true;
                GetOut();
                photonView.RPC( "RpcDeath", PhotonTargets.All, ( attacker != null )?( attacker.IsBot ? attacker.ViewId : attacker.OwnerId ) : -1 );
            }
        }

        /// <summary>
        /// Every vehicle subscribes to the same event, so each one ignores messages carrying
        /// another view id.
        /// </summary>
        public void RpcHealth(CustomEvents.BBParams args) {
            if (args.Get<short>(0) != ViewId) {
                return;
            }
            health = args.Get<short>(1);
            _uiEnemy.SetHealth( (float)health / maxHealth );
            if (IsMeInCar) {
                Boot.UIRoot.Player.SetHealth( (float)health / maxHealth );
            }
        }
        [PunRPC]
        public void RpcDeath(int killer) {
            // Deactivating the object also stops Update and collisions. The get-in indicator was
            // spawned under the UI root, outside this object, so it is disabled separately.
            dead = true;
            gameObject.SetActive( false );
            Boot.Data.Game.SpawnExplosion( transform.position, Vector3.up );
            uiGetIn.SetEnabled( false );
        }

        public TargetType Type {
            get {
                return TargetType.Car;
            }
        }

        /// <summary>
        /// Clears the driver and detaches the get-in indicator without any RPC, so this affects
        /// only the local client.
        /// </summary>
        public void Reset() {
            _character = null;
            uiGetIn.SetVehicle( null );
        }

        /// <summary>
        /// An empty vehicle can never be attacked. Otherwise only a character from another group
        /// can attack it.
        /// </summary>
        public bool CanBeAttacked( Character character ) {
            if ( _character == null ) {
                return false;
            }
            return _character.GroupID != character.GroupID;
        }

        /// <summary>
        /// Every hit on a vehicle counts as a body hit.
        /// </summary>
        public BodyLimb GetLimb( Vector3 rayPosition, Vector3 rayDirection ) {
            return BodyLimb.Body;
        }

        Transform ITarget.transform {
            get {
                return transform;
            }
        }
        #endregion
    }
}
