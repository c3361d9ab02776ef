/*
 * Connects the player to Photon either online or in offline mode, taking the name from a Session
 * object that persists across scenes. Online, it joins a random room and creates one when none can
 * be joined. Once in a room, it sets the skybox time of day, opens the car choice panel and calls
 * SpawnPlayer. Join and leave notices appear at the bottom of the screen for five seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Borodar.FarlandSkies.CloudyCrownPro;

public partial class RandomMatchMaker : Photon.PunBehaviour
{
	public GameObject camrig;
	public GameObject p2camrig;
	public string playerName = "Player1";
	public string player2Name = "Player1";
	public string car2Type = "FRNewCar";
	public bool onlineMode = false;
	public bool splitscreenMode = false;
	private int MaxPlayersPerRoom = 10;
	public string newplayermsg = string.Empty;
	/// <summary>
	/// OnGUI draws newplayermsg while Time.time is below this value, and the connect and disconnect
	/// callbacks push it five seconds ahead.
	/// </summary>
	public float displayuntil = 0.0f;
	private int Spawn;
	private Vector3 spawnLoc;
	private Quaternion spawnRot;
	public bool daynightcycleon = true;
	public InputField nameInput;
	public InputField name2Input;
	public Text verText;
	public Text verWarningText;
	public GameObject VersionPanel;
	public GameObject ChooseCarPanel;
	public Text buttonText;
	private string _urlLINK = "https://game.example/racers";
    private const string _url = "https://game.example/racers/version.txt";
    private const string _urlM = "https://game.example/racers/motd.txt";

    IXVITOR.FR.Session _session;

    void Awake()
    {
        _session = GetSession();
    }

    IXVITOR.FR.Session GetSession()
    {
        var session = FindObjectOfType<IXVITOR.FR.Session>();
        // When no Session object exists, a new one is built with fixed developer values, so setup
        // still has a name and a car to use.
        if (session == null)
        {
            Debug.Log("No session found: creating developer session");
            session = (new GameObject()).AddComponent<IXVITOR.FR.Session>();
            session.name = "Session";
            session.PlayerName = "Developer";
            session.CarType = "FRCar";
            session.CarColor = Color.green;
        }
        return session;
    }
		
	void Start ()
	{			
        StartSession();
	}

    void StartSession()
    {
        playerName = _session.PlayerName;
        SetOnlineMode(_session.Online);
    }
	
	void OnGUI() 
	{
		if (Time.time < displayuntil)
		{
			GUI.Box(new Rect(Screen.width / 2 - 160, Screen.height - 50, 320, 40), string.Empty);
			GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height - 40, 300, 20), newplayermsg);
		}
	}
	public void OpenWebPage()
	{
		Application.OpenURL(_urlLINK);
	}
	public void SetNamePref()
	{
		playerName = nameInput.text;
		print ("Name = " + playerName);
		IXVITOR.FR.PlayerPrefsManager.PlayerName = playerName;
		PlayerPrefs.Save ();
	}
	public void SetName2Pref()
	{
		player2Name = name2Input.text;
		print ("Name = " + player2Name);
		PlayerPrefs.SetString ("Player2Name",player2Name);
		PlayerPrefs.Save ();
	}
	public void SetCar2Type(string car)
	{
		car2Type = car;
		SpawnPlayer2 ();
	}
	public void SetOnlineMode(bool online)
	{
		onlineMode = online;
		string name = playerName;
		// In split-screen mode both names are joined, so "P1" and "P2" become "P1 + P2", and this
		// single Photon player name stands for both players.
		if(splitscreenMode)
		{
			name = name + " + " + player2Name;
		}
		// Any existing connection is dropped first, so switching modes starts from a disconnected
		// state.
		if (PhotonNetwork.connected) 
		{
			PhotonNetwork.Disconnect ();
		}

		if (onlineMode) 
		{
			PhotonNetwork.ConnectUsingSettings (IXVITOR.FR.About.NetVersion.ToString());
            PhotonNetwork.playerName = name;
        } 
		else
		{
			// In offline mode CreateRoom needs no server, so OnJoinedRoom still runs and spawns
			// the player.
			PhotonNetwork.offlineMode = true;
			PhotonNetwork.CreateRoom (null);
            PhotonNetwork.playerName = name;
        }
	}
	
	void  OnApplicationQuit()
	{
		PhotonNetwork.Disconnect();
	}

	
	/// <summary>
	/// When the lobby is joined, any open room is tried; if that fails, OnPhotonRandomJoinFailed
	/// creates a room capped at MaxPlayersPerRoom.
	/// </summary>
	public override void OnJoinedLobby()
	{
		PhotonNetwork.JoinRandomRoom();
	}
	
	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		base.OnPhotonPlayerConnected(newPlayer);
		
		newplayermsg = newPlayer.NickName + " has joined the game!";
		displayuntil = Time.time + 5.0f;
	}
	
	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		base.OnPhotonPlayerDisconnected(otherPlayer);

		
		newplayermsg = otherPlayer.NickName + " has left the game!";
		displayuntil = Time.time + 5.0f;
	}

	void OnPhotonRandomJoinFailed()
	{
        Debug.Log("Can't join random room!");
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = (byte)MaxPlayersPerRoom;
        PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default);
	}
	
	public override void  OnJoinedRoom()
	{
		SkyboxDayNightCycle sdaynightcycle = FindObjectOfType<SkyboxDayNightCycle>();
		if(!PhotonNetwork.offlineMode&&daynightcycleon)
		{
			// PhotonNetwork.time is shared server time, so every client gets the same sky phase.
			// With a 1200-second day, 30000 s gives 25.0, whose fraction maps to TimeOfDay 0, and
			// 30600 s gives 25.5, which maps to TimeOfDay 50.
			double StimeOfDayD = PhotonNetwork.time;
			print("s time = " + StimeOfDayD);
			StimeOfDayD = StimeOfDayD/ sdaynightcycle.SecondsInAFullDay;
			print("s time divided = " + StimeOfDayD);
			sdaynightcycle.TimeOfDay = ((float)StimeOfDayD%1.0f)*100f;
			print("s time of day = " + sdaynightcycle.TimeOfDay);
		}
		else
		{
			// Offline, or with the cycle turned off, the sky starts at a fixed time of day of 36.
			sdaynightcycle.TimeOfDay = 36f;
		}
		sdaynightcycle.StartTime = daynightcycleon;
		
		sdaynightcycle.QuickLightCheck();
		ChooseCarPanel.SetActive (true);
		SpawnPlayer ();
	}
}
