/*
 * Module button that shows a weapon module's icon and passes its slot type to the public OnClick
 * delegate when pressed. Init stores the type, calls SetEnabled(false), clears OnClick and keeps
 * one button subscription, so callers assign OnClick after Init.
 */
using UnityEngine;
using UnityEngine.UI;
using Battle_Royale;

public class UIModule : BaseUI {
    public SlotType Type { get { return _type; } }

    [SerializeField]
    private Image icon;

    [SerializeField]
    private SlotType _type;

    [SerializeField]
    private ButtonAdvanced button;

    public UISlotHandler OnClick;

    public void SetIcon(WeaponModule type) {
        icon.sprite = Boot.Data.Weapons.GetWeaponModuleData(type).icon;
    }

    public void Init(SlotType type) {
        _type = type;
        SetEnabled(false);
        
        OnClick = null;

        button.OnClick -= OnClickAction;
        button.OnClick += OnClickAction;
    }

    private void OnClickAction(ButtonAdvanced btn) {
        OnClick(_type);
    }
}
