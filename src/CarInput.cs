/*
 * Turns gamepad and keyboard input into driving values for the car owned by this client, and
 * writes them into the car's sibling components. Awake caches those components, and Start moves a
 * Player2 car to the second gamepad. Each frame, Update first works out the car's movement. Only
 * on the owning client does it then reset the inputs, read driving controls during a race, handle
 * the menu and UI toggles, and clamp the throttle.
 */
using UnityEngine;
using XboxCtrlrInput;   // You MUST include this, allowing access to the class & methods

public class CarInput : Photon.MonoBehaviour
{
    private cardrive _cardrive;
    private CarPhysics _carPhysics;
    private CarCommand _carCommand;
    private GameManager _gameManager;

    public XboxController _controller = XboxController.First;

    public bool keyboard = true;

    void Awake () 
    {
        _cardrive = GetComponent<cardrive>();
        _carPhysics = GetComponent<CarPhysics>();
        _carCommand = GetComponent<CarCommand>();
        _gameManager = FindObjectOfType<GameManager>();
    }

	void Start () 
    {
		if(_cardrive.Player2)
        {
            _controller = XboxController.Second;
        }
	}

    void Update()
    {
        // This runs on every copy of the car, not just the owner, because it needs only the
        // transform and the previous position.
        _cardrive.movement = transform.position - _carPhysics.oldpos;
        _carPhysics.direction = Vector3.Dot(transform.forward, _cardrive.movement);
        if(photonView.isMine)
        {
            // Resetting each frame means that outside the Race state the car gets no throttle or
            // steering.
            _carPhysics.accelInput = 0;
            _carPhysics.turnInput = 0;

            if (_cardrive.playerstate == PlayerStates.Race)
            {
                DrivingInput();
            }

            if (Input.GetKeyDown(KeyCode.Escape) || XCI.GetButtonDown(XboxButton.Start, _controller))
            {
                _carCommand.MenuToggle();
            }

            if (Input.GetKeyDown(KeyCode.G))
            {
                _carCommand.UiToggle();
            }

            _carPhysics.accelInput = Mathf.Clamp(_carPhysics.accelInput, -1.01f, 1.01f);
        }
    }

    void DrivingInput()
    {
        float rightTrigger = 0f;
        float leftTrigger = 0f;

        Cursor.visible = false;

        rightTrigger = Mathf.Clamp(XCI.GetAxis(XboxAxis.RightTrigger, _controller), 0f, 1f);
        leftTrigger = Mathf.Clamp(XCI.GetAxis(XboxAxis.LeftTrigger, _controller), 0f, 1f);
        // The triggers take priority, so a right trigger at 0.8 and a left at 0.3 give 0.5. The
        // keyboard's Vertical axis is read only when both triggers are exactly zero.
        if (rightTrigger + leftTrigger != 0)
        {
            _carPhysics.accelInput = rightTrigger - leftTrigger;
        }
        else if (keyboard)
        {
            _carPhysics.accelInput = Input.GetAxis("Vertical");
        }

        _carPhysics.turnInput = XCI.GetAxis(XboxAxis.LeftStickX, _controller);
        // Keyboard steering is used only when the stick reads exactly zero.
        if (_carPhysics.turnInput == 0 && keyboard)
        {
            _carPhysics.turnInput = Input.GetAxis("Horizontal");
        }

        if (XCI.GetButton(XboxButton.A, _controller) || (Input.GetButton("Fire1") && keyboard))
            _carPhysics.handbrake = true;
        else _carPhysics.handbrake = false;

        if(XCI.GetButtonDown(XboxButton.B, _controller) || (Input.GetButtonDown("Fire2") && keyboard))
        {
            _carCommand.LightsToggle();
        }

        // The horn flag is true only on the frame the button is first pressed.
        if (XCI.GetButtonDown(XboxButton.X, _controller) || (Input.GetButtonDown("Fire3") && keyboard))
            _cardrive.horny = true;
        else _cardrive.horny = false;

        // Falling below a height of 10 also triggers a reset, which only happens once the game
        // manager's start mode time has passed on the network clock.
        if (XCI.GetButtonDown(XboxButton.Back, _controller) || ((Input.GetKeyDown(KeyCode.R) && keyboard) || transform.position.y < 10f))
        {
            if (_gameManager.startModeTime <= PhotonNetwork.time)
            {
                _carPhysics.PrepareToResetCar();
            }
        }
    }
}
