/*
 * Weapon selection button in the lobby shop. Its inspector weaponID picks the icon; on click it
 * sets that weapon and its saved skin on the lobby map.
 */
using Battle_Royale;
using UnityEngine;

public class UIWeaponButton : UIShopTabButton
{
    [SerializeField]
    private int weaponID;

    protected override void Start()
    {
        base.Start();

        OnClick -= OnClickAction;
        OnClick += OnClickAction;

        Boot.UIRoot.WeaponSkins.OnWeaponButtonTap -= OnWeaponButtonTap;
        Boot.UIRoot.WeaponSkins.OnWeaponButtonTap += OnWeaponButtonTap;

        icon.sprite = Boot.Data.Weapons.GetWeaponById(weaponID).View.icon;
    }

    private void OnWeaponButtonTap()
    {
        SetSelected(false);
    }

    private void OnClickAction(ButtonAdvanced button)
    {
        ((MapLobby)Boot.Map).SetWeapon(weaponID);
        ((MapLobby)Boot.Map).SetWeaponSkin(Boot.Data.Profile.GetWeaponSkin(weaponID));

        // Set before the skin panel is rebuilt, since UIWeaponSkinButton.Init reads
        // currentWeaponID to check skin ownership.
        Boot.UIRoot.WeaponSkins.currentWeaponID = weaponID;

        // Every subscribed weapon button, this one included, then runs SetSelected(false).
        Boot.UIRoot.WeaponSkins.WeaponButtonTapEvent();

        Boot.UIRoot.WeaponSkins.UpdateWeaponSkinsPanel(weaponID);
    }

    public void TriggerOnClick()
    {
        TriggerOnClickBase();
    }
}
