/*
 * Collapsible weapon group header. Each click raises OnClick, then flips the tab between open and
 * closed. Opening or closing copies the size from the open or close template rect, swaps the
 * select and arrow visuals, shows or hides the group, and asks the skin panel to lay out again.
 */
using System;
using Battle_Royale;
using UnityEngine;

[RequireComponent(typeof(ButtonAdvanced))]
public class UIWeaponGroupTab : BaseObj
{
    private bool _isSelected;

    [SerializeField]
    private ButtonAdvanced button;
    [SerializeField]
    private RectTransform rootRect;
    [SerializeField]
    private RectTransform openRect;
    [SerializeField]
    private RectTransform closeRect;
    [SerializeField]
    private GameObject group;

    [SerializeField]
    private GameObject select;
    [SerializeField]
    private GameObject nonSelect;

    [SerializeField]
    private GameObject downArrow;
    [SerializeField]
    private GameObject upArrow;

    public event Action<UIWeaponGroupTab> OnClick;

    protected void Start()
    {
        button.OnClick += (ButtonAdvanced button) =>
        {
            // Listeners run before the toggle, and the toggle then inverts whatever state they
            // left.
            if (OnClick != null)
                OnClick.Invoke(this);

            SetSelected(!_isSelected);
        };
    }

    public void SetSelected(bool isSelected)
    {
        _isSelected = isSelected;

        if (isSelected)
        {
            rootRect.sizeDelta = openRect.sizeDelta;
        }
        else
        {
            rootRect.sizeDelta = closeRect.sizeDelta;
        }

        select.SetActive(isSelected);
        nonSelect.SetActive(!isSelected);

        downArrow.SetActive(!isSelected);
        upArrow.SetActive(isSelected);
        group.SetActive(isSelected);

        // Runs after the new size is applied, so the relayout sees it.
        Boot.UIRoot.WeaponSkins.ResizeWeaponGroup();
    }
}
