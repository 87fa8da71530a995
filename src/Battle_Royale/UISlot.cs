/*
 * Drives one weapon slot in the UI. Setters toggle its icon, its rarity background, its ammo text,
 * its module icons, its lock image and its empty look, and animator triggers play the selected and
 * inactive states. Init must run first: it stores the slot type and wires the button, and every
 * click then raises OnClick with that type. Init also clears OnClick, so listeners have to
 * subscribe after it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale {
    public class UISlot : BaseUI {
        /// <summary>
        /// Starts with an empty handler, but Init replaces it with null, which drops every
        /// subscriber added before Init.
        /// </summary>
        public event UISlotHandler OnClick = (type) => {};

        [SerializeField]
        private ButtonAdvanced btnSlot;

        [SerializeField]
        private Image iconWeapon;

        [SerializeField]
        private Image iconWeaponShadow;

        [SerializeField]
        private Image lockImage;

        [SerializeField]
        private Text textSlot;
        
        [SerializeField]
        private Image emptyImage;
        
        [SerializeField]
        private GameObject background;

        [SerializeField]
        private Image ammoImage;
        
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private SlotType type = SlotType.MaxType;
        
        [SerializeField]
        private GameObject outline;

        [SerializeField]
        private GameObject modules;

        [SerializeField]
        private Image collimatorModuleIcon;

        [SerializeField]
        private Image opticModuleIcon;

        [SerializeField]
        private Image laserModuleIcon;

        [SerializeField]
        private Image silencerModuleIcon;

        [SerializeField]
        private Image normalBackground;

        [SerializeField]
        private Image rareBackground;

        [SerializeField]
        private Image veryRareBackground;

        [SerializeField]
        private Image epicBackground;

        /// <summary>
        /// One builder shared by every SetAmmo call to compose the ammo text.
        /// </summary>
        private StringFast str = new StringFast(32);

        public Image IconWeaponShadow { get { return iconWeaponShadow; } }
        public SlotType Type { get { return type; } }

        public void Init(SlotType newType) {
            type = newType;
            
            OnClick = null;

            // Removing before adding keeps exactly one OnClickAction subscription, however often
            // Init is called.
            btnSlot.OnClick -= OnClickAction;
            btnSlot.OnClick += OnClickAction;
        }

        private void OnClickAction(ButtonAdvanced btn) {
            OnClick(type);
        }

        public void SetModules(List<WeaponModule> weaponModules) {
            // A null or empty list hides the whole modules group and leaves the individual icons
            // as they were.
            if(weaponModules == null || weaponModules.Count == 0) {
                modules.SetActive(false);
                return;
            }

            modules.SetActive(true);

            // Each icon is shown only when its module is in the list. Duplicate entries change
            // nothing.
            collimatorModuleIcon.gameObject.SetActive(weaponModules.Contains(WeaponModule.ColimatorAim));
            opticModuleIcon.gameObject.SetActive(weaponModules.Contains(WeaponModule.OpticAim));
            laserModuleIcon.gameObject.SetActive(weaponModules.Contains(WeaponModule.Lcu));
            silencerModuleIcon.gameObject.SetActive(weaponModules.Contains(WeaponModule.Silencer));
        }

        public void SetLocked(bool locked) {
            lockImage.gameObject.SetActive(locked);
        }

        public void SetSelected(bool selected) {
            if(selected) {
                // The equipment screen sets its slots inactive first, and the equipWeapon trigger
                // is set two frames later, after the animator has been enabled below.
                Boot.UIRoot.Equipment.SetSlotsInactive();
                Boot.WaitFrames(2, () => {
                    animator.SetTrigger("equipWeapon");
                });
                animator.enabled = true;
            } else {
                SetInactive();
            }
        }

        public void SetInactive() {
            // Empty slots get no equipInactive trigger.
            if(type != SlotType.Empty) { 
                animator.SetTrigger("equipInactive");
            }
        }

        public void SetWeaponRarity(WeaponRarity rarity) {
            // A known rarity leaves exactly one of the four backgrounds active. Any other value
            // hides all four.
            normalBackground.gameObject.SetActive(rarity == WeaponRarity.Normal);
            rareBackground.gameObject.SetActive(rarity == WeaponRarity.Rare);
            veryRareBackground.gameObject.SetActive(rarity == WeaponRarity.VeryRare);
            epicBackground.gameObject.SetActive(rarity == WeaponRarity.Epic);
        }

        public void SetWeaponIcon(Sprite sprite) {
            iconWeapon.enabled = true;
            emptyImage.enabled = false;

            background.SetActive(true);

            iconWeapon.sprite = sprite;
        }

        public void SetAmmo(int clip, int ammo) {
            // For example, clip 0 and ammo 0 hide the ammo image and clear the text. Clip 0 and
            // ammo 90 show "90", and clip 30 and ammo 90 show "30 / 90".
            if(clip == 0 && ammo == 0) {
                ammoImage.enabled = false;
                textSlot.text = string.Empty;
            } else if(clip == 0) {
                ammoImage.enabled = true;
                textSlot.text = str.S(ammo).ToString();
            } else {
                ammoImage.enabled = true;
                textSlot.text = str.S(clip).A(" / ").A(ammo).ToString();
            }
        }

        public void SetEmpty() {
            ammoImage.enabled = false;
            iconWeapon.enabled = false;

            background.SetActive(false);
            emptyImage.enabled = true;

            // Only outline, shadow and modules are null-checked, so only these three may be left
            // unassigned on a slot that calls SetEmpty.
            if(outline != null) {
                outline.SetActive(false);
            }

            if(iconWeaponShadow != null) {
                iconWeaponShadow.gameObject.SetActive(false);
            }

            if(modules != null) {
                modules.SetActive(false);
            }
            
            textSlot.text = string.Empty;
        }
    }
}
