/*
 * One button in the weapon skin list, tracking whether its skin is owned and whether the button is
 * selected. Init binds it to a skin and checks ownership against WeaponSkins.currentWeaponID, so
 * that field must already be set. The button listens to the skin panel's events. It selects itself
 * when the profile's saved skin for a newly chosen weapon is its own, and refreshes its visuals
 * when its skin is bought.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIWeaponSkinButton : UIShopTabButton
    {
        private bool isBought;

        private int weaponSkinID;
        private bool _isSelected;

        [SerializeField]
        private GameObject boughtNonSelected;
        [SerializeField]
        private GameObject boughtIcon;

        protected override void Start()
        {
            base.Start();

            // Removing each handler before adding it keeps a single subscription if Start runs
            // again.
            Boot.UIRoot.WeaponSkins.OnWeaponSkinButtonTap -= OnWeaponSkinButtonTap;
            Boot.UIRoot.WeaponSkins.OnWeaponSkinButtonTap += OnWeaponSkinButtonTap;

            Boot.UIRoot.WeaponSkins.OnWeaponChanged -= OnWeaponChanged;
            Boot.UIRoot.WeaponSkins.OnWeaponChanged += OnWeaponChanged;

            Boot.UIRoot.WeaponSkins.OnSkinBought -= OnSkinBought;
            Boot.UIRoot.WeaponSkins.OnSkinBought += OnSkinBought;

            OnClick -= OnClickAction;
            OnClick += OnClickAction;
        }

        private void OnWeaponSkinButtonTap()
        {
            SetSelected(false);
        }

        private void OnClickAction(ButtonAdvanced button)
        {
            ((MapLobby)Boot.Map).SetWeaponSkin(weaponSkinID);
            Boot.UIRoot.WeaponSkins.SetWeaponSkinData(weaponSkinID);
            Boot.UIRoot.WeaponSkins.UpdateBuyButtons();

            // The tap event reaches every subscribed skin button, this one included, and each of
            // them calls SetSelected(false).
            Boot.UIRoot.WeaponSkins.WeaponSkinButtonTapEvent();
        }

        private void OnSkinBought(int skinID)
        {
            if (skinID == weaponSkinID)
            {
                isBought = true;
                // Re-applies the current selection, so the bought visuals appear without changing
                // which button is selected.
                SetSelected(_isSelected);
            }
        }

        private void OnWeaponChanged(int weaponID)
        {
            if (Boot.Data.Profile.GetWeaponSkin(weaponID) == this.weaponSkinID)
            {
                SetSelected(true);
            }
        }

        public void Init(WeaponSkinData weaponSkin)
        {
            weaponSkinID = weaponSkin.SkinID;
            icon.sprite = weaponSkin.Icon;

            isBought = Boot.Data.Profile.HasWeaponSkin(Boot.UIRoot.WeaponSkins.currentWeaponID, weaponSkinID);
            SetSelected(false);
        }

        public override void SetSelected(bool isSelected)
        {
            base.SetSelected(isSelected);

            _isSelected = isSelected;

            // Three cases. Unselected and not owned shows nonSelected; unselected and owned shows
            // both bought objects; selected hides all three.
            nonSelected.gameObject.SetActive(!isSelected && !isBought);
            boughtNonSelected.gameObject.SetActive(!isSelected && isBought);
            boughtIcon.gameObject.SetActive(!isSelected && isBought);
        }
    }
}
