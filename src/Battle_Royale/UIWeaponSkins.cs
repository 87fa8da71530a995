/*
 * Weapon skin shop panel with weapon group tabs, a scrollable list of skin buttons for the chosen
 * weapon, and buy, real-money buy, select and in-use controls for the current skin.
 * UpdateWeaponSkinsPanel fills the list, raises OnWeaponChanged and makes the profile's equipped
 * skin current. UpdateBuyButtons then decides which control to show from that skin and the
 * profile. The handlers wired in OnSpawn buy or equip the current skin, save through SavePlayFab
 * and refresh the controls. OnShow resets the panel to the first group tab and hides the controls
 * until UpdateBuyButtons runs again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Battle_Royale
{
    public class UIWeaponSkins : BaseUI
    {
        [SerializeField] RectTransform groupRoot;
        [SerializeField] VerticalLayoutGroup weaponGroupVerticalLayout;
        [SerializeField] UIWeaponButton onShowSelectedWeaponButton;

        /// <summary>
        /// Public and never assigned in this class. Skin lookups, ownership checks and purchase
        /// handlers all key on it, so it must name the same weapon as currentWeaponSkinData.
        /// </summary>
        public int currentWeaponID;
        /// <summary>
        /// The skin whose controls are shown. SetWeaponSkinData or UpdateWeaponSkinsPanel sets it;
        /// UpdateBuyButtons and every button handler read it.
        /// </summary>
        WeaponSkinData currentWeaponSkinData;
        [SerializeField] UIWeaponSkinButton buttonTemplate;
        [SerializeField] GameObject scrollAreaRoot;
        [SerializeField] ScrollRect scrollAreaRect;
        [SerializeField] ButtonAdvanced btnBuy;
        [SerializeField] ButtonAdvanced btnBuyDonate;
        [SerializeField] ButtonAdvanced btnSelect;
        [SerializeField] GameObject inUse;
        [SerializeField] Text buyText;
        [SerializeField] Text buyDonateText;
        [SerializeField] Text buyLabelText;
        [SerializeField] Text selectText;
        [SerializeField]
        public GameObject buttons;
        [SerializeField]
        public GameObject PopUpAd;
        [SerializeField] private List<UIWeaponGroupTab> weaponGroups = new List<UIWeaponGroupTab>();
        /// <summary>
        /// Rebuilt from scrollAreaRoot's children each time the list is filled or cleared.
        /// </summary>
        List<UIWeaponSkinButton> templates = new List<UIWeaponSkinButton>();

        public event Action OnWeaponButtonTap;
        public event Action OnWeaponSkinButtonTap;
        public event Action<int> OnWeaponChanged;
        public event Action<int> OnSkinBought;

        [Header("Localization")]
        [SerializeField] Text btnPistolLabel;
        [SerializeField] Text btnAssaultLabel;
        [SerializeField] Text btnShotgunLabel;
        [SerializeField] Text btnRifleLabel;
        [SerializeField] Text btnHeavyLabel;
        [SerializeField] Text btnSelectLabel;
        [SerializeField] Text btnBuyLabel;
        [SerializeField] Text inUseLabel;
        [SerializeField] Text adsAlert;


        /// <summary>
        /// Looks the skin up under currentWeaponID, not under the weapon last passed to
        /// UpdateWeaponSkinsPanel, and does not refresh the controls.
        /// </summary>
        public void SetWeaponSkinData(int weaponSkinId)
        {
            currentWeaponSkinData = Boot.Data.Weapons.GetWeaponSkinData(currentWeaponID, weaponSkinId);
        }

        public void UpdateWeaponSkinsPanel(int weaponID)
        {
            List<WeaponSkinData> skinList = Boot.Data.Weapons.GetWeaponSkins(weaponID);

            // Including inactive children lets hidden buttons be reused. With 3 existing buttons
            // and 5 skins, 2 are instantiated; with 7 buttons and 5 skins, the last 2 are hidden.
            templates = new List<UIWeaponSkinButton>(scrollAreaRoot.transform.GetComponentsInChildren<UIWeaponSkinButton>(true));

            if (templates.Count < skinList.Count)
            {
                int needToAdd = skinList.Count - templates.Count;

                for (int i = 0; i < needToAdd; i++)
                {
                    templates.Add(Instantiate(buttonTemplate.gameObject, scrollAreaRoot.transform, false).GetComponent<UIWeaponSkinButton>());
                }
            }

            for (int i = 0; i < templates.Count; i++)
            {
                if (i < skinList.Count)
                {
                    templates[i].gameObject.SetActive(true);
                    templates[i].Init(skinList[i]);
                }
                else
                    templates[i].gameObject.SetActive(false);
            }

            // Raised after the buttons are initialised and before the current skin is chosen.
            if (OnWeaponChanged != null) OnWeaponChanged(weaponID);

            // Scrolls the list back to the top one frame later; y = 1 is the top in normalized
            // scroll coordinates.
            Boot.WaitFrames(1, () =>
            {
                scrollAreaRect.normalizedPosition = new Vector2(0, 1);
            });

            // The skin the profile has equipped for this weapon becomes current, so the controls
            // open on it.
            currentWeaponSkinData = Boot.Data.Weapons.GetWeaponSkinData(weaponID, Boot.Data.Profile.GetWeaponSkin(weaponID));

            UpdateBuyButtons();
        }


        public void SetButtonsForSkin()
        {
        }
        public void UpdateBuyButtons()
        {
            buttons.SetActive(true);
            // Both checks use currentWeaponID, so it has to match the weapon passed to
            // UpdateWeaponSkinsPanel for the result to describe the shown skin.
            bool equipped = Boot.Data.Profile.GetWeaponSkin(currentWeaponID) == currentWeaponSkinData.SkinID;
            bool bought = Boot.Data.Profile.HasWeaponSkin(currentWeaponID, currentWeaponSkinData.SkinID);

            // At most one control shows. An equipped skin gets only the in-use marker, an owned
            // but unequipped skin gets Select, and an unowned skin gets Buy or the real-money
            // button depending on its purchase type. An unowned skin of any other purchase type
            // gets none.
            btnBuy.gameObject.SetActive(currentWeaponSkinData.PurchaseType == SkinData.PurchaseType.InGameCurrency && !bought && !equipped);
            btnBuyDonate.gameObject.SetActive(currentWeaponSkinData.PurchaseType == SkinData.PurchaseType.IAP && !bought && !equipped);
            btnSelect.gameObject.SetActive(bought && !equipped);
            inUse.SetActive(equipped);

            // Only the price label for the skin's purchase type is rewritten; the other label
            // keeps its previous text.
            switch (currentWeaponSkinData.PurchaseType)
            {
                case SkinData.PurchaseType.InGameCurrency:
                    buyText.text = currentWeaponSkinData.Price.ToString();
                    break;
                case SkinData.PurchaseType.IAP:
                    // The real-money price text comes from the purchaser, looked up by product ID.
                    buyDonateText.text = Boot.Purchaser.GetPrice(currentWeaponSkinData.PurchaserID, true);
                    break;
            }



            // An IAP skin without a product ID is logged as an error, and the check below keeps
            // PopUpAd hidden for it.
            if (currentWeaponSkinData.PurchaseType == SkinData.PurchaseType.IAP && string.IsNullOrEmpty(currentWeaponSkinData.PurchaserID))
            {
                Debug.LogError("Скин " + currentWeaponSkinData.Name + " помечен как IAP, но не имеет кода покупки");
            }

            // PopUpAd appears only for IAP skins that have a product ID.
            if (currentWeaponSkinData.PurchaseType == SkinData.PurchaseType.IAP && !string.IsNullOrEmpty(currentWeaponSkinData.PurchaserID))
            {
                PopUpAd.SetActive(true);
            }
            else
            {
                PopUpAd.SetActive(false);
            }
        }


        public void WeaponSkinButtonTapEvent()
        {
            if (OnWeaponSkinButtonTap != null) OnWeaponSkinButtonTap();
        }

        public void WeaponButtonTapEvent()
        {
            if (OnWeaponButtonTap != null) OnWeaponButtonTap();
        }

        /// <summary>
        /// Disabling and re-enabling the layout group marks it for rebuild, so the weapon group is
        /// laid out again.
        /// </summary>
        public void ResizeWeaponGroup()
        {
            weaponGroupVerticalLayout.enabled = false;
            weaponGroupVerticalLayout.enabled = true;
        }

        /// <summary>
        /// Returns the panel to its opening state: both tap events are raised, all controls are
        /// hidden, the lobby weapon is despawned and the first group tab is selected. Boot.Map has
        /// to be a MapLobby for this to work.
        /// </summary>
        public void SetDefaultState()
        {
            if (OnWeaponButtonTap != null) OnWeaponButtonTap();
            if (OnWeaponSkinButtonTap != null) OnWeaponSkinButtonTap();

            btnBuy.gameObject.SetActive(false);
            btnBuyDonate.gameObject.SetActive(false);
            btnSelect.gameObject.SetActive(false);
            inUse.SetActive(false);

            (Boot.Map as MapLobby).DespawnCurrentWeapon();

            // Without the includeInactive flag only visible buttons are found, which are the ones
            // that need hiding.
            UIWeaponSkinButton[] buttons = scrollAreaRoot.transform.GetComponentsInChildren<UIWeaponSkinButton>();
            foreach (UIWeaponSkinButton button in buttons)
            {
                button.gameObject.SetActive(false);
            }

            // weaponGroups must hold at least one tab, because the first one is then selected.
            foreach (UIWeaponGroupTab tab in weaponGroups)
            {
                tab.SetSelected(false);
            }
            weaponGroups[0].SetSelected(true);

            // One frame later the designated weapon button is clicked programmatically and marked
            // selected.
            Boot.WaitFrames(1, () =>
            {
                onShowSelectedWeaponButton.TriggerOnClick();
                onShowSelectedWeaponButton.SetSelected(true);
            });
        }

        protected override void OnSpawn()
        {
            // Clicking any tab clears the selection of every tab, and all tabs are cleared again
            // one frame after spawn.
            foreach (UIWeaponGroupTab tab in weaponGroups)
            {
                tab.OnClick += (clickedTab) =>
                {
                    SetAllGroupTabsInactive();
                };
            }

            Boot.WaitFrames(1, () =>
            {
                SetAllGroupTabsInactive();
            });


            // Labels are set at spawn and again on every language change.
            InitLocalization();
            Boot.Localization.OnLanguageChanged += InitLocalization;

            // Buys the current skin with in-game currency. The callback passed to TryBuy adds the
            // skin to the profile, equips it, saves, raises OnSkinBought and refreshes the
            // controls.
            btnBuy.OnClick += (button) =>
            {
                Boot.Game.TryBuy(currentWeaponSkinData.Price, currentWeaponSkinData.Name + " weapon skin", () =>
                {
                    Boot.Data.Profile.AddWeaponSkin(currentWeaponID, currentWeaponSkinData.SkinID);
                    Boot.Data.Profile.SetWeaponSkin(currentWeaponID, currentWeaponSkinData.SkinID);
                    Boot.Data.SavePlayFab();

                    if (OnSkinBought != null) OnSkinBought(currentWeaponSkinData.SkinID);

                    UpdateBuyButtons();
                });
            };

            btnSelect.OnClick += (button) =>
            {
                // Selecting an unowned skin is refused with an error log and no change.
                if (!Boot.Data.Profile.HasWeaponSkin(currentWeaponID, currentWeaponSkinData.SkinID))
                {
                    Debug.LogError("Weapon skin or weapon not found");
                    return;
                }

                Boot.Data.Profile.SetWeaponSkin(currentWeaponID, currentWeaponSkinData.SkinID);

                Boot.Data.SavePlayFab();

                UpdateBuyButtons();
            };

            // Only starts a real-money purchase by product ID and leaves the profile untouched.
            // PurchaseCallBack saves, raises OnSkinBought and refreshes the controls, but it does
            // not add the skin itself.
            btnBuyDonate.OnClick += (button) =>
            {
                Boot.Purchaser.BuyProductID(currentWeaponSkinData.PurchaserID);
            };
        }


        /// <summary>
        /// Resets to the default state and hides all skin buttons and the control container;
        /// UpdateBuyButtons shows the container again.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            SetDefaultState();

            ClearTemplates();

            buttons.SetActive(false);
        }


        /// <summary>
        /// Clears the WeaponSkinMaterial resource category, which is where
        /// WeaponPrefab.SetSkinWeapon loads skin materials, whenever the panel is disabled.
        /// </summary>
        void OnDisable()
        {
            Boot.ResourcesManager.ClearCategory(ResourceCategory.WeaponSkinMaterial);
        }


        private void ClearTemplates()
        {
            // Only active buttons are collected, so templates then holds just the buttons that
            // were visible.
            templates = new List<UIWeaponSkinButton>(scrollAreaRoot.transform.GetComponentsInChildren<UIWeaponSkinButton>());

            foreach (UIWeaponSkinButton button in templates)
            {
                button.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reads currentWeaponSkinData, so it reports whichever skin is current when it runs.
        /// </summary>
        public void PurchaseCallBack()
        {
            Boot.Data.SavePlayFab();

            if (OnSkinBought != null) OnSkinBought(currentWeaponSkinData.SkinID);

            UpdateBuyButtons();
        }



        private void SetAllGroupTabsInactive()
        {
            foreach (UIWeaponGroupTab tab in weaponGroups)
            {
                tab.SetSelected(false);
            }
        }

        public void InitLocalization()
        {
            btnPistolLabel.text = Boot.Localization.Get("shop_weapon_skins_pistols");
            btnAssaultLabel.text = Boot.Localization.Get("shop_weapon_skins_assault");
            btnShotgunLabel.text = Boot.Localization.Get("shop_weapon_skins_shotguns");
            btnRifleLabel.text = Boot.Localization.Get("shop_weapon_skins_rifles");
            btnHeavyLabel.text = Boot.Localization.Get("shop_weapon_skins_heavy");
            adsAlert.text = Boot.Localization.Get("adsOffAlert");

            btnSelectLabel.text = Boot.Localization.Get("select");
            btnBuyLabel.text = Boot.Localization.Get("buy");
            inUseLabel.text = Boot.Localization.Get("in_use_label");
        }
    }
}
