using Battle_Royale;
using System.Collections.Generic;
using UnityEngine;

public class UIGrenadeShop : BaseUI
{
    [SerializeField]
    private List<UIGrenadesPanel> grenadePanels = new List<UIGrenadesPanel>();

    /// <summary>
    /// Handlers are added again on every show, so one buy can call OnPanelBuy several times.
    /// </summary>
    protected override void OnShow()
    {
        foreach(var panel in grenadePanels)
        {
            panel.Init();
            panel.OnPanelBuy += OnPanelBuy;
        }
    }

    /// <summary>
    /// After any purchase every panel goes back to a count of one and rechecks its price against
    /// the remaining money.
    /// </summary>
    private void OnPanelBuy()
    {
        foreach(var panel in grenadePanels)
        {
            panel.SetDefault();
        }
    }
}
