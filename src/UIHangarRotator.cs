/*
 * Turns pointer drags into a rotation signal with inertia. A press starts a per-frame coroutine
 * that raises OnRotatorActive with the latest drag direction scaled by an angular speed. That
 * speed ramps up while the drag keeps changing and decays once it stops, so rotation coasts after
 * release. Three input fields overwrite the tuning values at runtime.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Collections;
using System;
using Battle_Royale;
using UnityEngine.UI;

public class UIHangarRotator : BaseUI, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private Vector3 prevPosition;

    [SerializeField]
    private float rotationSense;

    [SerializeField]
    private float rotationDelay;

    private bool rotatorActive;

    private Coroutine rotatorCoroutine;

    /// <summary>
    /// Kept between 0 and 1 by the coroutine; while it is above zero, the coroutine keeps running
    /// after release.
    /// </summary>
    private float angularSpeed;

    [SerializeField]
    private float plusAngularSpeed;

    [SerializeField]
    private float minusAngularSpeed;

    private Vector2 direction;
    private Vector2 prevDirection;

    public event Action<Vector2> OnRotatorActive;

    public InputField testSense;
    public InputField testPlusAngularSpeed;
    public InputField testMinusAngularSpeed;

    protected override void OnSpawn()
    {
        base.OnSpawn();

        testSense.onValueChanged.AddListener(delegate { 
            float value;
            // When parsing fails, TryParse outputs 0, so text that is not a number sets
            // rotationSense to zero; the two listeners below behave the same way.
            float.TryParse(testSense.text, out value);
            rotationSense = value;
        });

        testPlusAngularSpeed.onValueChanged.AddListener(delegate {
            float value;
            float.TryParse(testPlusAngularSpeed.text, out value);
            plusAngularSpeed = value;
        });

        testMinusAngularSpeed.onValueChanged.AddListener(delegate {
            float value;
            float.TryParse(testMinusAngularSpeed.text, out value);
            minusAngularSpeed = value;
        });
    }

    #region drag/pointer events

    public void OnDrag(PointerEventData eventData)
    {
        // Only the latest delta is kept, and the coroutine reads it each frame, so direction holds
        // its last value after the finger stops moving.
        direction = new Vector2(eventData.delta.x * rotationSense, eventData.delta.y * rotationSense);
    }

    private IEnumerator RotatorEventCoroutine()
    {
        // Runs while the pointer is pressed, and after release until the speed decays to zero.
        while (rotatorActive || angularSpeed > 0.0f)
        {
            if(OnRotatorActive == null)
            {
                // With no subscribers, the speed is neither raised nor lowered, so after release
                // the loop waits here until a handler subscribes.
                yield return null;
            }
            else
            {
                OnRotatorActive(direction * angularSpeed);

                // An unchanged direction means no different drag delta arrived, so the speed
                // decays; for example, speed 1 with minusAngularSpeed 0.25 reaches 0 after four
                // frames.
                if(prevDirection == direction)
                {
                    if(angularSpeed > 0.0f)
                    {
                        angularSpeed -= minusAngularSpeed;
                    }

                    if(angularSpeed < 0.0f)
                    {
                        angularSpeed = 0.0f;
                    }
                }
                else
                {
                    // A changed direction ramps the speed up by plusAngularSpeed, clamped at 1;
                    // for example, 0.7 plus 0.5 gives 1.2, which is cut to 1.
                    if (angularSpeed < 1.0f)
                    {
                        angularSpeed += plusAngularSpeed;
                    }

                    if (angularSpeed > 1.0f)
                    {
                        angularSpeed = 1.0f;
                    }
                }

                prevDirection = direction;
                yield return null;
            }
        }

        // Cleared so the next press starts a new coroutine instead of holding a reference to a
        // finished one.
        rotatorCoroutine = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        rotatorActive = true;

        // A press during the coast reuses the running coroutine, so only one coroutine emits
        // events at a time.
        if (rotatorCoroutine == null)
        {
            rotatorCoroutine = StartCoroutine(RotatorEventCoroutine());
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Only ends the press; the coroutine stops by itself once angularSpeed reaches zero.
        rotatorActive = false;
    }

    #endregion
}
