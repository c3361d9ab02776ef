/*
 * Walks the splash and menus through Game.Do input commands (keys, pad, stick, mouse, typing) and
 * checks what the menus select, show and store. Selected reads the EventSystem's current
 * selection, and Shown relies on GameObject.Find finding only active objects, so a hidden panel
 * counts as not shown. The web-check tests start a WebServer before the Game and read the results
 * once the splash is over; keepPrefs makes a new Game start with the preferences already saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVITOR.FR;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests
{
    static string Selected { get { return EventSystem.current.currentSelectedGameObject.name; } }
    static bool Shown(string name) { return GameObject.Find(name) != null; }

    [Fact]
    public void TheSplashOpensTheMenuAfterTwoSeconds()
    {
        var game = new Game();
        // The splash lasts 2 s: still up at 1.9 s, the menu with its version text by 2.1 s.
        game.Do("wait 1.9");
        Assert.Equal(Scenes.Splash, game.Scene);
        Assert.Contains("TxtVersion: Version " + About.GameVersion, game.Do("wait 0.2"));
        Assert.Equal(Scenes.Menu, game.Scene);
    }

    [Fact]
    public void TheWebCheckShowsTheMessageTheUpdateAndTheSteamLink()
    {
        // With version 9.0 served as plain text, the update and store boxes show and the change
        // box stays hidden.
        var files = new Dictionary<string, string> { { "version.txt", "9.0" }, { "motd.txt", "Race on!" }, { "steam.txt", "https://store.example/app/1" } };
        using (new WebServer(files, "text/plain; charset=utf-8"))
        {
            var game = new Game();
            Assert.Contains("TxtMotd: Race on!", game.Do("wait 2.1"));
            Assert.True(Shown("UpdateBox") && Shown("SteamBox") && !Shown("ChangeBox"));
            Assert.Contains("opened: https://store.example/app/1", game.Do("click Steam"));
            Assert.Contains("opened: https://studio.example/", game.Do("click Download"));
            // Online play is refused to an out-of-date build; its page leads back to Play, where
            // offline play goes on.
            var screen = game.Do("click Play", "click Online");
            Assert.Contains("TxtOldVersion", screen);
            Assert.Contains("selected: Back", screen);
            game.Do("key Return", "click Offline");
            Assert.True(Shown("Car"));
        }
    }

    [Fact]
    public void TheWebCheckFallsBackWithNoServerAndOnAnswersThatAreNotText()
    {
        var game = new Game();
        game.Do("wait 2.1");
        // With no server the release state is Current, the change box shows in place of the update
        // and store boxes, and no message appears.
        Assert.Equal(WebInfo.ReleaseStates.Current, Singleton<WebInfo>.Instance.ReleaseState);
        Assert.True(Shown("ChangeBox") && !Shown("UpdateBox") && !Shown("SteamBox"));
        Assert.DoesNotContain("TxtMotd", game.Show());

        var files = new Dictionary<string, string> { { "version.txt", "1.0.0" }, { "motd.txt", "<html>" }, { "steam.txt", "https://store.example/app/1" } };
        // Answers served as text/html are ignored: no message and no store box, even with the
        // files present.
        using (new WebServer(files, "text/html"))
        {
            game = new Game();
            Assert.DoesNotContain("TxtMotd", game.Do("wait 2.1"));
            Assert.False(Shown("SteamBox"));
        }
    }

    [Fact]
    public void KeysPadAndMouseMoveTheSelectionAndGoBack()
    {
        var game = new Game();
        game.Do("wait 2.1");
        var click = GameObject.Find("MainMenu").GetComponent<AudioSource>();
        Assert.Null(click.lastPlayed);
        // Down arrow and S each move down one, from Play past Options to Quit; W and pad Up move
        // back.
        game.Do("key DownArrow", "key S");
        Assert.Equal("Quit", Selected);
        game.Do("key W", "pad Up");
        Assert.Equal("Play", Selected);
        game.Do("stick LeftStickY -1", "wait 0.5");
        Assert.Equal("Options", Selected);
        // After pad Down and up arrow land back on Options, KeypadEnter opens it and plays the
        // click sound.
        game.Do("stick LeftStickY 0", "pad Down", "key UpArrow", "key KeypadEnter");
        Assert.True(Shown("BtnWindowed") && click.isPlaying);
        game.Do("pad Down", "key RightArrow", "pad Right");
        Assert.Contains("BtnWindowed: ◀  NO  ▶", game.Show());
        game.Do("key D", "key A", "pad B");
        Assert.True(Shown("Quit"));

        game.Do("key Return");
        Assert.Equal("InputPlayerName", Selected);
        // In the name field, S and A do not move the selection.
        game.Do("key S", "key A");
        Assert.Equal("InputPlayerName", Selected);
        game.Do("key Escape", "mouse");
        Assert.True(Cursor.visible);
        game.Do("key UpArrow");
        Assert.False(Cursor.visible);
        game.Do("click");
        Assert.Equal("Play", Selected);
        game.Do("pad A");
        Assert.True(Shown("Offline"));
    }

    [Fact]
    public void PlayStoresTheNameCutTo20OrTheUsersNameWhenBlank()
    {
        var game = new Game();
        // A 23-character name is typed and Play pressed offline; it is stored cut to its first 20
        // characters and passed to the session.
        game.Do("wait 2.1", "key Return", "type Alexandra Konstantinova", "key DownArrow", "key Return");
        var session = UnityEngine.Object.FindObjectOfType<Session>();
        Assert.Equal("Alexandra Konstantin", PlayerPrefsManager.PlayerName);
        Assert.Equal(PlayerPrefsManager.PlayerName, session.PlayerName);
        Assert.False(session.Online);
        Assert.True(Shown("BtnCarType"));
        // A name of only spaces counts as blank and is replaced by the system user name, which the
        // field also shows on return.
        game.Do("key Escape", "key UpArrow", "type   ", "key DownArrow", "key Return");
        Assert.Equal(Environment.UserName, PlayerPrefsManager.PlayerName);
        game.Do("key Escape");
        Assert.Equal(Environment.UserName, Game.Find<UnityEngine.UI.InputField>("InputPlayerName").text);
    }

    [Fact]
    public void TheCarChoiceIsShownSavedAndDrivenInTheGame()
    {
        var game = new Game();
        Assert.Contains("BtnCarType: ◀  CAR  ▶", game.Do("wait 2.1", "key Return", "key DownArrow", "key Return"));
        Assert.Equal(new[] { "Car", "Van" }, Game.Find<ButtonOption>("BtnCarType").Values);
        // The colour first, then the car: the car newly shown takes the chosen colour.
        game.Do("key DownArrow", "key RightArrow", "key UpArrow", "key LeftArrow");
        var turntable = GameObject.Find("CarTurnTable").transform;
        // Both models are children of the turntable in type order; only the chosen one is active,
        // painted in the chosen colour.
        Assert.Equal(new[] { "FRCar", "FRVan" }, turntable.Cast<Transform>().Select(t => t.name));
        var van = turntable.Find("FRVan");
        Assert.True(van.gameObject.activeSelf && !turntable.Find("FRCar").gameObject.activeSelf);
        Assert.Equal(Color.blue, van.GetComponentInChildren<Renderer>().materials[0].color);

        // Return two rows further down shows loading at once, and the game scene with a blue van
        // follows within 1.1 s.
        Assert.Contains("TxtLoading: Loading...", game.Do("key DownArrow", "key DownArrow", "key Return"));
        game.Do("wait 1.1");
        Assert.Equal(Scenes.Game, game.Scene);
        Assert.StartsWith("FRVan", Game.Car.name);
        Assert.Equal(Color.blue, Game.Car.carParts[0].GetComponent<Renderer>().materials[0].color);

        World.Quit();
        game = new Game(keepPrefs: true);
        var screen = game.Do("wait 2.1", "key Return", "key DownArrow", "key Return");
        Assert.Contains("BtnCarType: ◀  VAN  ▶", screen);
        Assert.Contains("BtnCarColor: ◀  BLUE  ▶", screen);
    }

    [Fact]
    public void ASavedCarOrColourThatNoLongerExistsFallsBackToTheFirst()
    {
        Game.UsePrefs();
        // A car type with no model and a colour not on the list each fall back to the first entry:
        // CAR and ORANGE.
        PlayerPrefs.SetString("LAST_CAR_TYPE", "FRSports");
        PlayerPrefsExtra.Set("LAST_CAR_COLOR", new Color(0.3f, 0.2f, 0.1f));
        PlayerPrefs.Save();
        var game = new Game(keepPrefs: true);
        var screen = game.Do("wait 2.1", "key Return", "key DownArrow", "key Return");
        Assert.Contains("BtnCarType: ◀  CAR  ▶", screen);
        Assert.Contains("BtnCarColor: ◀  ORANGE  ▶", screen);
    }

    [Fact]
    public void OptionsListEachSizeOnceSortedWrapRoundAndApply()
    {
        var game = new Game();
        game.Do("wait 2.1", "key DownArrow", "key Return");
        // Each size appears once, ordered by width then height, so 1280 x 720 comes before 1280 x
        // 1024.
        Assert.Equal(new[] { "1280 x 720", "1280 x 1024", "1600 x 900", "1920 x 1080" }, Game.Find<ButtonOption>("BtnResolution").Values);
        game.Do("key LeftArrow", "key DownArrow", "key RightArrow", "key DownArrow", "key RightArrow", "key DownArrow", "key RightArrow");
        Assert.Contains("BtnDrawDistance: ◀  NEAR  ▶", game.Show());
        // Applying sets a 1600 x 900 window, quality level 1 and draw distance 0 (NEAR), and
        // returns to the main menu.
        game.Do("key DownArrow", "key Return");
        Assert.Equal(new[] { 1600, 900 }, new[] { UnityEngine.Screen.width, UnityEngine.Screen.height });
        Assert.False(UnityEngine.Screen.fullScreen);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal(0, PlayerPrefsManager.DrawDistance);
        Assert.True(Shown("Quit"));

        game.Do("key UpArrow", "key UpArrow", "key Return", "key DownArrow", "key Return", "key DownArrow", "key DownArrow", "key Return", "wait 1.2");
        Assert.Equal(400, Camera.main.farClipPlane);
        // In the game the menu's Options apply the draw distance at once.
        game.Do("key Escape", "key DownArrow", "key DownArrow", "key DownArrow", "key Return");
        game.Do("key DownArrow", "key DownArrow", "key DownArrow", "key RightArrow", "key DownArrow", "key Return");
        // Draw distance NEAR gave a far clip plane of 400; one step right, applied from the
        // in-game menu, gives 750.
        Assert.Equal(750, Camera.main.farClipPlane);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        var game = new Game();
        // The Quit button shows quit and sets the host's Quit flag.
        Assert.Contains("quit", game.Do("wait 2.1", "key DownArrow", "key DownArrow", "key Return"));
        Assert.True(game.Host.Quit);
    }
}
