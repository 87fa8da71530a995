/*
 * Holiday gift panel that hands out one gift per unlock period, up to ten gifts.
 * ShowChristmasTreeDaily checks the profile's dailyChristmas time and day count, CheckDate chooses
 * the gift, and the Show methods record its type and open the panel with the matching item.
 * GetReward runs straight after, so the gift is granted as soon as it is displayed and both
 * buttons only close the panel. Granting pushes the unlock time one day ahead, increments the day
 * count and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DateTime = System.DateTime;

public class UIChristmasTree : Battle_Royale.BaseUI
{
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private GameObject skinItem;
    [SerializeField]
    private GameObject weaponSkinItem;
    [SerializeField]
    private GameObject radioItem;
    [SerializeField]
    private GameObject moneyItem;
    [SerializeField]
    private Text moneyText;
    [SerializeField]
    private Text radioText;
    [SerializeField]
    private Image weaponSkinSetWeaponIcon;
    [SerializeField]
    private Image weaponSkinSetSkinIcon;
    [SerializeField]
    private Image skinIcon;
    [SerializeField]
    private Battle_Royale.ButtonAdvanced getButton;
    [SerializeField]
    private Battle_Royale.ButtonAdvanced closeButton;
    [Header("Localication"), SerializeField]
    private Text rewardLabel;
    [SerializeField]
    private Text getButtonLabel;
    private RewardType rewardType;
    private Battle_Royale.SkinData rewardSkin;
    private Battle_Royale.WeaponSkinData rewardWeaponSkin;
    /// <summary>
    /// Fixed amounts for the money and radio gifts; the shown texts use the same fields.
    /// </summary>
    private int moneyGift = 1000;
    private int radioGift = 3;

    protected override void OnSpawn()
    {
      base.OnSpawn();
      this.panel.SetActive(false);
      this.SetEnabled(false);
      // Each handler is removed before it is added, so spawning again never attaches it twice.
      this.getButton.OnClick -= new Battle_Royale.ButtonHandler(this.OnBackButton);
      this.getButton.OnClick += new Battle_Royale.ButtonHandler(this.OnBackButton);
      this.closeButton.OnClick -= new Battle_Royale.ButtonHandler(this.OnBackButton);
      this.closeButton.OnClick += new Battle_Royale.ButtonHandler(this.OnBackButton);
      Battle_Royale.Boot.Localization.OnLanguageChanged -= new Battle_Royale.Localization.LocalizationHandler(this.InitLocalization);
      Battle_Royale.Boot.Localization.OnLanguageChanged += new Battle_Royale.Localization.LocalizationHandler(this.InitLocalization);
    }

    public void ShowChristmasTreeDaily()
    {
      // Opens only when the stored unlock time (seconds since the Unix epoch, invariant culture)
      // has passed and fewer than 10 gifts have been given; day 9 still opens, day 10 stops it.
      if ((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds >= Convert.ToDouble(Battle_Royale.Boot.Data.Profile.dailyChristmas.time, System.Globalization.CultureInfo.InvariantCulture) && Battle_Royale.Boot.Data.Profile.dailyChristmas.day < 10)
        this.CheckDate();
    }

    private void GetReward()
    {
      switch (this.rewardType)
      {
        case RewardType.Money:
          Battle_Royale.Boot.Data.AddMoney(this.moneyGift);
          break;
        case RewardType.Radio:
          Battle_Royale.Boot.Data.AddRadios(this.radioGift);
          break;
        case RewardType.Skin:
          Battle_Royale.Boot.Data.Profile.AddSkin(this.rewardSkin.name);
          break;
        case RewardType.WeaponSkin:
          Battle_Royale.Boot.Data.Profile.AddWeaponSkin(this.rewardWeaponSkin.weaponID, this.rewardWeaponSkin.SkinID);
          break;
        default:
          Debug.LogError("Unknown reward type!");
          break;
      }
      // The unlock time is now plus 24 hours, stored as epoch seconds. Invariant culture keeps the
      // decimal point, so the parse in ShowChristmasTreeDaily reads it back the same in any
      // locale.
      TimeSpan nextUnlock = DateTime.Now + TimeSpan.FromDays(1.0) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      Battle_Royale.Boot.Data.Profile.dailyChristmas.time = nextUnlock.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
      // Counts toward the 10-gift limit.
      ++Battle_Royale.Boot.Data.Profile.dailyChristmas.day;
      Battle_Royale.Boot.Data.SavePlayFab();
    }

    private void OnBackButton(Battle_Royale.ButtonAdvanced button)
    {
      this.panel.SetActive(false);
      this.SetEnabled(false);
    }

    private void CheckDate()
    {
      DateTime skinDay = new DateTime(2018, 12, 31);
      DateTime weaponSkinDay = new DateTime(2019, 1, 1);
      DateTime now = DateTime.Now;
      // Only month and day are compared, so the years in skinDay and weaponSkinDay play no part
      // and the special gifts come each year.
      if (now.Month == skinDay.Month && now.Day == skinDay.Day)
      {
        Battle_Royale.SkinData vacantSkin = Battle_Royale.Boot.Data.Profile.GetVacantSkin(new List<Battle_Royale.SkinData.SkinGroupType>()
        {
          Battle_Royale.SkinData.SkinGroupType.Simple,
          Battle_Royale.SkinData.SkinGroupType.Special
        });
        // An empty name means no vacant skin remains in the Simple and Special groups, so a money
        // or radio gift is given instead.
        if (string.IsNullOrEmpty(vacantSkin.name))
          this.ShowReward();
        else
          this.ShowSkinReward(vacantSkin);
      }
      else if (now.Month == weaponSkinDay.Month && now.Day == weaponSkinDay.Day)
      {
        Battle_Royale.WeaponSkinData vacantWeaponSkin = Battle_Royale.Boot.Data.Profile.GetVacantWeaponSkin();
        // Both ids at zero means no weapon skin is left to give, which falls back to the random
        // gift.
        if (vacantWeaponSkin.SkinID == 0 && vacantWeaponSkin.weaponID == 0)
          this.ShowReward();
        else
          this.ShowWeaponSkinReward(vacantWeaponSkin);
      }
      else
        this.ShowReward();
      // Uses rewardType and the reward fields that the Show method above just set.
      this.GetReward();
    }

    private void ShowSkinReward(Battle_Royale.SkinData skin)
    {
      this.rewardType = UIChristmasTree.RewardType.Skin;
      this.rewardSkin = skin;
      this.SetEnabled(true);
      this.panel.SetActive(true);
      this.skinItem.SetActive(true);
      this.weaponSkinItem.SetActive(false);
      this.radioItem.SetActive(false);
      this.moneyItem.SetActive(false);
      this.skinIcon.sprite = skin.icon;
    }

    private void ShowWeaponSkinReward(Battle_Royale.WeaponSkinData weaponSkin)
    {
      this.rewardType = UIChristmasTree.RewardType.WeaponSkin;
      this.rewardWeaponSkin = weaponSkin;
      this.SetEnabled(true);
      this.panel.SetActive(true);
      this.skinItem.SetActive(false);
      this.weaponSkinItem.SetActive(true);
      this.radioItem.SetActive(false);
      this.moneyItem.SetActive(false);
      // The weapon icon comes from the weapon looked up by the skin's weaponID.
      this.weaponSkinSetWeaponIcon.sprite = Battle_Royale.Boot.Data.Weapons.GetWeaponById(weaponSkin.weaponID).View.icon;
      this.weaponSkinSetSkinIcon.sprite = weaponSkin.Icon;
    }

    private void ShowReward()
    {
      this.SetEnabled(true);
      this.panel.SetActive(true);
      // Integer Range excludes the max, so the index is 0 or 1: money or radios with equal chance.
      this.rewardType = new List<UIChristmasTree.RewardType>()
      {
        UIChristmasTree.RewardType.Money,
        UIChristmasTree.RewardType.Radio
      }[UnityEngine.Random.Range(0, 2)];
      this.skinItem.SetActive(false);
      this.weaponSkinItem.SetActive(false);
      this.radioItem.SetActive(this.rewardType == UIChristmasTree.RewardType.Radio);
      this.moneyItem.SetActive(this.rewardType == UIChristmasTree.RewardType.Money);
      // Both counts are written; only the item for the chosen type is visible.
      this.moneyText.text = this.moneyGift.ToString();
      this.radioText.text = this.radioGift.ToString();
    }

    private void InitLocalization()
    {
      this.getButtonLabel.text = Battle_Royale.Boot.Localization.Get("shop_sale_get");
      this.rewardLabel.text = Battle_Royale.Boot.Localization.Get("tops_rewards_title");
    }

    /// <summary>
    /// The type of gift last prepared by a Show method, read by GetReward.
    /// </summary>
    private enum RewardType
    {
      Money,
      Radio,
      Skin,
      WeaponSkin,
    }
  }
