using System;
using System.IO;
using System.Linq;
using IXVITOR.FR;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game from example/, as a player drives it: a fresh world and empty PlayerPrefs.
/// </summary>
public class Game
{
    static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "fr-tests-" + Guid.NewGuid().ToString("N") + ".json");
    public readonly StringWriter Screen = new StringWriter();
    public readonly Host Host;

    public Game(bool splitscreen = false, bool keepPrefs = false)
    {
        UsePrefs(keepPrefs);
        Host = new Host(Screen, splitscreen);
    }

    /// <summary>Points the PlayerPrefs at this run's own file, emptied unless kept; before every World.Reset.</summary>
    public static void UsePrefs(bool keep = false)
    {
        Environment.SetEnvironmentVariable("FR_PLAYERPREFS", PrefsFile);
        PlayerPrefs.Reload();
        if (!keep) PlayerPrefs.DeleteAll();
    }

    /// <summary>Runs the commands, one a line, and gives what `show` then prints.</summary>
    public string Do(params string[] commands)
    {
        Screen.GetStringBuilder().Clear();
        foreach (var c in commands) Host.Do(c);
        Host.Show();
        return Screen.ToString();
    }

    public string Show() { return Do(); }

    public string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>From the splash to the game scene, offline, with the given name.</summary>
    public static Game Driving(string name = "Ann", bool splitscreen = false)
    {
        var game = new Game(splitscreen);
        game.Do("wait 2.1", "key Return", "type " + name, "key DownArrow", "key Return", "key DownArrow", "key DownArrow", "key Return", "wait 1.2");
        Assert.Equal(Scenes.Game, game.Scene);
        Assert.Empty(World.Errors);
        return game;
    }

    public static cardrive Car { get { return Host.Car; } }
    /// <summary>The split-screen second player's car, the only one.</summary>
    public static cardrive Car2 { get { return UnityEngine.Object.FindObjectsOfType<cardrive>().Single(c => c.Player2); } }
    public static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
    }
}
