/*
 * Runs a networked driving session: it sets up the in-game menu, applies draw distance, lets
 * players challenge each other to races through RPCs to the master client with a majority vote,
 * and times each race from countdown to result. The master owns the mode timers, votes and results
 * and streams them to other clients in OnPhotonSerializeView. About once a second Update rebuilds
 * one of three leaderboards from each car's Photon custom properties, taking best, last and
 * average laps in turn. OnGUI draws the banners and boards from this state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXVITOR.FR;
using XboxCtrlrInput;

public class GameManager : Photon.PunBehaviour {
	public enum GameMode {
		Driving,
		Race,
		Zombie,
		Taxi
	};
	private enum StatToUpdate {
		Bestlap,
		Lastlap,
		Avglap
	};
	
	/// <summary>
	/// Scratch table for whichever leaderboard is being rebuilt, keyed by display name and holding
	/// a time or a race score; it is cleared on every stats pass.
	/// </summary>
	private readonly Dictionary<string, double> bestlaps = new Dictionary<string, double>();
	/// <summary>
	/// Race finish times measured from the start, keyed by player name; cleared when a new mode is
	/// prepared and sorted to pick the winner.
	/// </summary>
	private readonly Dictionary<string,double> oneLapResult = new Dictionary<string, double>();
	// extract info
	private readonly List<string> bestLapToshow = new List<string>();
	private readonly List<string> lastLapToshow = new List<string>();
	private readonly List<string> bestAvgToshow = new List<string>();


    public GameObject PreMenu;
    GameObject _goMainMenu;
    MainMenu _mainMenu;

	private double updateStatsTimer = 0;
	public bool showGui = false;
    public bool smoothNetPos = true;
	/// <summary>
	/// Starting at -50 puts these times well in the past, so checks such as lastModeTime + 10 &lt;
	/// now already pass on the first frame.
	/// </summary>
	public double lastModeTime = -50;
	public double startModeTime = -50;
	public double endModeTime = -50;
	public double expireModeTime = 0;
	public double resultDisplayTime = -50;
	/// <summary>
	/// Car count copied from AllCars' children on each stats pass; it decides whether a challenge
	/// needs a vote and how many votes win it.
	/// </summary>
	private int playerCount = 0;
	private string gameModeResult = string.Empty;
	private string voteRequest = string.Empty;
	public double voteuntilTime = 0;
	private int modeVotes = 0;
	private int voteModeLaps = 1;
	public int raceModeLaps = 1;
	/// <summary>
	/// Network time of this player's last challenge or vote; it throttles key presses and shows
	/// whether this player has voted in the open window.
	/// </summary>
	private double myLastVoteTime = 0;
	private bool startEndMode = false;
	public bool showChangeCar = false;
	public Transform AllCars;
	private RandomMatchMaker rm;
	private StatToUpdate stattodo = StatToUpdate.Lastlap;
	public bool showNames = false;
	private int snowmen;
	private int snowmenkilled = 0;
	private double snowmankillermsgtime = -50;
	// game modes
	public GameMode currentMode = GameMode.Driving;
	public GameMode voteMode = GameMode.Driving;

	
	void Awake() {
	}
	void Start () {
		rm = gameObject.GetComponent<RandomMatchMaker>();
		// Snowmen are counted only here, so ones created later are not part of the total that
		// SnowManKilled compares against.
		snowmen = GameObject.FindGameObjectsWithTag("Snowman").Length;
        showGui = false;
        if (rm.splitscreenMode) showNames = false;
        SetupMenu();
	    ApplyGameOptions();
    }

    #region subscribe

    void OnEnable()
    {
        EventManager.Instance.AddListener<ShowMenuEvent>(OnShowMenu);
        EventManager.Instance.AddListener<ChangeCarEvent>(OnChangeCar);
	    EventManager.Instance.AddListener<GameOptionsEvent>(OnGameOptions);
    }

	void OnDisable()
    {
        EventManager.Instance.RemoveListener<ShowMenuEvent>(OnShowMenu);
        EventManager.Instance.RemoveListener<ChangeCarEvent>(OnChangeCar);
	    EventManager.Instance.RemoveListener<GameOptionsEvent>(OnGameOptions);
    }

    #endregion

    private void OnGameOptions(GameOptionsEvent e)
    {
        ApplyGameOptions();
    }

    private void ApplyGameOptions()
    {
        SetDrawDistance();
    }

    private void SetDrawDistance()
    {
        int drawDistanceIndex = PlayerPrefsManager.DrawDistance;
        // For example, index 1 gives every camera tagged MainCamera a far clip of 750; the stored
        // index must fall within the three entries of DrawDistances.
        DrawDistance drawDistance = DrawDistances.Get()[drawDistanceIndex];
        Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
        foreach (Camera camera in cameras)
        {
            if (camera.tag == "MainCamera") {
                camera.farClipPlane = drawDistance.FarClipPlane;
            }
        }
    }

    private void SetupMenu()
    {
        GameObject goUI = GameObject.Find(@"/UI");

        if (goUI == null)
        {
            goUI = new GameObject("UI");
        }
        
        _goMainMenu = Instantiate(PreMenu);
        _goMainMenu.name = "Menu";
        _goMainMenu.transform.SetParent(goUI.transform);
        _mainMenu = _goMainMenu.GetComponentInChildren<MainMenu>();
        _mainMenu.SetInGameMode();
        _goMainMenu.SetActive(false);
    }

    void OnChangeCar(ChangeCarEvent e)
    {
        rm.SpawnPlayer();
    }

    void OnShowMenu(ShowMenuEvent e)
    {
        if (e.Show)
            {
                _goMainMenu.SetActive(true);
                Cursor.visible = true;
            }
            else
            {
                _goMainMenu.SetActive(false);
            }
    }

    public void SnowManKilled()
    {
        snowmenkilled++;
        print("snowmen killed = " + snowmenkilled);
        // When kills reach the count taken in Start, the counter restarts and a banner shows for
        // 10 seconds of network time.
        if (snowmenkilled >= snowmen)
        {
            snowmenkilled = 0;
            snowmankillermsgtime = PhotonNetwork.time + 10;
        }
    }

	void Update() {
		// update all the car stats
		updateStatsTimer += Time.deltaTime;
		if (updateStatsTimer > 1) {
			updatesessionstats();
			updateStatsTimer = 0;
		}
		
		// Only the master client ends or expires modes; other clients get the outcome through
		// OnPhotonSerializeView.
		if(PhotonNetwork.isMasterClient) {
			// endModeTime falls two seconds after the first finish report, so finishes reported
			// within that gap are still recorded before the winner is chosen.
			if(startEndMode && endModeTime < PhotonNetwork.time) {
				startEndMode = false;
				lastModeTime = PhotonNetwork.time;
				// show the results for 10 seconds
				if(currentMode == GameMode.Race) get1lapResults();
				currentMode = GameMode.Driving;
				raceModeLaps = 1;
				lastModeTime = PhotonNetwork.time;
				startModeTime = PhotonNetwork.time;
			}
			// Caps any mode at 300 seconds after its start. If the race ended just above, the mode
			// is already Driving and this check is skipped.
			if(currentMode != GameMode.Driving && expireModeTime < PhotonNetwork.time) {
				currentMode = GameMode.Driving;
				lastModeTime = PhotonNetwork.time;
				startModeTime = PhotonNetwork.time;
				resultDisplayTime = PhotonNetwork.time+10;
				gameModeResult = "The game mode has expired, back to driving!";
			}
		}
		
		// anyone can start a new race
		if(currentMode == GameMode.Driving && (lastModeTime+10) < PhotonNetwork.time && myLastVoteTime + 2 < PhotonNetwork.time && voteuntilTime<PhotonNetwork.time) {
			// A challenge needs Driving mode, 10 seconds since the last mode change, 2 seconds
			// since this player's own last challenge or vote, and no open vote window. Key 1 asks
			// for a one-lap race and key 2 for a two-lap race.
			if(Input.GetKeyUp(KeyCode.Alpha1) || Input.GetKeyUp(KeyCode.Keypad1))
			{
				photonView.RPC("requestNewMode", PhotonTargets.MasterClient, GameMode.Race, PhotonNetwork.playerName, 1);
				myLastVoteTime = PhotonNetwork.time;
                // In split screen the requester also sends a vote right away, so when a window was
                // opened the master's count goes from the 1 set by requestNewMode to 2.
                if (rm.splitscreenMode)
                {
                    photonView.RPC("submitVote", PhotonTargets.MasterClient);
                }
			}
			if(Input.GetKeyUp(KeyCode.Alpha2) || Input.GetKeyUp(KeyCode.Keypad2))
			{
				photonView.RPC("requestNewMode", PhotonTargets.MasterClient, GameMode.Race, PhotonNetwork.playerName, 2);
				myLastVoteTime = PhotonNetwork.time;
                if (rm.splitscreenMode)
                {
                    photonView.RPC("submitVote", PhotonTargets.MasterClient);
                }
			}
		}
		if(!rm.splitscreenMode && Input.GetKeyUp(KeyCode.N))
		{
			showNames = !showNames;
		}
        // myLastVoteTime + 12 < voteuntilTime holds only if this player has not challenged or
        // voted since the window opened. For example, a window opened at 100 ends at 110; a vote
        // at 103 gives 115, which blocks a second vote, and the challenger's own time of 100 gives
        // 112.
        if (currentMode == GameMode.Driving && myLastVoteTime + 12 < voteuntilTime && voteuntilTime > PhotonNetwork.time)
        {
            if (Input.GetKeyDown(KeyCode.Y) || XCI.GetButtonDown(XboxButton.Y))
            {
                photonView.RPC("submitVote", PhotonTargets.MasterClient);
                myLastVoteTime = PhotonNetwork.time;
            }
        }
    }
	
	/// <summary>
	/// Runs on the master. A vote is counted only while in Driving mode and inside the window, and
	/// the mode starts on a strict majority of playerCount. For example, with 3 cars 2 votes beat
	/// 1.5, while 4 cars need 3.
	/// </summary>
	[PunRPC]
	private void submitVote() {
		if(currentMode == GameMode.Driving && voteuntilTime > PhotonNetwork.time) modeVotes++;
		
		if(modeVotes > (playerCount/2.0f)) {
			currentMode = voteMode;
			raceModeLaps = voteModeLaps;
			modeVotes = 0; // a vote that arrives after the start counts for no new race
			prepNewMode(); // tells everyone to start
		}
	}
	
	/// <summary>
	/// Runs on the master with the same 10-second cooldown the sender checks. With more than one
	/// car it opens a 10-second vote window that counts the challenger as the first vote; a lone
	/// player's mode starts straight away.
	/// </summary>
	[PunRPC]
	private void requestNewMode(GameMode newMode, string name, int laps) {
		if(currentMode == GameMode.Driving && (lastModeTime+10) < PhotonNetwork.time) {
			if(playerCount > 1) {
				voteRequest = name +" has challenged everyone to a " + laps + " lap " + newMode;
				voteuntilTime = PhotonNetwork.time+10;
				voteMode = newMode;
				voteModeLaps = laps;
				modeVotes = 1; // already one vote is challenger
			} else {
				currentMode = newMode;
				raceModeLaps = laps;
				prepNewMode();
			}
		}
	}
	
	private void prepNewMode() {
		if(PhotonNetwork.isMasterClient) {
			oneLapResult.Clear();
			// put them in a random order and then start the race
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
			// Fisher–Yates shuffle in place: the integer Range excludes its upper bound, so r runs
			// from 0 to i inclusive.
			for (int i = players.Length - 1; i > 0; i--)
			{
				int r = UnityEngine.Random.Range(0,i+1);
				GameObject tmp = players[i];
				players[i] = players[r];
				players[r] = tmp;
			}
			int cnt=1;
			// Every player gets the same start time, 12 seconds ahead, and start slots are
			// numbered from 1 in shuffled order.
			startModeTime = PhotonNetwork.time + 12;
			expireModeTime = startModeTime + 300;
			foreach(GameObject player in players) {
				PhotonView pv = player.GetComponent<PhotonView>();
				pv.RPC("PrepPlayerNewMode", PhotonTargets.All, cnt, startModeTime);
				cnt++;
			}
		}
	}
    
	/// <summary>
	/// lapTime is reduced by startModeTime, so a finish at 1062.5 after a start at 1000 records
	/// 62.5. Reports for a mode other than the current one are ignored, and Dictionary.Add throws
	/// if the same name is reported twice.
	/// </summary>
	[PunRPC]
	void finishGameMode(GameMode theMode, double lapTime, string PName) {
		if(currentMode == theMode) {
			lapTime -= startModeTime;
			oneLapResult.Add(PName,lapTime);	
			if(!startEndMode) {
				startEndMode = true;
				endModeTime = PhotonNetwork.time + 2;
			} 
		}
	}
	
	/// <summary>
	/// The lowest recorded time wins. With no results the message stays as it was, yet it is still
	/// shown for 10 seconds.
	/// </summary>
	private void get1lapResults() {
		int showResults = 1;
		int counter = 0;
        IOrderedEnumerable<KeyValuePair<string, double>> sorted = from pair in oneLapResult orderby pair.Value ascending select pair;
        
		foreach(var resultPair in sorted ) {
			if(counter < showResults)gameModeResult = "The '" + raceModeLaps + " Lap Race' winner is " + resultPair.Key.ToUpper();
			counter++;
		}
		resultDisplayTime = PhotonNetwork.time+10;
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Write order and read order must match field for field. Only the master writes, so its
		// timers, votes and results overwrite the local copies on other clients.
		if (stream.isWriting && PhotonNetwork.isMasterClient)
		{
			stream.SendNext(currentMode);
			stream.SendNext(startModeTime);
			stream.SendNext(endModeTime);
			stream.SendNext(lastModeTime);
			stream.SendNext(resultDisplayTime);
			stream.SendNext(gameModeResult);
			stream.SendNext(raceModeLaps);
			stream.SendNext(voteuntilTime);
			stream.SendNext(voteRequest);
		}
		else
		{
			currentMode = (GameMode) stream.ReceiveNext();
			startModeTime = (double) stream.ReceiveNext();
			endModeTime = (double) stream.ReceiveNext();
			lastModeTime = (double) stream.ReceiveNext();
			resultDisplayTime = (double) stream.ReceiveNext();
			gameModeResult = (string) stream.ReceiveNext();
			raceModeLaps = (int) stream.ReceiveNext();
			voteuntilTime = (double) stream.ReceiveNext();
			voteRequest = (string) stream.ReceiveNext();
		}
	}
	
	/// <summary>
	/// Rebuilds one leaderboard per call in the order Bestlap, Lastlap, Avglap, so each board
	/// refreshes about every three seconds. A split-screen owner publishes the second player's
	/// values under keys prefixed p2, and the car's view ID picks which set to read.
	/// </summary>
	private void updatesessionstats() {
		playerCount = AllCars.childCount;
		bestlaps.Clear();
		foreach(Transform child in AllCars) {
			string pname;
			Double foundTime = 0;
			ExitGames.Client.Photon.Hashtable myProperties = child.GetComponent<PhotonView>().owner.CustomProperties;
			int vid = child.GetComponent<PhotonView>().viewID;
			if(currentMode == GameMode.Race && stattodo == StatToUpdate.Lastlap) {
				// race mode counts a players last lap differently
			} else if(myProperties["lastlap"] == null) { continue; }
			// An empty prefix reads first-player keys such as lastlap, while p2 reads p2lastlap;
			// cars matching neither view ID are skipped.
			string whichplayer = string.Empty;
			if(myProperties["p2name"] != null) {
				if(vid == (int)myProperties["p2viewid"]) {
					whichplayer = "p2";
					pname = (string)myProperties["p2name"];
					if(myProperties["p2lastlap"] == null) { continue; }
				} else if(vid == (int)myProperties["p1viewid"]) {
					whichplayer = "";
					pname = (string)myProperties["p1name"];
				} else {
					continue;
				}
			}else if(vid == (int)myProperties["p1viewid"]) {
				whichplayer = "";
				pname = (string)myProperties["p1name"];
			} else {
				continue;
			}
			if(stattodo == StatToUpdate.Bestlap) {
				foundTime = (double)myProperties[whichplayer+"bestlap"];
			} else if(stattodo == StatToUpdate.Lastlap) {
				if(currentMode == GameMode.Race) {
					cardrive cd = child.GetComponent<cardrive>();
					// Race score is the negative of laps*10000 + checkpoint*1000, plus the seconds
					// from the start to reaching that checkpoint. An ascending sort then ranks
					// progress first and earlier arrival next; for example, 2 laps and checkpoint
					// 3 reached at 45 s gives -22955. A car with no progress scores
					// expireModeTime, and the board hides that value.
					foundTime = cd.raceLapCount*10000 + (cd.lastCheckpoint*1000);
					if(foundTime>0) {
						foundTime *= -1;
						foundTime += Mathf.Max(0,(float)(cd.lastCheckpointTime - startModeTime));
					} else {
						foundTime = expireModeTime;
					}
				} else {
					foundTime = (double)myProperties[whichplayer+"lastlap"];
				
					// we may have left so throw it away
					if(foundTime > 5 && foundTime + 3 < child.GetComponent<cardrive>().currentlap) {
						foundTime = child.GetComponent<cardrive>().currentlap;
					}
				}
			} else if(stattodo == StatToUpdate.Avglap) {
				foundTime = (double)myProperties[whichplayer+"avglap"];
			}
			if(foundTime>0 || currentMode == GameMode.Race) {
				// The local car gets a ** prefix, which the board code uses to list this player at
				// any rank.
				if(child.GetComponent<PhotonView>().isMine) pname = "** " + pname;
				string origname = pname;
				int counter = 1;
				// Duplicate display names get the view ID times a counter appended until unique;
				// for example, view 1001 gives "Name (1001)" and then "Name (2002)".
				while(bestlaps.ContainsKey(pname)) {
					pname = origname + " (" + (vid *counter) + ")";
					counter++;
				}
				bestlaps.Add(pname,foundTime);
			}
		}
		// Boards show the top five plus the local car at any rank, with a dashed line before it
		// when it sits at rank seven or lower.
		int limitlist = 5;
		int indx=0;
        var sorted = from pair in bestlaps orderby pair.Value ascending select pair;

        if (stattodo == StatToUpdate.Bestlap) {
			bestLapToshow.Clear();
			foreach(var player in sorted ) {
				TimeSpan t = TimeSpan.FromSeconds(player.Value);
				string formatTimeSpan = string.Format("{0:00}:{1:00}:{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
				if(player.Key.StartsWith("** ")) {
					if(indx>limitlist) bestLapToshow.Add("   -------------");
					bestLapToshow.Add((indx + 1) + ". "  + player.Key + " = " + formatTimeSpan);
				} else if(indx < limitlist) bestLapToshow.Add((indx + 1) + ". "  + player.Key + " = " + formatTimeSpan);
				indx++;
			}
			stattodo = StatToUpdate.Lastlap;
		} else if(stattodo == StatToUpdate.Lastlap) {
			lastLapToshow.Clear();
			foreach(var player in sorted ) {
				if(currentMode == GameMode.Race) {
					if(player.Value < expireModeTime) {
						if(player.Key.StartsWith("** ")) {
							if(indx>limitlist) lastLapToshow.Add("   -------------");
							lastLapToshow.Add((indx + 1) + ". "  + player.Key);
						} else if(indx < limitlist) lastLapToshow.Add((indx + 1) + ". "  + player.Key);
					}
				} else {
					TimeSpan t = TimeSpan.FromSeconds(player.Value);
					string formatTimeSpan = string.Format("{0:00}:{1:00}:{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
					if(player.Key.StartsWith("** ")) {
						if(indx>limitlist) lastLapToshow.Add("   -------------");
						lastLapToshow.Add((indx + 1) + ". "  + player.Key + " = " + formatTimeSpan);
					} else if(indx < limitlist) lastLapToshow.Add((indx + 1) + ". "  + player.Key + " = " + formatTimeSpan);
				}
				indx++;
			}
			stattodo = StatToUpdate.Avglap;
		} else if(stattodo == StatToUpdate.Avglap) {
			bestAvgToshow.Clear();
			foreach(var player in sorted ) {
				TimeSpan t = TimeSpan.FromSeconds(player.Value);
				string formatTimeSpan = string.Format("{0:00}:{1:00}:{2:000}", t.Minutes, t.Seconds, t.Milliseconds);
				if(player.Key.StartsWith("** ")) {
					if(indx>limitlist) bestAvgToshow.Add("   -------------");
					bestAvgToshow.Add((indx + 1) + ". "  + player.Key + " = " + formatTimeSpan);
				} else if(indx < limitlist) bestAvgToshow.Add((indx + 1) + ". "  + player.Key + " = " + formatTimeSpan);
				indx++;
			}
			stattodo = StatToUpdate.Bestlap;
		}
	}

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Banners are exclusive in priority order: race result, then the countdown until 2 seconds
    /// after the start, then the vote prompt. The snowman banner is drawn independently below them.
    /// </summary>
    void OnGUI()
    {
        if (PhotonNetwork.connected)
        {
            if (PhotonNetwork.time > 0)
            {
                if (resultDisplayTime > PhotonNetwork.time)
                {
                    GUI.Box(new Rect((Screen.width / 2) - 250, 120, 500, 60), "RACE RESULT");
                    GUI.Label(new Rect((Screen.width / 2) - 230, 140, 460, 50), gameModeResult);
                }
                else if (startModeTime + 2 > PhotonNetwork.time)
                {
                    GUI.Box(new Rect((Screen.width / 2) - 250, 120, 500, 60), "CHALLENGE ACCEPTED");
                    // Whole seconds left, truncated. In the last second before the start count is
                    // 0 and only the box is drawn; GO then shows for two seconds.
                    int count = (int) (startModeTime - PhotonNetwork.time);
                    if (count > 0)
                    {
                        GUI.Label(new Rect((Screen.width / 2) - 230, 140, 460, 50), raceModeLaps + " lap " + currentMode +
                                                                                    " will begin in " + count + "s");
                    }
                    else if (startModeTime < PhotonNetwork.time)
                    {
                        GUI.Label(new Rect((Screen.width / 2) - 230, 140, 460, 50), "GO!  GO!  GO!  GO!  GO!");
                    }
                }
                else if (voteuntilTime > PhotonNetwork.time)
                {
                    GUI.Box(new Rect((Screen.width / 2) - 250, 120, 500, 60), "A NEW CHALLENGE ISSUED!");
                    GUI.Label(new Rect((Screen.width / 2) - 230, 140, 460, 50), voteRequest);
                    if (myLastVoteTime + 12 < voteuntilTime)
                    {
                        GUI.Label(new Rect((Screen.width / 2) - 230, 150, 460, 50), "Press Y to accept challenge!");
                    }
                    else
                    {
                        GUI.Label(new Rect((Screen.width / 2) - 230, 150, 460, 50),
                            "You have accepted - waiting for other votes.");
                    }
                }
                if (snowmankillermsgtime > PhotonNetwork.time)
                {
                    GUI.Box(new Rect((Screen.width / 2) - 250, 160, 500, 60), "SNOWMAN KILLER");
                    GUI.Label(new Rect((Screen.width / 2) - 230, 180, 460, 50), "You have destroyed all the snowmen. BAH HUMBUG!");
                }
            }

            // Boards are drawn only while showGui is set and the menu is hidden; each box grows 20
            // pixels per row from a 50-pixel base.
            if (showGui  &&  !_mainMenu.isActiveAndEnabled)
            {
                int header = 5;
                string title = "CURRENT FASTEST";
                if (currentMode == GameMode.Race) title = "RACE CHECKPOINT LEADERS";

                GUI.Box(new Rect(10, header + 10, 270, 50 + (20 * lastLapToshow.Count)), title);
                int listY = 50 + header;
                if (lastLapToshow.Count > 0)
                {
                    for (int i = 0; i < lastLapToshow.Count; i++)
                    {
                        GUI.Label(new Rect(15, listY, 260, 20), lastLapToshow[i]);
                        listY += 20;
                    }
                }

                GUI.Box(new Rect((Screen.width / 2) - 135, header + 10, 270, 50 + (20 * bestLapToshow.Count)), "BEST LAPS");
                listY = 50 + header;
                if (bestLapToshow.Count > 0)
                {
                    for (int i = 0; i < bestLapToshow.Count; i++)
                    {
                        GUI.Label(new Rect((Screen.width / 2) - 130, listY, 260, 20), bestLapToshow[i]);
                        listY += 20;
                    }
                }

                GUI.Box(new Rect(Screen.width - 280, header + 10, 270, 50 + (20 * bestAvgToshow.Count)), "AVG LAST 3 LAPS");
                listY = 50 + header;
                if (bestAvgToshow.Count > 0)
                {
                    for (int i = 0; i < bestAvgToshow.Count; i++)
                    {
                        GUI.Label(new Rect(Screen.width - 275, listY, 260, 20), bestAvgToshow[i]);
                        listY += 20;
                    }
                }
            }
        }
    }
}
