// The scenes that the game loads, built in code as the engine would load them from its scene
// files: only what the scripts look up or bind, with blank placeholders where art is missing.
using System.Collections.Generic;
using System.Reflection;
using Borodar.FarlandSkies.CloudyCrownPro;
using IXVITOR.FR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code. Register ties each scene name to a builder that SceneManager runs on
/// load, and makes the pre-menu and car prefabs. The helpers create named, tagged objects, labels,
/// buttons with persistent listeners and option buttons, so scripts find what they look up by name,
/// tag or field.
/// </summary>
public static class Scenes
{
    public const string Splash = "SCN_Splash", Menu = "SCN_MainMenu", Game = "Glendale";
    /// <summary>
    /// Each name gets a prefab in PhotonNetwork.PrefabCache and a model on the menu turntable.
    /// </summary>
    public static readonly string[] Cars = { "FRCar", "FRSports", "FRConvertible", "FRVan" };
    /// <summary>
    /// Built once and reused by later Register calls; the game scene gives it to
    /// GameManager.PreMenu.
    /// </summary>
    static GameObject _preMenu;

    /// <summary>Registers the scenes, and the cars that PhotonNetwork.Instantiate makes.</summary>
    public static void Register(bool splitscreen)
    {
        SceneManager.AddScene(Splash, BuildSplash);
        SceneManager.AddScene(Menu, () =>
        {
            // BuildMenu adds no EventSystem, so the prefab made from it has none; the menu scene
            // adds its own here.
            Obj("EventSystem").AddComponent<EventSystem>();
            BuildMenu();
        });
        // The splitscreen flag is captured now and handed to RandomMatchMaker when the game scene
        // is built.
        SceneManager.AddScene(Game, () => BuildGame(splitscreen));
        // ?? keeps the first prefab when Register runs again, as it does for each new Host.
        _preMenu = _preMenu ?? World.Prefab(BuildMenu);
        foreach (var car in Cars)
            if (!PhotonNetwork.PrefabCache.ContainsKey(car)) PhotonNetwork.PrefabCache[car] = World.Prefab(() => BuildCar(car));
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent);
        // The object is parented before it is positioned, so x, y and z set its world position,
        // not an offset from the parent.
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "", float y = 0)
    {
        var t = Obj(name, parent, 0, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The button's Text shows its own name. A click calls method on target with args through a
    /// persistent listener; for example, Btn("Play", home, 0, 100, menu, "ChangePage", "Play")
    /// opens the Play page.
    /// </summary>
    static Button Btn(string name, Transform parent, float x, float y, Object target, string method, params object[] args)
    {
        var b = Obj(name, parent, x, y).AddComponent<Button>();
        b.gameObject.AddComponent<Text>().text = name;
        b.onClick.AddPersistentListener(target, method, args);
        return b;
    }

    static ButtonOption Option(string name, Transform parent, float y, string[] values)
    {
        var go = Obj(name, parent, 0, y);
        go.AddComponent<Button>();
        // The Button, ButtonOption and Text share one object. The OnPrevious and OnNext events
        // start empty, ready for listeners.
        var o = go.AddComponent<ButtonOption>();
        o.TextObject = go.AddComponent<Text>();
        o.InitialValues = values;
        o.OnPrevious = new UnityEngine.Events.UnityEvent();
        o.OnNext = new UnityEngine.Events.UnityEvent();
        return o;
    }

    static Material Mat(string name) { return new Material(name); }
    /// <summary>
    /// One second of mono audio at 44100 Hz.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }
    static void Set(object target, string field, object value)
    {
        // Writes a field by name, public or not. A wrong name makes GetField return null, so
        // SetValue throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static void BuildSplash()
    {
        Obj("SplashScreen").AddComponent<SplashScreen>();
        Obj("Session").AddComponent<Session>();
    }

    /// <summary>The menu: the main menu scene's, and GameManager's PreMenu prefab.</summary>
    static GameObject BuildMenu()
    {
        var root = Obj("MainMenu");
        var menu = root.AddComponent<MainMenu>();
        // The raycaster lets the menu's UI take pointer input.
        root.AddComponent<MainMenuTrigger>();
        root.AddComponent<GraphicRaycaster>();
        var t = root.transform;
        // Every field MainMenu reads gets an object, and both text assets are empty.
        menu.ClipClick = Clip("click");
        menu.Wallpaper = Obj("Wallpaper", t).AddComponent<Image>();
        menu.Wallpaper.sprite = new Sprite();
        menu.TxtVersion = Label("TxtVersion", t);
        menu.TxtMotd = Label("TxtMotd", t);
        menu.TxtCredits = Label("TxtCredits", t);
        menu.TaCredits = new TextAsset("");
        menu.ChangeBox = Obj("ChangeBox", t);
        menu.TxtChanges = Label("TxtChanges", menu.ChangeBox.transform);
        menu.TaChanges = new TextAsset("");
        menu.UpdateBox = Obj("UpdateBox", t);
        Label("TxtUpdate", menu.UpdateBox.transform, "A new version is available");
        Btn("Download", menu.UpdateBox.transform, 400, -300, menu, "DownloadUpdate");
        menu.SteamBox = Obj("SteamBox", t);
        Btn("Steam", menu.SteamBox.transform, 400, -400, menu, "SteamStorePage");

        // Page objects are named as the buttons pass them to ChangePage: Play, Options and Car.
        menu.Pages = Obj("Pages", t);
        var pages = menu.Pages.transform;
        var home = Obj("Home", pages).transform;
        Btn("Play", home, 0, 100, menu, "ChangePage", "Play");
        Btn("Options", home, 0, 50, menu, "ChangePage", "Options");
        Btn("Quit", home, 0, 0, menu, "QuitGame");

        var play = Obj("Play", pages).transform;
        menu.InputPlayerName = Obj("InputPlayerName", play, 0, 100).AddComponent<InputField>();
        // Play takes false for offline and true for online.
        Btn("Offline", play, 0, 50, menu, "Play", false);
        Btn("Online", play, 0, 0, menu, "Play", true);
        Btn("Back", play, 0, -50, menu, "GoBack");

        var car = Obj("Car", pages).transform;
        // Car type, colour, resolution, quality and draw distance start with no values; only
        // Windowed has No and Yes.
        menu.BtnCarType = Option("BtnCarType", car, 100, new string[0]);
        // Both arrows of an option call the same refresh method.
        menu.BtnCarType.OnPrevious.AddPersistentListener(menu, "RefreshCarType");
        menu.BtnCarType.OnNext.AddPersistentListener(menu, "RefreshCarType");
        menu.BtnCarColor = Option("BtnCarColor", car, 50, new string[0]);
        menu.BtnCarColor.OnPrevious.AddPersistentListener(menu, "RefreshCarColor");
        menu.BtnCarColor.OnNext.AddPersistentListener(menu, "RefreshCarColor");
        Btn("Confirm", car, 0, 0, menu, "ConfirmCar");
        Btn("Back", car, 0, -50, menu, "GoBack");

        var options = Obj("Options", pages).transform;
        menu.BtnResolution = Option("BtnResolution", options, 150, new string[0]);
        menu.BtnWindowed = Option("BtnWindowed", options, 100, new[] { "No", "Yes" });
        menu.BtnQuality = Option("BtnQuality", options, 50, new string[0]);
        menu.BtnDrawDistance = Option("BtnDrawDistance", options, 0, new string[0]);
        Btn("Apply", options, 0, -50, menu, "ApplyOptionChanges");
        Btn("Back", options, 0, -100, menu, "GoBack");

        var game = Obj("GameMenu", pages).transform;
        Btn("Continue", game, 0, 100, menu, "ContinueGame");
        Btn("ResetToTrack", game, 0, 50, menu, "ResetToTrack");
        Btn("ChangeCar", game, 0, 0, menu, "ChangePage", "Car");
        Btn("Options", game, 0, -50, menu, "ChangePage", "Options");
        Btn("QuitToMenu", game, 0, -100, menu, "QuitToMenu");

        // Loading and out-of-date pages only show a message; the out-of-date Back returns to Play.
        Label("TxtLoading", Obj("Loading", pages).transform, "Loading...");
        var oldVersion = Obj("OldVersionPlay", pages).transform;
        Label("TxtOldVersion", oldVersion, "This version is out of date: update it to play online");
        Btn("Back", oldVersion, 0, -50, menu, "ChangePage", "Play");

        menu.CarTurnTable = Obj("CarTurnTable", t).transform;
        foreach (var name in Cars)
        {
            // Gives each car name a model with a Body renderer using carrosserie and glass, as the
            // car prefab's Body has.
            var body = Obj("Body", Obj(name, menu.CarTurnTable).transform).AddComponent<MeshRenderer>();
            body.sharedMaterials = new[] { Mat("carrosserie"), Mat("glass") };
        }
        return root;
    }

    static void BuildGame(bool splitscreen)
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        var camrig = Obj("camrig");
        // Tagged MainCamera, 1 unit up and 6 back from its rig. The second player's camera sits on
        // its own rig.
        var camera = Obj("MainCamera", camrig.transform, 0, 1, -6, "MainCamera");
        camera.AddComponent<Camera>();
        var skybox = camera.AddComponent<Skybox>();
        var p2camrig = Obj("p2camrig");
        Obj("P2Camera", p2camrig.transform, 0, 2, -6).AddComponent<Camera>();

        var manager = Obj("GameManager");
        var view = manager.AddComponent<PhotonView>();
        // The manager's PhotonView gets the fixed view ID 1.
        view.viewID = 1;
        var gm = manager.AddComponent<GameManager>();
        var rm = manager.AddComponent<RandomMatchMaker>();
        // Uses the same prefab that Register built.
        gm.PreMenu = _preMenu;
        gm.AllCars = Obj("AllCars").transform;
        rm.camrig = camrig;
        rm.p2camrig = p2camrig;
        rm.splitscreenMode = splitscreen;
        rm.ChooseCarPanel = Obj("ChooseCarPanel");
        var panel = rm.ChooseCarPanel.transform;
        rm.nameInput = Obj("NameInput", panel, -300, 100).AddComponent<InputField>();
        Btn("SetName", panel, -300, 50, rm, "SetNamePref");
        rm.name2Input = Obj("Name2Input", panel, -300, 0).AddComponent<InputField>();
        Btn("SetName2", panel, -300, -50, rm, "SetName2Pref");
        Btn("Car2Car", panel, -300, -100, rm, "SetCar2Type", "FRCar");
        Btn("Car2Van", panel, -300, -150, rm, "SetCar2Type", "FRVan");
        Btn("WebPage", panel, -300, -200, rm, "OpenWebPage");
        // The panel is built inactive.
        rm.ChooseCarPanel.SetActive(false);

        Obj("MeshDeformerInput").AddComponent<MeshDeformerInput>();
        var day = Obj("DayAndNight").AddComponent<DayAndNightControl>();
        day.directionalLight = Obj("Sun").AddComponent<Light>();
        day.directionalLight.type = LightType.Directional;
        day.nightsky = Mat("nightsky");
        day.morningsky = Mat("morningsky");
        day.daysky = Mat("daysky");
        day.eveningsky = Mat("eveningsky");
        day.sunsetsky = Mat("sunsetsky");
        day.currentTime = 0.4f;
        // The camera's skybox starts as the day sky, and currentTime is set to 0.4.
        skybox.material = day.daysky;
        // These lights and the shade are tagged SwitchableLight and Lightshade, so scripts can
        // find them by tag.
        Obj("AgeOfSails-Lighthouse-Low", null, 300, 30, 300, "SwitchableLight").AddComponent<Light>();
        Obj("LighthouseShade", null, 300, 40, 300, "Lightshade");
        Obj("StreetLight", null, 20, 25, 40, "SwitchableLight").AddComponent<Light>();
        Obj("Sky").AddComponent<SkyboxDayNightCycle>();
        Obj("Skidmarks").AddComponent<Skidmarks>();

        var debug = Obj("DebugInfo").AddComponent<DebugInfo>();
        debug.TxtFps = Label("TxtFps", debug.transform);
        debug.TxtPing = Label("TxtPing", Obj("PingPanel", debug.transform).transform);

        Obj("Spawn1", null, 0, 20, 0, "Respawn");
        Obj("Spawn2", null, 10, 20, 0, "Respawn");
        // Gives two Respawn points and four GridSlots 5 units apart, from x 5 to 20.
        for (int i = 1; i <= 4; i++) Obj("GridSlot" + i, null, 5 * i, 20, -20, "GridSlot");
        for (int i = 0; i < 4; i++)
        {
            // x is i%2*200 and z is i/2*200, so Checkpoint0 is at (0,0), 1 at (200,0), 2 at
            // (0,200) and 3 at (200,200). Each is a 30x10x30 trigger, named Checkpoint plus its
            // number as CarPhysics matches it.
            var cp = Obj("Checkpoint" + i, null, i % 2 * 200, 20, i / 2 * 200, "Checkpoint").AddComponent<BoxCollider>();
            cp.isTrigger = true;
            cp.size = new Vector3(30, 10, 30);
        }
        // Host.Frame finds this Road by name to ground the wheels. Ground lies beneath it at y 18
        // and is wider.
        Obj("Road", null, 0, 19, 0, "Road").AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        Obj("Ground", null, 0, 18, 0, "Ground").AddComponent<BoxCollider>().size = new Vector3(4000, 1, 4000);
        for (int i = 1; i <= 2; i++) Obj("Snowman" + i, null, -30 * i, 20, 30, "Snowman");
        var broken = World.Prefab(() => Obj("FenceBroken"));
        // A touch command against Fence reaches Hit through OnCollisionEnter. FenceBroken is its
        // DestroyedObject prefab.
        var fence = Obj("Fence", null, 30, 20, 30).AddComponent<Hit>();
        fence.gameObject.AddComponent<BoxCollider>();
        fence.RequiredForce = 10;
        fence.DestroyedObject = broken;
    }

    /// <summary>A car as PhotonNetwork.Instantiate makes it.</summary>
    static GameObject BuildCar(string name)
    {
        // Tagged Player. Rigidbody and cardrive are added before CarPhysics and CarCommand, whose
        // Awake looks them up.
        var car = Obj(name, null, 0, 0, 0, "Player");
        var t = car.transform;
        car.AddComponent<Rigidbody>();
        car.AddComponent<PhotonView>();
        car.AddComponent<CarInput>();
        var drive = car.AddComponent<cardrive>();
        car.AddComponent<CarPhysics>();
        car.AddComponent<CarCommand>();
        car.AddComponent<CarNetwork>();
        var colour = car.AddComponent<changeColour>();
        car.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material("livery") { mainTexture = new Texture2D(4, 4) } };
        drive.maxMotorTorque = 1500;
        drive.maxSteeringAngle = 30;
        drive.maxBraking = 3000;

        var body = Obj("Body", t, 0, 0.5f);
        // Eight corners of a 2x1x4 box, plus a ninth point at (0, 0.5, -2).
        body.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "body", vertices = new[] { new Vector3(-1, 0, -2), new Vector3(1, 0, -2), new Vector3(-1, 0, 2), new Vector3(1, 0, 2), new Vector3(-1, 1, -2), new Vector3(1, 1, -2), new Vector3(-1, 1, 2), new Vector3(1, 1, 2), new Vector3(0, 0.5f, -2) } };
        body.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("carrosserie"), Mat("glass") };
        body.AddComponent<MeshDeformer>();
        var box = body.AddComponent<BoxCollider>();
        // The collider matches the mesh: centred 0.5 up, 2 wide, 1 high and 4 long.
        box.center = new Vector3(0, 0.5f, 0);
        box.size = new Vector3(2, 1, 4);
        var roof = Obj("Roof", t, 0, 1.5f);
        roof.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("carrosserie") };
        // Body and roof share one array for cardrive's parts and changeColour's objects.
        drive.carParts = colour.changecolourobjects = new[] { body, roof };

        drive.headlightObject = Obj("HeadLights", t, 0, 0.5f, 2);
        drive.headlightObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("frontLight") };
        var lights = new List<Light>();
        foreach (var side in new[] { "HeadLightL", "HeadLightR" })
        {
            var l = Obj(side, drive.headlightObject.transform).AddComponent<Light>();
            l.type = LightType.Spot;
            // Both headlights start disabled.
            l.enabled = false;
            lights.Add(l);
        }
        drive.lights = lights.ToArray();
        drive.brakelightObject = Obj("BrakeLights", t, 0, 0.5f, -2);
        drive.brakelightObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { Mat("rearLight") };
        drive.hornPlayer = Obj("Horn", t).AddComponent<AudioSource>();
        drive.hornPlayer.clip = Clip("horn");
        drive.crashPlayer = Obj("Crash", t).AddComponent<AudioSource>();
        drive.crashPlayer.enabled = false;
        drive.crashSounds = new[] { Clip("crash0"), Clip("crash1"), Clip("crash2"), Clip("crash3") };
        // Plates sit 2 units ahead and 2 behind; as TextMeshes, they are printed by Host.Show.
        drive.LicencePlates = new[] { Plate("PlateFront", t, 2), Plate("PlateRear", t, -2) };
        // steeringWheel is set through Set, by reflection.
        Set(drive, "steeringWheel", Obj("SteeringWheel", t, 0, 1, 0.5f));

        // Order matters: CarPhysics puts the handbrake on the last axle, which here is the rear
        // motor axle. The front axle only steers.
        drive.axleInfos = new List<AxleInfo> { Axle(t, "F", 1.5f, false, true), Axle(t, "R", -1.5f, true, false) };
        return car;
    }

    static TextMesh Plate(string name, Transform car, float z)
    {
        var plate = Obj(name, car, 0, 0.3f, z).AddComponent<TextMesh>();
        plate.fontSize = 50;
        // Font size 50 at 0.05 scale.
        plate.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        return plate;
    }

    static AxleInfo Axle(Transform car, string end, float z, bool motor, bool steering)
    {
        // Wheel names are built as Wheel + end + side, for example WheelFL at x -1.
        return new AxleInfo { leftWheel = Wheel("Wheel" + end + "L", car, -1, z), rightWheel = Wheel("Wheel" + end + "R", car, 1, z), motor = motor, steering = steering };
    }

    static WheelCollider Wheel(string name, Transform car, float x, float z)
    {
        // Each wheel gets a skid clip, a Smoke particle child, a collider and a WheelScript; only
        // the collider is returned, for AxleInfo.
        var wheel = Obj(name, car, x, 0, z);
        wheel.AddComponent<AudioSource>().clip = Clip("skid");
        Obj("Smoke", wheel.transform).AddComponent<ParticleSystem>();
        var collider = wheel.AddComponent<WheelCollider>();
        wheel.AddComponent<WheelScript>();
        return collider;
    }
}
