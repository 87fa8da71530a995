/*
 * One kill badge with a localized label. SetActive shows the badge and cancels any fade or pending
 * countdown, StartDisappearCountdown plays the fade animation after a delay, and SetDisable hides
 * the badge. UIKillLog calls SetActive before StartDisappearCountdown for each badge it shows.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Battle_Royale;

public class UIKillMarker : BaseUI
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Animation animation;

    private Coroutine disappearCountdownCoroutine;

    /// <summary>
    /// Dropping the pending countdown means the badge stays visible until StartDisappearCountdown
    /// is called again.
    /// </summary>
    public void SetActive()
    {
        gameObject.SetActive(true);
        text.transform.localScale = Vector3.one;
        icon.color = Color.white;
        animation.Stop();

        if (disappearCountdownCoroutine != null)
        {
            StopCoroutine(disappearCountdownCoroutine);
        }
        disappearCountdownCoroutine = null;
    }

    public void SetLocalization(string newText)
    {
        text.text = newText;
    }

    public void SetDisable()
    {
        if (disappearCountdownCoroutine != null)
        {
            StopCoroutine(disappearCountdownCoroutine);
        }
        disappearCountdownCoroutine = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A repeat call restarts the wait with the full time.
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
        animation.Play();
    }
}
