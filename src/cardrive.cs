/*
 * Runs one networked racing car over Photon. The owning client announces its colour, player number
 * and name through buffered RPCs, publishes name and lap results as player properties, and streams
 * inputs and pose. Other clients apply that stream and steer their copy toward the received pose.
 * Lap timing comes from checkpoint triggers entered in order, and race end is reported to the
 * master client. Driving state lives in the sibling CarPhysics component, which this class reads
 * and writes each frame. Menu, reset and car-change events arrive through EventManager while the
 * component is enabled.
 */
using System;
using System.Linq;
using Borodar.FarlandSkies.CloudyCrownPro;
using ExitGames.Client.Photon;
using MaterializerLib;
using IXVITOR.FR;
using UnityEngine;

public class cardrive : Photon.MonoBehaviour {


    /// <summary>
    /// Set in Start from the object's name prefix; a name matching no prefix keeps the value given
    /// in the inspector.
    /// </summary>
    public enum VehicleTypes
    {
        Car,
        Van,
        Cruiser,
        Sports
    }


    public GameObject PlayerUiPrefab;
    public bool shaderColours;

    float prevMotor;

    public System.Collections.Generic.List <AxleInfo> axleInfos; // the information about each individual axle
    public Light[] lights;
    public GameObject headlightObject;
    public float maxMotorTorque; // maximum torque the motor can apply to wheel
    public float maxSteeringAngle; // maximum steer angle the wheel can have
    public float maxBraking;
    public GameObject brakelightObject;
    private Rigidbody myRigidbody;
    public int PlayerNo;
    public AudioSource hornPlayer;
    public AudioSource crashPlayer;
    public AudioClip[] crashSounds;
    public GameObject[] carParts;
    [SerializeField] private GameObject steeringWheel;
    /// <summary>
    /// Applied in Start as the rigidbody's centre of mass, in the car's local space.
    /// </summary>
    [SerializeField] private Vector3 m_CentreOfMassOffset;
    /// <summary>
    /// Scales the torque step in AdjustTorque, so 0.5 gives steps of 5 per call.
    /// </summary>
    [Range(0f, 1f)] [SerializeField] private float m_TractionControl;
    [SerializeField] private float m_SlipLimit;

    public GameObject sparksPrefab;
    public GameObject hat;
    public bool Player2;

    public string PlayerName;
    /// <summary>
    /// Lap times are in seconds. currentlap grows by Time.deltaTime while starttiming is set, and a
    /// bestlap of 0 means no lap has been recorded yet.
    /// </summary>
    public double currentlap;
    public double bestlap;
    public double lastlap;
    public double avglap;
    /// <summary>
    /// lapcount keeps counting across modes, while raceLapCount is cleared by PrepPlayerNewMode and
    /// is the one compared with the race length.
    /// </summary>
    public int lapcount;
    public int raceLapCount;

    /// <summary>
    /// Photon network time of the last checkpoint passed in order, so values from different clients
    /// can be compared.
    /// </summary>
    public double lastCheckpointTime;


    public int numOfCheckpoints;
    public Color CarColor;
    public TextMesh[] LicencePlates;

    public VehicleTypes vehicleType;

    /// <summary>
    /// Filled in Start from every object tagged Checkpoint; its length sets where the expected
    /// checkpoint number wraps back to 0.
    /// </summary>
    [NonSerialized] public GameObject[] Checkpoints;


    Color headlightOn = Color.HSVToRGB(0.234375f, 0.1843137f, 1f);
    /// <summary>
    /// Hue 0 at full saturation is red. The rear running light uses the same red at 0.6 value, and
    /// lightOFF is black.
    /// </summary>
    Color brakelightOn = Color.HSVToRGB(0 / 360f, 1f, 1f);
    Color rearLightOn = Color.HSVToRGB(0 / 360f, 1f, 0.6f);
    Color lightOFF = Color.HSVToRGB(0 / 360f, 0, 0f);

    private CarPhysics _carPhysics;


    public bool showGui = true;
    public PlayerStates playerstate;
    public PlayerStates prevplayerstate;
    public Vector3 movement;
    /// <summary>
    /// Streamed to other clients; BrakeLights reads it to choose the rear colour when braking
    /// stops.
    /// </summary>
    public bool LightsAreOn { get; set; }
    /// <summary>
    /// While true, Update restarts the horn clip whenever it has finished; the value is streamed to
    /// other clients.
    /// </summary>
    public bool horny { get; set; }
    public Vector3 spawnPoint;
    public bool starttiming;
    public int intAnimatedParts = 4;
    /// <summary>
    /// Number of most recent laps averaged into avglap; the average is shown only once that many
    /// laps are done.
    /// </summary>
    public int lapstoavg = 3;
    private float m_CurrentTorque;
    /// <summary>
    /// Appended to by FinishLap; the average is taken over its last lapstoavg entries.
    /// </summary>
    [NonSerialized] public System.Collections.Generic.List<double> laptimes = new System.Collections.Generic.List<double>();
    /// <summary>
    /// Last pose received from the owning client; the remote copy is pulled toward it in
    /// OnPhotonSerializeView.
    /// </summary>
    private Vector3 netOriginalPos;
    private Quaternion netOriginalRot = Quaternion.identity;
    private Vector3 predictedFinalPos;

    private GameManager gm;
    /// <summary>
    /// A value of -1 makes the next expected checkpoint (-1 + 1) % n = 0, so a lap can only start
    /// at Checkpoint0.
    /// </summary>
    public int lastCheckpoint = -1;

    [SerializeField] public float m_Downforce = 100f;
    [SerializeField] public int NoOfGears = 5;
    [SerializeField] public float m_RevRangeBoundary = 1f;
    /// <summary>
    /// Speed above which CapSpeed cuts the throttle, in the units of CarPhysics.CurrentSpeed.
    /// </summary>
    [SerializeField] public float m_Topspeed = 200f;


    // Use this for initialization
    private void Awake()
    {
        // Cached in Awake because Start and the event handlers use them. Start also needs a
        // GameManager in the scene for gm.AllCars.
        myRigidbody = GetComponent<Rigidbody>();
        _carPhysics = GetComponent<CarPhysics>();
        gm = FindObjectOfType<GameManager>();
        
    }


    /// <summary>
    /// Sent AllBuffered from the owner's Start, so clients that join later also receive the number.
    /// </summary>
    [PunRPC]
    private void SetPlayerNo(int playaNumber)
    {
        if (PlayerNo != playaNumber)
        {
            PlayerNo = playaNumber;
        }
    }


    /// <summary>
    /// Switches the Light components and the emission of headlight materials whose names start with
    /// frontLight. When a brake-light object is set, it also switches rear materials starting with
    /// rearLight. renderer.materials gives this renderer its own material instances, so other cars
    /// are unaffected.
    /// </summary>
    public void CarLights(bool TurnOn)
    {
        LightsAreOn = TurnOn;
        foreach (Light L in lights)
        {
            L.enabled = TurnOn;
        }
        Renderer renderer = headlightObject.GetComponent<Renderer>();
        foreach (Material mat in renderer.materials)
        {
            if (mat.name.StartsWith("frontLight"))
            {
                if (TurnOn)
                {
                    mat.SetColor("_EmissionColor", headlightOn);
                }
                else
                {
                    mat.SetColor("_EmissionColor", lightOFF);
                }
            }
        }
        if (brakelightObject != null)
        {

            Renderer renderer2 = brakelightObject.GetComponent<Renderer>();
            foreach (Material mat in renderer2.materials)
            {
                if (mat.name.StartsWith("rearLight"))
                {
                    if (TurnOn)
                    {
                        mat.SetColor("_EmissionColor", rearLightOn);
                    }
                    else
                    {
                        mat.SetColor("_EmissionColor", lightOFF);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the car back to grid slot gridSlot for a new mode. It queues four return points in
    /// CarPhysics (here, 50 up, 50 above the slot, the slot), freezes the body and clears timing,
    /// but keeps lapcount, bestlap and laptimes.
    /// </summary>
    [PunRPC]
    private void PrepPlayerNewMode(int gridSlot, double starttime)
    {

        GameObject[] gridslots = GameObject.FindGameObjectsWithTag("GridSlot");
        int id = 0;
        Vector3 gridPos = new Vector3();
        Quaternion gridRot = new Quaternion();
        foreach (GameObject slot in gridslots)
        {
            // Slot numbers come from names such as GridSlot3, which gives 3. A name that fails to
            // parse gives 0 and so matches slot 0. With no match, gridPos stays at the origin.
            int.TryParse(slot.name.Replace("GridSlot", string.Empty), out id);
            if (id == gridSlot)
            {
                gridPos = slot.transform.position;
                gridRot = slot.transform.rotation;
                break;
            }
        }

        _carPhysics.returnpos[0] = transform.position;
        _carPhysics.returnpos[1] = transform.position + Vector3.up*50;
        _carPhysics.returnpos[2] = gridPos + Vector3.up*50;
        _carPhysics.returnpos[3] = gridPos;
        _carPhysics.returnrot = gridRot;
        // Index and timer start at 0, pointing at returnpos[0], which is the car's current
        // position.
        _carPhysics.returnVectorID = 0;
        _carPhysics.returnTimer = 0;

        playerstate = PlayerStates.GridReset;
        // While the state is GridReset, OnPhotonSerializeView skips pose correction; in other
        // states it turns kinematic off again on remote copies.
        myRigidbody.isKinematic = true;
        starttiming = false;
        lastCheckpoint = -1;
        currentlap = 0;
        raceLapCount = 0;
    }

    /// <summary>
    /// The colour travels as the JSON text made by JsonUtility.ToJson in Start and is parsed back
    /// here.
    /// </summary>
    [PunRPC]
    public void SetCarColor(string colorJson)
    {
        var color = JsonUtility.FromJson<Color>(colorJson);
        SetCarColor(color);
    }

    /// <summary>
    /// Tints every material whose name starts with carrosserie on each renderer in carParts; each
    /// entry needs a Renderer.
    /// </summary>
    public void SetCarColor(Color color)
    {
        foreach (GameObject OB in carParts)
        {
            Renderer renderer = OB.GetComponent<Renderer>();
            foreach (Material mat in renderer.materials)
            {
                if (mat.name.StartsWith("carrosserie"))
                {
                    mat.color = color;
                }
            }
        }
    }
    // Use this for initialization
    public void Start()
    {
        // Parents the car under gm.AllCars and starts it at rest with the configured centre of
        // mass; the start position is kept in spawnPoint.
        gameObject.transform.parent = gm.AllCars;
        myRigidbody.isKinematic = false;
        myRigidbody.centerOfMass = m_CentreOfMassOffset;
        myRigidbody.angularVelocity = Vector3.zero;
        myRigidbody.velocity = Vector3.zero;
        spawnPoint = transform.position;
        // Vehicle type and CarPhysics.engineNerfTime follow the name prefix: FRCar gives 2.0,
        // FRVan and FRConve give 2.5, and FRSports gives 3.0.
        if (gameObject.name.StartsWith("FRCar"))
        {
            vehicleType = VehicleTypes.Car;
            _carPhysics.engineNerfTime = 2.0f;
        }
        else if (gameObject.name.StartsWith("FRVan"))
        {
            vehicleType = VehicleTypes.Van;
            _carPhysics.engineNerfTime = 2.5f;

        }
        else if (gameObject.name.StartsWith("FRConve"))
        {
            vehicleType = VehicleTypes.Cruiser;
            _carPhysics.engineNerfTime = 2.5f;
        }
        else if (gameObject.name.StartsWith("FRSports"))
        {
            vehicleType = VehicleTypes.Sports;
            _carPhysics.engineNerfTime = 3.0f;
        }
        // Only the owner broadcasts, and AllBuffered also runs each RPC on this client. RPC names
        // are strings, so renaming SetCarColor, SetPlayerNo or SetPlayerName needs these calls
        // changed too.
        if (photonView.isMine)
        {
            SetCarColor(CarColor);
            photonView.RPC("SetCarColor", PhotonTargets.AllBuffered, JsonUtility.ToJson(CarColor));
            photonView.RPC("SetPlayerNo", PhotonTargets.AllBuffered, PlayerNo);
            photonView.RPC("SetPlayerName", PhotonTargets.AllBuffered, PlayerName);
           
            // Name and view ID go to the shared Photon player under p1 or p2 keys, so a
            // split-screen second car on the same client keeps its own entries.
            Hashtable playerproperties = new Hashtable();

            if (Player2)
            {
                playerproperties.Add("p2name", PlayerName);
                playerproperties.Add("p2viewid", photonView.viewID);
            }
            else
            {
                playerproperties.Add("p1name", PlayerName);
                playerproperties.Add("p1viewid", photonView.viewID);
            }

            PhotonNetwork.player.SetCustomProperties(playerproperties);

        }
        SkyboxDayNightCycle cycle = FindObjectOfType<SkyboxDayNightCycle>();
        // Headlights start on when the sky's TimeOfDay is below 25 or above 80; a
        // SkyboxDayNightCycle must exist in the scene.
        if (cycle.TimeOfDay < 25 || cycle.TimeOfDay > 80)
        {
            CarLights(true);
        }
        
        Checkpoints = GameObject.FindGameObjectsWithTag("Checkpoint");
        numOfCheckpoints = Checkpoints.Length;
        // Invoke finds the method by name, so the string must match EnableCrashSoundPlayer. The
        // crash player stays as configured for the first 2 seconds.
        Invoke("EnableCrashSoundPlayer", 2.0f);
    }


    /// <summary>
    /// Also runs on the owner, since the RPC goes to all, so every client builds the plates from
    /// the same name.
    /// </summary>
    [PunRPC]
    private void SetPlayerName(string playerName)
    {
        PlayerName = playerName;
        SetupPlates();
    }


    /// <summary>
    /// Plate text is the name after Truncate(20), upper-cased, trimmed and reduced to letters only.
    /// For example, "ab c1" becomes "ABC", and a name with no letters leaves the plates blank.
    /// </summary>
    void SetupPlates()
    {
        var newname = PlayerName.Truncate(20);
        newname = newname.ToUpper();
        newname = newname.Trim();
        newname = new string(newname.Where(char.IsLetter).ToArray());
        foreach (TextMesh tm in LicencePlates)
        {
            tm.text = newname;
            SetPlateTextSize(tm, newname.Length);
        }
    }


    /// <summary>
    /// Lengths 9 to 20 map to font sizes from 45 down to 20. Other lengths keep the font size set
    /// earlier, and lengths under 12 keep the earlier scale, including values left from a previous
    /// name.
    /// </summary>
    void SetPlateTextSize(TextMesh tm, int length)
    {
        switch (length)
        {
                case 9: tm.fontSize = 45;
                break;
                case 10: tm.fontSize = 40;
                break;
                case 11: tm.fontSize = 38;
                break;
                case 12: tm.fontSize = 35;
                break;
                case 13: tm.fontSize = 32;
                break;
                case 14: tm.fontSize = 30;
                break;
                case 15: tm.fontSize = 28;
                break;
                case 16: tm.fontSize = 26;
                break;
                case 17: tm.fontSize = 25;
                break;
                case 18: tm.fontSize = 24;
                break;
                case 19: tm.fontSize = 22;
                break;
                case 20: tm.fontSize = 20;
                break;
        }

        var scale = tm.transform.localScale;

        // Long names get a Y scale passed through WithY: 0.09 from 16 letters, and 0.07 from 12 to
        // 15.
        if (length >= 16)
        {
            tm.transform.localScale = scale.WithY(0.09f);
        }else if (length >= 12)
        {
             tm.transform.localScale =scale.WithY(0.07f);
        }
    }


    /// <summary>
    /// Subscriptions are paired with OnDisable so a disabled or destroyed car stops receiving
    /// events; keep both lists in step.
    /// </summary>
    void OnEnable()
    {
        EventManager.Instance.AddListener<ShowMenuEvent>(OnShowMenu);
        EventManager.Instance.AddListener<ResetToTrackEvent>(OnResetToTrack);
        EventManager.Instance.AddListener<ChangeCarEvent>(OnChangeCar);
    }


    void OnDisable()
    {
        EventManager.Instance.RemoveListener<ShowMenuEvent>(OnShowMenu);
        EventManager.Instance.RemoveListener<ResetToTrackEvent>(OnResetToTrack);
        EventManager.Instance.RemoveListener<ChangeCarEvent>(OnChangeCar);
    }

    /// <summary>
    /// Only the owner may network-destroy its car; other clients see it go through Photon.
    /// A split-screen Player2 car stays: the in-game Car page is the first player's choice.
    /// </summary>
    void OnChangeCar(ChangeCarEvent e)
    {
        if (photonView.isMine && !Player2)
        {
            PhotonNetwork.Destroy(photonView);
        }
    }


    /// <summary>
    /// Called only through the Invoke in Start.
    /// </summary>
    void EnableCrashSoundPlayer()
    {
        crashPlayer.enabled = true;
    }

    /// <summary>
    /// Only the owner starts the reset; other clients follow when the streamed state turns to
    /// Reset.
    /// </summary>
    void OnResetToTrack(ResetToTrackEvent e)
    {
        if (photonView.isMine)
        {
            _carPhysics.PrepareToResetCar();
        }
    }

    void OnShowMenu(ShowMenuEvent e)
    {
        // Opening the menu during a race stores Race to restore later, and from any other state
        // changes nothing; closing restores it unless a reset is under way.
        if (e.Show && playerstate == PlayerStates.Race)
        {
            prevplayerstate = playerstate;
            playerstate = PlayerStates.Menu;
        }
        else if (!e.Show && playerstate != PlayerStates.GridReset && playerstate != PlayerStates.Reset)
        {
            playerstate = prevplayerstate;
            prevplayerstate = PlayerStates.Menu;
        }
    }


    /// <summary>
    /// Drawn only on the owner's first-player car while not in the menu. Speed shows carspeed × 2.3
    /// truncated to an integer. RPM is 1000 plus 6000 per unit of Revs, so Revs 0.5 reads 4000.
    /// </summary>
    void OnGUI()
    {
        if (photonView.isMine && showGui && !Player2 && playerstate != PlayerStates.Menu)
        {
            GUI.Box(new Rect(10, Screen.height - 100, 300, 90), "SPEEDO");
            GUI.Label(new Rect(30, Screen.height - 70, 150, 50), "speed = " + (int) (_carPhysics.carspeed * 2.3f) + "mph");
            GUI.Label(new Rect(30, Screen.height - 40, 150, 50), "RPM = " + (int) (_carPhysics.Revs*6000f + 1000));

            GUI.Box(new Rect(Screen.width - 310, Screen.height - 100, 300, 90), "MY STATS");

            // TimeSpan.Minutes drops whole hours, so a 3725-second lap shows as 02:05:000.
            TimeSpan t = TimeSpan.FromSeconds(currentlap);

            // The third field prints milliseconds in three digits, so 1:05.050 shows as "01:05:050".
            string lapText = string.Format("{0:00}:{1:00}:{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
            GUI.Label(new Rect(Screen.width - 290, Screen.height - 70, 280, 50), "current lap = " + lapText);
            // Last and best lap appear only once set above zero; the average appears once lapcount
            // reaches lapstoavg.
            if (lastlap > 0)
            {
                t = TimeSpan.FromSeconds(lastlap);
                lapText = string.Format("{0:00}:{1:00}:{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
                GUI.Label(new Rect(Screen.width - 290, Screen.height - 60, 280, 50), "last lap = " + lapText);
            }
            if (bestlap > 0.0)
            {

                t = TimeSpan.FromSeconds(bestlap);
                lapText = string.Format("{0:00}:{1:00}:{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
                GUI.Label(new Rect(Screen.width - 290, Screen.height - 50, 280, 50), "best lap = " + lapText);
            }
            if (lapcount > 0)
            {
                GUI.Label(new Rect(Screen.width - 290, Screen.height - 40, 280, 50), "laps done = " + lapcount);
            }
            if (lapcount >= lapstoavg)
            {
                t = TimeSpan.FromSeconds(avglap);
                lapText = string.Format("{0:00}:{1:00}:{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
                GUI.Label(new Rect(Screen.width - 290, Screen.height - 30, 280, 50), "average lap = " + lapText);
            }
        }
    }


    // Update is called once per frame
    public void Update()
    {
        // The lap clock runs before the state check, so it keeps counting in the menu and during
        // resets.
        if (starttiming)
        {
            currentlap += Time.deltaTime;
        }
        if (playerstate != PlayerStates.Race) return;
        if (steeringWheel != null)
        {
            // Wheel roll is -120° times turnInput, so turnInput 0.5 gives -60°.
            steeringWheel.transform.localEulerAngles = new Vector3(steeringWheel.transform.localEulerAngles.x,
                    steeringWheel.transform.localEulerAngles.y, -120 * _carPhysics.turnInput);

        }
        if (horny)
        {

            if (!hornPlayer.isPlaying)
            {
                hornPlayer.Play();
            }
        }
        // Below height 20 with x under 50 or z under 70, crashSounds[3] plays unless a clip is
        // already playing, so the array needs at least four clips.
        if (transform.position.y < 20.0f)
        {
            if (transform.position.x < 50 || transform.position.z < 70)
            {

                if (!crashPlayer.isPlaying)
                {
                    crashPlayer.clip = crashSounds[3];
                    crashPlayer.Play();
                }
            }
        }


        CapSpeed();
        _carPhysics.CalculateRevs();
        _carPhysics.GearChanging();
    }



    /// <summary>
    /// Above or at the slip limit, torque drops by 10 × m_TractionControl only while it is
    /// non-negative, so it can end at most one step below zero. Otherwise it rises by the same
    /// step, up to maxMotorTorque.
    /// </summary>
    private void AdjustTorque(float forwardSlip)
    {
        if (forwardSlip >= m_SlipLimit && m_CurrentTorque >= 0)
        {
            m_CurrentTorque -= 10*m_TractionControl;
        }
        else
        {
            m_CurrentTorque += 10*m_TractionControl;
            if (m_CurrentTorque > maxMotorTorque)
            {
                m_CurrentTorque = maxMotorTorque;
            }
        }
    }



    private void CapSpeed()
    {

        if (_carPhysics.CurrentSpeed > m_Topspeed)
        {
            // Only this frame's throttle is zeroed; the car coasts until its speed is back at or
            // below m_Topspeed.
            _carPhysics.accelInput = 0;
        }
    }


    /// <summary>
    /// Checkpoints count only in order. Checkpoint0, the start and finish line, starts the timing
    /// and, after the last checkpoint, ends a lap.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Checkpoint"))
        {
            return;
        }
        int number;
        // Checkpoint7 parses to 7; a name that fails to parse counts as 0, the start line.
        int.TryParse(other.name.Replace("Checkpoint", string.Empty), out number);
        // Only the next checkpoint in sequence counts. With 5 checkpoints, the one after 4 is (4 +
        // 1) % 5 = 0. This runs on every client, for remote copies too.
        if (number != (lastCheckpoint + 1) % numOfCheckpoints)
        {
            return;
        }
        lastCheckpoint = number;
        lastCheckpointTime = PhotonNetwork.time;
        // Intermediate checkpoints stop here; the rest handles the start and finish line.
        if (number != 0)
        {
            return;
        }
        // The first crossing only starts the clock; later ones close the lap before restarting it.
        if (starttiming)
        {
            FinishLap();
        }
        starttiming = true;
        currentlap = 0;
    }


    /// <summary>
    /// Records the lap on every client, but only the owner publishes it and reports race end.
    /// </summary>
    void FinishLap()
    {
        lastlap = currentlap;
        // A bestlap of 0 means unset, so the first lap always becomes the best.
        if (bestlap == 0 || lastlap < bestlap)
        {
            bestlap = lastlap;
        }
        lapcount++;
        raceLapCount++;
        laptimes.Add(lastlap);
        // Mean of the last lapstoavg laps. With 3 and laps 60, 62, 58, 61, it averages 62, 58 and
        // 61 to 60.33; fewer laps give 0.
        avglap = laptimes.Count >= lapstoavg ? laptimes.Skip(laptimes.Count - lapstoavg).Average() : 0;
        if (!photonView.isMine)
        {
            return;
        }
        // First-player keys are unprefixed, such as lastlap, and second-player keys start with p2,
        // unlike the p1 and p2 name keys set in Start.
        string prefix = Player2 ? "p2" : string.Empty;
        Hashtable laps = new Hashtable();
        laps.Add(prefix + "lastlap", lastlap);
        laps.Add(prefix + "bestlap", bestlap);
        laps.Add(prefix + "avglap", avglap);
        PhotonNetwork.player.SetCustomProperties(laps);
        // The equality test matches only the lap that reaches gm.raceModeLaps. The master client
        // gets the mode, network time and name.
        if (gm.currentMode == GameManager.GameMode.Race && raceLapCount == gm.raceModeLaps)
        {
            gm.photonView.RPC("finishGameMode", PhotonTargets.MasterClient, gm.currentMode, PhotonNetwork.time, PlayerName);
        }
    }


    /// <summary>
    /// Rear materials show brake red while braking. On release they fall back to running-light red
    /// if LightsAreOn, or to off, matching CarLights.
    /// </summary>
    public void BrakeLights(bool TurnOn)
    {
        if (brakelightObject != null)
        {

            Renderer renderer2 = brakelightObject.GetComponent<Renderer>();
            foreach (Material mat in renderer2.materials)
            {
                if (mat.name.StartsWith("rearLight"))
                {
                    if (TurnOn)
                    {
                        mat.SetColor("_EmissionColor", brakelightOn);
                    }
                    else if (LightsAreOn)
                    {
                        mat.SetColor("_EmissionColor", rearLightOn);
                    }
                    else
                    {
                        mat.SetColor("_EmissionColor", lightOFF);
                    }
                }
            }
        }
    }


    public void LateUpdate()
    {
    }


    /// <summary>
    /// The owner writes nine values and other clients read them in the same order, so any change to
    /// one side must match the other.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // Handbrake is sent as a throttle of -2, which the reader turns back into handbrake on
            // with zero throttle. A real throttle of -2 would read as handbrake.
            if (_carPhysics.handbrake)
            {
                stream.SendNext(-2f);
            }
            else
            {
                stream.SendNext(_carPhysics.accelInput);
            }
            stream.SendNext(_carPhysics.turnInput);
            stream.SendNext(horny);
            stream.SendNext(LightsAreOn);
            stream.SendNext(myRigidbody.position);
            stream.SendNext(myRigidbody.rotation);
            stream.SendNext(_carPhysics.posVelocity);
            stream.SendNext(_carPhysics.rotvelocity);
            stream.SendNext(playerstate);
        }
        else
        {
            _carPhysics.accelInput = (float) stream.ReceiveNext();
            if (_carPhysics.accelInput == -2f)
            {
                _carPhysics.handbrake = true;
                _carPhysics.accelInput = 0.0f;
            }
            else
            {
                _carPhysics.handbrake = false;
            }
            _carPhysics.turnInput = (float) stream.ReceiveNext();
            horny = (bool) stream.ReceiveNext();
            bool newLights = (bool) stream.ReceiveNext();
            netOriginalPos = (Vector3) stream.ReceiveNext();
            netOriginalRot = (Quaternion) stream.ReceiveNext();
            _carPhysics.posVelocity = (Vector3) stream.ReceiveNext();
            _carPhysics.rotvelocity = (Vector3) stream.ReceiveNext();
            PlayerStates newState = (PlayerStates) stream.ReceiveNext();

            // A change to Reset calls CarPhysics.PrepareToResetCar locally instead of copying the
            // state.
            if (newState == PlayerStates.Reset && playerstate != PlayerStates.Reset)
            {
                _carPhysics.PrepareToResetCar();
            }
            else
            {
                playerstate = newState;
            }

            // Lights are rebuilt only when the value changes, not on every packet.
            if (newLights != LightsAreOn)
            {
                CarLights(newLights);
            }


            Vector3 posError = myRigidbody.position - netOriginalPos;
            float sqrDistance = posError.sqrMagnitude;
            float angleError = Quaternion.Angle(myRigidbody.rotation, netOriginalRot);

                // Pose correction is skipped during Reset and GridReset; in other states the body
                // is made non-kinematic again.
                if (playerstate != PlayerStates.Reset && playerstate != PlayerStates.GridReset)
                {
                    if (myRigidbody.isKinematic)
                    {
                        myRigidbody.isKinematic = false;
                    }
                    // Position error is squared. Over 4 (more than 2 units) snaps, over 0.5 (about
                    // 0.71 units) steps 0.5 units, and smaller errors step 0.02 units per packet.
                    if (Mathf.Abs(sqrDistance) > 4)
                        myRigidbody.MovePosition(netOriginalPos);
                        else if (Mathf.Abs(sqrDistance) > 0.5f)
                            myRigidbody.MovePosition(Vector3.MoveTowards(myRigidbody.position, netOriginalPos, 0.5f));
                        else
                            myRigidbody.MovePosition(Vector3.MoveTowards(myRigidbody.position, netOriginalPos, 0.02f));

                    // Rotation snaps when the angle error is over 10°. Otherwise it steps 0.5° or
                    // 0.02°, chosen by the position error, not the angle.
                    if (angleError > 10f)
                        myRigidbody.MoveRotation(netOriginalRot);
                    else if (Mathf.Abs(sqrDistance) > 0.5f)
                        myRigidbody.MoveRotation(Quaternion.RotateTowards(myRigidbody.rotation, netOriginalRot, 0.5f));
                    else
                        myRigidbody.MoveRotation(Quaternion.RotateTowards(myRigidbody.rotation, netOriginalRot, 0.02f));

                }
            // Streamed velocities are applied in every state, including resets.
            myRigidbody.velocity = _carPhysics.posVelocity;
            myRigidbody.angularVelocity = _carPhysics.rotvelocity;
        }
    }
}
