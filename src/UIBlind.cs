/*
 * Full-screen flash: StartBlind turns the image opaque white, holds it for phase1 seconds, fades
 * it out over phase2 seconds and then disables the UI.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

public class UIBlind : BaseUI
{
    #region Fields

    [SerializeField] private Image blindImage;
    private Coroutine blindCoroutine;

    #endregion

    #region Methods

    public void StartBlind(float phase1, float phase2)
    {
        SetEnabled(true);
        // Restarting stops the running flash, so only one coroutine drives the image.
        if (blindCoroutine != null)
        {
            StopCoroutine(blindCoroutine);
        }

        blindCoroutine = StartCoroutine(Blind(phase1, phase2));
    }

    protected override void OnShow()
    {
        blindImage.color = new Color(0, 0, 0, 0);
    }
    #endregion

    #region Private methods

    private System.Collections.IEnumerator Blind(float phase1, float phase2)
    {
        blindImage.color = new Color(1, 1, 1, 1);
        yield return new WaitForSeconds(phase1);
        float startTime = Time.time;
        float endTime = Time.time + phase2;
        while (Time.time <= endTime)
        {
            // InverseLerp from end to start gives alpha 1 at the start and 0 at the end; with
            // phase2 of 2 seconds, 0.5 seconds in gives 0.75.
            blindImage.color = new Color(1, 1, 1, Mathf.InverseLerp(endTime, startTime, Time.time));
            yield return null;
        }

        SetEnabled(false);
    }

    #endregion
}
