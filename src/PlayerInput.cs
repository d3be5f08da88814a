/*
 * Turns the chosen control scheme into steering for the Player on the same object: a virtual
 * joystick, direct screen touches, or on-screen buttons. Start reads the current state and input
 * type and subscribes to changes in both. CheckInput enables only the control that matches the
 * input type, and only while the state is Running. Update aims at held touches or copies the
 * button turn each frame.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public Camera gameCamera;
    public CNJoystick joystick;
    public ButtonsInput buttonsInput;
    public float touchDeadSpotHeight = 10f;

    private Settings.InputTypes inputType;
    private GameState.States state;
    private Player player;
    private Rigidbody2D rb2d;

    void Start()
    {
        player = GetComponent<Player>();
        rb2d = GetComponent<Rigidbody2D> ();
        state = GameState.instance.State;
        OnInputChanged(Settings.instance.InputType);
        Settings.InputChangedListeners += OnInputChanged;
        GameState.StateChangedListeners += OnStateChanged;
    }

    private void OnStateChanged(GameState.States state)
    {
        this.state = state;
        CheckInput(state);
    }

    private void OnInputChanged(Settings.InputTypes type)
    {
        this.inputType = type;
        if (this.inputType == Settings.InputTypes.Touch)
        {
            // Touch mode listens to both the joystick and raw touches in Update.
            joystick.ControllerMovedEvent += JoystickMoved;
        }
        else
        {
            joystick.ControllerMovedEvent -= JoystickMoved;
        }
        CheckInput(state);
    }

    private void CheckInput(GameState.States state)
    {
        if (state == GameState.States.Running)
        {
            if (this.inputType == Settings.InputTypes.Touch)
            {
                joystick.Enable();
            }
            else
            {
                joystick.Disable();
            }
            if (this.inputType == Settings.InputTypes.Buttons)
            {
                buttonsInput.Enable();
            }
            else
            {
                buttonsInput.Disable();
            }
        }
        else
        {
            // Outside Running, both controls are disabled whatever the input type.
            joystick.Disable();
            buttonsInput.Disable();
        }
    }

    void JoystickMoved(Vector3 position, CNAbstractController obj)
    {
        // Atan2 returns radians measured from the positive x axis, e.g. stick (0,1) gives π/2.
        player.TargetAngle = Mathf.Atan2(position.y, position.x);
    }

    void Update()
    {
        if (player.Active == false || state != GameState.States.Running)
        {
            return;
        }
        if (inputType == Settings.InputTypes.Touch)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 position = gameCamera.ScreenToWorldPoint(Input.mousePosition);
                // Ignores presses in a band at the top of the view: with the camera at y 0,
                // CameraHeight 100 and touchDeadSpotHeight 10, only points below y 40 steer.
                if (position.y < gameCamera.transform.position.y + CameraController.instance.CameraHeight * 0.5f - touchDeadSpotHeight)
                {
                    // Aims from the body's physics position toward the touched world point.
                    Vector2 dif = new Vector2(position.x - rb2d.position.x, position.y - rb2d.position.y);
                    player.TargetAngle = Mathf.Atan2(dif.y, dif.x);
                }
            }
        }
        else if (inputType == Settings.InputTypes.Buttons)
        {
            player.NormalizedTurn = buttonsInput.NormalizedTurn;
        }
    }
}
