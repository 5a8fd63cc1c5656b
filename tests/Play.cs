/*
 * Provides the shared base for xUnit tests that drive the player through text commands and then
 * check GUI controls, printed lines and grid tiles. The static constructor runs once to set up the
 * player, register an empty scene and start a stub server on a free loopback port. Each test's
 * constructor returns to that scene and resets static settings, language state and the random
 * seed. Dispose then fails the test if the engine recorded errors.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Array = UnityScript.Lang.Array;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes the player builds, frame by frame on the engine stand-in, against the stand-in
/// servers; every test also fails when the stand-in logged an exception.
/// </summary>
public abstract class Play : IDisposable
{
    protected static readonly StubServer Server;
    protected static readonly string LangsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
        + "/Library/Application Support/quabeTix Games/Neven/Languages";

    static Play()
    {
        Player.Setup();
        SceneManager.Register("Empty", () => { });
        // Port 0 lets the system choose a free port; the listener is stopped at once, and only its
        // number is passed on to the server.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        var address = "127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
        port.Stop();
        Server = new StubServer(address, Path.Combine(Player.Root, "stubs", "servers"));
    }

    protected Play()
    {
        Player.Command("scene Empty");
        Engine.Printed.Clear();
        Engine.Errors.Clear();
        // Locking on the list itself serializes the clear with any other code that locks the same
        // list.
        lock (Server.Printed) Server.Printed.Clear();
        GUISettingss.selectionLevel = 1;
        GUISettingss.selectionFont = 0;
        GUISettingss.selectionLanguage = GUISettingss.defaultLanguage = 0;
        GUISettingss.relaxMode = GUISettingss.timeAttack = GUISettingss.showInstructions = false;
        GUISettingss.volumeFX = 1;
        LanguageManager.langPack = new Hashtable();
        LanguageManager.loadedLang = 0;
        PlayIntroSound.publmayorversion = PlayIntroSound.mayorversion;
        // Removing the languages folder starts each test without language files saved by an
        // earlier test.
        if (Directory.Exists(LangsPath)) Directory.Delete(LangsPath, true);
        // The fixed seed of 7 makes random choices repeat identically across runs.
        UnityEngine.Random.InitState(7);
    }

    /// <summary>
    /// Runs after every test, so an engine error fails the test even when its own asserts passed.
    /// </summary>
    public void Dispose() { Assert.Empty(Engine.Errors); }

    protected static void Menu() { Player.Command("scene Menu"); Player.Command("wait 0.5"); }

    protected static LetterGrid Game()
    {
        Player.Command("scene Game");
        Player.Command("wait 2");
        return (LetterGrid)UnityEngine.Object.FindObjectOfType(typeof(LetterGrid));
    }

    protected static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

    protected static void Click(Func<GUIControl, bool> which)
    {
        var c = GUI.Controls.First(which);
        // Clicks the control's centre, e.g. x 10 and width 100 give 60; First throws when no
        // control matches.
        Player.Command("click " + (c.rect.x + c.rect.width / 2) + " " + (c.rect.y + c.rect.height / 2));
    }

    protected static void Click(string text) { Click(c => c.text == text); }
    protected static bool Shows(string text) { return GUI.Controls.Any(c => c.text == text); }
    protected static bool Printed(string line) { return Engine.Printed.Contains(line); }

    protected static void Drag(params int[] tiles) { Player.Command("drag " + string.Join(" ", tiles)); }

    /// <summary>The first word the game collected on the grid, with its tiles.</summary>
    protected static (string word, int[] path) CollectedWord()
    {
        // The tile entry is comma separated, so "3,4,5" becomes [3, 4, 5].
        return ((string)Find<HelperScript>().WordList[0], ((string)HelperScript.CollectedHexes[0]).Split(',').Select(int.Parse).ToArray());
    }

    protected static Color Look(GameObject tile) { return tile.GetComponent<Renderer>().materials[0].color; }

    /// <summary>
    /// Sums the channel differences and ignores alpha; differences of 0.03 on each channel total
    /// 0.09 and still count as near.
    /// </summary>
    protected static bool Near(Color a, Color b) { return Math.Abs(a.r - b.r) + Math.Abs(a.g - b.g) + Math.Abs(a.b - b.b) < 0.1f; }

    protected static Color Normal(GameObject tile) { return tile.GetComponent<WelvalioObject>().normalMaterial[LetterGrid.colorChange].color; }

    protected static GameObject[] Tiles()
    {
        // Flattens the grid's rows into a single array of tile objects.
        return LetterGrid.LetterGridArray.Cast<Array>().SelectMany(c => c.Cast<HexagonGridObject>()).Select(h => h.HexObject).ToArray();
    }

    protected static string Letters(params int[] path)
    {
        // Takes the first character of each tile's tag, in path order.
        return new string(path.Select(i => Player.Tile(i).tag[0]).ToArray());
    }
}
