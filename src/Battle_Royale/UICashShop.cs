/*
 * Shop panel with a sale unlocked by a rewarded ad. A tap disables the sale button for three
 * seconds and shows the ad. The ad's success callback swaps the main panel for the after-sale
 * panel; the failure callback does nothing. Localized texts are set when the language-change event
 * fires.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Battle_Royale;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UICashShop : BaseUI
    {
        [Header("Localization")]
        [SerializeField] Text adsAlert;
        [SerializeField] Text saleLabelText;

        [SerializeField] GameObject _adsPanel;
        [SerializeField] ButtonAdvanced _saleBtn;
        [SerializeField] Text _saleBtnText;
        [SerializeField] GameObject _panel;
        [SerializeField] GameObject _panelAfterSale;

        Localization localization;

        /// <summary>
        /// Re-enables the button whenever the panel is enabled, because disabling the object stops
        /// the coroutine that would otherwise do it.
        /// </summary>
        void OnEnable()
        {
            _saleBtn.interactable = true;
        }

        protected override void OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            _saleBtn.OnClick += delegate
            {
                _saleBtn.interactable = false;
                StartCoroutine(waitAndEnableButton());
                Boot.AdsManager.ShowRewarded(delegate
                {
                    _panel.SetActive(false);
                    _panelAfterSale.SetActive(true);
                }, delegate {});
            };
        }

        System.Collections.IEnumerator waitAndEnableButton()
        {
            yield return new WaitForSeconds(3);
            _saleBtn.interactable = true;
        }

        public void InitLocalization()
        {
            adsAlert.text = localization.Get("adsOffAlert");
            _saleBtnText.text = localization.Get("shop_sale_get");
        }
    }
}
