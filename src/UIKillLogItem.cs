/*
 * One row of the kill feed. SetKillLogItem makes the row visible, fills in the names, weapon icon
 * and headshot icon, and resets scale and colours. StartDisappearCountdown waits and then plays
 * the fade animation. DissapearAnimationEnd and SetDisable hide the row and cancel any pending
 * wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Battle_Royale;

public class UIKillLogItem : BaseUI
{
    [SerializeField]
    private Text killerNicknameText;
    [SerializeField]
    private Text victimNicknameText;
    [SerializeField]
    private Image weaponIcon;
    [SerializeField]
    private Image headshotIcon;
    [SerializeField]
    private Image background;

    [SerializeField]
    private Color backgroundColor;

    [SerializeField]
    private Animation dissapearAnimation;

    private Coroutine disappearCountdownCoroutine;

    public void SetKillLogItem(Player killer, Player victim, WeaponView weaponView, BodyLimb limb)
    {
        gameObject.SetActive(true);
        // A reused row's fade is stopped, so it neither fades nor hides the new entry.
        dissapearAnimation.Stop();

        // A name is green when that player is in the local player's group, which includes the
        // local player, and red otherwise.
        int selfPlayerGroup = Boot.NetGame.SelfPlayer.Character.GroupID;

        killerNicknameText.text = killer.PlayerName;
        // Scale and colours are set on every call, so a reused row carries over none of its
        // earlier look.
        killerNicknameText.transform.localScale = Vector3.one;
        if (killer.Character.GroupID == selfPlayerGroup)
        {
            killerNicknameText.color = Color.green;
        }
        else
        {
            killerNicknameText.color = Color.red;
        }

        victimNicknameText.text = victim.PlayerName;
        victimNicknameText.transform.localScale = Vector3.one;
        if (victim.Character.GroupID == selfPlayerGroup)
        {
            victimNicknameText.color = Color.green;
        }
        else
        {
            victimNicknameText.color = Color.red;
        }

        weaponIcon.sprite = weaponView.killLogIcon;
        weaponIcon.color = Color.white;
        headshotIcon.gameObject.SetActive(limb == BodyLimb.Head);

        headshotIcon.color = Color.white;

        background.color = backgroundColor;
    }

    public void DissapearAnimationEnd()
    {
        SetDisable();
    }

    /// <summary>
    /// A repeat call restarts the wait with the full time instead of keeping the earlier deadline.
    /// </summary>
    public void StartDisappearCountdown(float time)
    {
        if (disappearCountdownCoroutine == null)
        {
            disappearCountdownCoroutine = StartCoroutine(DisappearCountdownCoroutine(time));
        }
        else
        {
            StopCoroutine(disappearCountdownCoroutine);
            disappearCountdownCoroutine = StartCoroutine(DisappearCountdownCoroutine(time));
        }
    }

    IEnumerator DisappearCountdownCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        dissapearAnimation.Play();
    }

    public void SetDisable()
    {
        if (disappearCountdownCoroutine != null)
        {
            StopCoroutine(disappearCountdownCoroutine);
        }
        // Clearing the handle lets the next StartDisappearCountdown start a fresh wait.
        disappearCountdownCoroutine = null;
        gameObject.SetActive(false);
    }
}
