/*
 * Defeat screen showing the killer's name, finishing place, reward and kill count. Show fills the
 * texts, offers the ad-doubling button only when an ad is ready, and starts a three-second freeze
 * that gates the under-button. The leave button closes the screen and leaves the game at any time.
 * Labels are refreshed when the language changes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
  public class UIDefeat : BaseUI
  {
    [SerializeField]
    private Transform container;
    [SerializeField]
    private Text textTitle;
    [SerializeField]
    private Text textPlace;
    [SerializeField]
    private Text textReward;
    [SerializeField]
    private Text textMulti;
    [SerializeField]
    private Text killCount;
    [SerializeField]
    private ButtonAdvanced btnUnder;
    [SerializeField]
    private ButtonAdvanced btnDouble;
    [SerializeField]
    private ButtonAdvanced btnLeave;
    private int currentReward;
    /// <summary>
    /// False for the first three seconds after each Show; only BtnUnder_OnClick checks it.
    /// </summary>
    private bool canClose;
    [Header("Localization")]
    [SerializeField]
    private Text CollectText;
    [SerializeField]
    private Text RaitingText;
    [SerializeField]
    private Text KillRatingTxt;
    private Localization localization;

    protected override void OnSpawn()
    {
      this.localization = Boot.Localization;
      this.localization.OnLanguageChanged += this.InitLocalization;
      this.container.gameObject.SetActive(false);
      this.btnUnder.OnClick += this.BtnUnder_OnClick;
      this.btnDouble.OnClick += this.BtnDouble_OnClick;
      this.btnLeave.OnClick += this.BtnLeave_OnClick;
      // The root starts hidden; Show activates it again.
      this.gameObject.SetActive(false);
    }

    public void InitLocalization()
    {
      this.CollectText.text = this.localization.Get("collect");
      this.RaitingText.text = this.localization.Get("youPlace");
      this.KillRatingTxt.text = this.localization.Get("youKilled");
    }

    private void BtnUnder_OnClick(ButtonAdvanced button)
    {
      if (!this.canClose)
        return;
      this.container.gameObject.SetActive(false);
      Boot.UIRoot.LeaveGame();
    }

    private void BtnLeave_OnClick(ButtonAdvanced button)
    {
      this.gameObject.SetActive(false);
      this.container.gameObject.SetActive(false);
      Boot.UIRoot.LeaveGame();
    }

    public void Show(string killer, int place, int reward, int kills)
    {
      this.gameObject.SetActive(true);
      // Names longer than 15 characters are cut to 13 plus an ellipsis, so a 20-character name
      // shows as 16 characters; a 15-character name is kept whole.
      if (killer != null && killer.Length > 15)
        killer = killer.Substring(0, 13) + "...";
      this.btnDouble.gameObject.SetActive(Boot.AdsManager.IsReady());
      this.container.gameObject.SetActive(true);
      this.currentReward = reward;
      // A null or empty killer gives the plain death title; otherwise the name fills the localized
      // format.
      this.textTitle.text = string.IsNullOrEmpty(killer) ? this.localization.Get("youAreDead") : string.Format(this.localization.Get("killedYou"), killer);
      this.textPlace.text = place.ToString();
      this.textReward.text = this.currentReward.ToString();
      this.textMulti.text = "x" + Boot.Data.Game.adRewardMultiplier.ToString();
      this.killCount.text = kills.ToString();
      this.btnDouble.gameObject.SetActive(Boot.AdsManager.IsReady());
      this.btnLeave.gameObject.SetActive(true);
      // Started by name so it runs as a coroutine on this component; each run first sets canClose
      // to false.
      this.StartCoroutine("CountCloseFreeze");
    }

    private void BtnDouble_OnClick(ButtonAdvanced button)
    {
      Boot.AdsManager.ShowRewarded(() =>
      {
        // AddMoney gets only the part above the shown reward: a reward of 100 with multiplier 3
        // adds 200 and the text changes to 300. The button then hides, so doubling is offered once
        // per Show.
        int multipliedReward = this.currentReward * Boot.Data.Game.adRewardMultiplier;
        Boot.Data.AddMoney(multipliedReward - this.currentReward);
        this.textReward.text = multipliedReward.ToString();
        this.btnDouble.gameObject.SetActive(false);
        this.btnLeave.gameObject.SetActive(true);
      }, () => { });
    }

    private IEnumerator CountCloseFreeze()
    {
      this.canClose = false;
      yield return new WaitForSeconds(3f);
      this.canClose = true;
    }
  }
}
