/*
 * Shows the kill feed and the local player's kill badges. SetKill recycles the oldest feed row to
 * show each new kill at the bottom. For kills by the local character, it also bumps a streak
 * counter and shows badges through SetKillMarkers. The streak is counted within an 8 s window that
 * opens at the first kill, and OnShow clears the badges, the streak, the timer and the rows, then
 * refreshes the localized badge texts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Battle_Royale;

public class UIKillLog : BaseUI
{
    [SerializeField]
    private UIKillMarker grenade;
    [SerializeField]
    private UIKillMarker headshot;
    [SerializeField]
    private UIKillMarker molotov;
    [SerializeField]
    private UIKillMarker kill;
    [SerializeField]
    private UIKillMarker doubleKill;
    [SerializeField]
    private UIKillMarker trippleKill;
    /// <summary>
    /// Used as a ring. OnShow refills it from itemsRoot, and SetKill takes index 0, the oldest row,
    /// and moves it to the end.
    /// </summary>
    [SerializeField]
    private List<UIKillLogItem> items = new List<UIKillLogItem>();

    [SerializeField]
    private Transform itemsRoot;

    /// <summary>
    /// Kills within 8 s of a streak's first kill count together. Later kills do not extend the
    /// window, because AddKill starts the timer only when none is running.
    /// </summary>
    private float killingCountdownTime = 8f;
    private float disappearKillLogItemTime = 15f;
    private float disappearKillMarkerTime = 4f;

    private Coroutine killingCountdownCoroutine;
    private int kills;

    protected override void OnShow()
    {
        base.OnShow();
        SetAllMarkersInactive();
        kills = 0;
        if (killingCountdownCoroutine != null)
        {
            StopCoroutine(killingCountdownCoroutine);
        }
        killingCountdownCoroutine = null;

        items = itemsRoot.GetComponentsInChildren<UIKillLogItem>(true).ToList();
        foreach (var item in items)
        {
            item.SetDisable();
        }

        // Removing before adding keeps exactly one subscription, however many times the log is
        // shown.
        Boot.Localization.OnLanguageChanged -= InitLocalization;
        Boot.Localization.OnLanguageChanged += InitLocalization;

        InitLocalization();
    }

    private void InitLocalization()
    {
        grenade.SetLocalization(Boot.Localization.Get("kill_marker_grenade"));
        headshot.SetLocalization(Boot.Localization.Get("kill_marker_headshot"));
        molotov.SetLocalization(Boot.Localization.Get("kill_marker_molotov"));
        kill.SetLocalization(Boot.Localization.Get("kill_marker_1kill"));
        doubleKill.SetLocalization(Boot.Localization.Get("kill_marker_2kill"));
        trippleKill.SetLocalization(Boot.Localization.Get("kill_marker_3kill"));
    }

    public void SetAllMarkersInactive()
    {
        grenade.SetDisable();
        headshot.SetDisable();
        molotov.SetDisable();

        kill.SetDisable();
        doubleKill.SetDisable();
        trippleKill.SetDisable();
    }

    /// <summary>
    /// Only kills by the local character feed the streak and badges; every kill by a known player goes
    /// into the feed.
    /// </summary>
    public void SetKill(Player killer, Player victim, int weaponId, BodyLimb limb)
    {
        if (killer == null)
        {
            return;
        }
        WeaponView weaponView = Boot.Data.Weapons.GetWeaponById(weaponId).View;
        if (killer.Character.IsMine)
        {
            AddKill();
            SetKillMarkers(weaponView, limb);
        }

        // With five rows, the row at index 0 moves to index 4 and becomes the last sibling, so it
        // draws below the others while those four keep their order.
        UIKillLogItem item = items[0];
        items.RemoveAt(0);
        items.Add(item);
        item.SetKillLogItem(killer, victim, weaponView, limb);
        item.StartDisappearCountdown(disappearKillLogItemTime);
        item.transform.SetAsLastSibling();
    }

    public void SetKillMarkers(WeaponView weaponView, BodyLimb limb)
    {
        SetAllMarkersInactive();
        // kills already includes this kill, because AddKill runs first. The first kill shows kill,
        // the second shows doubleKill, and the third and later show trippleKill.
        if (kills == 1)
        {
            kill.SetActive();
            kill.StartDisappearCountdown(disappearKillMarkerTime);
        }
        else if (kills == 2)
        {
            doubleKill.SetActive();
            doubleKill.StartDisappearCountdown(disappearKillMarkerTime);
        }
        else if (kills >= 3)
        {
            trippleKill.SetActive();
            trippleKill.StartDisappearCountdown(disappearKillMarkerTime);
        }


        // A grenade, molotov or headshot badge replaces the plain kill badge but not the double or
        // triple one. Weapon names are checked before the limb, so a grenade kill to the head
        // shows only the grenade badge.
        if (weaponView.name == "Grenade")
        {
            grenade.SetActive();
            grenade.StartDisappearCountdown(disappearKillMarkerTime);
            kill.SetDisable();
        }
        else if (weaponView.name == "Molotov")
        {
            molotov.SetActive();
            molotov.StartDisappearCountdown(disappearKillMarkerTime);
            kill.SetDisable();
        }
        else if (limb == BodyLimb.Head)
        {
            headshot.SetActive();
            headshot.StartDisappearCountdown(disappearKillMarkerTime);
            kill.SetDisable();
        }
    }

    private void AddKill()
    {
        if (killingCountdownCoroutine == null)
        {
            killingCountdownCoroutine = StartCoroutine(KillingCountdownCoroutine(killingCountdownTime));
        }
        kills++;
    }

    IEnumerator KillingCountdownCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        kills = 0;
        killingCountdownCoroutine = null;
    }
}
