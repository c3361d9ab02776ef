using UnityEngine;

/// <summary>
/// Applies a car's inputs to its wheels, works out its speed, revs and gear, and moves it along the
/// return path after a reset.
/// </summary>
public class CarPhysics : Photon.MonoBehaviour
{
    public float accelInput;
    public float turnInput;
    public bool handbrake;
    public float direction;
    public Vector3 oldpos;
    public float carspeed;
    public float Revs;
    public Vector3 posVelocity;
    public Vector3 rotvelocity;
    public float engineNerfTime;
    public Vector3[] returnpos = new Vector3[4];
    public Quaternion returnrot;
    public int returnVectorID;
    public float returnTimer;

    private cardrive _cardrive;
    private Rigidbody _rigidbody;
    private GameManager _gameManager;
    private int _gear;
    private float _engineBackTime;

    /// <summary>
    /// Speed in mph.
    /// </summary>
    public float CurrentSpeed
    {
        get { return carspeed * 2.23693629f; }
    }

    /// <summary>
    /// The speed in gear bands: NoOfGears equal bands of the top speed.
    /// </summary>
    private float SpeedInGears
    {
        get { return Mathf.Abs(CurrentSpeed / _cardrive.m_Topspeed) * _cardrive.NoOfGears; }
    }

    void Awake()
    {
        _cardrive = GetComponent<cardrive>();
        _rigidbody = GetComponent<Rigidbody>();
        _gameManager = FindObjectOfType<GameManager>();
    }

    void FixedUpdate()
    {
        if (photonView.isMine)
        {
            posVelocity = _rigidbody.velocity;
            rotvelocity = _rigidbody.angularVelocity;
        }
        carspeed = _rigidbody.velocity.magnitude;

        // The return path moves the car itself; in every other state the inputs apply, which CarInput
        // zeroes when the car is not driving.
        if (_cardrive.playerstate == PlayerStates.Reset || _cardrive.playerstate == PlayerStates.GridReset)
        {
            FollowReturnPath();
        }
        else
        {
            ApplyInputs();
        }
    }

    void LateUpdate()
    {
        oldpos = transform.position;
    }

    void ApplyInputs()
    {
        // Throttle the way the car moves, or from standing, drives; against it, every wheel brakes.
        bool braking = accelInput * direction < 0;
        bool engineOn = Time.time >= _engineBackTime;
        foreach (AxleInfo axle in _cardrive.axleInfos)
        {
            if (axle.steering)
            {
                axle.leftWheel.steerAngle = _cardrive.maxSteeringAngle * turnInput;
                axle.rightWheel.steerAngle = _cardrive.maxSteeringAngle * turnInput;
            }
            float motor = axle.motor && !braking && engineOn ? _cardrive.maxMotorTorque * accelInput : 0;
            float brake = braking ? _cardrive.maxBraking * Mathf.Abs(accelInput) : 0;
            axle.leftWheel.motorTorque = motor;
            axle.rightWheel.motorTorque = motor;
            axle.leftWheel.brakeTorque = brake;
            axle.rightWheel.brakeTorque = brake;
        }
        if (handbrake)
        {
            AxleInfo rear = _cardrive.axleInfos[_cardrive.axleInfos.Count - 1];
            rear.leftWheel.brakeTorque = _cardrive.maxBraking;
            rear.rightWheel.brakeTorque = _cardrive.maxBraking;
        }
        _cardrive.BrakeLights(braking);
    }

    /// <summary>
    /// One leg of the return path a second; at its end a reset car drives again, a car on the grid
    /// waits for the start.
    /// </summary>
    void FollowReturnPath()
    {
        if (returnVectorID < returnpos.Length - 1)
        {
            returnTimer += Time.deltaTime;
            _rigidbody.MovePosition(Vector3.Lerp(returnpos[returnVectorID], returnpos[returnVectorID + 1], returnTimer));
            _rigidbody.MoveRotation(Quaternion.Slerp(_rigidbody.rotation, returnrot, returnTimer));
            if (returnTimer >= 1f)
            {
                returnVectorID++;
                returnTimer = 0;
            }
            return;
        }
        if (_cardrive.playerstate == PlayerStates.GridReset && PhotonNetwork.time < _gameManager.startModeTime)
        {
            return;
        }
        if (_cardrive.playerstate == PlayerStates.Reset)
        {
            _engineBackTime = Time.time + engineNerfTime;
        }
        _cardrive.playerstate = PlayerStates.Race;
        _rigidbody.isKinematic = false;
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// Lays the return path: up 50 units, across to 50 units above the last checkpoint passed (else
    /// the spawn point) and down onto it.
    /// </summary>
    public void PrepareToResetCar()
    {
        Vector3 resetPos = _cardrive.spawnPoint;
        Quaternion resetRot = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        foreach (GameObject checkpoint in _cardrive.Checkpoints)
        {
            if (checkpoint.name == "Checkpoint" + _cardrive.lastCheckpoint)
            {
                resetPos = checkpoint.transform.position;
                resetRot = checkpoint.transform.rotation;
            }
        }
        returnpos[0] = transform.position;
        returnpos[1] = transform.position + Vector3.up * 50;
        returnpos[2] = resetPos + Vector3.up * 50;
        returnpos[3] = resetPos;
        returnrot = resetRot;
        returnVectorID = 0;
        returnTimer = 0;
        _rigidbody.isKinematic = true;
        _cardrive.playerstate = PlayerStates.Reset;
    }

    public void GearChanging()
    {
        _gear = Mathf.Clamp((int)SpeedInGears, 0, _cardrive.NoOfGears - 1);
    }

    /// <summary>
    /// Within its gear's band the revs rise from 0 to m_RevRangeBoundary.
    /// </summary>
    public void CalculateRevs()
    {
        Revs = Mathf.Clamp01(SpeedInGears - _gear) * _cardrive.m_RevRangeBoundary;
    }
}
