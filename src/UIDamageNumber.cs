/*
 * Floating damage number, pinned to a world point, that drifts away from it on screen. SetPosition
 * stores the point and places the number there. ActivateNumber picks one of three text styles,
 * sizes the number by camera distance and starts a coroutine. The coroutine re-projects the point
 * every frame, adds drift and a random offset, and after 20 frames deactivates the number and
 * raises OnDamageNumberDespawn. SetPosition must be called first, because ActivateNumber measures
 * distance from the stored point.
 */
using System;
using System.Collections;
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

public class UIDamageNumber : BaseUI
{
    public RectTransform RectTransformDamageNumber;

    private float _currentProgress;

    [SerializeField] private Transform numberRoot; 
    [SerializeField] private Text simple;
    [SerializeField] private Text head;
    [SerializeField] private Text armor;

    private const float PROGRESS_COEFF = 0.05f;

    private Vector2 _direction;
    private float _speed;
    private float _distanceScale = 60f;
    private Vector3 _worldPosition;
    private Vector2 _progressPosition;
    private Vector2 _randomIndentation;
    private bool _isInitialize;

    public event Action<UIDamageNumber> OnDamageNumberDespawn;

    public void Start()
    {
        
    }

    /// <summary>
    /// Maps viewport 0..1 to an offset from the canvas centre. On a 1920-wide canvas, viewport x
    /// 0.75 gives 1440 - 960 = 480.
    /// </summary>
    private Vector2 GetViewportPoint(Vector3 gameObjectPosition, Camera camera, RectTransform canvasRectTransform)
    {
        var viewportPosition = camera.WorldToViewportPoint(gameObjectPosition);

        return new Vector2(
            ((viewportPosition.x * canvasRectTransform.sizeDelta.x) - (canvasRectTransform.sizeDelta.x * 0.5f)),
            ((viewportPosition.y * canvasRectTransform.sizeDelta.y) - (canvasRectTransform.sizeDelta.y * 0.5f)));
    }

    public void SetPosition(Vector3 worldPosition)
    {
        _worldPosition = worldPosition;

        // Drift restarts from zero each time a pooled number is reused.
        _progressPosition = new Vector2(
               0,
               0);

        RectTransformDamageNumber.anchoredPosition = GetViewportPoint(_worldPosition, Boot.CamMain.Cam, Boot.UIRoot.CanvasRectTransform);
    }

    public void ActivateNumber(int number, DamageNumberType type)
    {
        simple.gameObject.SetActive(false);
        armor.gameObject.SetActive(false);
        head.gameObject.SetActive(false);

        // Headshot and ArmorBreakDamage share the head text. An unknown type logs an error, but
        // the number still animates with all three texts hidden.
        switch (type)
        {
            case DamageNumberType.Headshot:
            case DamageNumberType.ArmorBreakDamage:
                head.gameObject.SetActive(true);
                head.text = number.ToString();
                break;
            case DamageNumberType.Armor:
                armor.gameObject.SetActive(true);
                armor.text = number.ToString();
                break;
            case DamageNumberType.Simple:
            case DamageNumberType.Damage:
            case DamageNumberType.Default:
                simple.gameObject.SetActive(true);
                simple.text = number.ToString();
                break;
            default:
                Debug.LogError("Unknown DamageTypeNumber " + type);
                break;
        }

        var dist = Vector3.Distance(Boot.CamMain.Cam.transform.position, _worldPosition);

        // Closer hits spread and scale more. At distance 30 with _distanceScale 60 the blend
        // factor is 0.5, giving an offset range of ±32.5 and a scale of 0.65. At distance 60 or
        // more these are ±5 and 0.3.
        var offsetVariation = Mathf.Lerp(5f, 60f, Mathf.InverseLerp(_distanceScale, 0, dist));

        _randomIndentation = new Vector2(UnityEngine.Random.Range(offsetVariation * -1, offsetVariation),
         UnityEngine.Random.Range(offsetVariation * -1, offsetVariation));

        var scalar = Mathf.Lerp(0.3f, 1f, Mathf.InverseLerp(_distanceScale, 0, dist));

        numberRoot.localScale = new Vector3(scalar, scalar, scalar);

        _currentProgress = 0;
        // _direction always points upward, but _speed in -1.5..1.5 can reverse it, so some numbers
        // drift down.
        _direction = new Vector2(UnityEngine.Random.Range(-0.5f, 0.5f),
            UnityEngine.Random.Range(0.5f, 1));

        _speed = UnityEngine.Random.Range(-3f, 3f) / 2;

        StartCoroutine(ActivateNumberCoroutine());
    }

    private IEnumerator ActivateNumberCoroutine()
    {
        // Adding PROGRESS_COEFF of 0.05 per frame ends the loop after 20 frames, so the lifetime
        // is counted in frames, not seconds.
        while (_currentProgress < 1)
        {
            // Re-projecting each frame keeps the number over its world point while the camera
            // moves.
            var currentViewPoint = GetViewportPoint(_worldPosition, Boot.CamMain.Cam, Boot.UIRoot.CanvasRectTransform);

            _progressPosition = new Vector2(_progressPosition.x + _direction.x * _speed,
                   _progressPosition.y + _direction.y * _speed);

            RectTransformDamageNumber.anchoredPosition = new Vector2(currentViewPoint.x + _progressPosition.x + _randomIndentation.x,
                   currentViewPoint.y + _progressPosition.y + _randomIndentation.y);

            _currentProgress += PROGRESS_COEFF;

            yield return null;
        }

        gameObject.SetActive(false);

        if (OnDamageNumberDespawn != null)
        {
            OnDamageNumberDespawn.Invoke(this);
        }
    }
}
