/*
 * Turns touch input into a floating on-screen joystick that feeds two virtual axes of
 * CrossPlatformInputManager. A press shows the base and knob at the touch point. Each drag moves
 * the knob by its offset from the press position, clamped to maxMagnitude, and writes that offset
 * divided by maxMagnitude to the horizontal and vertical axes, sending magnitudes below minSens as
 * zero. Awake unregisters any axes with the same names and resizes the graphics to a physical
 * size; UpdateVirtualAxes then creates the axes lazily, first from OnEnable. With holdAfterSwipe,
 * a quick swipe keeps its last axis values for holdTime seconds, and a quick tap without a drag
 * releases tapButtonName.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.EventSystems;

[RequireComponent(typeof(NonDrawingGraphic))]
public class IOStick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Header("Sticks size in mm")]
    public float stickBaseRealSize = 35f;
    public Transform stickTransform;
    public Transform stickBaseTransform;
    public float holdTime = 0.2f;
    public bool holdAfterSwipe = false;
    public bool sendPressTime = false;
    public string horizontalAxisName = "Horizontal";            // The name given to the virtual axis for the cross platform input.
    public string verticalAxisName = "Vertical";                // The name given to the virtual axis for the cross platform input.
    public string pressTimeAxisName = "PressTime";              // The name given to the virtual axis for the cross platform input.
    public string tapButtonName = "PressStick";
    public string swipeButtonName = "SwipeStick";
    /// <summary>
    /// Threshold on the axis vector's magnitude, which runs from 0 to 1. For example, (0.05, 0.05)
    /// has magnitude about 0.07 and is sent as zero.
    /// </summary>
    public float minSens = 0.1f;

    private CrossPlatformInputManager.VirtualAxis horizontalVirtualAxis;                     // Reference to the joystick in the cross platform input
    private CrossPlatformInputManager.VirtualAxis verticalVirtualAxis;                       // Reference to the joystick in the cross platform input
    private CrossPlatformInputManager.VirtualAxis pressTimeVirtualAxis;
    private float pressTime;
    bool pressed = false;
    private Vector3 stickPos;
    bool hold = false;
    bool dragged = false;

    private float maxMagnitude = 1f;

    private void Awake()
    {
        // Clears axes with these names so that CreateVirtualAxes can register fresh ones.
        CrossPlatformInputManager.UnRegisterVirtualAxis(horizontalAxisName);
        CrossPlatformInputManager.UnRegisterVirtualAxis(verticalAxisName);
        CrossPlatformInputManager.UnRegisterVirtualAxis(pressTimeAxisName);
        // расчет размера стиков в зависимости от размера пикселя
        var basePixelSize = stickBaseTransform.GetComponent<RectTransform>().sizeDelta.x * stickBaseTransform.lossyScale.x;
        // Example: a base 200 units wide on screen gives 200 * 25.4 * 160 / 5 / 10000 = 16.256, so
        // a 35 mm target yields a scale factor of about 2.15 for both base and knob.
        var pixelSize = basePixelSize * 25.4f * 160  / 5 / 10000;

        var scaleFactor = stickBaseRealSize / pixelSize;

        stickBaseTransform.GetComponent<RectTransform>().sizeDelta = stickBaseTransform.GetComponent<RectTransform>().sizeDelta * scaleFactor;
        stickTransform.GetComponent<RectTransform>().sizeDelta = stickTransform.GetComponent<RectTransform>().sizeDelta * scaleFactor;

        // The knob's travel limit is a quarter of the scaled base width in screen units, e.g.
        // about 107.6 for a base now 430.6 wide.
        maxMagnitude = stickBaseTransform.GetComponent<RectTransform>().sizeDelta.x * stickBaseTransform.lossyScale.x * 0.25f;
    }

    private void OnEnable()
    {
        UpdateVirtualAxes(Vector2.zero);
    }

    void Update() {
        if (sendPressTime)
            pressTimeVirtualAxis.Update(pressed ? Time.time - pressTime : 0);
    }

    private void CreateVirtualAxes()
    {
        // create new axes based on axes names
        horizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
        // register both axes
        CrossPlatformInputManager.RegisterVirtualAxis(horizontalVirtualAxis);

        // create new axes based on axes names
        verticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
        // register both axes
        CrossPlatformInputManager.RegisterVirtualAxis(verticalVirtualAxis);

        if (sendPressTime)
        {
            // create new axes based on axes names
            pressTimeVirtualAxis = new CrossPlatformInputManager.VirtualAxis(pressTimeAxisName);
            // register both axes
            CrossPlatformInputManager.RegisterVirtualAxis(pressTimeVirtualAxis);
        }

        hold = false;

        UpdateVirtualAxes(Vector2.zero);
    }

    private void UpdateVirtualAxes(Vector2 value)
    {
        // Also rebuilds the axes if sendPressTime was switched on after they were created.
        if (this.horizontalVirtualAxis == null || this.verticalVirtualAxis == null || (this.sendPressTime && this.pressTimeVirtualAxis == null))
            CreateVirtualAxes();
        
        ApplySens(ref value);

        horizontalVirtualAxis.Update(value.x);
        verticalVirtualAxis.Update(value.y);

        if (this.sendPressTime)
            pressTimeVirtualAxis.Update(pressed ? Time.time - pressTime : 0);
    }

    private void ApplySens(ref Vector2 value)
    {
        if (value.magnitude < minSens)
            value = Vector2.zero;
    }

    /// <summary>
    /// Resets press and hold state, hides both graphics and zeroes the axes.
    /// </summary>
    public void ClearAxis()
    {
        pressed = false;
        stickTransform.gameObject.SetActive(false);
        stickBaseTransform.gameObject.SetActive(false);
        hold = false;
        UpdateVirtualAxes(Vector2.zero);
    }

    public void OnPointerDown(PointerEventData data)
    {
        pressed = true;
        stickBaseTransform.gameObject.SetActive(true);
        stickTransform.gameObject.SetActive(true);
        stickTransform.position = data.position;
        stickBaseTransform.position = data.position;
        pressTime = Time.time;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragged = true;
    }

    public void OnDrag(PointerEventData data)
    {
        // Example with maxMagnitude 100: delta (30, 40) gives factor 0.5 and axes (0.3, 0.4),
        // while delta (150, 0) is clamped to (100, 0) and gives (1, 0).
        Vector2 delta = data.position - data.pressPosition;
        if (delta.magnitude > maxMagnitude)
            delta = Vector2.ClampMagnitude(delta, maxMagnitude);

        var factor = delta.magnitude / maxMagnitude;

        stickTransform.position = data.pressPosition + delta;

        // While hold is set, only the knob graphic follows the finger; the axes keep the swipe's
        // values until ReleaseStick.
        if (!hold)
            if (delta.magnitude > 0)
                UpdateVirtualAxes(delta.normalized * factor);
            else
                UpdateVirtualAxes(Vector2.zero);
    }

    public void OnEndDrag(PointerEventData data)
    {
        dragged = false;
        if (hold)
            return;
        // A swipe counts when the drag ends within 0.3 s of the press after moving more than 2% of
        // the screen width, e.g. over 21.6 pixels on a 1080-wide screen. The axes then keep their
        // last drag values instead of being zeroed.
        if (Time.time - pressTime <= 0.3f && holdAfterSwipe && (data.position - data.pressPosition).magnitude > 0.02f * Screen.width)
        {
            // возможно нас колбасило после свайпа - намеренно
            CrossPlatformInputManager.SetButtonUp(swipeButtonName);
            HoldStick();
            return;
        }

        UpdateVirtualAxes(Vector2.zero);
    }

    public void OnPointerUp(PointerEventData data)
    {
        pressed = false;
        stickTransform.gameObject.SetActive(false);
        stickBaseTransform.gameObject.SetActive(false);

        // A tap is a release within 0.3 s of the press while no drag is in progress.
        if (Time.time - pressTime <= 0.3f && holdAfterSwipe && !dragged)
            CrossPlatformInputManager.SetButtonUp(tapButtonName);
    }

    private void HoldStick()
    {
        if (!holdAfterSwipe) return;
        hold = true;
        // ReleaseStick runs holdTime seconds later (0.2 by default), clearing hold and zeroing the
        // axes.
        Invoke("ReleaseStick", holdTime);
    }

    private void ReleaseStick()
    {
        hold = false;
        UpdateVirtualAxes(Vector2.zero);
    }
}
