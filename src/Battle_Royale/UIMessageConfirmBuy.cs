/*
 * Asks the player to confirm a purchase by showing a caption and a price, then runs a yes or no
 * callback. ShowQuestion stores both callbacks and activates the dialog. Either button deactivates
 * the dialog, clears both callbacks and only then runs its own callback, so a later click cannot
 * fire a stale one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageConfirmBuy : BaseUI
    {
        [SerializeField] Text title;
        [SerializeField] Text priceText;
        [SerializeField] ButtonAdvanced btnYes;
        [SerializeField] ButtonAdvanced btnNo;

        Action yesCB;
        Action noCB;

        [Header("Localization")]
        [SerializeField] Text yes;
        [SerializeField] Text no;
        Localization localization;


        public void InitLocalization()
        {
            yes.text = localization.Get("yes");
            no.text = localization.Get("no");
        }

        protected override void OnSpawn()
        {
            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;

            Deactivate();

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }


        public void ShowQuestion(string caption, int price, Action yesCallback, Action noCallback = null)
        {
            title.text = caption;
            priceText.text = price.ToString();
            yesCB = yesCallback;
            noCB = noCallback;
            // Both buttons are re-enabled for every question.
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            Activate();
        }


        void BtnYes_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            Action yesCB_ = yesCB;
            yesCB = null;
            noCB = null;
            if (yesCB_ != null) yesCB_();
        }
        void BtnNo_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            // The callback is copied locally before both fields are cleared, so it runs once and
            // may itself call ShowQuestion without losing the new callbacks.
            Action noCB_ = noCB;
            yesCB = null;
            noCB = null;
            if (noCB_ != null) noCB_();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Update runs only while the dialog is active, so Escape closes it only when it is
        /// visible. Close hides the object without running either callback.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Close();
            }
        }
    }
}
