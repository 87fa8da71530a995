/*
 * Runs a grenade button on the battle screen. A button marked as selector toggles the grenade tab,
 * and any other button picks its grenade type on the battle grenade panel. SetGrenade sets the
 * type, the icon and the shown count. Init wires the click and four per-type change events, and
 * each event refreshes the count only when it matches this button's type. The count is drawn white
 * when positive and red at zero or below.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

public class UIGrenadeBattleButton : BaseUI {
    [SerializeField]
    private ButtonAdvanced button;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text count;

    [SerializeField]
    private bool isSelector = false;

    /// <summary>
    /// Holds the enum's default value until SetGrenade is called, so the change handlers compare
    /// against that default before then.
    /// </summary>
    private GrenadeType grenadeType;

    public void SetGrenade(GrenadeType type) {
        grenadeType = type;
        icon.sprite = Boot.Data.Weapons.GetGrenade(type).icon;
        SetCount(Boot.Data.Profile.GetGrenadeCount(type));
    }

    private void SetCount(int value) {
        count.text = value.ToString();
        if(value > 0) {
            count.color = Color.white;
        } else {
            count.color = Color.red;
        }
    }

    public void Init() {
        // Each remove-then-add pair keeps a single subscription when Init runs more than once.
        button.OnClick -= OnButtonClick;
        button.OnClick += OnButtonClick;

        Boot.Data.OnGrenadesChanged -= OnGrenadeChange;
        Boot.Data.OnGrenadesChanged += OnGrenadeChange;
        
        Boot.Data.OnSmokeGrenadeChanged -= OnSmokeGrenadeChange;
        Boot.Data.OnSmokeGrenadeChanged += OnSmokeGrenadeChange;

        
        Boot.Data.OnFlashGrenadeChanged -= OnFlashGrenadeChange;
        Boot.Data.OnFlashGrenadeChanged += OnFlashGrenadeChange;
        
        
        Boot.Data.OnMolotovChanged -= OnMolotovChange;
        Boot.Data.OnMolotovChanged += OnMolotovChange;
    }

    /// <summary>
    /// For example, a SmokeGrenade button ignores this event and updates only in
    /// OnSmokeGrenadeChange.
    /// </summary>
    private void OnGrenadeChange() {
        if(grenadeType == GrenadeType.Grenade) {
            SetCount(Boot.Data.Profile.GetGrenadeCount(grenadeType));
        }
    }

    private void OnSmokeGrenadeChange() {
        if(grenadeType == GrenadeType.SmokeGrenade) {
            SetCount(Boot.Data.Profile.GetGrenadeCount(grenadeType));
        }
    }

    private void OnFlashGrenadeChange() {
        if(grenadeType == GrenadeType.FlashGrenade) {
            SetCount(Boot.Data.Profile.GetGrenadeCount(grenadeType));
        }
    }

    private void OnMolotovChange() {
        if(grenadeType == GrenadeType.Molotov) {
            SetCount(Boot.Data.Profile.GetGrenadeCount(grenadeType));
        }
    }

    private void OnButtonClick(ButtonAdvanced button) {

        // A selector does not use grenadeType. It only opens or closes the tab depending on
        // TabActive.
        if(isSelector) {
            if(Boot.UIRoot.GrenadesBattle.TabActive) {
                Boot.UIRoot.GrenadesBattle.HideTab();
            } else {
                Boot.UIRoot.GrenadesBattle.ShowTab();
            }
        } else {
            Boot.UIRoot.GrenadesBattle.SetGrenade(grenadeType);
        }
    }
}
