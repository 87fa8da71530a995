/*
 * Shows how many of each of four grenade kinds the profile holds, and opens the grenade shop from
 * any of four buttons. OnSpawn subscribes each count label to its change event on Boot.Data, wires
 * the buttons, then writes the current counts once. Each Set...Count method writes the number and
 * tints it for a normal or an empty count.
 */
using UnityEngine;
using UnityEngine.UI;
using Battle_Royale;

public class UIGrenadesTab : BaseUI
{
    [SerializeField]
    private ButtonAdvanced grenadeButton;
    [SerializeField]
    private ButtonAdvanced smokeGrenadeButton;
    [SerializeField]
    private ButtonAdvanced flashGrenadeButton;
    [SerializeField]
    private ButtonAdvanced molotovButton;
    [SerializeField]
    private Text grenadesCount;
    [SerializeField]
    private Text smokeGrenadesCount;
    [SerializeField]
    private Text flashGrenadesCount;
    [SerializeField]
    private Text molotovCount;

    [SerializeField]
    private Color normalColor;
    [SerializeField]
    private Color emptyColor;
    /// <summary>
    /// emptyCount is never assigned here, so it stays 0. A count of 0 or below shows in emptyColor,
    /// and 1 or more shows in normalColor.
    /// </summary>
    private int emptyCount;

    protected override void OnSpawn()
    {
        base.OnSpawn();
        // The handlers read the profile when the event fires instead of receiving a value, so each
        // label shows whatever count is current at that moment.
        Boot.Data.OnGrenadesChanged += () =>
        {
            SetGrenadesCount(Boot.Data.Profile.grenadeCount);
        };
        Boot.Data.OnSmokeGrenadeChanged += () =>
        {
            SetSmokeGrenadesCount(Boot.Data.Profile.smokeGrenadeCount);
        };
        Boot.Data.OnFlashGrenadeChanged += () =>
        {
            SetFlashGrenadesCount(Boot.Data.Profile.flashGrenadeCount);
        };
        Boot.Data.OnMolotovChanged += () =>
        {
            SetMolotovCount(Boot.Data.Profile.molotovCount);
        };


        // All four buttons open the same grenade shop screen, and which button was pressed is not
        // passed on.
        grenadeButton.OnClick += (button) =>
        {
            Boot.UIRoot.SetMenuGrenadesShop();
        };
        flashGrenadeButton.OnClick += (button) =>
        {
            Boot.UIRoot.SetMenuGrenadesShop();
        };
        smokeGrenadeButton.OnClick += (button) =>
        {
            Boot.UIRoot.SetMenuGrenadesShop();
        };
        molotovButton.OnClick += (button) =>
        {
            Boot.UIRoot.SetMenuGrenadesShop();
        };

        // Without this initial fill, the labels would keep their scene text until the first change
        // event arrives.
        SetGrenadesCount(Boot.Data.Profile.grenadeCount);
        SetSmokeGrenadesCount(Boot.Data.Profile.smokeGrenadeCount);
        SetFlashGrenadesCount(Boot.Data.Profile.flashGrenadeCount);
        SetMolotovCount(Boot.Data.Profile.molotovCount);
    }

    private void SetGrenadesCount(int value)
    {
        grenadesCount.text = value.ToString();

        if (value > emptyCount)
        {
            grenadesCount.color = normalColor;
        }
        else
        {
            grenadesCount.color = emptyColor;
        }
    }

    private void SetSmokeGrenadesCount(int value)
    {
        smokeGrenadesCount.text = value.ToString();

        if (value > emptyCount)
        {
            smokeGrenadesCount.color = normalColor;
        }
        else
        {
            smokeGrenadesCount.color = emptyColor;
        }
    }

    private void SetFlashGrenadesCount(int value)
    {
        flashGrenadesCount.text = value.ToString();

        if (value > emptyCount)
        {
            flashGrenadesCount.color = normalColor;
        }
        else
        {
            flashGrenadesCount.color = emptyColor;
        }
    }

    private void SetMolotovCount(int value)
    {
        molotovCount.text = value.ToString();

        if (value > emptyCount)
        {
            molotovCount.color = normalColor;
        }
        else
        {
            molotovCount.color = emptyColor;
        }
    }
}
