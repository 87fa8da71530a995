/*
 * Daily login bonus window. ShowOnStart opens it once the current seconds since the Unix epoch
 * pass the unlock time, which is stored as an invariant-culture string in the profile's daily
 * record. Each show runs Init, which paints the day strip from the profile's day index and hides
 * the collect button while that time is still ahead. Collect hands out the reward for the
 * profile's day at click time and closes the window; Escape and the background close it too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DateTime = System.DateTime;

namespace Battle_Royale
{
  public class UIDaily : BaseUI
  {
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _description;
    [SerializeField]
    private List<UIDailyDay> _days;
    [SerializeField]
    private ButtonAdvanced _btnCollect;
    [SerializeField]
    private Text _btnCollectTxt;
    [SerializeField]
    private ButtonAdvanced _bgClose;
    private Localization _localization;

    private void Update()
    {
      if (!Input.GetKeyUp(KeyCode.Escape))
        return;
      this.SetEnabled(false);
    }

    protected override void OnSpawn()
    {
      base.OnSpawn();
      this._localization = Boot.Localization;
      this._localization.OnLanguageChanged += this.OnUpdateLocalization;
      // The lambda reads daily.day when clicked, not when subscribed, so a day change after spawn
      // is picked up.
      this._btnCollect.OnClick += btn => this.GetDailyBonus(Boot.Data.Profile.daily.day);
      this._bgClose.OnClick += btn => this.SetEnabled(false);
    }

    protected override void OnShow()
    {
      base.OnShow();
      this.Init();
    }

    public bool ShowOnStart()
    {
      // Returns true only when the window was opened, so the caller knows the bonus is due.
      if ((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds > Convert.ToDouble(Boot.Data.Profile.daily.time, System.Globalization.CultureInfo.InvariantCulture))
      {
        this.SetEnabled(true);
        return true;
      }
      return false;
    }

    private void Init() => this.SetDay(Boot.Data.Profile.daily.day);

    private void SetDay(int day)
    {
      if ((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds < Convert.ToDouble(Boot.Data.Profile.daily.time, System.Globalization.CultureInfo.InvariantCulture))
        this._btnCollect.gameObject.SetActive(false);
      else
        this._btnCollect.gameObject.SetActive(true);
      List<DailyReward> dailyRewards = Boot.Data.Game.dailyRewards;
      // Reward values are read by the same index as the day widgets, so dailyRewards needs at
      // least as many entries as _days. Example with day 2 while still locked: days 0 and 1 get
      // the check, day 2 shows as passed without a check, and day 3 onward goes dark. Once
      // unlocked, day 2 switches to the highlighted now state.
      for (int index = 0; index < this._days.Count; ++index)
      {
        this._days[index].SetDescription((int) dailyRewards[index].value);
        if (index < day)
          this._days[index].SetBefore();
        else if (index == day)
        {
          if ((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds < Convert.ToDouble(Boot.Data.Profile.daily.time, System.Globalization.CultureInfo.InvariantCulture))
            this._days[index].SetBefore(false);
          else
            this._days[index].SetNow();
        }
        else if (index > day)
          this._days[index].SetAfter();
      }
    }

    private void GetDailyBonus(int day)
    {
      Boot.Data.Game.dailyRewards[day].Get();
      this.SetEnabled(false);
    }

    private void OnUpdateLocalization()
    {
      this._title.text = this._localization.Get("daily_title");
      this._description.text = this._localization.Get("daile_description");
      this._btnCollectTxt.text = this._localization.Get("collect");
    }
  }
}
