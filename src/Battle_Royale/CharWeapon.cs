/*
 * Drives a character's weapon from slot selection to hit resolution. Init splits each owned slot's
 * ammo into a loaded clip and a reserve and hooks the controller setting and skin events;
 * OnDespawn undoes those hooks. UpdateWeapon is the per-frame driver: it follows the slot chosen
 * by the UI or the bot, refreshes the no-ammo indicator, gathers aim and melee targets, then
 * advances one timer chain in priority order: switching, then reloading, then shooting, then
 * aiming. StartSelectSlot arms the switch and DoSelectSlot spawns the model once the delay runs
 * out. StartFire arms the shot and DoFire turns it into network hits or misses. Every timer holds
 * seconds remaining and uses a negative value to mean idle.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Battle_Royale {
    public class CharWeapon : BaseObj {
        #region Fields

        /// <summary>
        /// Owner whose slots, skin and network calls every method here uses; Init sets it and
        /// OnDespawn clears it.
        /// </summary>
        [SerializeField] private Character character = null;
        private WeaponsData weapons = null;
        private WeaponData data = null;
        /// <summary>
        /// Weapon held before the latest SetWeapon call; RemoveWeaponFromSlot force-selects this
        /// weapon's slot after emptying the current one.
        /// </summary>
        private WeaponData _lastData = null;
        private WeaponPrefab weaponPrefab = null;

        /// <summary>
        /// Slot entry for selectedSlot; StartSelectSlot deactivates the previous entry before
        /// activating the new one, so at most one slot tracked here is active at a time.
        /// </summary>
        private PlayerSlot slot = null;

        private GameObject view = null;

        /// <summary>
        /// Init starts this at Unknown so that the first StartSelectSlot call never matches it as
        /// "already selected".
        /// </summary>
        private SlotType selectedSlot;
        /// <summary>
        /// Slot remembered by HideWeapon and restored by ShowWeapon.
        /// </summary>
        private SlotType hiddenSlot;
        /// <summary>
        /// Marks a switch in progress; it is set to the switch time, but only switchDelay is
        /// counted down, and this is reset to -1 when that delay expires.
        /// </summary>
        private float switching = 0f;
        private float switchDelay = 0f;
        /// <summary>
        /// Remaining shot time; a new shot cannot start until it goes negative, and for melee its
        /// end also drops the attack pose.
        /// </summary>
        private float shooting = 0f;
        /// <summary>
        /// Aim countdown that must finish before StartFire runs; -1 means no aim is in progress.
        /// </summary>
        private float shootingAimTime = -1f;
        /// <summary>
        /// Time left until DoFire applies the shot that StartFire armed; it fires once, when it
        /// crosses below zero.
        /// </summary>
        private float shootDelay = 0f;
        /// <summary>
        /// Reload countdown; for vehicle weapons it also acts as the cooldown between shots, and
        /// the exact value -1 marks "no reload started yet".
        /// </summary>
        private float reloading = 0f;
        /// <summary>
        /// Set by UpdateRays when the crosshair ray reaches a living, hostile target that can be
        /// attacked; the aim countdown is cancelled while this is false.
        /// </summary>
        private bool hasTarget = false;
        private UIEquipment uiEquipment = null;
        private UISlot uiSlot = null;

        /// <summary>
        /// Cleared at the start of every UpdateWeapon and raised by UpdateRays or
        /// UpdateMeleeAutoFire when a hostile target is in reach and the controller is not Classic;
        /// IsFireTriggeredByPlayer treats it like a pressed fire button.
        /// </summary>
        private bool autoFire;

        private SettingVar controllerVar;
        /// <summary>
        /// Cached integer of the controller setting, refreshed through the setting's OnChanged
        /// event so the per-frame code does not read the setting.
        /// </summary>
        private int controllerVal;

        private bool inited = false;
        private CharAudio charAudio;
        /// <summary>
        /// Last state sent to the no-ammo indicator, so the UI call is made only when the state
        /// changes.
        /// </summary>
        private bool noAmmo;
        private bool isBot = false;

        private GunFlash gunFlash;

        private bool _sniperModeAvailable = false;

        /// <summary>
        /// Reused buffers for the non-allocating physics queries; a query reports at most 20 ray
        /// hits or 8 overlap colliders, and any beyond that are dropped.
        /// </summary>
        private RaycastHit[] hits = new RaycastHit[20];
        private Collider[] meleeColliders = new Collider[8];
        private System.Collections.Generic.List<ITarget> meleeTargets = new System.Collections.Generic.List<ITarget>();

        #endregion

        #region Properties

        public override int PreSpawn { get { return 8; } }

        public GameObject View {
            get { return view; }
        }
        
        public WeaponData CurrentWeapon { get { return data; } }
        public WeaponPrefab CurrentWeaponPrefab { get { return weaponPrefab; } }

        public PlayerSlot Slot {
            get { return slot; }
        }

        public GunFlash GunFlash { get { return gunFlash; } }

        //SPAWN NET VIEW 
        public event Action OnSpawnWeaponNetView;
        #endregion

        #region Methods

        /// <summary>
        /// Despawns the model and clears references; the events must be unsubscribed before
        /// character and controllerVar are nulled, because both are needed to reach the handlers.
        /// </summary>
        protected override void OnDespawn() {
            if(view != null)
                Boot.Despawn(view);

            view = null;
            camSlot = null;
            slot = null;
            data = null;
            uiSlot = null;
            uiEquipment = null;
            weapons = null;
            character.Skin.OnSkinChanged -= OnSkinChanged;
            character = null;

            controllerVar.OnChanged -= UpdateControllerVal;
            controllerVar = null;

            inited = false;
        }

        /// <summary>
        /// Must run before UpdateWeapon, which dereferences the fields set here. Only the local
        /// player or the master bot gets the camera transform and the clip/reserve split; other
        /// characters keep their slots as received.
        /// </summary>
        public void Init(Character owner) {
            character = owner;
            isBot = character.IsBot;
            weapons = Boot.Data.Weapons;
            uiEquipment = Boot.UIRoot.Equipment;
            
            // Every timer starts at -1 so UpdateWeapon begins idle instead of completing a switch,
            // reload or shot.
            selectedSlot = SlotType.Unknown;
            switching = -1f;
            switchDelay = -1f;
            shooting = -1f;
            shootDelay = -1f;
            reloading = -1f;

            if(character.IsMine || character.IsMasterBot) {
                camSlot = Boot.CamMain.transform;

                PlayerSlot playerSlot;
                // Slot list index equals the SlotType value, which is why the index is cast to
                // SlotType for the UI lookups.
                for(var i = 0; i < character.Data.slots.Count; i++) {
                    playerSlot = character.Data.slots[i];
                    playerSlot.SetActive(false);

                    if(playerSlot.LackWeapon) {
                        if(character.NotBot && uiEquipment.ContainsUISlot((SlotType)i))
                            uiEquipment.GetPlayerSlot((SlotType)i).SetEmpty();
                        continue;
                    }

                    WeaponData weapon = weapons.GetWeapon(playerSlot.weapon);
                    // Loads as much as fits into the clip and leaves the rest in reserve: with a
                    // 30-round clip, 75 ammo becomes clip 30 and reserve 45, while 10 ammo becomes
                    // clip 10 and reserve 0.
                    var clip = Mathf.Min(weapon.clip, playerSlot.Ammo);
                    playerSlot.SetAmmo(playerSlot.Ammo - clip);
                    playerSlot.SetClip(clip);

                    if(character.NotBot && uiEquipment.ContainsUISlot(weapon.slot)) {
                        UISlot uiSlot = uiEquipment.GetPlayerSlot(weapon.slot);
                        uiSlot.SetSelected(false);
                        uiSlot.SetWeaponIcon(weapon.View.icon);
                        uiSlot.IconWeaponShadow.sprite = weapon.View.shadowIcon;
                        uiSlot.SetWeaponRarity(weapon.View.rarity);
                        uiSlot.SetAmmo(playerSlot.Clip, playerSlot.Ammo);
                    }
                }
            }

            // Reads the value once and then follows later changes; OnDespawn removes this
            // subscription.
            controllerVar = Settings.Inst.Controller;
            UpdateControllerVal();
            controllerVar.OnChanged += UpdateControllerVal;

            inited = true;

            charAudio = character.Skin.View.GetComponent<CharAudio>();

            // Removing before adding keeps a repeated Init from leaving the handler subscribed
            // twice.
            character.Skin.OnSkinChanged -= OnSkinChanged;
            character.Skin.OnSkinChanged += OnSkinChanged;

            gunFlash = new GunFlash();
            gunFlash.Init();
            
            // SetWeapon assigns data before PickupWeapon runs, so PickupWeapon's current-slot
            // check compares the weapon with itself and force-selects its slot, which starts the
            // first switch.
            SetWeapon("Empty");
        }

        /// <summary>
        /// Re-reads the audio component because a skin change replaces the view that holds it; the
        /// guards cover a call that arrives while the character or its skin view is missing.
        /// </summary>
        private void OnSkinChanged() {
            if(character == null) return;
            if(character.Skin == null) return;
            if(character.Skin.View == null) return;

            charAudio = character.Skin.View.GetComponent<CharAudio>();
        }

        #region Controls

        private void UpdateControllerVal() {
            controllerVal = controllerVar.Int;
        }

        #endregion

        #region Weapons

        /// <summary>
        /// Resets body and head alignment and shows empty hands; StartSelectSlot calls it so the
        /// character holds nothing until DoSelectSlot spawns the new model.
        /// </summary>
        public void SetNoWeapon() {
            float bodyAlign = 0f;
            float alignVertical = 0f;

            AnimWeapon weaponAnim = AnimWeapon.NoWeapon;
            character.Skin.SetBodyHorizontal(bodyAlign);
            character.Skin.SetBodyVertical(alignVertical);

            character.Skin.SetHeadHorizontal(-bodyAlign);
            character.Skin.SetHeadVertical(-alignVertical);

            character.Skin.SetWeapon(weaponAnim);
        }

        /// <summary>
        /// Chooses the pose from the current weapon. Pistols use the Pistol animation with no
        /// alignment. Other ranged weapons turn the body by 0.6 and the head by -0.6 and use the
        /// weapon's own animation. Melee weapons show their animation only while a shot is running,
        /// otherwise no weapon. It then re-binds the weapon sounds and plays the switch sound.
        /// </summary>
        private void SetWeaponAnim() {
            float bodyAlign = 0f;
            float alignVertical = 0f;

            AnimWeapon weaponAnim = AnimWeapon.NoWeapon;
            if(data != null) {
                if(data.mode != WeaponMode.Melee) {
                    if(data.slot == SlotType.Pistols) {
                        alignVertical = 0f;
                        weaponAnim = AnimWeapon.Pistol;
                    } else {
                        bodyAlign = 0.6f;
                        weaponAnim = data.View.animation;
                    }
                } else {
                    if(shooting > 0f) {
                        weaponAnim = data.View.animation;
                    }
                }
            }

            character.Skin.SetBodyHorizontal(bodyAlign);
            character.Skin.SetBodyVertical(alignVertical);

            character.Skin.SetHeadHorizontal (-bodyAlign);
            character.Skin.SetHeadVertical(-alignVertical);

            character.Skin.SetWeapon(weaponAnim);

            charAudio.InitWeapon(data.View.shotSound, data.View.reloadSound, data.View.switchSound, data.View.noAmmoSound, data.View.shotSilencerSound);
            charAudio.PlaySwitchWeaponAudio();
        }

        /// <summary>
        /// Hiding while already on Empty stores Empty as the hidden slot and returns without
        /// switching.
        /// </summary>
        public void HideWeapon() {
            hiddenSlot = selectedSlot;
            if(hiddenSlot == SlotType.Empty)
                return;
            StartSelectSlot(SlotType.Empty);
        }

        /// <summary>
        /// Restores only from the Empty slot, so a slot chosen after hiding is not overridden.
        /// </summary>
        public void ShowWeapon() {
            if(selectedSlot == SlotType.Empty)
                StartSelectSlot(hiddenSlot);
        }

        /// <summary>
        /// Forces the same slot through the whole switch again, which re-runs the delay and
        /// respawns the model.
        /// </summary>
        public void ReselectSlot() {
            if(selectedSlot == SlotType.Empty)
                return;
            StartSelectSlot(selectedSlot, true);
        }

        /// <summary>
        /// Starts a switch but does not spawn the model, which happens in DoSelectSlot after
        /// switchDelay expires. It is rejected while another switch runs (unless forced), for
        /// Unknown, for a locked slot, for a slot without a weapon (the Empty slot excepted) and
        /// for the slot already selected (unless forced).
        /// </summary>
        public void StartSelectSlot(SlotType newSlot, bool force = false) {
            // Parsed as (switching and not forced) or Unknown, so force does not let Unknown
            // through.
            if(switching > 0f && !force || newSlot == SlotType.Unknown)
                return;

            if(character.Data.slots[(int)newSlot].locked)
                return;

            if(character.Data.slots[(int)newSlot].LackWeapon && newSlot != SlotType.Empty)
                return;
            
            if(selectedSlot == newSlot && !force)
                return;

            if(slot != null)
                slot.SetActive(false);

            selectedSlot = newSlot;
            slot = character.Data.slots[(int)selectedSlot];
            slot.SetActive(true);

            // Weapon data switches right away, so firing and reload checks use the new weapon
            // while its model is still pending.
            data = weapons.GetWeapon(slot.weapon);
            switching = weapons.switchTime;
            switchDelay = weapons.switchDelay;
            
            SetNoWeapon();
            
            // Announces the new weapon by name on the network as soon as the switch starts.
            character.NetSetWeapon(data.name);
        }

        /// <summary>
        /// Replaces the current weapon and gives it 999 ammo, all of it in reserve through
        /// PickupWeapon.
        /// </summary>
        public void SetWeapon(string name) {
            _lastData = data;
            data = weapons.GetWeapon(name);
            PickupWeapon(data, 999);
        }

        /// <summary>
        /// Applies a weapon by name with an explicit skin and module list; the given modules
        /// replace any that SpawnNewView applied from the local slot.
        /// </summary>
        public void SetWeaponName(string weaponName, int weaponSkinID, System.Collections.Generic.List<WeaponModule> modules) {
            data = weapons.GetWeapon(weaponName);
            SpawnNewView(data, weaponSkinID);
            if(CurrentWeaponPrefab != null) {
                CurrentWeaponPrefab.SetModules(modules);
            }
            
            SetWeaponAnim();
        }

        /// <summary>
        /// Replaces the model in the right hand. The outgoing prefab is reset before the new one
        /// spawns, and the new prefab is reset before its skin and modules are applied. A skin id
        /// of -1 keeps the default skin.
        /// </summary>
        private void SpawnNewView(WeaponData data, int weaponSkinID = -1) {
            if(view != null)
                Boot.Despawn(view);

            if(weaponPrefab != null) {
                weaponPrefab.SetDefault();
            }

            view = Boot.Spawn(character.Skin.RightHand, data.View.prefab);

            weaponPrefab = view.GetComponent<WeaponPrefab>();

            if(weaponPrefab != null) {
                weaponPrefab.SetDefault();
                if(weaponSkinID != -1) {
                    weaponPrefab.SetSkinWeapon(weaponSkinID);
                }
                // Only the local player's model reads modules from its own slot; the slot comes
                // from CurrentWeapon, which is the data field that both callers here pass in.
                if(character.IsMine) {
                    var modules = character.Data.slots[(int)CurrentWeapon.slot].modules;
                    weaponPrefab.SetModules(modules);
                }
            }
            // Places the model using the weapon's configured offset and Euler rotation relative to
            // the hand, and copies the prefab's own active state.
            view.transform.localPosition = data.View.offset;
            view.transform.localRotation = Quaternion.Euler(data.View.rotation.x, data.View.rotation.y, data.View.rotation.z);
            view.gameObject.SetActive(data.View.prefab.activeSelf);

            // The flash particle system is looked up by the child name "GunFlash" and only for
            // weapons that have a flash.
            if (data.hasFlush) {
                Transform flashTransform = view.transform.Find("GunFlash");
                if(flashTransform != null) {
                    gunFlash.SetFlash(flashTransform.GetComponent<ParticleSystem>());
                }
            }
                
            
            // Listeners fire once, on the next model spawn, and are then removed.
            if(OnSpawnWeaponNetView != null) {
                OnSpawnWeaponNetView.Invoke();
                OnSpawnWeaponNetView = null;
            }
        }

        /// <summary>
        /// Returns whatever PlayerSlot.AddAmmo reports and mirrors the new clip and reserve in the
        /// slot's UI for human players.
        /// </summary>
        public int AddAmmo(SlotType slot, int ammo) {
            PlayerSlot playerSlot = character.Data.slots[(int)slot];
            var result = playerSlot.AddAmmo(ammo);

            if(character.NotBot && uiEquipment.ContainsUISlot(slot))
                uiEquipment.GetPlayerSlot(slot).SetAmmo(playerSlot.Clip, playerSlot.Ammo);

            return result;
        }

        /// <summary>
        /// Reports false only when the slot entry is null.
        /// </summary>
        public bool AddModule(SlotType slot, WeaponModule module) {
            PlayerSlot playerSlot = character.Data.slots[(int)slot];
            if(playerSlot == null) return false;
            playerSlot.AddModule(module);
            return true;
        }

        /// <summary>
        /// Puts the weapon in the slot for its type, replacing whatever that slot held. The clip is
        /// set to 0 and all ammo goes to reserve, so the first time the slot is used the empty-clip
        /// path in UpdateWeapon starts a reload. Null guards return without changes.
        /// </summary>
        public void PickupWeapon(WeaponData weaponData, int ammo) {
            if(weaponData == null) 
                return;

            if(character == null) 
                return;

            if(character.Data == null || character.Data.slots == null) 
                return;
                
            PlayerSlot playerSlot = character.Data.slots[(int)weaponData.slot];
            if(playerSlot == null) return;
            
            playerSlot.weapon = weaponData.name;
            
            playerSlot.SetClip(0);
            playerSlot.SetAmmo(ammo);
            if(character.NotBot && uiEquipment.ContainsUISlot(weaponData.slot)) {
                UISlot uiSlot = uiEquipment.GetPlayerSlot(weaponData.slot);
                if(uiSlot == null) return;

                if(weaponData.View != null) {
                    uiSlot.IconWeaponShadow.sprite = weaponData.View.shadowIcon;
                    uiSlot.SetWeaponRarity(weaponData.View.rarity);
                    uiSlot.SetWeaponIcon(weaponData.View.icon);
                }
                
                uiSlot.SetAmmo(playerSlot.Clip, playerSlot.Ammo);
            }

            // Auto-selects the new weapon only when the character holds the Empty weapon or the
            // pickup refills the slot already in hand.
            if(CurrentWeapon.slot == SlotType.Empty || CurrentWeapon.slot == weaponData.slot)
                StartSelectSlot(weaponData.slot, true);
        }
        
        /// <summary>
        /// Empties the slot of the current weapon, zeroing its clip and reserve, then force-selects
        /// the slot of the weapon held before the last SetWeapon, if there was one.
        /// </summary>
        public void RemoveWeaponFromSlot() {
            if(data == null) 
                return;

            if(character == null) 
                return;

            if(character.Data == null || character.Data.slots == null) 
                return;
                
            PlayerSlot playerSlot = character.Data.slots[(int)data.slot];
            if(playerSlot == null) return;
            
            playerSlot.weapon = string.Empty;
            
            playerSlot.SetClip(0);
            playerSlot.SetAmmo(0);

            if(_lastData != null)
                StartSelectSlot(_lastData.slot, true);
        }

        /// <summary>
        /// Completes a switch when switchDelay expires: it spawns the model, sets the pose and
        /// melee animation, moves the UI highlight from the previous slot to the new one and
        /// re-binds audio.
        /// </summary>
        private void DoSelectSlot() {
            // Bots use the weapon's default skin, found by id; players use the skin saved in their
            // profile for that weapon.
            if(isBot)
                SpawnNewView(data, Boot.Data.Weapons.GetWeaponById(data.weaponID).View.defaultSkinID);
            else
                SpawnNewView(data, Boot.Data.Profile.GetWeaponSkin(data.weaponID));

            SetWeaponAnim();

            if(data.mode == WeaponMode.Melee) {
                character.Skin.SetMelee(data.View.meleeAnimation);
            }

            if(character.NotBot && uiEquipment.ContainsUISlot(data.slot)) {
                if(uiSlot != null)
                    uiSlot.SetSelected(false);

                uiSlot = uiEquipment.GetPlayerSlot(data.slot);
                if(uiSlot != null && slot != null) {
                    uiSlot.SetSelected(true);
                    uiSlot.SetWeaponIcon(data.View.icon);
                    uiSlot.SetWeaponRarity(data.View.rarity);
                    uiSlot.IconWeaponShadow.sprite = data.View.shadowIcon;
                    uiSlot.SetAmmo(slot.Clip, slot.Ammo);
                }
            }
            character.Skin.ChangeWeapon();

            charAudio.InitWeapon(data.View.shotSound, data.View.reloadSound, data.View.switchSound, data.View.noAmmoSound, data.View.shotSilencerSound);
            charAudio.PlaySwitchWeaponAudio();

            // Only the local player's sniper view is told that the weapon changed.
            if(character.IsMine) {
                Boot.UIRoot.Battle.SniperFPState.OnChangeWeapon();
            }
        }

        /// <summary>
        /// Called every frame. Only one branch of the timer chain runs per frame: a pending switch
        /// blocks reloading, a reload blocks shooting, a running shot blocks aiming, and only an
        /// idle weapon reads the fire and reload inputs.
        /// </summary>
        public void UpdateWeapon() {
            if(character == null || uiEquipment == null)
                return;

            // A slot picked in the UI or by the bot is forced, which cancels a switch already in
            // progress.
            SlotType newSlot = character.NotBot ? uiEquipment.SelectedPlayerSlot : character.PlayerBot.SelectedSlot;
            if(newSlot != SlotType.Unknown && newSlot != selectedSlot) {
                StartSelectSlot(newSlot, true);
            }

            // Melee and tank weapons never show the no-ammo warning. Other weapons show it when
            // reserve and clip are both empty, except inside a vehicle. Bots skip this block.
            if(CurrentWeapon != null || character.ActiveVehicle != null) {
                if(!isBot && data != null) {
                    if(data.mode == WeaponMode.Melee || data.mode == WeaponMode.Tank) {
                        if(noAmmo) {
                            noAmmo = false;
                            Boot.UIRoot.Battle.NoAmmo(false);
                        }
                    } else {
                        if(slot != null && slot.ammo == 0 && slot.Clip < 1) {
                            if(!noAmmo && character.ActiveVehicle == null) {
                                noAmmo = true;
                                Boot.UIRoot.Battle.NoAmmo(true);
                            }
                        } else {
                            if(noAmmo) {
                                noAmmo = false;
                                Boot.UIRoot.Battle.NoAmmo(false);
                            }
                        }
                    }
                }
            }

            // Vehicle and Empty slots, or a missing weapon, clear the warning every frame.
            if(CurrentWeapon == null
            || data == null
            || (selectedSlot == SlotType.Unknown
            || selectedSlot == SlotType.JeepMachineGun
            || selectedSlot == SlotType.APC
            || selectedSlot == SlotType.Tank
            || selectedSlot == SlotType.Empty))
                Boot.UIRoot.Battle.NoAmmo(false);
                
           

            // autoFire is rebuilt each frame; only human players cast the aim ray, while the melee
            // overlap runs for bots too.
            autoFire = false;
            if(character.NotBot)
                UpdateRays();
            UpdateMeleeAutoFire();


            // Example: a switch delay of 0.3 keeps this branch active for about 0.3 seconds of
            // frames, then DoSelectSlot runs once and switching returns to -1.
            if(switching >= 0f) {
                if(switchDelay >= 0f) {
                    switchDelay -= Time.deltaTime;
                    if(switchDelay < 0f) {
                        DoSelectSlot();
                        switching = -1f;
                    }
                }
            } else {
                // When the countdown crosses zero, the clip is refilled from clip plus reserve, up
                // to the clip size.
                if(reloading >= 0f) {
                    reloading -= Time.deltaTime;
                    if(reloading < 0f) {
                        character.Skin.SetReload(false);
                        
                        if(slot != null) {
                            // With clip size 30, clip 5 and reserve 40, the result is clip 30 and
                            // reserve 15; with clip 5 and reserve 10 it is clip 15 and reserve 0.
                            var clip = Mathf.Min(data.clip, slot.Ammo + slot.Clip);
                            slot.SetAmmo(slot.Ammo + slot.Clip - clip);
                            slot.SetClip(clip);

                            if(character.NotBot && uiSlot != null) {
                                uiSlot.SetAmmo(slot.Clip, slot.Ammo);
                            }
                        }
                    }
                } else {
                    // shootDelay and shooting count down together: the hit lands when the shorter
                    // delay expires, and no new shot starts until the whole shot time is over.
                    if(shooting >= 0f) {
                        if(shootDelay >= 0f) {
                            shootDelay -= Time.deltaTime;
                            if(shootDelay < 0f) {
                                DoFire();
                            }
                        }
                        // For melee, the end of the shot time restores the pose, because
                        // SetWeaponAnim shows the melee animation only while shooting is above
                        // zero.
                        shooting -= Time.deltaTime;
                        if(shooting < 0f) {
                            if(data.mode == WeaponMode.Melee)
                                SetWeaponAnim();
                        }
                    } else {
                        // Aim countdown: it advances only while a target stays under the crosshair
                        // and fires when it runs out. Losing the target cancels it and hides the
                        // bar.
                        if(this.shootingAimTime >= 0f) {
                            if(hasTarget) {
                                this.shootingAimTime -= Time.deltaTime;
                                if(this.character.IsMine)
                                    Boot.UIRoot.Battle.ShootingAimProgressBarValue(this.shootingAimTime / this.data.shootingAimTime);
                                if(this.shootingAimTime < 0) {
                                    this.StartFire();
                                }
                            } else {
                                this.shootingAimTime = -1f;
                                Boot.UIRoot.Battle.ShootingAimProgressBarEnabled(false);
                            }

                        } else {


                            // No selected slot means a vehicle weapon or nothing at all. Bots stop
                            // here.
                            if(slot == null) {
                                if(character.IsBot)
                                    return;

                                if(character.ActiveVehicle != null && character.ActiveVehicle.CanShot) {
                                    // The exact -1 starts a reload that serves as the vehicle's
                                    // cooldown. When it expires the value is slightly negative,
                                    // not -1, so the weapon stays ready without reloading again.
                                    // Firing resets it to -1, so after the shot ends the next
                                    // cooldown starts.
                                    if(reloading == -1f)
                                        StartReload();
                                    if(IsFireTriggeredByPlayer && reloading < 0f) {
                                        if(this.data.shootingAimTime > 0f) {
                                            this.shootingAimTime = this.data.shootingAimTime;
                                            if(this.character.IsMine)
                                                Boot.UIRoot.Battle.ShootingAimProgressBarEnabled(true);
                                        } else {
                                            StartFire();
                                        }
                                        reloading = -1f;
                                    }
                                }
                                
                                // Tries every unlocked slot that holds a weapon, without force;
                                // once one call starts a switch, later calls return early while
                                // switching is above zero.
                                for(var i = 0; i < character.Data.slots.Count; i++) {
                                    PlayerSlot playerSlot = character.Data.slots[i];
                                    if(playerSlot.locked || playerSlot.LackWeapon)
                                        continue;
                                    StartSelectSlot((SlotType)i);
                                }

                                return;
                            }

                            // A manual slot change is not forced, so it waits for any switch
                            // already running.
                            SlotType nextSlot = character.NotBot ? uiEquipment.SelectedPlayerSlot : character.PlayerBot.SelectedSlot;
                            if(nextSlot != SlotType.Unknown && nextSlot != selectedSlot) {
                                StartSelectSlot(nextSlot);
                                return;
                            }

                            // Melee has no ammo: it either aims, fires or clears the fire
                            // animation.
                            if(data.mode == WeaponMode.Melee) {
                                if(IsFireTriggeredByPlayer) {
                                    if(data.shootingAimTime > 0f)
                                    {
                                        this.shootingAimTime = this.data.shootingAimTime;
                                        if(this.character.IsMine)
                                            Boot.UIRoot.Battle.ShootingAimProgressBarEnabled(true);
                                    }
                                    else
                                    {
                                        StartFire();
                                    }
                                } else {
                                    character.Skin.SetFire(false);
                                }
                                return;
                            }
                            // An empty clip reloads from reserve, or clears the fire animation
                            // when the reserve is also empty.
                            if(slot.Clip < 1) {
                                if(slot.Ammo > 0)
                                    StartReload();
                                else
                                    character.Skin.SetFire(false);
                            } else {
                                // A manual reload is accepted only when the clip is not full and
                                // there is reserve to draw from; otherwise the press is ignored
                                // and fire input is checked.
                                if(slot.Clip < data.clip && slot.Ammo > 0 && IsReloadTriggeredByPlayer) {
                                    StartReload();
                                } else {
                                    if(IsFireTriggeredByPlayer) {
                                        if(data.shootingAimTime > 0f)
                                        {
                                            this.shootingAimTime = this.data.shootingAimTime;
                                            if(this.character.IsMine)
                                                Boot.UIRoot.Battle.ShootingAimProgressBarEnabled(true);
                                        }
                                        else
                                        {
                                            StartFire();
                                        }
                                    } else if(character.NotBot){
                                        if(character.ActiveVehicle == null)
                                            character.Skin.SetFire(false);
                                    } else {
                                        character.Skin.SetFire(false);
                                    }
                                }
                            }
                        }
                    }    
                }
            }

            
        }

        /// <summary>
        /// Removes the model through the spawner when possible, otherwise destroys it, and then
        /// destroys every child of the right hand.
        /// </summary>
        internal void ResetWeapon()
        {
            if(view != null)
            {
                if(Boot.CanDespawn(view))
                {
                    Boot.Despawn(view);
                } 
                else
                {
                    Debug.Log(" DESPAWN == " + isBot);
                    Destroy(view);
                    
                }
                if(weaponPrefab != null) {
                    weaponPrefab.SetDefault();
                    weaponPrefab = null;
                }

                view = null;
            }

            if(character.Skin.RightHand.childCount > 0 && character.Skin.RightHand.childCount > 0)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed while
                // this loop runs and every child is visited.
                for(int i = 0; i < character.Skin.RightHand.childCount; ++i)
                {
                    Destroy(character.Skin.RightHand.GetChild(i).gameObject);
                }
            }
        }

        /// <summary>
        /// Bots use their own fire decision; players fire from the fire button or from autoFire.
        /// </summary>
        private bool IsFireTriggeredByPlayer {
            get {
                if(character.IsBot) {
                    return character.PlayerBot.FireTriggered;
                }

                return Boot.UIRoot.Battle.FireDown || autoFire;
            }
        }

        /// <summary>
        /// Bots never request a reload; they reload only through the empty-clip path.
        /// </summary>
        private bool IsReloadTriggeredByPlayer {
            get {
                if(character.IsBot) {
                    return false;
                }

                return Boot.UIRoot.Battle.ReloadPressed;
            }
        }

        /// <summary>
        /// The countdown is armed for every mode, but only firearms play the reload animation and
        /// send it over the network.
        /// </summary>
        private void StartReload() {
            if(data == null) return;
            reloading = data.reloadTime;

            if(data.mode == WeaponMode.Firearm) {
                character.Skin.SetReload(true);
                character.NetReload();
            }
        }

        /// <summary>
        /// The UI and network fire calls run before the null check, so they happen even without
        /// weapon data.
        /// </summary>
        private void StartFire() {
            if(character.IsMine) {
                Boot.UIRoot.Battle.Fire();
            }

            character.NetFire();

            // Arms the hit delay and the shot duration; melee starts its attack animation here,
            // while firearms start theirs in DoFire.
            if(data == null) return;
            shootDelay = data.shotDelay;
            shooting = data.shotTime;
            if(data.mode == WeaponMode.Melee) {
                character.Skin.SetFire(true);
            }
        }


        /// <summary>
        /// Crosshair ray vector and the world point it reaches, refreshed by UpdateRays and used by
        /// DoFire to aim from the hand.
        /// </summary>
        Vector3 camVector;
        Vector3 camPoint;


        /// <summary>
        /// Longest crosshair ray; the bias moves the ray start forward from the camera and also
        /// serves as the depth of the melee overlap boxes.
        /// </summary>
        const float camMaxDist = 10000f;
        const float camSlotBias = 0.1f;
        /// <summary>
        /// Camera transform the crosshair ray starts from; Init sets it only for the local player
        /// or master bot.
        /// </summary>
        private Transform camSlot;

        #region Raycast

        private int collHits;

        private int collIndex;

        /// <summary>
        /// Casts the crosshair ray and walks the hits nearest first. A collider that is not a
        /// target stops the walk, dead targets are skipped, and each living target is told it is
        /// being pointed at. Friendly targets are passed through, and a hostile one that cannot be
        /// attacked stops the walk. Each hostile, attackable target sets hasTarget and, for ranged
        /// modes with a non-Classic controller, autoFire.
        /// </summary>
        void UpdateRays() {
            camVector = camSlot.forward * camMaxDist;
            camPoint = camSlot.position + camVector;
            hasTarget = false;

            var hitCount = Physics.RaycastNonAlloc(
                camSlot.position + camSlot.forward * camSlotBias, camVector,
                hits,
                camMaxDist,
                -1,
                QueryTriggerInteraction.Collide
            );

            if(hitCount > 0) {
                Utils.SortHitsByDistance(hits, hitCount);

                RaycastHit raycastHit;
                for(var i = 0; i < hitCount; i++) {
                    raycastHit = hits[i];
                    // Every hit except the own capsule overwrites camPoint, so it holds the last
                    // hit reached before the walk stops, or the far end of the ray when nothing
                    // was hit.
                    if(raycastHit.collider != character.Capsule) {
                        camPoint = raycastHit.point;
                    }

                    ITarget target = Utils.FindTarget(character.ViewId, raycastHit.collider);
                    if(target == null)
                        break;
                    if(target.IsDead)
                        continue;
                    
                    target.Point(character);
                    
                    if(!target.IsHostile)
                        continue;
                    
                    if(!target.CanBeAttacked(character))
                        break;
                    
                    if(data != null) {
                        if(data.mode == WeaponMode.Firearm || data.mode == WeaponMode.Tank || data.mode == WeaponMode.JeepMachineGun || data.mode == WeaponMode.APC) {
                            autoFire = autoFire || controllerVal != (int) ControllerType.Classic;
                        }
                    }

                    hasTarget = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds meleeTargets each frame while a melee weapon is held; bots get the target list
        /// but never autoFire.
        /// </summary>
        private void UpdateMeleeAutoFire() {
            if(data == null)
                return;
            if(data.mode != WeaponMode.Melee)
                return;
            if(selectedSlot == SlotType.Empty)
                return;

            // Sweep parameters: the weapon's melee angle as the cone, capsule height as box
            // height, maximum range as depth, and capsule radius as the step between boxes.
            PyramidPlanesOverlap(transform.position, transform.forward, transform.up, data.meleeAngle, character.Capsule.height, data.maxRange, character.Capsule.radius, camSlotBias);
            
            if(character.IsBot)
                return;

            ITarget target;
            for(var i = 0; i < meleeTargets.Count; i++) {
                target = meleeTargets[i];
                target.Point(character);
                if(!target.IsHostile)
                    continue;
                autoFire = autoFire || controllerVal != (int) ControllerType.Classic;
            }
        }

        /// <summary>
        /// Applies the shot StartFire armed. Melee hits every collected target for the floored base
        /// damage. Firearms consume one round and resolve hits per shot. Vehicle weapons fire
        /// through the active vehicle and only hit targets in front of its gun.
        /// </summary>
        private void DoFire()
        {
            if(data == null)
                return;
            if(data.mode == WeaponMode.Melee) {
                ITarget target;
                
                for(var i = 0; i < meleeTargets.Count; i++) {
                    target = meleeTargets[i];

                    if(target == null)
                        continue;
                    if(target.IsDead)
                        continue;
                    
                    //Cant be Attacked?
                    if(!target.CanBeAttacked(character))
                        continue;

                    if(character.NotBot) {
                        target.Point(character);
                    }
                   
                    // Melee damage has no limb and no multiplier: a damage of 12.7 sends 12.
                    character.NetHit(target, Mathf.FloorToInt(data.damage), data.isExplosion, Vector3.zero, Vector3.zero, BodyLimb.Unknown);
                }
            } else if(data.mode == WeaponMode.Firearm) {
            	if(slot == null) return;
            	slot.SetClip(slot.Clip - 1);
            	// The second argument flags the Automatics slot, letting the skin pick its looping
            	// fire animation.
            	character.Skin.SetFire(true, slot.type == SlotType.Automatics);
                if(character.NotBot) {
                    uiSlot.SetAmmo(slot.Clip, slot.Ammo);
                    Vector3 dir = (camPoint - character.Skin.RightHand.position).normalized;
                    Quaternion rot = Quaternion.LookRotation(dir);
                    for(var i = 0; i < data.shotNum; i++) {
                        // Each of the shot-count iterations casts the same ray through the screen
                        // centre, so every pellet follows the crosshair.
                        Ray ray = Boot.CamMain.Cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                        Vector3 d = ray.direction;
                        int hitCount = Physics.RaycastNonAlloc
                        (
                            ray.origin, d,
                            hits,
                            data.maxRange,
                            -1,
                            QueryTriggerInteraction.Collide
                        );
                        if(hitCount > 0) {
                            Utils.SortHitsByDistance(hits, hitCount);

                            RaycastHit raycastHit;
                            // Hits are walked nearest first: a non-target collider produces a miss
                            // effect and stops the shot, dead or unattackable targets are passed
                            // through, and the first valid target takes the hit.
                            for(var h = 0; h < hitCount; h++) {
                                raycastHit = hits[h];

                                ITarget target = Utils.FindTarget(character.ViewId, raycastHit.collider);
                                if(target == null) {
                                    character.NetMiss(raycastHit.point, raycastHit.normal, data.isExplosion, character.ViewId);
                                    break;
                                }

                                if(target.IsDead)
                                    continue;

                                if(!target.CanBeAttacked(character))
                                    continue;
                                

                                // The limb is asked for from the ray direction first; the height
                                // rule below applies only when none is found.
                                BodyLimb bodyLimb = target.GetLimb(ray.origin, d);
                                if(bodyLimb == BodyLimb.Unknown) {
                                    // A target with no resolved limb is classed by height: a hit
                                    // at or below the capsule centre above the target's feet
                                    // counts as Leg, anything higher as Body, and the limb picks
                                    // the damage multiplier.
                                    if(raycastHit.point.y <= target.transform.position.y + character.Capsule.center.y) {
                                        bodyLimb = BodyLimb.Leg;
                                    } else {
                                        bodyLimb = BodyLimb.Body;
                                    }
                                }

                                target.Point(character);
                                // Damage is scaled by the limb multiplier and floored: with a
                                // damage of 25, a multiplier of 1.5 would send 37.
                                character.NetHit(target, Mathf.FloorToInt(data.damage * Character.LimbDamageModifier(bodyLimb)), data.isExplosion, Vector3.zero, Vector3.zero, bodyLimb);
                                break;
                            }
                        }
                    }
                } else {
                    // Bot shots land only when the bot's own hit roll succeeds; each is cast from
                    // the right hand toward the bot's target direction.
                    for(var i = 0; i < data.shotNum; i++) {
                        if(character.PlayerBot.HittingTarget()) {

                            int hitCount = Physics.RaycastNonAlloc(
                                character.Skin.RightHand.position, character.PlayerBot.TargetDir(),
                                hits,
                                data.maxRange,
                                -1,
                                QueryTriggerInteraction.Collide
                            );

                            Utils.SortHitsByDistance(hits, hitCount);
                            
                            RaycastHit raycastHit;
                            for(var h = 0; h < hitCount; h++) {
                                raycastHit = hits[h];

                                ITarget target = Utils.FindTarget(character.ViewId, raycastHit.collider);
                                if(target == null) {
                                    character.NetMiss(raycastHit.point, raycastHit.normal, data.isExplosion, character.ViewId);
                                    break;
                                }

                                if(target.IsDead) {
                                    continue;
                                }

                                // For bots a target that cannot be attacked blocks the shot, where
                                // the player path passes through it.
                                if(!target.CanBeAttacked(character))
                                    break;
                                
                                // Bot hits always use the base damage with no limb.
                                character.NetHit(target, Mathf.FloorToInt(data.damage), data.isExplosion, Vector3.zero, Vector3.zero, BodyLimb.Unknown);
                                break;
                            }
                        }
                    }
                }
                //Clip is empty?
                if(slot.Clip < 1 && slot.Ammo == 0) {
                	// Clearing the name frees the slot once clip and reserve are both spent.
                	slot.weapon = string.Empty;
                }
            } else if(this.data.mode == WeaponMode.Tank || this.data.mode == WeaponMode.APC || this.data.mode == WeaponMode.JeepMachineGun) {
                // Only human players resolve vehicle shots, and only while inside a vehicle.
                if(character.NotBot) {
                    if(character.ActiveVehicle == null)
                        return;
                    character.ActiveVehicle.DoFire();
                    for(var i = 0; i < data.shotNum; i++) {
                        Ray ray = Boot.CamMain.Cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                        Vector3 d = ray.direction;
                        int hitCount = Physics.RaycastNonAlloc
                        (
                            ray.origin, d,
                            hits,
                            data.maxRange,
                            -1,
                            QueryTriggerInteraction.Collide
                        );
                        if(hitCount > 0) {
                            Utils.SortHitsByDistance(hits, hitCount);

                            RaycastHit raycastHit;
                            for(var h = 0; h < hitCount; h++) {
                                raycastHit = hits[h];
                                
                                // Targets are looked up with the vehicle's view id, and a
                                // non-target collider stops the shot with a miss effect.
                                ITarget target = Utils.FindTarget(character.ActiveVehicle.ViewId, raycastHit.collider);
                                if(target == null) {
                                    character.NetMiss(raycastHit.point, raycastHit.normal, data.isExplosion, character.ViewId);
                                    break;
                                }
                                
                                // The same collider must also resolve to a target under the
                                // character's own view id, or the shot stops here without a miss
                                // effect.
                                ITarget owner = Utils.FindTarget(character.ViewId, raycastHit.collider);
                                if(owner == null)
                                    break;

                                if(target.IsDead)
                                    continue;

                                // The plane passes through the gun position with the gun's forward
                                // as its normal; only targets on the forward side can be hit, and
                                // hits behind it are passed over.
                                Plane gunPlane = new Plane(character.ActiveVehicle.GunForward, character.ActiveVehicle.GunPosition);
                                bool inFrontOfGun = gunPlane.GetSide(target.transform.position);
                                if(inFrontOfGun) {
                                    if(!target.CanBeAttacked(character))
                                        break;

                                    target.Point(character);
                                    // Unlike the other modes, vehicle hits send the hit point and
                                    // surface normal with the damage.
                                    character.NetHit(target, Mathf.FloorToInt(data.damage), data.isExplosion, raycastHit.point, raycastHit.normal, BodyLimb.Unknown);
                                    break;
                                }                  
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Fills meleeTargets with attackable targets inside a wedge in front of basePos, built
        /// from thin boxes placed every planeStep along dir. Each box grows wider with distance to
        /// follow the angle, and duplicates across boxes are dropped.
        /// </summary>
        public void PyramidPlanesOverlap(Vector3 basePos, Vector3 dir, Vector3 axis, float angle, float height,float depth, float planeStep, float planeDepth) {
            meleeTargets.Clear();

            dir = dir.normalized;

            // Orients every box along dir with axis as up, so the wedge turns with the character.
            var rot = Quaternion.LookRotation(dir, axis);
            var halfHeight = height / 2;
            var halfPlaneDepth = planeDepth / 2;
            // Box centres start half the height above the base, so each box spans from the base to
            // the full height.
            var p0 = basePos + axis * height / 2;

            var halfAngle = angle / 2;
            var halfAngleRad = Mathf.Deg2Rad * halfAngle;
            // Example: depth 2 with step 0.5 gives 4 boxes at distances 0.5, 1, 1.5 and 2; a depth
            // shorter than one step gives no boxes.
            var planeCount = Mathf.FloorToInt(depth / planeStep);
            float planeDist;
            float planeWidth;
            int hitCount;
            for(var i = 1; i <= planeCount; i++) {
                planeDist = planeStep * i;
                // Half-width at this distance: with a 90-degree angle, tan(45°) is 1, so the boxes
                // are 1, 2, 3 and 4 units wide at distances 0.5 to 2.
                planeWidth = planeDist * Mathf.Tan(halfAngleRad);
                Vector3 planeCenter = p0 + dir * planeDist;

                // The extents given here are half sizes, so planeWidth is already half the box
                // width.
                hitCount = Physics.OverlapBoxNonAlloc(planeCenter, new Vector3(planeWidth, halfHeight, halfPlaneDepth), meleeColliders, rot, -1, QueryTriggerInteraction.Collide);

                ITarget target;
                for(var h = 0; h < hitCount; h++) {
                    target = Utils.FindTarget(character.ViewId, meleeColliders[h]);
                    if(target == null)
                        continue;
                    // A target reached by more than one box or collider is added once.
                    if(meleeTargets.Contains(target))
                        continue;
                    //Cant be Attacked?
                    if(!target.CanBeAttacked(character))
                        continue;
                    
                    meleeTargets.Add(target);
                }
            }
        }

        #endregion

        #endregion
    }
}
