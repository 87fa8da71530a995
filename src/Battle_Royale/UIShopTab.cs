/*
 * Tab bar for the shop sections. Each tab button switches the root UI to its menu state. A handler
 * on the root's state-change event clears all tabs and highlights the one matching the new state.
 * Labels come from localization at spawn and on every language change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIShopTab : BaseUI
    {
        [SerializeField]
        private UIShopTabButton characterSkinsButton;

        [SerializeField]
        private UIShopTabButton weaponSkinsButton;

        [SerializeField]
        private UIShopTabButton cashSkinsButton;

        [SerializeField]
        private UIShopTabButton emojiButton;

        [SerializeField]
        private UIShopTabButton grenadesButton;


        [SerializeField]
        [Header("Localization")]
        private Text skinsLabel;
        [SerializeField]
        private Text weaponSkinLabel;
        [SerializeField]
        private Text cashLabel;
        [SerializeField]
        private Text emojiLabel;
        [SerializeField]
        private Text grenadesLabel;


        /// <summary>
        /// Empty override, so showing this panel runs no extra code here.
        /// </summary>
        protected override void OnShow()
        {
        }

        protected override void OnSpawn()
        {
            base.OnSpawn();
            characterSkinsButton.OnClick += (button) => Boot.UIRoot.SetMenuSkins();
            weaponSkinsButton.OnClick += (button) => Boot.UIRoot.SetMenuWeaponSkins();
            // The emoji tab also tells the emoji view to refresh after the switch.
            emojiButton.OnClick += (button) => { Boot.UIRoot.SetMenuEmodji(); Boot.UIRoot.Emodji.OnUpdateInShow(); };
            cashSkinsButton.OnClick += (button) => Boot.UIRoot.SetMenuCashShop();
            grenadesButton.OnClick += (button) => Boot.UIRoot.SetMenuGrenadesShop();
            
            InitLocalization();
            Boot.Localization.OnLanguageChanged += InitLocalization;

            // Selection follows the menu state rather than the click, so switching menus from
            // elsewhere also moves the highlight; states without a tab leave every tab unselected.
            Boot.UIRoot.OnMenuStateChanged += (prevState,menuState) =>
            {
                SetDefault();
                switch (menuState)
                {
                    case UIRoot.MenuState.Skins: characterSkinsButton.SetSelected(true); break;
                    case UIRoot.MenuState.WeaponSkins: weaponSkinsButton.SetSelected(true); break;
                    case UIRoot.MenuState.Emodji: emojiButton.SetSelected(true); break;
                    case UIRoot.MenuState.CashShop: cashSkinsButton.SetSelected(true); break;
                    case UIRoot.MenuState.GrenadesShop: grenadesButton.SetSelected(true); break;
                }
            };
        }

        /// <summary>
        /// Resets every tab so that one, or none, is selected after the switch.
        /// </summary>
        private void SetDefault()
        {
            characterSkinsButton.SetSelected(false);
            weaponSkinsButton.SetSelected(false);
            cashSkinsButton.SetSelected(false);
            emojiButton.SetSelected(false);
            grenadesButton.SetSelected(false);
        }

        private void InitLocalization()
        {
            // Weapon skins reuse the "skin" key; character skins have a key of their own.
            skinsLabel.text = Boot.Localization.Get("characterSkinLabel");
            weaponSkinLabel.text = Boot.Localization.Get("skin");
            cashLabel.text = Boot.Localization.Get("cash");
            emojiLabel.text = Boot.Localization.Get("emodji");
            grenadesLabel.text = Boot.Localization.Get("grenade_shop_label");
        }
    }
}
