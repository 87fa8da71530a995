/*
 * Shop menu panel that exposes its section buttons through read-only properties so other code can
 * attach click handlers. It also shows the player's radio count and fills the button labels from
 * localization. OnSpawn hooks the radio label to profile changes and the labels to language
 * changes. Enabling the panel hides the banner ad.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIShop : BaseUI
    {
        //SKINS
        [SerializeField]
        private ButtonAdvanced btnSkins;

        //Emodjis
        [SerializeField]
        private ButtonAdvanced btnEmodjis;

        //SLOTS
        [SerializeField]
        private ButtonAdvanced btnSlots;

        //CashShop
        [SerializeField]
        private ButtonAdvanced btnCashShop;

        [SerializeField]
        private ButtonAdvanced btnBuyRadio;

        [SerializeField]
        private ButtonAdvanced btnUpgrade;

        /// <summary>
        /// The buttons are only handed out; this class attaches no click handlers to them.
        /// </summary>
        public ButtonAdvanced BtnSkins
        {
            get
            {
                return btnSkins;
            }
        }

        public ButtonAdvanced BtnEmodjis
        {
            get
            {
                return btnEmodjis;
            }
        }

        public ButtonAdvanced BtnSlots
        {
            get
            {
                return btnSlots;
            }
        }

        public ButtonAdvanced BtnCashShop
        {
            get
            {
                return btnCashShop;
            }
        }

        public ButtonAdvanced BtnBuyRadio
        {
            get
            {
                return btnBuyRadio;
            }
        }

        public ButtonAdvanced BtnUpgrade
        {
            get
            {
                return btnUpgrade;
            }
        }

        [SerializeField]
        private Text textRadios;

        private Localization localization;


        protected override void OnSpawn()
        {
            base.OnSpawn();
            // The localization reference is cached before subscribing, because InitLocalization
            // reads through it.
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            Boot.Data.OnRadiosChanged += UpdateRadios;
            // Fills the label once at spawn; later values arrive through OnRadiosChanged.
            UpdateRadios();
        }


        [Header("Localization")]
        [SerializeField]
        private Text btnSkinsText;
        [SerializeField]
        private Text btnEmodjisText;
        [SerializeField]
        private Text btnSlotsText;
        [SerializeField]
        private Text btnCashShopText;
        [SerializeField]
        private Text btnBuyRadioText;
        [SerializeField]
        private Text btnUpgradeText;
        /// <summary>
        /// The keys map one to one onto the six button labels.
        /// </summary>
        public void InitLocalization()
        {

            btnSkinsText.text = localization.Get("skin");
            btnEmodjisText.text = localization.Get("emodji");
            btnSlotsText.text = localization.Get("slot");
            btnCashShopText.text = localization.Get("cash");
            btnBuyRadioText.text = localization.Get("radio");
            btnUpgradeText.text = localization.Get("upgrade");
        }

        private void UpdateRadios()
        {

            // Reads the count straight from the profile each time the event fires.
            textRadios.text = Boot.Data.Profile.radios.ToString();
        }


        /// <summary>
        /// Runs on every enable, not only the first, and hides the banner ad if an ads manager
        /// exists.
        /// </summary>
        private void OnEnable()
        {
            if(Boot.AdsManager != null)
            Boot.AdsManager.HideBanner();
        }
    }
}
