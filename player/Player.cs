// The player: the host's part that a Unity player would be. It builds the Menu and Game scenes in code
// from the game's scripts, with blank placeholder art, starts the stand-in servers when STUB_SERVERS
// names a loopback address, runs the frames on the engine stand-in and takes typed commands:
// wait S, click X Y, key K, drag I J K..., scene NAME, show.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Root and hovered are shared by every call, so Setup must run before Command: Asset reads files
/// under Root, and the scene command needs the builders registered.
/// </summary>
public static class Player
{
    /// <summary>The checkout: the folder that holds src/ and stubs/.</summary>
    public static string Root;

    public static void Main(string[] args)
    {
        Setup();
        var address = Environment.GetEnvironmentVariable("STUB_SERVERS");
        if (!string.IsNullOrEmpty(address)) new StubServer(address, Path.Combine(Root, "stubs", "servers"));
        Command("scene " + (args.Length > 0 ? args[0] : "Menu"));
        string line;
        while ((line = Console.ReadLine()) != null) Command(line);
    }

    /// <summary>Registers the scenes and puts the stand-in desktop tools on the PATH.</summary>
    public static void Setup()
    {
        Root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(Root, "stubs", "servers"))) Root = Path.GetDirectoryName(Root.TrimEnd('/'));
        Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs", "desktop") + ":" + Environment.GetEnvironmentVariable("PATH"));
        // Unless OPENED_LOG is already set, it is pointed at this process's standard output
        // through Linux's /proc, so whatever is written to that path shows up in the player's
        // output.
        if (Environment.GetEnvironmentVariable("OPENED_LOG") == null)
            Environment.SetEnvironmentVariable("OPENED_LOG", "/proc/" + Environment.ProcessId + "/fd/1");
        SceneManager.Register("Menu", BuildMenu);
        SceneManager.Register("Game", BuildGame);
    }

    public static void Command(string line)
    {
        // Dropping empty entries lets extra spaces between words pass, and a blank line does
        // nothing. A missing or non-numeric argument below throws out of Command, and Main does
        // not catch it.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            // Seconds are game time stepped by Time.deltaTime, so "wait 1" runs about 50 frames of
            // 0.02 seconds.
            case "wait": Engine.Run(float.Parse(words[1])); break;
            // One frame follows, so the scripts' OnGUI sees the click in the same command.
            case "click": GUI.Click(float.Parse(words[1]), float.Parse(words[2])); Engine.Frame(); break;
            case "key": Input.PressKey(words[1]); Engine.Frame(); break;
            case "drag": Drag(words.Skip(1).Select(int.Parse).ToArray()); break;
            case "scene": SceneManager.LoadScene(words[1]); Engine.Frame(); break;
            case "show": Show(); break;
            default: Console.WriteLine("commands: wait S, click X Y, key K, drag I J K..., scene NAME, show"); break;
        }
    }

    /// <summary>The tile at index x*rows+y of the grid.</summary>
    public static GameObject Tile(int index)
    {
        var rows = ((Array)LetterGrid.LetterGridArray[0]).length;
        return ((HexagonGridObject)((Array)LetterGrid.LetterGridArray[index / rows])[index % rows]).HexObject;
    }

    /// <summary>
    /// The last tile of the previous drag, where the pointer was left; the next drag first sends it
    /// OnMouseExit.
    /// </summary>
    static GameObject hovered;

    /// <summary>Presses on the first tile, moves over the others and releases, a frame a step.</summary>
    public static void Drag(params int[] indexes)
    {
        // An index outside the grid throws in Tile, and a drag with no indexes throws on the next
        // line.
        var tiles = indexes.Select(Tile).ToArray();
        if (hovered != null) hovered.SendMessage("OnMouseExit");
        hovered = tiles[tiles.Length - 1];
        // OnMouseEnter comes before the button is pressed, so WelvalioObject does not select here;
        // OnMouseDown below does. Pressing also puts "mouse 0" among that frame's keys down.
        tiles[0].SendMessage("OnMouseEnter");
        Input.SetMouseButton(true);
        tiles[0].SendMessage("OnMouseDown");
        Engine.Frame();
        for (var i = 1; i < tiles.Length; i++)
        {
            // With the button held, each entered tile selects itself if the Selector allows it,
            // one frame per step.
            tiles[i - 1].SendMessage("OnMouseExit");
            tiles[i].SendMessage("OnMouseEnter");
            Engine.Frame();
        }
        Input.SetMouseButton(false);
        // The release goes to the first tile, where the press began. Its OnMouseUp checks the
        // formed word and clears Selected on every tile.
        tiles[0].SendMessage("OnMouseUp");
        Engine.Frame();
    }

    static void Show()
    {
        foreach (var control in GUI.Controls) Console.WriteLine(control);
        var grid = (LetterGrid)UnityEngine.Object.FindObjectOfType(typeof(LetterGrid));
        if (grid == null || LetterGrid.LetterGridArray == null) return;
        // MappedHexArray holds the tiles hintFunct coloured; they count as hinted only while
        // grid.Hint is set.
        var hinted = grid.Hint ? grid.MappedHexArray.Cast<GameObject>().ToArray() : new GameObject[0];
        var n = 0;
        // n runs on across columns, so each printed number is the index that drag and Tile accept.
        // A selected tile shows as selected even when it is hinted.
        foreach (Array column in LetterGrid.LetterGridArray)
            Console.WriteLine("column: " + string.Join(", ", column.Cast<HexagonGridObject>().Select(h => n++ + " " + h.letter + " " +
                (h.HexObject.GetComponent<WelvalioObject>().Selected ? "selected" : hinted.Contains(h.HexObject) ? "hinted" : "normal"))));
        Console.WriteLine("score: " + LetterGrid.FinalScore + ", word: " + Selector.FormedWord);
    }

    static TextAsset Asset(string folder, string name)
    {
        // Reads all of src/FOLDER/NAME.txt and names the asset NAME, so a missing file throws here
        // while the scene is being built.
        return new TextAsset(File.ReadAllText(Path.Combine(Root, "src", folder, name + ".txt"))) { name = name };
    }

    static GUISkin Skin(string name) { return new GUISkin { name = name }; }

    public static void BuildMenu()
    {
        var menu = new GameObject("Menu");
        // One file per language in langNames order, plus a last one named version.
        menu.AddComponent<LanguageManager>().langFiles = LanguageManager.langNames.Append("version").Select(n => Asset("Languages", n)).ToArray();
        var settings = menu.AddComponent<GUISettingss>();
        settings.skintop = Skin("top");
        settings.skinmiddle = Skin("middle");
        settings.skinbottom = Skin("bottom");
        settings.skinrest = Skin("rest");
        settings.skinFlags = LanguageManager.langNames.Select(n => Skin("flag " + n)).ToArray();
        menu.AddComponent<Analytiks>();
        var intro = new GameObject("Intro");
        intro.AddComponent<AudioSource>().clip = new AudioClip { name = "intro" };
        intro.AddComponent<PlayIntroSound>();
    }

    public static void BuildGame()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        var words = camera.AddComponent<WordDatabase>();
        words.englishWords = Asset("Words", "English");
        words.frenchWords = Asset("Words", "French");
        words.germanWords = Asset("Words", "German");
        words.italianWords = Asset("Words", "Italian");
        words.portugueseWords = Asset("Words", "Portuguese");
        words.spanishWords = Asset("Words", "Spanish");
        camera.AddComponent<HelperScript>();
        // Five link prefabs, "link 0" to "link 4", kept out of the scene until they are
        // instantiated.
        camera.AddComponent<Selector>().linkArray = Enumerable.Range(0, 5).Select(i => GameObject.Prefab("link " + i)).ToArray();
        var grid = camera.AddComponent<LetterGrid>();
        grid.ObjectDistanceX = 0.78f;
        grid.ObjectDistanceY = 0.9f;
        grid.ObjectOffsetY = 0.45f;
        // The prefab needs the grid because its tile colours come from the grid's normalArray.
        grid.CubeObject = TilePrefab(grid);
        grid.LetterMaterials0 = Letters("bold");
        grid.LetterMaterials1 = Letters("black");
        grid.LetterMaterials2 = Letters("rounded");
        grid.leftStyle = new GUIStyle();
        grid.rightStyle = new GUIStyle();
        grid.titleStyle = new GUIStyle();
        grid.gameOverImg = LanguageManager.langNames.Select(n => new Texture2D { name = "game over " + n }).ToArray();
        grid.timeOverImg = LanguageManager.langNames.Select(n => new Texture2D { name = "time over " + n }).ToArray();
        grid.inst_Back = new Texture2D { name = "instructions" };
        grid.koin = new AudioClip { name = "koin" };
        grid.start = new AudioClip { name = "start" };
        grid.word = new AudioClip { name = "word" };
        grid.finish = new AudioClip { name = "finish" };
        grid.skinrest = Skin("rest");
    }

    static Material[] Letters(string font)
    {
        // 27 materials, one per letter including ñ, named like "bold a".
        return "abcdefghijklmnopqrstuvwxyzñ".Select(c => new Material { name = font + " " + c }).ToArray();
    }

    /// <summary>The tile: three materials, a ring of 28 vertices, a sphere collider and its scripts.</summary>
    static GameObject TilePrefab(LetterGrid grid)
    {
        var tile = GameObject.Prefab("tile");
        // One material per normalArray entry, with 0–255 channels turned into 0–1 by SchemeColor;
        // WelvalioObject.Materials picks among them by colorChange.
        var normal = grid.normalArray.Select((c, i) => new Material { name = "tile " + i, color = LetterGrid.SchemeColor(c) }).ToArray();
        // Slot 0 is the tile colour; WelvalioObject.Select and hintFunct recolour it through the
        // renderer's material.
        tile.AddComponent<MeshRenderer>().materials = new[] { normal[0], new Material { name = "frame" }, new Material { name = "letter" } };
        // Vertex 0 is the centre. Vertices 1 to 27 lie on a circle of radius 0.45 at steps of
        // π/13.5 (2π/27), so vertex 27 lands at a full turn.
        tile.AddComponent<MeshFilter>().mesh = new Mesh { name = "hexagon", vertices = Enumerable.Range(0, 28).Select(i => i == 0 ? Vector3.zero :
            new Vector3((float)Math.Cos(i * Math.PI / 13.5), (float)Math.Sin(i * Math.PI / 13.5), 0) * 0.45f).ToArray() };
        tile.AddComponent<SphereCollider>().radius = 0.5f;
        tile.AddComponent<WelvalioObject>().normalMaterial = normal;
        tile.AddComponent<LetterAnimation>();
        tile.AddComponent<Deformation>().MeshValue = 0.1f;
        return tile;
    }
}
