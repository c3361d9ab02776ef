// The engine's part: runs the frames at a fixed step, takes the player's input one command a line
// and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using IXVITOR.FR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XboxCtrlrInput;

/// <summary>
/// Runs the game without a screen. Each Frame moves the local car if a speed has been set, gives
/// any new wheel a contact with the Road, steps the world, and sets Quit once the game asks to
/// quit. Do turns each text line into input followed by one or more frames.
/// </summary>
public class Host
{
    readonly TextWriter _out;
    /// <summary>
    /// The forward speed set by the speed command. Once _moving is true, Frame reapplies it along
    /// the car's facing on every frame.
    /// </summary>
    float _speed;
    /// <summary>
    /// Holds the wheels that already have a contact with the Road. Add returns false for a wheel
    /// already here, so no wheel's contact is built twice.
    /// </summary>
    readonly HashSet<WheelCollider> _grounded = new HashSet<WheelCollider>();
    /// <summary>
    /// Stays false until the first speed command, so Frame leaves every car alone before then.
    /// </summary>
    bool _moving;

    /// <summary>
    /// Frame sets this once, when the application asks to quit. Main and Wait both stop on it.
    /// </summary>
    public bool Quit { get; private set; }

    /// <summary>A fresh world at the splash scene, after its first frame.</summary>
    public Host(TextWriter output, bool splitscreen = false)
    {
        _out = output;
        World.Reset();
        PlayerPrefs.Reload();
        // Gives Screen a fixed list of five resolutions to report.
        Screen.resolutions = new[] { Size(1920, 1080, 60), Size(1280, 720, 60), Size(1920, 1080, 144), Size(1600, 900, 60), Size(1280, 1024, 60) };
        Scenes.Register(splitscreen);
        // Opening a URL is printed instead, so the output records it.
        Application.UrlOpened = url => _out.WriteLine("opened: " + url);
        // The scenes must be registered before the splash scene can load. The Frame after the load
        // lets the splash scene's scripts run once.
        SceneManager.LoadScene(Scenes.Splash);
        Frame();
    }

    public static int Main(string[] args)
    {
        // If --splitscreen appears anywhere in the arguments, the game scene is built with
        // splitscreen on.
        var host = new Host(Console.Out, args.Contains("--splitscreen"));
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
            host.Do(line);
        // If input ran out before any quit, the screen is printed and the world shut down here.
        // After a quit, Frame has already called World.Quit.
        if (!host.Quit)
        {
            host.Do("show");
            World.Quit();
        }
        return 0;
    }

    public void Frame()
    {
        // The car is looked up only after a speed command has set _moving.
        var car = _moving ? Car : null;
        if (car != null)
        {
            var body = car.GetComponent<Rigidbody>();
            body.velocity = car.transform.forward * _speed;
            // A kinematic body, such as a car on its return path, is left in place. Otherwise the
            // car moves one fixed step: speed 10 with a 0.02 step moves it 0.2 units.
            if (!body.isKinematic) body.position += body.velocity * World.FixedStep;
        }
        var road = GameObject.Find("Road");
        // A wheel is added to _grounded only when a Road exists, because of the && short-circuit.
        // A wheel seen before the Road appears is grounded on a later frame.
        foreach (WheelCollider wheel in UnityEngine.Object.FindObjectsOfType(typeof(WheelCollider)))
            if (road != null && _grounded.Add(wheel))
                wheel.contact = new WheelHit { collider = road.GetComponent<Collider>(), point = wheel.transform.position, normal = Vector3.up, forwardDir = wheel.transform.forward };
        // The world steps only after the car and wheels are set, so this frame's scripts see them.
        World.Frame();
        // Only the first quit request is acted on.
        if (Application.QuitRequested && !Quit)
        {
            Quit = true;
            _out.WriteLine("quit");
            World.Quit();
        }
    }

    /// <summary>The local (first) player's car.</summary>
    public static cardrive Car
    {
        // Scans every cardrive on each use and returns null when this client owns no first-player
        // car.
        get { return UnityEngine.Object.FindObjectsOfType<cardrive>().FirstOrDefault(c => c.photonView.isMine && !c.Player2); }
    }

    public void Wait(float seconds)
    {
        // Rounds to a whole number of fixed steps: 1 second with a 0.02 step runs 50 frames, and
        // under half a step runs none. Stops early if the game quits.
        for (int i = (int)Math.Round(seconds / World.FixedStep); i > 0 && !Quit; i--) Frame();
    }

    /// <summary>Runs one command of the player's input; a line it can't read is an unknown command.</summary>
    public void Do(string line)
    {
        // Only argument parse failures are caught. For example, "hold W" with no seconds throws
        // IndexOutOfRangeException on parts[1]. Any other exception escapes.
        try { Command(line); }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            _out.WriteLine("unknown command: " + line.Trim());
        }
    }

    void Command(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # do nothing.
        if (line.Length == 0 || line.StartsWith("#")) return;
        // The first word is the command and arg is the trimmed rest. parts splits arg on single
        // spaces, so "hold W 2" gives key W and 2 seconds.
        var words = line.Split(new[] { ' ' }, 2);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        var parts = arg.Split(' ');
        switch (words[0])
        {
            case "wait": Wait(Number(arg)); break;
            // Press and release get one frame each, so scripts see the key down in one frame and
            // up in the next.
            case "key":
                var key = Parse<KeyCode>(arg);
                Input.Press(key);
                Frame();
                Input.Release(key);
                Frame();
                break;
            // The key stays down for the whole wait and is released with one more frame.
            case "hold":
                var held = Parse<KeyCode>(parts[0]);
                var seconds = Number(parts[1]);
                Input.Press(held);
                Wait(seconds);
                Input.Release(held);
                Frame();
                break;
            case "pad": Pad(XCI.Pads[0], arg); break;
            case "pad2": Pad(XCI.Pads[1], arg); break;
            // The axis keeps this value until it is set again; no frame runs.
            case "stick": XCI.Pads[0].Axes[Parse<XboxAxis>(parts[0])] = Number(parts[1]); break;
            case "stick2": XCI.Pads[1].Axes[Parse<XboxAxis>(parts[0])] = Number(parts[1]); break;
            case "type":
                // Writes into the selected input field, if there is one; no frame runs.
                var field = EventSystem.current?.currentSelectedGameObject?.GetComponent<InputField>();
                if (field != null) field.text = arg;
                break;
            case "click": Click(arg); break;
            case "mouse":
                // Only moves the mouse; the next frame sees a delta of 5,5.
                Input.mouseDelta = new Vector3(5, 5, 0);
                Frame();
                break;
            case "speed":
                _speed = Number(arg);
                _moving = true;
                // The velocity is also set at once, so it is in place before the next frame.
                if (Car != null) Car.GetComponent<Rigidbody>().velocity = Car.transform.forward * _speed;
                break;
            case "touch": Touch(Car, arg); break;
            // The second player's car is found by Player2, not by ownership.
            case "touch2": Touch(UnityEngine.Object.FindObjectsOfType<cardrive>().FirstOrDefault(c => c.Player2), arg); break;
            case "show": Show(); break;
            default: _out.WriteLine("unknown command: " + line); break;
        }
    }

    static Resolution Size(int width, int height, int rate) { return new Resolution { width = width, height = height, refreshRate = rate }; }
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    /// <summary>
    /// Case-insensitive. An unknown name throws ArgumentException, which Do reports as an unknown
    /// command.
    /// </summary>
    static T Parse<T>(string s) where T : struct { return (T)Enum.Parse(typeof(T), s, true); }

    void Pad(XboxPad pad, string name)
    {
        XboxDPad direction;
        // A d-pad direction is tried first. Any other name must be a button, which is added to
        // both Down and Held.
        if (Enum.TryParse(name, true, out direction)) pad.DPadDown.Add(direction);
        else
        {
            var button = Parse<XboxButton>(name);
            pad.Down.Add(button);
            pad.Held.Add(button);
        }
        Frame();
    }

    void Click(string name)
    {
        Input.mouseDelta = new Vector3(5, 5, 0);
        // With no name: a left press at screen centre for one frame, then a deselect, then a
        // pointer click sent to every EventTrigger.
        if (name.Length == 0)
        {
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            Input.Press(KeyCode.Mouse0);
            Frame();
            Input.Release(KeyCode.Mouse0);
            EventSystem.current?.SetSelectedGameObject(null);
            foreach (EventTrigger trigger in UnityEngine.Object.FindObjectsOfType(typeof(EventTrigger)))
                trigger.OnPointerClick(new PointerEventData(EventSystem.current));
        }
        else
        {
            // Takes the first active Selectable with this exact name. A name used on several
            // pages, such as Back, resolves to the one whose page is active.
            var target = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled);
            if (target == null) _out.WriteLine("no button: " + name);
            else
            {
                // Selecting lets the type command write into an input field. Only a Button gets
                // onClick.
                target.Select();
                (target as Button)?.onClick.Invoke();
            }
        }
        Frame();
    }

    void Touch(cardrive car, string name)
    {
        var other = GameObject.Find(name);
        if (car == null || other == null) { _out.WriteLine("no contact: " + name); return; }
        var collider = other.GetComponent<Collider>();
        var velocity = car.GetComponent<Rigidbody>().velocity;
        // A trigger gets OnTriggerEnter on the car alone. Otherwise both objects get
        // OnCollisionEnter, with the car's velocity negated for the other object.
        if (collider != null && collider.isTrigger) car.gameObject.SendMessage("OnTriggerEnter", collider);
        else
        {
            car.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = velocity });
            other.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = -velocity });
        }
        Frame();
    }

    /// <summary>What the screen shows.</summary>
    public void Show()
    {
        // Prints each active, non-empty UI Text and every TextMesh, active or not, which includes
        // the number plates. It also prints the selected object if it is active, and each
        // non-empty GUI string.
        _out.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
            if (text.isActiveAndEnabled && text.text.Length > 0) _out.WriteLine(text.name + ": " + text.text);
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
            _out.WriteLine(text.name + ": " + text.text);
        var selected = EventSystem.current?.currentSelectedGameObject;
        if (selected != null && selected.activeInHierarchy) _out.WriteLine("selected: " + selected.name);
        foreach (var drawn in GUI.drawn.Where(d => d.Length > 0)) _out.WriteLine("gui: " + drawn);
    }
}
