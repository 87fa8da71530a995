/*
 * Emoji picker that steps through the game's emoji list with wrap-around, shows each entry's name
 * and price, and either selects, store-buys or coin-buys it. The starting entry is the one saved
 * in the profile, found by IndexOf, so it must be present in the list or indexing with -1 throws.
 * UpdateEmodji runs after every index change, raising OnEmodjiChanged with the id before
 * repainting. Selection is reported through OnEmodjiSelected, for owned picks, coin purchases and
 * PurchaseCallBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
  public class UIEmodji : BaseUI
  {
    private const int reward = 1000;
    [SerializeField]
    private Text textEmodji;
    [SerializeField]
    private ButtonAdvanced btnPrev;
    [SerializeField]
    private ButtonAdvanced btnNext;
    [SerializeField]
    private ButtonAdvanced btnBuyEmodji;
    [SerializeField]
    private GameObject eventBtn;
    [SerializeField]
    private Text textPrice;
    [SerializeField]
    private Text textBuySelect;
    [SerializeField]
    private GameObject PopUpAd;
    [Header("Localization")]
    [SerializeField]
    private Text adsAlert;
    private Localization localization;
    private Data data;
    private Profile profile;
    private List<EmodjiData> emodjis;
    private EmodjiData emodjiData;
    private int emodjiIndex;
    private string buyText;
    private string selectText;
    /// <summary>
    /// Both events start with empty handlers, so invoking them needs no null check.
    /// </summary>
    public Action<int> OnEmodjiChanged = a => { };
    public Action OnEmodjiSelected = () => { };
    private StringFast str = new StringFast(32);

    public ButtonAdvanced BtnPrev => this.btnPrev;

    public ButtonAdvanced BtnNext => this.btnNext;

    public ButtonAdvanced BtnBuyEmodji => this.btnBuyEmodji;

    public int EmodjiIndex => this.emodjiIndex;

    protected override void OnSpawn()
    {
      this.localization = Boot.Localization;
      this.localization.OnLanguageChanged += this.InitLocalization;
      this.data = Boot.Data;
      this.profile = this.data.Profile;
      this.textEmodji.text = this.profile.skin;
      this.emodjis = this.data.Game.emodjis;
      this.emodjiIndex = this.emodjis.IndexOf(this.data.Game.GetEmodji(this.profile.emodji));
      this.emodjiData = this.emodjis[this.emodjiIndex];
      this.UpdateEmodji();
      this.btnPrev.OnClick += btn =>
      {
        // Wraps around: with 5 entries, Prev from 0 goes to 4, and Next from 4 goes back to 0.
        this.emodjiIndex = this.emodjiIndex > 0 ? this.emodjiIndex - 1 : this.emodjis.Count - 1;
        this.emodjiData = this.emodjis[this.emodjiIndex];
        this.UpdateEmodji();
      };
      this.btnNext.OnClick += btn =>
      {
        this.emodjiIndex = this.emodjiIndex < this.emodjis.Count - 1 ? this.emodjiIndex + 1 : 0;
        this.emodjiData = this.emodjis[this.emodjiIndex];
        this.UpdateEmodji();
      };
      this.btnBuyEmodji.OnClick += btn =>
      {
        // Owned emojis are selected for free; the button's meaning follows the text set by
        // UpdateEmodji.
        if (this.profile.HasEmodji(this.emodjiData.id))
        {
          this.data.SetEmodji(this.emodjiData.id);
          this.OnEmodjiSelected();
        }
        else if (this.emodjiData.purchase_code != string.Empty)
          Boot.Purchaser.BuyProductID(this.emodjiData.purchase_code);
        else
          Boot.Game.TryBuy((int) this.emodjiData.price, this.emodjiData.name + " emodji", () =>
          {
            // Only after TryBuy calls back does the emoji go into the profile and become selected.
            this.profile.AddEmodji(this.emodjiData.id);
            this.data.SetEmodji(this.emodjiData.id);
            this.OnEmodjiSelected();
          });
      };
    }

    public void OnUpdateInShow() => this.UpdateEmodji();

    public void InitLocalization()
    {
      this.buyText = this.localization.Get("buy");
      this.selectText = this.localization.Get("select");
      // Picks the label for the current entry so an open picker shows the new language at once.
      this.textBuySelect.text = this.profile.HasEmodji(this.emodjiData.id) ? this.selectText : this.buyText;
      this.adsAlert.text = this.localization.Get("adsOffAlert");
    }

    private void UpdateEmodji()
    {
      this.OnEmodjiChanged(this.emodjiData.id);
      // A non-empty purchase_code marks a store product; the pop-up is shown only for those.
      if (this.emodjiData.purchase_code != string.Empty)
        this.PopUpAd.SetActive(true);
      else
        this.PopUpAd.SetActive(false);
      if (this.profile.HasEmodji(this.emodjiData.id))
      {
        this.ShowPromoBtn(false);
        this.ShowSocialBtn(false);
        this.textBuySelect.text = this.selectText;
        // Owned entries have no price, so the label's top-right offset changes; the else branch
        // restores it.
        this.textBuySelect.rectTransform.offsetMax = new Vector2(-7f, -28f);
        this.textPrice.text = string.Empty;
      }
      else
      {
        if (this.emodjiData.purchase_code != string.Empty)
        {
          this.ShowPromoBtn(false);
          this.ShowSocialBtn(false);
          // Store price text comes from the purchaser by product code; coin items show the integer
          // price.
          this.textPrice.text = this.str.S(Boot.Purchaser.GetPrice(this.emodjiData.purchase_code, true)).ToString();
        }
        else
        {
          this.ShowSocialBtn(false);
          this.textPrice.text = this.str.S((int) this.emodjiData.price).ToString();
        }
        this.textBuySelect.text = this.buyText;
        this.textBuySelect.rectTransform.offsetMax = new Vector2(0.0f, -8f);
      }
      this.textEmodji.text = this.emodjiData.name;
    }

    private void ShowSocialBtn(bool val)
    {
      // With false, which every call here passes, the buy button and price show and eventBtn
      // hides.
      this.btnBuyEmodji.gameObject.SetActive(!val);
      this.textPrice.gameObject.SetActive(!val);
      this.eventBtn.SetActive(val);
    }

    private void ShowPromoBtn(bool val) => this.btnBuyEmodji.gameObject.SetActive(!val);

    public void PurchaseCallBack() => this.OnEmodjiSelected();

    public void SelectedEmodji()
    {
      // Moves the browser back to the emoji saved in the profile.
      this.emodjiIndex = this.emodjis.IndexOf(this.data.Game.GetEmodji(this.profile.emodji));
      this.emodjiData = this.emodjis[this.emodjiIndex];
      this.UpdateEmodji();
    }
  }
}
