/*
 * In-battle touch HUD. Button presses set one-frame flags or raise fire events, and UpdateInput
 * copies those flags into public properties and clears them. UpdateState recomputes which controls
 * are visible from the show flags, the radio count, the controller setting, zombie and sniper
 * modes, and the player's vehicle. The class also holds the current SniperFPState: the zoom and
 * view buttons forward to it, and assigning it runs the new state's InitState. Dragging across the
 * panel while fire is held turns the camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIBattle : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        #region Fields Inspector

        [SerializeField] private Image iconNoRadio;

        [SerializeField] private ButtonAdvanced btnRadio;
        [SerializeField] private GameObject radioConsumable;
        [SerializeField] private Text textRadio;

        [SerializeField] private ButtonAdvanced btnJump;
        [SerializeField] private ButtonAdvanced btnReload;
        [SerializeField] private ButtonAdvanced btnParachute;
        [SerializeField] private ButtonAdvanced btnJumpBig;
        [SerializeField] private ButtonAdvanced btnFire;
        [SerializeField] private ButtonAdvanced btnEmodji;

        [SerializeField] private CheckboxButton btnZoom;
        [SerializeField] private CheckboxButton btnSwitchPersonView;

        [SerializeField] private Image reticle;
        [SerializeField] private RectTransform movingAnchor;
        /// <summary>
        /// Vertical offset applied to movingAnchor when the controller setting is not Classic.
        /// </summary>
        [SerializeField] private float autoModeOffset = -70;

        [SerializeField] private ButtonAdvanced btnGetOut;

        [SerializeField] private GameObject noAmmo;

        [SerializeField] private Image shootingAimProgressBar;
        /// <summary>
        /// Current aim and view state, read and replaced through the property below.
        /// </summary>
        SniperFPState sniperFPState;

        /// <summary>
        /// Every assignment runs the new state's InitState, so a state replaced from inside its own
        /// handler is fully set up before that handler returns. Assigning null throws on the
        /// InitState call.
        /// </summary>
        public SniperFPState SniperFPState
        {
            get { return sniperFPState; }
            set
            {
                sniperFPState = value;
                sniperFPState.InitState();
            }
        }

        public SniperAimType SniperAimType { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Shared by the states, where true means first person. The view states set it on entry,
        /// and the scoped and vehicle states flip it to choose the view used on leaving.
        /// </summary>
        public bool switchPersonViewButtonChecked;
        [SerializeField] private ReticleScale _rectileScale;

        public ReticleScale ReticleScale
        {
            get { return _rectileScale; }
        }

        public ButtonAdvanced BtnRadio
        {
            get { return btnRadio; }
        }

        public ButtonAdvanced BtnParachute
        {
            get { return btnParachute; }
        }

        public ButtonAdvanced BtnEmodji
        {
            get { return btnEmodji; }
        }

        public CheckboxButton BtnZoom
        {
            get { return btnZoom; }
        }

        public CheckboxButton BtnSwitchPersonView
        {
            get { return btnSwitchPersonView; }
        }

        public bool SprintDown { get; private set; }
        public bool JumpPressed { get; private set; }
        public bool ReloadPressed { get; private set; }
        public bool FireDown { get; private set; }

        /// <summary>
        /// Set by button-down handlers and latched once per UpdateInput call.
        /// </summary>
        private bool jump;
        private bool reload;

        private bool showBattle;
        private bool showParachute;
        private bool showEmodji;
        private bool showCar;

        private bool _isSniperMode;
        private bool _zombiMode;

        private SettingVar controllerVar;

        /// <summary>
        /// Any controller setting other than Classic counts as auto mode.
        /// </summary>
        public bool IsInAutoMode
        {
            get { return controllerVar.Int != (int) ControllerType.Classic; }
        }

        public bool IsInClassicMode
        {
            get { return controllerVar.Int == (int) ControllerType.Classic; }
        }

        public bool IsSniperMode
        {
            get { return _isSniperMode; }
        }

        private RectTransform rectTransform;
        private Vector3 prevDrag;
        private bool dragFire;

        public event System.EventHandler OnFireDown;
        public event System.EventHandler OnFireUp;

        #endregion

        private Profile profile;

        /// <summary>
        /// Wires the button handlers, redraws through UpdateState when the controller setting or
        /// radio count changes, and draws the controls once at the end.
        /// </summary>
        protected override void OnSpawn()
        {
            rectTransform = transform as RectTransform;
            btnJump.OnDown += (ButtonAdvanced btn) => { jump = true; };
            btnReload.OnDown += (ButtonAdvanced btn) => { reload = true; };

            btnJumpBig.OnDown += (ButtonAdvanced btn) => { jump = true; };

            btnGetOut.OnDown += (ButtonAdvanced btn) =>
            {
                Boot.NetGame.SelfPlayer.Character.InputGetOut();
            };

            btnFire.OnDown += (ButtonAdvanced btn) => { OnFireDown.SafeRaise(this, System.EventArgs.Empty); };
            btnFire.OnUp += (ButtonAdvanced btn) => { OnFireUp.SafeRaise(this, System.EventArgs.Empty); };

            btnEmodji.OnClick += (ButtonAdvanced btn) => { Emodji(); };

            controllerVar = Settings.Inst.Controller;
            controllerVar.OnChanged += () => { UpdateState(); };

            showBattle = false;
            showParachute = false;
            // The emoji button starts visible; battle and parachute controls stay hidden until
            // their setters are called.
            showEmodji = true;

            profile = Boot.Data.Profile;
            Boot.Data.OnRadiosChanged += UpdateState;

            // Removing before adding leaves one handler on each of these buttons even if OnSpawn
            // runs more than once.
            BtnZoom.OnClick -= OnZoomButton;
            BtnZoom.OnClick += OnZoomButton;

            BtnSwitchPersonView.OnClick -= OnSwitchPersonViewButton;
            BtnSwitchPersonView.OnClick += OnSwitchPersonViewButton;
            UpdateState();
        }


        public override void Deactivate()
        {
            // Clears zombie mode without redrawing; the next UpdateState shows the normal
            // controls.
            _zombiMode = false;
            base.Deactivate();
        }

        private void OnZoomButton(ButtonAdvanced button)
        {
            Boot.UIRoot.Battle.SniperFPState.OnSniperAimButtonTap();
        }

        private void OnSwitchPersonViewButton(ButtonAdvanced button)
        {
            Boot.UIRoot.Battle.SniperFPState.OnSwitchPersonViewButton();
        }

        private void Emodji()
        {
            Boot.NetGame.SelfPlayer.Character.StartEmodji.SafeRaise(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Plays the reticle's Scale effect for a shot. It is skipped in sniper mode or when the
        /// reticle is not active in the hierarchy.
        /// </summary>
        public void Fire()
        {
            if (!_isSniperMode)
            {
                if (_rectileScale.gameObject.activeInHierarchy)
                {
                    _rectileScale.Scale();
                }
            }
        }

        public void SetBattle(bool show)
        {
            showBattle = show;

            UpdateState();
        }

        public void SetEmodji(bool show)
        {
            showEmodji = show;

            UpdateState();
        }

        public void SetParachute(bool show)
        {
            showParachute = show;

            UpdateState();
        }

        protected override void OnShow()
        {
            base.OnShow();
            shootingAimProgressBar.gameObject.SetActive(false);
        }

        /// <summary>
        /// Showing resets the bar to full and hiding empties it, so each show starts at 1.
        /// </summary>
        public void ShootingAimProgressBarEnabled(bool show)
        {
            shootingAimProgressBar.gameObject.SetActive(show);
            shootingAimProgressBar.fillAmount = show ? 1f : 0f;
        }

        public void ShootingAimProgressBarValue(float progress)
        {
            shootingAimProgressBar.fillAmount = progress;
        }

        internal void SetReticleColor(bool isRed)
        {
            _rectileScale.SetColor(isRed);
        }

        public void SetCar(bool show)
        {
            showCar = show;

            UpdateState();
        }

        public void NoAmmo(bool show)
        {
            noAmmo.SetActive(show);
        }

        public void ShowReticle(bool isShow)
        {
            if (isShow)
            {
                ShowReticle();
            }
            else
            {
                HideReticle();
            }
        }

        public void ShowReticle()
        {
            _rectileScale.gameObject.SetActive(true);
        }

        public void HideReticle()
        {
            _rectileScale.gameObject.SetActive(false);
        }

        public void SetZombiMode()
        {
            _zombiMode = true;
            UpdateState();
        }

        public void ResetZombiMode()
        {
            _zombiMode = false;
            UpdateState();
        }

        public void UpdateState()
        {
            // The static reticle image is always hidden; the ReticleScale object is the one the
            // states show.
            reticle.gameObject.SetActive(false);

            // With showBattle true, no zombie mode and 0 radios, only the no-radio icon shows.
            // With 1 or more radios, the button and consumable show instead.
            iconNoRadio.gameObject.SetActive(showBattle && profile.radios <= 0 && !_zombiMode);

            bool active = showBattle && profile.radios > 0 && !_zombiMode;
            btnRadio.gameObject.SetActive(active);
            radioConsumable.gameObject.SetActive(active);
            textRadio.text = profile.radios.ToString();

            // The Classic controller uses the small jump button; any other setting uses the big
            // one.
            btnJump.gameObject.SetActive(showBattle && controllerVar.Int == (int) ControllerType.Classic);
            btnJumpBig.gameObject.SetActive(showBattle && controllerVar.Int != (int) ControllerType.Classic);


            if (Boot.UIRoot.GrenadesBattle != null)
            {
                   Boot.UIRoot.GrenadesBattle.ShowGrenadeButton(showBattle);
            }


            btnSwitchPersonView.gameObject.SetActive(showBattle);
            bool hasVehicleWithFire = false;

            // Each link is null-checked so the HUD can be drawn with no player, character or
            // vehicle.
            if (Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null &&
                Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
                if (Boot.NetGame.SelfPlayer.Character.ActiveVehicle.CanShot)
                    hasVehicleWithFire = true;


            // Fire buttons appear only with the Classic controller, either in battle or in a
            // vehicle that can shoot. The regular button is also hidden in sniper mode, leaving
            // the sniper overlay's own fire button.
            bool fireActive = (showBattle || hasVehicleWithFire) && controllerVar.Int == (int) ControllerType.Classic;
            Boot.UIRoot.SniperAim.ButtonFire.gameObject.SetActive(fireActive);
            btnFire.gameObject.SetActive(fireActive && !_isSniperMode);
            btnReload.gameObject.SetActive(showBattle && !_zombiMode);

            btnParachute.gameObject.SetActive(showParachute);

            btnZoom.gameObject.SetActive(showBattle && !_zombiMode);

            btnSwitchPersonView.gameObject.SetActive(showBattle);
            
            btnGetOut.gameObject.SetActive(showCar);
            btnEmodji.gameObject.SetActive(showEmodji);
                
            // Every redraw clears the no-ammo warning; NoAmmo shows it again.
            noAmmo.SetActive(false);

            // Shifts the anchored controls by autoModeOffset (-70 by default) in auto mode, and
            // back to 0 in Classic.
            movingAnchor.anchoredPosition = new Vector2(0, IsInAutoMode ? autoModeOffset : 0);
        }

        public void SetModeSniper(bool isSniperMode)
        {
            _isSniperMode = isSniperMode;

            UpdateState();
        }

        /// <summary>
        /// Jump and reload are reported for a single call after their button goes down, then
        /// cleared, so call this once per input frame.
        /// </summary>
        public void UpdateInput()
        {
            JumpPressed = jump;
            ReloadPressed = reload;

            // Fire reads the sniper overlay's fire button while that overlay is active and the
            // regular button otherwise; a fire-drag also counts as held.
            if (Boot.UIRoot.SniperAim.gameObject.activeSelf)
            {
                FireDown = Boot.UIRoot.SniperAim.ButtonFire.IsDown || dragFire;
            }
            else
            {
                FireDown = btnFire.IsDown || dragFire;
            }

            // This class never sets it to true.
            SprintDown = false;

            jump = false;
            reload = false;
        }

        /// <summary>
        /// A drag counts as firing only if the active fire button was already down when it began.
        /// Its start position is stored for the first delta.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (Boot.UIRoot.SniperAim.gameObject.activeSelf)
            {
                dragFire = Boot.UIRoot.SniperAim.ButtonFire.IsDown;
            }
            else
            {
                dragFire = btnFire.IsDown;
            }

            prevDrag = Utils.GetDragWorldPos(rectTransform, eventData);
        }

        /// <summary>
        /// Turns the camera by the world-space movement since the last drag event; moving from (10,
        /// 5) to (13, 4) adds (3, -1).
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (!dragFire) return;

            var dragPos = Utils.GetDragWorldPos(rectTransform, eventData);
            Boot.UIRoot.Rotate.AddDrag(new Vector2(
                dragPos.x - prevDrag.x,
                dragPos.y - prevDrag.y)
            );
            prevDrag = dragPos;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Ending the drag releases drag fire, though the fire button itself may still report
            // down.
            dragFire = false;
        }
    }
}
