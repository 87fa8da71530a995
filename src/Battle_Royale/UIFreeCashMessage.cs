/*
 * Shows a popup with a cash amount and runs an optional callback once the player closes it.
 * OnSpawn hooks the close button and language changes, then hides the popup. ShowMessage fills in
 * the amount, stores the callback and activates the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIFreeCashMessage : BaseUI
    {
        [SerializeField] Text title;
        [SerializeField] Text moneyText;
        [SerializeField] ButtonAdvanced btnClose;

        [Header("Localization")]
        [SerializeField] Text TextTitle;
        [SerializeField] Text TextTakeIt;

        Localization localization;
        Action closeCB;



        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            btnClose.OnClick += BtnClose_OnClick;

            Deactivate();
        }

        /// <summary>
        /// Runs when OnLanguageChanged fires; OnSpawn only subscribes it and does not call it
        /// directly.
        /// </summary>
        public void InitLocalization()
        {
            TextTitle.text = localization.Get("gotFreeCahs");
            TextTakeIt.text = localization.Get("takeIt");
        }


        public void ShowMessage(int money, Action closeCallback = null)
        {
            moneyText.text = money.ToString();
            closeCB = closeCallback;
            Activate();
        }




        void BtnClose_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            // The field is cleared before the callback runs, so a callback that calls ShowMessage
            // again keeps its new callback instead of having it wiped.
            Action closeCB_ = closeCB;
            closeCB = null;
            if (closeCB_ != null) closeCB_();
        }
    }

}
