/*
 * Shop screen over a list of grenade buy panels. It initializes every panel on show, and after a
 * purchase on any panel it resets all of them to count 1, which recomputes each price and
 * affordability against the reduced money.
 */
using Battle_Royale;
using System.Collections.Generic;
using UnityEngine;

public class UIGrenadeShop : BaseUI
{
    [SerializeField]
    private List<UIGrenadesPanel> grenadePanels = new List<UIGrenadesPanel>();

    /// <summary>
    /// Each show keeps one OnPanelBuy handler on every panel.
    /// </summary>
    protected override void OnShow()
    {
        foreach(var panel in grenadePanels)
        {
            panel.Init();
            panel.OnPanelBuy -= OnPanelBuy;
            panel.OnPanelBuy += OnPanelBuy;
        }
    }

    private void OnPanelBuy()
    {
        foreach(var panel in grenadePanels)
        {
            panel.SetDefault();
        }
    }
}
