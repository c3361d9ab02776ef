/*
 * Drives the example game end to end through Game, which feeds text commands such as key, wait,
 * click, pad and stick to the host and returns what show then prints. Each test then checks the
 * scene, the network state, the car's components and PlayerPrefs. Most tests enter the game
 * through Game.Driving, which walks from the splash through the menu offline; the rest build their
 * own Game or reset the world by hand. All tests share one static world and one prefs file, and
 * the assembly setting runs them one at a time.
 */
using System.Linq;
using Borodar.FarlandSkies.CloudyCrownPro;
using IXVITOR.FR;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Looked up again on each read, so it finds the manager of whatever scene is loaded at that
    /// moment.
    /// </summary>
    static GameManager Manager { get { return Object.FindObjectOfType<GameManager>(); } }
    /// <summary>
    /// Reads through Game.Car at the time of the call, so after a car is replaced it refers to the
    /// new car.
    /// </summary>
    static CarPhysics Physics { get { return Game.Car.GetComponent<CarPhysics>(); } }
    /// <summary>
    /// Index 0 is used as the front axle and index 1 as the rear, which is why steering is checked
    /// on Front and motor torque on Rear.
    /// </summary>
    static AxleInfo Front { get { return Game.Car.axleInfos[0]; } }
    static AxleInfo Rear { get { return Game.Car.axleInfos[1]; } }

    [Fact]
    public void OfflineTheRoomIsMadeAtOnceAndTheCarStandsOnASpawnPoint()
    {
        // The name holds a hyphen, a space and a digit; the rear plate checked below keeps only
        // the letters, upper-cased, as ANNMARIE.
        var game = Game.Driving("Ann-Marie 2");
        Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient);
        Assert.InRange(Object.FindObjectOfType<SkyboxDayNightCycle>().TimeOfDay, 36f, 37f);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Respawn"), s => s.transform.position == Game.Car.transform.position);
        Assert.Contains("PlateRear: ANNMARIE", game.Show());
        Assert.Equal(CarColors.All[0].Value, Game.Car.carParts[1].GetComponent<Renderer>().materials[0].color);
        // The custom properties carry the name as typed, unfiltered, and the view ID of the
        // player's car.
        var properties = PhotonNetwork.player.CustomProperties;
        Assert.Equal("Ann-Marie 2", properties["p1name"]);
        Assert.Equal(Game.Car.photonView.viewID, properties["p1viewid"]);
    }

    [Fact]
    public void LongNamesShrinkThePlates()
    {
        // The name has 25 letters once the spaces are dropped; the plate keeps the first 19, and
        // the longer text is expected to bring a smaller font and a flatter plate.
        Game.Driving("Maximilianus Augustus Smith");
        var plate = Game.Car.LicencePlates[0];
        Assert.Equal("MAXIMILIANUSAUGUSTU", plate.text);
        Assert.Equal(22, plate.fontSize);
        Assert.Equal(0.09f, plate.transform.localScale.y);
    }

    [Fact]
    public void OnlineTheServerGivesNoRoomSoANewOneIsMadeAndTheSkyFollowsItsClock()
    {
        var game = new Game();
        // Unlike Game.Driving, two DownArrow presses before the second Return choose the online
        // entry instead of offline.
        game.Do("wait 2.1", "key Return", "type Bo", "key DownArrow", "key DownArrow", "key Return", "key DownArrow", "key DownArrow", "key Return", "wait 1.2");
        Assert.True(PhotonNetwork.connected && !PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient);
        Assert.NotNull(Game.Car);
        var sky = Object.FindObjectOfType<SkyboxDayNightCycle>();
        // Online, the sky's time is the server time's fraction of a full day on a 0 to 100 scale:
        // at time 1500 with 1200 seconds a day, 1500/1200 = 1.25, so the fraction is 0.25 and
        // TimeOfDay is 25.
        Assert.Equal(PhotonNetwork.time / sky.SecondsInAFullDay % 1 * 100, sky.TimeOfDay, 0.1);

        var bob = PhotonNetwork.AddPlayer("Bob");
        // The join notice shows within the 4.9 seconds waited and is gone 0.2 seconds later, while
        // the leave notice appears within 0.1 seconds of the removal.
        Assert.Contains("gui: Bob has joined the game!", game.Do("wait 4.9"));
        Assert.DoesNotContain("Bob", game.Do("wait 0.2"));
        PhotonNetwork.RemovePlayer(bob);
        Assert.Contains("gui: Bob has left the game!", game.Do("wait 0.1"));
    }

    [Fact]
    public void TheGameSceneWithNoSessionMakesTheDeveloperSession()
    {
        // With no menu session, the prefs are emptied, the world is reset and the game scene is
        // loaded directly; three frames are then stepped before the car is expected to exist.
        Game.UsePrefs();
        World.Reset();
        Scenes.Register(false);
        SceneManager.LoadScene(Scenes.Game);
        World.Frame();
        World.Frame();
        World.Frame();
        Assert.Equal("Developer", Game.Car.PlayerName);
        Assert.Equal(Color.green, Game.Car.carParts[0].GetComponent<Renderer>().materials[0].color);
    }

    [Fact]
    public void SplitScreenSpawnsTheSecondPlayersCarDrivenByTheSecondPad()
    {
        var game = Game.Driving("Ann", true);
        // In split screen the network player name joins the first name and the default second
        // name.
        Assert.Equal("Ann + Player1", PhotonNetwork.playerName);
        // SetName2 saves the second name to PlayerPrefs under Player2Name, and Car2Van spawns the
        // second car with that name on its plate.
        game.Do("click Name2Input", "type Bob", "click SetName2", "click Car2Van", "wait 0.1");
        Assert.Equal("Bob", PlayerPrefs.GetString("Player2Name"));
        var second = Game.Car2;
        Assert.StartsWith("FRVan", second.name);
        Assert.Equal("BOB", second.LicencePlates[0].text);
        Assert.Equal(second.photonView.viewID, PhotonNetwork.player.CustomProperties["p2viewid"]);
        Assert.Equal("Bob", PhotonNetwork.player.CustomProperties["p2name"]);
        // The second pad's trigger reaches only the second car; the first car's throttle stays at
        // zero.
        game.Do("stick2 RightTrigger 1", "key G");
        Assert.Equal(1f, second.GetComponent<CarPhysics>().accelInput);
        Assert.Equal(0f, Physics.accelInput);
        Assert.True(Object.FindObjectOfType<GameManager>().showGui);
        // Keyboard throttle goes only to the first car, and releasing the second trigger brings
        // the second car back to zero.
        Input.Press(KeyCode.UpArrow);
        game.Do("stick2 RightTrigger 0", "wait 0.1");
        Assert.Equal(0f, second.GetComponent<CarPhysics>().accelInput);
        Assert.Equal(1f, Physics.accelInput);
        Input.Release(KeyCode.UpArrow);
        // A second choice replaces the second car.
        game.Do("click Car2Car", "wait 0.1");
        Assert.StartsWith("FRCar", Game.Car2.name);
        // Exactly two cars remain, so the earlier second car is removed rather than kept beside
        // the new one.
        Assert.Equal(2, Object.FindObjectsOfType<cardrive>().Length);
    }

    [Fact]
    public void TheNameSetInTheGameIsTheMenusNameAtTheNextStart()
    {
        var game = Game.Driving();
        // The new Game keeps the prefs file instead of emptying it, so the name saved in the game
        // is in the menu's name field after the splash.
        game.Do("click NameInput", "type Zed", "click SetName");
        game = new Game(keepPrefs: true);
        game.Do("wait 2.1", "key Return");
        Assert.Equal("Zed", Game.Find<UnityEngine.UI.InputField>("InputPlayerName").text);
    }

    [Fact]
    public void EscapeOrStartOpensAndClosesTheMenuOnePressEach()
    {
        var game = Game.Driving();
        // The held arrows would give throttle and steering; with the menu open the car is in Menu
        // state and both wheels are expected to read zero.
        Input.Press(KeyCode.UpArrow);
        Input.Press(KeyCode.LeftArrow);
        Assert.Contains("Continue", game.Do("wait 0.1", "key Escape", "wait 0.1"));
        Assert.Equal(PlayerStates.Menu, Game.Car.playerstate);
        // Under the menu the wheels keep no throttle or steering.
        Assert.Equal(0f, Rear.leftWheel.motorTorque);
        Assert.Equal(0f, Front.leftWheel.steerAngle);
        Input.Release(KeyCode.UpArrow);
        Input.Release(KeyCode.LeftArrow);
        Assert.DoesNotContain("Continue", game.Do("key Escape"));
        Assert.Equal(PlayerStates.Race, Game.Car.playerstate);
        Assert.Contains("Continue", game.Do("pad Start"));
        Assert.DoesNotContain("Continue", game.Do("pad Start"));
        // Escape followed by Return in the same run of commands also ends with the menu shut.
        Assert.DoesNotContain("Continue", game.Do("key Escape", "key Return"));
    }

    [Fact]
    public void TheMenuStaysShutOnTheReturnPathAndOpensAgainAfterIt()
    {
        var game = Game.Driving();
        // Escape twice opens and shuts the menu; R then puts the car on its return path.
        game.Do("key Escape", "key Escape", "key R", "wait 0.5");
        // Escape has no effect about half a second into the return, and about three seconds later
        // the car is back in Race.
        Assert.DoesNotContain("Continue", game.Do("key Escape", "wait 3"));
        Assert.Equal(PlayerStates.Race, Game.Car.playerstate);
        // Once the car is racing again, Escape opens the menu, and Escape with R closes it and
        // starts another return.
        Assert.Contains("Continue", game.Do("key Escape"));
        Assert.DoesNotContain("Continue", game.Do("key Escape", "key R"));
        Assert.Equal(PlayerStates.Reset, Game.Car.playerstate);
    }

    [Fact]
    public void InSplitScreenTheMenuStaysShutWhileEitherCarIsOnItsReturnPath()
    {
        var game = Game.Driving("Ann", true);
        // The bare click drops the panel's selection; after Escape opens and shuts the menu, the
        // second pad's Back puts the second car on its return path.
        game.Do("click Car2Car", "click", "key Escape", "key Escape", "pad2 Back", "wait 0.5");
        var second = Game.Car2;
        // The first pad's Start does nothing while the second car is returning.
        Assert.DoesNotContain("Continue", game.Do("pad Start", "wait 3.5"));
        Assert.Equal(PlayerStates.Race, second.playerstate);
        // After the return, either pad's Start toggles the one shared menu: the second pad opens
        // it and the first closes it.
        Assert.Contains("Continue", game.Do("pad2 Start"));
        Assert.DoesNotContain("Continue", game.Do("pad Start"));
        Assert.Equal(PlayerStates.Race, second.playerstate);
        // A second car chosen under the open menu opens it again: the first car stays in Menu.
        game.Do("key Escape", "click Car2Van", "pad2 Start", "click Continue");
        Assert.All(Object.FindObjectsOfType<cardrive>(), c => Assert.Equal(PlayerStates.Race, c.playerstate));
    }

    [Fact]
    public void ResetToTrackLiftsTheCarOntoTheLastCheckpointPassedAndHoldsTheEngineBack()
    {
        var game = Game.Driving();
        var checkpoint = GameObject.Find("Checkpoint1").transform.position;
        // After touching both checkpoints and being moved away, the car is held 50 units above
        // Checkpoint1, the last one touched, in Reset state; about 2.1 seconds later it stands
        // exactly on that checkpoint with physics on again.
        game.Do("touch Checkpoint0", "touch Checkpoint1");
        Game.Car.transform.position = Game.Car.spawnPoint + new Vector3(40, 0, 30);
        game.Do("key Escape", "key DownArrow", "key Return", "wait 1");
        Assert.Equal(PlayerStates.Reset, Game.Car.playerstate);
        Assert.Equal(checkpoint.y + 50, Game.Car.transform.position.y, 1);
        game.Do("wait 2.1");
        Assert.Equal(PlayerStates.Race, Game.Car.playerstate);
        Assert.Equal(checkpoint, Game.Car.transform.position);
        Assert.False(Game.Car.GetComponent<Rigidbody>().isKinematic);
        // After landing, the throttle stays held off: one second of UpArrow gives no torque, and a
        // further 1.1 seconds gives full torque.
        game.Do("hold UpArrow 1");
        Assert.Equal(0f, Rear.leftWheel.motorTorque);
        game.Do("hold UpArrow 1.1");
        Assert.Equal(Game.Car.maxMotorTorque, Rear.leftWheel.motorTorque);
    }

    [Fact]
    public void ChangeCarReplacesTheFirstPlayersCarAndQuitToMenuDisconnects()
    {
        var game = Game.Driving("Ann", true);
        // A click on empty space drops the game panel's selection, which the menu would keep.
        game.Do("click Car2Car", "click");
        var old = Game.Car;
        var second = Game.Car2;
        // From the open menu, two DownArrow presses and Return reach the car choice; the arrows
        // that follow end on the van and on the last entry of CarColors.All, as checked below.
        game.Do("key Escape", "key DownArrow", "key DownArrow", "key Return", "key RightArrow", "key DownArrow", "key LeftArrow", "key DownArrow", "key Return", "wait 0.1");
        // Unity's overloaded == reports a destroyed object as null, so this confirms that the old
        // car was destroyed.
        Assert.True(old == null);
        Assert.StartsWith("FRVan", Game.Car.name);
        // The second player's car stays, with its camera rig.
        Assert.True(second != null && second.GetComponentInChildren<Camera>() != null);
        Assert.Equal(CarColors.All.Last().Value, Game.Car.carParts[0].GetComponent<Renderer>().materials[0].color);
        Assert.Equal(PlayerStates.Race, Game.Car.playerstate);
        // The arrow presses move the selection to the quit entry; going back to the menu scene
        // also disconnects from Photon.
        game.Do("key Escape", "key UpArrow", "key UpArrow", "key UpArrow", "key UpArrow", "key DownArrow", "key DownArrow", "key DownArrow", "key DownArrow", "key Return");
        Assert.Equal(Scenes.Menu, game.Scene);
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void KeysAndPadDriveTheWheels()
    {
        var game = Game.Driving();
        Input.Press(KeyCode.UpArrow);
        Input.Press(KeyCode.LeftArrow);
        game.Do("wait 0.1");
        // Keyboard drive uses only the rear wheels, and LeftArrow turns the front wheels to minus
        // the largest steering angle.
        Assert.Equal(Game.Car.maxMotorTorque, Rear.rightWheel.motorTorque);
        Assert.Equal(0f, Front.leftWheel.motorTorque);
        Assert.Equal(-Game.Car.maxSteeringAngle, Front.rightWheel.steerAngle);
        Input.Release(KeyCode.UpArrow);
        Input.Release(KeyCode.LeftArrow);

        // Braking at speed 10 cuts motor torque, puts full braking on the front wheels and turns
        // the brake light's emission red.
        game.Do("speed 10", "wait 0.1");
        Input.Press(KeyCode.DownArrow);
        game.Do("wait 0.1");
        Assert.Equal(0f, Rear.leftWheel.motorTorque);
        Assert.Equal(Game.Car.maxBraking, Front.leftWheel.brakeTorque);
        var brakeLight = Game.Car.brakelightObject.GetComponent<Renderer>().materials[0];
        Assert.Equal(Color.red, brakeLight.GetColor("_EmissionColor"));
        Input.Release(KeyCode.DownArrow);
        // The handbrake holds the rear wheels only.
        Input.Press(KeyCode.LeftControl);
        game.Do("wait 0.1");
        Assert.Equal(Game.Car.maxBraking, Rear.leftWheel.brakeTorque);
        Assert.Equal(0f, Front.leftWheel.brakeTorque);
        Input.Release(KeyCode.LeftControl);
        // Once the car is stopped, the brake light goes dark again.
        game.Do("speed 0", "wait 0.1");
        Assert.Equal(Color.black, brakeLight.GetColor("_EmissionColor"));

        // A half trigger gives half the largest torque, and a full stick to the right gives plus
        // the largest steering angle.
        game.Do("stick RightTrigger 0.5", "stick LeftStickX 1", "wait 0.1");
        Assert.Equal(Game.Car.maxMotorTorque / 2, Rear.leftWheel.motorTorque);
        Assert.Equal(Game.Car.maxSteeringAngle, Front.leftWheel.steerAngle);
        // Pad B and X switch on every light and start the horn.
        game.Do("stick RightTrigger 0", "stick LeftStickX 0", "pad B", "pad X");
        Assert.True(Game.Car.LightsAreOn && Game.Car.lights.All(l => l.enabled));
        Assert.True(Game.Car.hornPlayer.isPlaying);
        // LeftAlt switches the lights off again; after G the GUI is still expected to be shown.
        game.Do("key LeftAlt", "key G");
        Assert.False(Game.Car.LightsAreOn);
        Assert.True(Manager.showGui);
    }

    [Fact]
    public void TheThrottleIsCutAboveTopSpeedAndTheDashboardShowsSpeedAndRevs()
    {
        var game = Game.Driving();
        // The dashboard shows the speed command's value at 2.3 mph per unit, so 100 reads 230; at
        // that speed, holding the throttle gives no torque.
        game.Do("speed 100");
        Assert.Contains("gui: speed = 230mph", game.Do("hold UpArrow 0.2"));
        Assert.Equal(0f, Rear.leftWheel.motorTorque);
        var screen = game.Do("speed 20", "wait 0.1");
        Assert.Contains("gui: speed = 46mph", screen);
        // 44.7 mph is the second of five 40 mph bands: 12% through it.
        Assert.Contains("gui: RPM = 1710", screen);
    }

    [Fact]
    public void ACarThatFallsBelowTenResetsAndCrashesPlaySound()
    {
        var game = Game.Driving();
        // A car dropped from height 15 plays the fourth crash sound within two seconds; placed at
        // height 5, below ten, it goes into Reset within 0.1 seconds.
        Game.Car.transform.position = new Vector3(0, 15, 0);
        game.Do("wait 2");
        Assert.Same(Game.Car.crashSounds[3], Game.Car.crashPlayer.lastPlayed);
        Game.Car.transform.position = new Vector3(0, 5, 0);
        game.Do("wait 0.1");
        Assert.Equal(PlayerStates.Reset, Game.Car.playerstate);
    }

    [Fact]
    public void TheHeadlightsAreOnWhenTheCarStartsUnderADarkSky()
    {
        var game = Game.Driving();
        Assert.False(Game.Car.LightsAreOn);
        // With TimeOfDay at 90, choosing and confirming a car again from the menu makes a fresh
        // car, which starts with its lights on.
        Object.FindObjectOfType<SkyboxDayNightCycle>().TimeOfDay = 90;
        game.Do("key Escape", "key DownArrow", "key DownArrow", "key Return", "key DownArrow", "key DownArrow", "key Return", "wait 0.1");
        Assert.True(Game.Car.LightsAreOn);
    }
}
