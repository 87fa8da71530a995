/*
 * Lets the player buy one configured grenade type in a chosen quantity. The left and right buttons
 * change the count, and UpdatePanelState recomputes the total as unit price times count. It
 * disables the buy button when money is short. A purchase adds the count to the matching stored
 * grenade total, subtracts the price, resets the count to 1 and raises OnPanelBuy. Init must run
 * before use.
 */
using Battle_Royale;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGrenadesPanel : BaseUI
{
    public event Action OnPanelBuy;

    [SerializeField]
    private ButtonAdvanced leftButton;

    [SerializeField]
    private ButtonAdvanced rightButton;

    [SerializeField]
    private ButtonAdvanced buyButton;

    [SerializeField]
    private Image buyUnavailableImage;

    [SerializeField]
    private Text labelText;

    [SerializeField]
    private Text countText;

    [SerializeField]
    private Text priceText;

    [SerializeField]
    private Text buyLabelText;

    [SerializeField]
    private GrenadeType grenadeType;

    /// <summary>
    /// UpdatePanelState keeps this at 1 or more. It has no upper limit.
    /// </summary>
    private int count;

    /// <summary>
    /// Unit prices. A grenadeType missing here makes the indexer throw KeyNotFoundException in
    /// UpdatePanelState and in the buy action.
    /// </summary>
    private readonly Dictionary<GrenadeType, int> grenadePrices = new Dictionary<GrenadeType, int>()
    {
        { GrenadeType.Grenade, 400},
        { GrenadeType.SmokeGrenade, 200 },
        { GrenadeType.Molotov, 300 },
        { GrenadeType.FlashGrenade, 500 }
    };

    /// <summary>
    /// Keys passed to Boot.Localization.Get for the panel title.
    /// </summary>
    private readonly Dictionary<GrenadeType, string> grenadeLabels = new Dictionary<GrenadeType, string>()
    {
        { GrenadeType.Grenade, "grenade_label" },
        { GrenadeType.SmokeGrenade, "smoke_grenade_label"},
        { GrenadeType.Molotov, "molotov_label"},
        { GrenadeType.FlashGrenade, "flash_grenade_label"}
    };

    public void Init()
    {
        leftButton.OnClick -= OnLeftClick;
        leftButton.OnClick += OnLeftClick;

        rightButton.OnClick -= OnRightClick;
        rightButton.OnClick += OnRightClick;

        // Subscribing here reapplies the texts whenever the language changes, and the call below
        // sets them once right away.
        Boot.Localization.OnLanguageChanged -= InitLocalization;
        Boot.Localization.OnLanguageChanged += InitLocalization;

        InitLocalization();

        buyButton.OnClick -= BuyButtonAction;
        buyButton.OnClick += BuyButtonAction;

        count = 1;
        UpdatePanelState();
    }

    private void OnLeftClick(ButtonAdvanced button)
    {
        count--;
        UpdatePanelState();
    }

    private void OnRightClick(ButtonAdvanced button)
    {
        count++;
        UpdatePanelState();
    }

    private void UpdatePanelState()
    {
        // Pressing left at count 1 gives 0, which is raised back to 1.
        if(count <= 0)
        {
            count = 1;
        }

        // For example, Molotov at count 3 gives 300 × 3 = 900.
        var totalPrice = grenadePrices[grenadeType] * count;

        countText.text = $"{count}x";
        priceText.text = $"{totalPrice}";

        // With money 850 and a total of 900, the unavailable image shows and the buy button is
        // disabled.
        if(Boot.Data.Profile.money.GetDecrypted() >= totalPrice)
        {
            buyUnavailableImage.gameObject.SetActive(false);
            buyButton.enabled = true;
        } 
        else
        {
            buyUnavailableImage.gameObject.SetActive(true);
            buyButton.enabled = false;
        }
    }

    public void SetDefault()
    {
        count = 1;
        UpdatePanelState();
    }

    private void BuyButtonAction(ButtonAdvanced button)
    {        
        if(count < 0)
        {
            return;
        }

        var totalPrice = grenadePrices[grenadeType] * count;

        // Money is checked again at click time, so a purchase never goes through when the balance
        // is below the total.
        if(Boot.Data.Profile.money.GetDecrypted() < totalPrice)
        {
            return;
        }

        switch(grenadeType)
        {
            case GrenadeType.Grenade:
                Boot.Data.SetGrenades(Boot.Data.Profile.grenadeCount.GetDecrypted() + count);
                break;
            case GrenadeType.SmokeGrenade:
                Boot.Data.SetSmokeGrenades(Boot.Data.Profile.smokeGrenadeCount.GetDecrypted() + count);
                break;
            case GrenadeType.FlashGrenade:
                Boot.Data.SetFlashGrenades(Boot.Data.Profile.flashGrenadeCount.GetDecrypted() + count);
                break;
            case GrenadeType.Molotov:
                Boot.Data.SetMolotov(Boot.Data.Profile.molotovCount.GetDecrypted() + count);
                break;
            default:
                Debug.LogError($"Unknown grenadeType: {grenadeType}");
                break;
        }

        // Subtracts the same total checked above, so smoke grenades at count 2 take 400 from the
        // balance.
        Boot.Data.SetMoney(Boot.Data.Profile.money.GetDecrypted() - (grenadePrices[grenadeType] * count));
        
        count = 1;

        // The shop's handler calls SetDefault on every panel, this one included, so all of them
        // re-evaluate affordability with the new balance.
        OnPanelBuy?.Invoke();

        UpdatePanelState();
    }

    private void InitLocalization()
    {
        labelText.text = Boot.Localization.Get(grenadeLabels[grenadeType]);
        buyLabelText.text = Boot.Localization.Get("buy");
    }
}
