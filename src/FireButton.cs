/*
 * Turns a touch stick into fire input. A press places the base and stick under the finger, or
 * treats the press as a drag, and then raises firePress. Each drag moves the stick and, while
 * handFocusValue is true, publishes the unit offset from _intermediateStickPosition as
 * playerFireAxis. Release restores the layout cached in Awake and clears firePress. Awake must run
 * before any handler, because every handler uses the RectTransforms it caches.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Virtual Joystick
/// </summary>
public class FireButton : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    [Tooltip("Should the Base image move along with the finger without any constraints?")]
    public bool MoveBase = true;
    [Tooltip("Should the joystick be hidden on release?")]
    [Space(15)]
    public bool HideOnRelease;
    [Tooltip("Should the joystick snap to finger? If it's FALSE, the MoveBase checkbox logic will be ommited")]
    public bool SnapsToFinger = true;
    [Tooltip("Image of the joystick base")]
    public Image JoystickBase;
    [Tooltip("Image of the stick itself")]
    public Image Stick;
    [Tooltip("Touch Zone transform")]
    public RectTransform TouchZone;

    Vector2 _initialStickPosition;
    /// <summary>
    /// Centre the stick offset is measured from; it is set on a snapping press and shifted during
    /// drags when the base follows the finger.
    /// </summary>
    Vector2 _intermediateStickPosition;
    Vector2 _initialBasePosition;
    RectTransform _baseTransform;
    RectTransform _stickTransform;

    public float MovementRange = 50f;
    public string HorizontalAxisName = "Horizontal";
    public string VerticalAxisName = "Vertical";
    public Camera CurrentEventCamera { get; set; }

    public Vector2Value playerFireAxis;
    public BoolValue firePress;
    public BoolValue handFocusValue;


    void Awake()
    {
        _stickTransform = Stick.GetComponent<RectTransform>();
        _baseTransform = JoystickBase.GetComponent<RectTransform>();
        _initialStickPosition = _stickTransform.anchoredPosition;
        _intermediateStickPosition = _initialStickPosition;
        _initialBasePosition = _baseTransform.anchoredPosition;
        _stickTransform.anchoredPosition = _initialStickPosition;
        _baseTransform.anchoredPosition = _initialBasePosition;
        if (HideOnRelease)
            Hide(true);
    }

    void Hide(bool isHidden)
    {
        JoystickBase.gameObject.SetActive(!isHidden);
        Stick.gameObject.SetActive(!isHidden);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Keeps the previous camera if this event has none.
        CurrentEventCamera = eventData.pressEventCamera ?? CurrentEventCamera;
        Vector3 stickWorldPos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(_stickTransform, eventData.position, CurrentEventCamera, out stickWorldPos);
        _stickTransform.position = stickWorldPos;
        Vector2 clampedPos = _stickTransform.anchoredPosition;
        _stickTransform.anchoredPosition = clampedPos;
        // Example with MovementRange 50: a finger 80 right of centre gives diff (80,0), distance
        // 80 and direction (1,0).
        Vector2 diff = clampedPos - _intermediateStickPosition;
        float distance = diff.magnitude;
        Vector2 trimmedDiff = diff / distance;
        if (distance > MovementRange)
        {
            // Past the range, either the base and centre follow the finger, or the stick is
            // clamped onto the range circle, here to (50,0).
            if (MoveBase && SnapsToFinger)
            {
                // In the example, base and centre both move 30 right, so the stick ends exactly 50
                // from the new centre.
                float baseDistance = diff.magnitude - MovementRange;
                Vector2 baseDir = trimmedDiff * baseDistance;
                _baseTransform.anchoredPosition += baseDir;
                _intermediateStickPosition += baseDir;
            }
            else
                _stickTransform.anchoredPosition = _intermediateStickPosition + trimmedDiff * MovementRange;
        }

        if (handFocusValue.prop.Value)
        {
            Vector2 fireDir = _stickTransform.anchoredPosition - _intermediateStickPosition;
            // The forced notify resends the direction on every drag event, even when it is
            // unchanged.
            playerFireAxis.prop.SetValueAndForceNotify(fireDir.normalized);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // show the joystick if it was hidden
        if (HideOnRelease)
            Hide(false);
        // Snapping makes the touch point the new centre, so the first drag starts at zero offset.
        if (SnapsToFinger)
        {
            CurrentEventCamera = eventData.pressEventCamera ?? CurrentEventCamera;
            Vector3 stickWorldPos;
            Vector3 baseWorldPos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(_stickTransform, eventData.position, CurrentEventCamera, out stickWorldPos);
            RectTransformUtility.ScreenPointToWorldPointInRectangle(_baseTransform, eventData.position, CurrentEventCamera, out baseWorldPos);
            _baseTransform.position = baseWorldPos;
            _stickTransform.position = stickWorldPos;
            _intermediateStickPosition = _stickTransform.anchoredPosition;
        }
        else
            OnDrag(eventData);
        // Raised after positioning, whether or not the press snapped.
        firePress.prop.SetValueAndForceNotify(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // playerFireAxis keeps its last value after release.
        _baseTransform.anchoredPosition = _initialBasePosition;
        _stickTransform.anchoredPosition = _initialStickPosition;
        _intermediateStickPosition = _initialStickPosition;
        if (HideOnRelease)
            Hide(true);
        firePress.prop.SetValueAndForceNotify(false);
    }
}
