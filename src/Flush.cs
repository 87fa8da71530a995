/*
 * Makes an Image blink while its object is enabled. A coroutine started in OnEnable fades the
 * alpha to 1 and back to 0 until OnDisable stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Flush : MonoBehaviour {
    [SerializeField]
    private Image _image;

    private Coroutine flushRoutine;

    void OnEnable() {
        flushRoutine = StartCoroutine(DoFlush());
    }

    void OnDisable() {
        if(flushRoutine != null) {
            StopCoroutine(flushRoutine);
            flushRoutine = null;
        }
    }

    private IEnumerator DoFlush() {
        // One wait object is reused. Each wait matches the half-second fade, so one blink lasts
        // one second.
        var waitForFlushVal = new WaitForSeconds(.5f);

        while(true) {
            _image.CrossFadeAlpha(1.0f, .5f, true);

            yield return waitForFlushVal;

            _image.CrossFadeAlpha(0.0f, .5f, true);

            yield return waitForFlushVal;
        }
    }    
}
