// Stands in for CN Controls (the on-screen joystick plug-in): a joystick that, while enabled, reports the
// drag of a press that began inside its own RectTransform, from where the press began.
using UnityEngine;

public class CNAbstractController : MonoBehaviour
{
    public delegate void ControllerMoved(Vector3 offset, CNAbstractController controller);
    public event ControllerMoved ControllerMovedEvent;

    protected bool controllerEnabled;

    /// <summary>Turns the control on and shows it.</summary>
    public virtual void Enable()
    {
        controllerEnabled = true;
        gameObject.SetActive(true);
    }

    /// <summary>Turns the control off and hides it; safe before the control has run at all.</summary>
    public virtual void Disable()
    {
        controllerEnabled = false;
        gameObject.SetActive(false);
    }

    protected void OnControllerMoved(Vector3 offset)
    {
        if (ControllerMovedEvent != null)
            ControllerMovedEvent(offset, this);
    }
}

public class CNJoystick : CNAbstractController
{
    /// <summary>Drag in screen pixels that gives a full (length 1) offset.</summary>
    public float dragRadius = 100f;

    private bool pressed;
    private Vector3 pressStart;

    public override void Disable()
    {
        pressed = false;
        base.Disable();
    }

    void Update()
    {
        if (!controllerEnabled || !Input.GetMouseButton(0))
        {
            pressed = false;
            return;
        }
        if (!pressed)
        {
            if (!Input.GetMouseButtonDown(0) || !RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transform, Input.mousePosition, null))
                return;
            pressed = true;
            pressStart = Input.mousePosition;
        }
        Vector3 offset = (Input.mousePosition - pressStart) / dragRadius;
        if (offset.magnitude > 1f)
            offset = offset.normalized;
        // No drag yet means no direction to report.
        if (offset.magnitude > 0f)
            OnControllerMoved(offset);
    }
}
