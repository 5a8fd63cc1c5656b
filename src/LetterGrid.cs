/*
 * Builds and refills a hexagonal grid of random letter tiles, runs the per-frame hint timer and
 * time-attack countdown, and draws the score, time, current word, game-over and instruction
 * overlays with the immediate-mode GUI. CreateGrid has to run first. It draws a letter string with
 * a fixed vowel quota, places one tile per letter column by column, fills the static
 * LetterGridArray and hands the letters to the helper's word collector. AppendGrid later tops up
 * columns holding fewer than GridHeight tiles, rebuilds LetterArray from the columns and ends the
 * game when the helper finds no words. Start resets the shared static counters and begins a coin
 * check against a remote address; game over, by no words left or by the timer, leads through OnGUI
 * to DelayedScores.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;


[Serializable]
public partial class LetterGrid : MonoBehaviour
{
    /// <summary>
    /// Set while a hint is showing; Update counts Timer up while it is true and clears it after one
    /// second.
    /// </summary>
    public bool Hint = false;
    public Array FoundWordList = new Array();
    /// <summary>
    /// Tile GameObjects recoloured for the current hint; Update restores each unselected one to its
    /// normal material and empties the list once Timer reaches one second.
    /// </summary>
    public Array MappedHexArray = new Array();
    /// <summary>
    /// All grid letters as one string, column by column and bottom to top within a column; this is
    /// the text the helper's WordCollector searches.
    /// </summary>
    public string LetterArray = string.Empty;
    public float ObjectDistanceX = 0;
    public float ObjectDistanceY = 0;
    public float ObjectOffsetY = 0;
    public float FontDistance = 0;
    public GameObject CubeObject;
    public GameObject LetterBox;
    public float FontOffset;
    public Material[] LetterMaterials0;
    public Material[] LetterMaterials1;
    public Material[] LetterMaterials2;
    public static bool DoScan = false;	
    public static int FinalScore;
    /// <summary>
    /// Once true, the countdown stops and OnGUI draws the end panel and starts DelayedScores.
    /// </summary>
    public bool GAMEOVER = false;
    public bool timeOver = false;
    /// <summary>
    /// OnGUI runs several times per frame, so this guard makes sure DelayedScores is started only
    /// once.
    /// </summary>
    bool scoresStarted = false;
    public GUIStyle leftStyle;
    public GUIStyle rightStyle;
    public GUIStyle titleStyle;
    public GameObject GameOverImage;
    public Texture2D[] gameOverImg;
    public Texture2D[] timeOverImg;
    public Texture2D inst_Back;
    public AudioClip koin;
    public AudioClip start;
    public AudioClip word;
    public AudioClip finish;
    public GUISkin skinrest;
    private Vector3 StartVector = new Vector3(1, 1, 1);
    private WordDatabase Database;
    public static string theTime = string.Empty;
    /// <summary>
    /// Placement cursor shared by CreateGrid and AppendGrid; x advances one column spacing per
    /// column and y one row spacing per tile.
    /// </summary>
    private Vector3 NextVector = new Vector3(1, 1, 1);
    private Selector Selector;
    private int WordsCollected = 0;
    private int WordsParsed = 0;
    public static int LettersSelected;
    private string CollectedWords = string.Empty;
    /// <summary>
    /// Static list of columns, each an Array of HexagonGridObject ordered from the lowest tile
    /// upward.
    /// </summary>
    public static Array LetterGridArray;
    private Vector2 scrollViewVector;
    private string FoundWords = string.Empty;		
    private bool flagScanning = false;		
    public static bool posted;
    private HelperScript Helper;
    private int GridHeight;
    private int GridWidth;
    private float Timer = 0;		
    /// <summary>
    /// A letter's position in this string selects its material in the LetterMaterials arrays, so
    /// those arrays must follow the same order.
    /// </summary>
    private string LetterOrder = "abcdefghijklmnopqrstuvwxyzñ";
    public static int movescounter;
    public Vector4[] activeArray = new Vector4[]
    {
        new Vector4(182, 0, 0, 255),
        new Vector4(0, 59, 199, 255),
        new Vector4(161, 0, 143, 255),
        new Vector4(255, 216, 0, 255),
        new Vector4(188, 255, 0, 255)
    };
    public Vector4[] normalArray = new Vector4[]
    {
        new Vector4(0, 86, 255, 255),
        new Vector4(255, 132, 0, 255),
        new Vector4(86, 161, 0, 255),
        new Vector4(201, 0, 170, 255),
        new Vector4(89, 0, 182, 255)
    };
    public Vector4[] hintArray = new Vector4[]
    {
        new Vector4(0, 56, 167, 255),
        new Vector4(161, 83, 0, 255),
        new Vector4(40, 75, 0, 255),
        new Vector4(114, 0, 97, 255),
        new Vector4(50, 0, 101, 255)
    };
    /// <summary>
    /// Keeps the last formed word on screen after the selector clears FormedWord, for as long as
    /// Selector.wordfound stays true.
    /// </summary>
    private string delayedWord = string.Empty;
    public static int wordCounter = 0;
    public static int colorChange = 0;
    private float timeRemaining;
    private bool showInst = false;
    private string inst03;
    private string inst05;
    private int columnas;		
    public float screenWidth;
    public float screenHeight;

    public void Start()
    {
        // Static counters outlive a scene load, so they are reset each time a round starts.
        wordCounter = 0;
        colorChange = 0;
        if (Helper == null) Helper = gameObject.GetComponent<HelperScript>();
        Selector = gameObject.GetComponent<Selector>();
        Selector.wordfound = false;
        if (GUISettingss.relaxMode) posted = true; else posted = false;
        FinalScore = 0;
        movescounter = 0;
        GUIAbout.coincharged = false;
        // The coin check runs as a coroutine beside the round; the start sound plays at once
        // without waiting for it.
        StartCoroutine(checkPPPRegister());
        GetComponent<AudioSource>().clip = start;
        GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
        GetComponent<AudioSource>().Play();
        // Starting at 61 makes the clock read 01:00 during the first second, e.g. 60.5 gives
        // minutes 1 and seconds 0.
        timeRemaining = 61;
        showInst = GUISettingss.showInstructions;
    }

    public void Update()
    {
        // Any key or click closes the instructions panel drawn by OnGUI.
        if (showInst && Input.anyKeyDown) showInst = false;		
        //If the user activates the hit set the timer and activate the hint.
        if (Hint) Timer += Time.deltaTime;

        //When the time is up reset the cube(s) to their corresponding colors.
        if (Timer >= 1)
        {
            Hint = false;
            Timer = 0;
            for (var i = 0; i < MappedHexArray.length; i++)
            {
                var NevenObject = ((GameObject) MappedHexArray[i]).GetComponent<WelvalioObject>();
                // Tiles the player has selected keep their selection colour; only the rest go back
                // to normalMaterial at the current colorChange index.
                if (!NevenObject.Selected)
                {
                    var MeshRenderer = ((GameObject) MappedHexArray[i]).GetComponentInChildren<UnityEngine.MeshRenderer>();
                    MeshRenderer.material = NevenObject.normalMaterial[colorChange];
                }
            }
            // Clearing here means the next hint starts from an empty list.
            MappedHexArray.Clear();
        }

        //For mobile platform pres tap twice to get a word hint.		
        if ((Input.touchCount > 0) && (!Hint) && (Helper.WordList.length > 0) && (Input.touchCount == 1))
            if (Input.GetTouch(0).tapCount == 2) hintFunct();

        //Press the h key to get a word hint		
        if ((Input.GetKeyDown("h")) && (!Hint) && (Helper.WordList.length > 0))
            hintFunct();

        // The countdown stops once GAMEOVER is set, so theTime freezes at its last value.
        if (GUISettingss.timeAttack && !GAMEOVER)
        {
            timeRemaining -= Time.deltaTime;
            // Worked example: timeRemaining 75.4 gives minutes 1 and seconds 15, shown as 01:15;
            // the casts truncate toward zero.
            int minutes = (int)(timeRemaining / 60);
            int seconds = (int)(timeRemaining % 60);
            theTime = string.Format("{0:00}:{1:00}", minutes, seconds);
            // Both flags are set, so OnGUI shows the time-over image rather than the game-over
            // one.
            if (timeRemaining < 0) { GAMEOVER = true; timeOver = true; }
        }
    }


    /// <summary>
    /// Waits until the clip already playing has finished, then plays the finish clip, pauses two
    /// seconds, flags a new game and loads the Scores scene; in relax mode no scene is loaded and
    /// the end panel stays up.
    /// </summary>
    public IEnumerator DelayedScores()
    {
        while (GetComponent<AudioSource>().isPlaying) yield return null;
        GetComponent<AudioSource>().clip = finish;
        GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
        GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(2);
        GUISettingss.startNewGame = true;
        if (!GUISettingss.relaxMode) SceneManager.LoadScene("Scores");
    }

    public void OnGUI()
    {
        int w;
        int h;
        float heightD = Screen.height;
        float widthD = Screen.width;

        screenHeight = Screen.height;
        screenWidth = Screen.width;

        // On narrow or mobile screens the GUI is scaled uniformly by Screen.width / widthLimit and
        // laid out in a virtual space widthLimit wide; e.g. a limit of 1024 on an 800 x 600 screen
        // gives scale 0.78125 and a virtual height of 768, which is why every Rect below uses
        // widthD and heightD.
        if (Screen.width < GUISettingss.widthLimit || PlayIntroSound.isMobile)
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)),
                new Vector3(1.0F * Screen.width / GUISettingss.widthLimit, 1.0F * Screen.width / GUISettingss.widthLimit, 1));
            widthD = GUISettingss.widthLimit;
            heightD = GUISettingss.widthLimit * Screen.height / Screen.width;
        }
        else
        {
            widthD = Screen.width;
            heightD = Screen.height;
        }


        // Score is hidden in relax mode; both labels sit 30 units above the bottom edge.
        if (!GUISettingss.relaxMode) GUI.Label(new Rect(20, heightD - 30, 300, 25), LanguageManager.GetText("Score") + ": " + FinalScore.ToString(), leftStyle);
        if (GUISettingss.timeAttack) GUI.Label(new Rect(widthD / 2 - 55, heightD - 30, 100, 25), LanguageManager.GetText("Time") + ": " + theTime, leftStyle);

        var checking = false;

        // While a word is being traced FormedWord is copied into delayedWord; when it goes empty
        // after a found word, checking keeps the old value for display.
        if (Selector.FormedWord == string.Empty)
        {
            if (delayedWord != string.Empty && Selector.wordfound) checking = true;
        }
        else
        {
            delayedWord = Selector.FormedWord;
            checking = false;
        }

        // With no word the label is a plain box; with a word it becomes a button.
        if (delayedWord == string.Empty)
            GUI.Box(new Rect(widthD - 320, heightD - 30, 300, 25), LanguageManager.GetText("Word") + ": " + delayedWord, rightStyle);
        else
        {
            if (GUI.Button(new Rect(widthD - 220, heightD - 30, 200, 25), LanguageManager.GetText("Word") + ": " + delayedWord, titleStyle))
            {
                // selectionLanguage 0 to 5 picks the language subdomain of the encyclopedia page
                // the button opens, with delayedWord as the article name.
                var urlsection = string.Empty;
                if (GUISettingss.selectionLanguage == 0) urlsection = "http://en.";
                if (GUISettingss.selectionLanguage == 1) urlsection = "http://fr.";
                if (GUISettingss.selectionLanguage == 2) urlsection = "http://de.";
                if (GUISettingss.selectionLanguage == 3) urlsection = "http://it.";
                if (GUISettingss.selectionLanguage == 4) urlsection = "http://pt.";
                if (GUISettingss.selectionLanguage == 5) urlsection = "http://es.";
                Application.OpenURL(urlsection + "wikipedia.org/wiki/" + delayedWord);
            }
        }

        // Unless checking, delayedWord follows FormedWord, so it empties as soon as a selection is
        // cleared without a found word.
        if (!checking) delayedWord = Selector.FormedWord;

        // The 720 x 720 overlay panel is centred: e.g. widthD 1024 gives sizeX 152.
        float sizeX = widthD * 0.5f - 360;
        float sizeY = heightD * 0.5f - 360;
        w = 720;
        h = 720;

        if (GAMEOVER)
        {
            // Images are indexed by LanguageManager.loadedLang, so each array needs one entry per
            // language.
            if (timeOver)
                GUI.Box(new Rect(sizeX, sizeY, w, h), timeOverImg[LanguageManager.loadedLang], string.Empty);
            else
                GUI.Box(new Rect(sizeX, sizeY, w, h), gameOverImg[LanguageManager.loadedLang], string.Empty);
            if (!scoresStarted) { scoresStarted = true; StartCoroutine(DelayedScores()); }
        }

        if (showInst)
        {
            // The skin's label settings are shared by every GUI.Label drawn with it, so size,
            // alignment and colour are saved here and restored after the panel; otherwise later
            // labels using this skin would keep the 23-point white text.
            GUI.skin = skinrest;
            int oldSize2 = GUI.skin.label.fontSize;
            TextAnchor oldAlign2 = GUI.skin.label.alignment;
            Color oldColor2 = GUI.skin.label.normal.textColor;
            GUI.Box(new Rect(sizeX, sizeY, w, h), inst_Back, string.Empty);
            GUI.skin.label.fontSize = 35;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.skin.label.normal.textColor = Color.yellow;
            GUI.Label(new Rect(sizeX + 100, sizeY + 30, w - 200, 60), LanguageManager.GetText("instructions0"));
            GUI.skin.label.fontSize = 23;
            GUI.skin.label.normal.textColor = Color.white;
            // Mobile builds swap in touch wording for two of the lines.
            if (PlayIntroSound.isMobile)
            {
                inst03 = LanguageManager.GetText("instructions03m");
                inst05 = LanguageManager.GetText("instructions05m");
            }
            else
            {
                inst03 = LanguageManager.GetText("instructions03");
                inst05 = LanguageManager.GetText("instructions05");
            }
            GUI.Label(new Rect(sizeX + 100, sizeY + 100, w - 200, 60), LanguageManager.GetText("instructions01"));
            GUI.Label(new Rect(sizeX + 100, sizeY + 175, w - 200, 120), LanguageManager.GetText("instructions02"));
            GUI.Label(new Rect(sizeX + 100, sizeY + 310, w - 200, 120), inst03);
            GUI.Label(new Rect(sizeX + 100, sizeY + 445, w - 200, 150), LanguageManager.GetText("instructions04"));
            GUI.Label(new Rect(sizeX + 100, sizeY + 600, w - 200, 120), inst05);
            GUI.skin.label.fontSize = oldSize2;
            GUI.skin.label.alignment = oldAlign2;
            GUI.skin.label.normal.textColor = oldColor2;
        }
    }

    public IEnumerator AppendGrid()
    {
        int n = WordDatabase.wordsText.Length;
        string lastAssignedLetter = string.Empty;
        HexagonGridObject childHexObject = null;
        var evenNextVector = false;
        var childOffset = new Vector3();
        int BlankCount = 0;
        int missingCount = 0;
        int selectedLetter = 0;
        string assignedLetter = string.Empty;

        // Resets the cursor to the x CreateGrid started from, so new tiles line up with each
        // column's existing tiles.
        NextVector.x = 1;
        LetterArray = string.Empty;

        for (var i = 0; i < LetterGridArray.length; i++)
        {
            BlankCount = ((Array)LetterGridArray[i]).length;
            NextVector.x = NextVector.x + ObjectDistanceX;

            // Worked example: GridHeight 8 and a column holding 5 tiles gives missingCount 3; the
            // cursor starts at 8 row spacings and the new tiles go to 9, 10 and 11 spacings, above
            // the top of a full column.
            if (BlankCount < GridHeight)
            {
                missingCount = GridHeight - BlankCount;
                NextVector.y = GridHeight * ObjectDistanceY;
                // Alternate columns are shifted by ObjectOffsetY, the same stagger CreateGrid
                // used, because evenNextVector flips after each column.
                if (evenNextVector) NextVector.y = NextVector.y + ObjectOffsetY;

                for (var j = 0; j < missingCount; j++)
                {
                    selectedLetter = UnityEngine.Random.Range(0, n - 1);
                    assignedLetter = WordDatabase.wordsText[selectedLetter].ToString();

                    // Spaces, newlines and a repeat of the previous letter are rejected and j is
                    // stepped back, so the loop keeps drawing until missingCount letters are
                    // accepted; lastAssignedLetter carries across columns.
                    if (assignedLetter != " " && assignedLetter != "\n" && assignedLetter != null && assignedLetter != lastAssignedLetter)
                    {
                        NextVector.y = NextVector.y + ObjectDistanceY;
                        childOffset = NextVector;
                        childOffset.y = childOffset.y + FontDistance + FontOffset;
                        childHexObject = new HexagonGridObject();
                        childHexObject.HexObject =
                              (GameObject)Instantiate(CubeObject, NextVector, Quaternion.identity);
                        var index = LetterOrder.IndexOf(assignedLetter);

                        Material letterMaterial = null;

                        if (GUISettingss.selectionFont == 0) letterMaterial = LetterMaterials0[index];
                        if (GUISettingss.selectionFont == 1) letterMaterial = LetterMaterials1[index];
                        if (GUISettingss.selectionFont == 2) letterMaterial = LetterMaterials2[index];

                        // The tile keeps its first two materials and gets the letter's material as
                        // the third.
                        childHexObject.HexObject.GetComponent<Renderer>().materials = new Material[]
                        {
                            childHexObject.HexObject.GetComponent<Renderer>().materials[0],
                            childHexObject.HexObject.GetComponent<Renderer>().materials[1],
                            letterMaterial
                        };
                        childHexObject.letter = assignedLetter[0];
                        lastAssignedLetter = assignedLetter;
                        // The tag is the letter itself, so each letter needs a matching tag
                        // defined in the project or Unity rejects the assignment.
                        childHexObject.HexObject.tag = assignedLetter;
                        ((Array)LetterGridArray[i]).Push(childHexObject);
                    }
                    else { j--; }
                }
            }

            if (evenNextVector)
                evenNextVector = false;
            else
                evenNextVector = true;
        }

        // LetterArray is rebuilt from scratch so it reflects removed and added tiles in column
        // order.
        for (var i = 0; i < LetterGridArray.length; i++)
            for (var j = 0; j < ((Array)LetterGridArray[i]).length; j++)
                LetterArray = LetterArray + ((HexagonGridObject)((Array)LetterGridArray[i])[j]).letter;

        StartCoroutine(Helper.WordCollector(LetterArray));

        // WordCollector runs as its own coroutine; this waits frame by frame until
        // HelperScript.processing goes false before reading WordList.
        while (HelperScript.processing)
            yield return null;

        // A list that is empty or holds one empty string means no word can be formed, which ends
        // the game.
        if (Helper.WordList.length == 0 || (Helper.WordList.length == 1 && Equals(Helper.WordList[0], string.Empty)))
            if (!GAMEOVER) GAMEOVER = true;
    }

    public void CreateGrid(int Columns, int Rows)
    {
        // Centres the camera on the columns: with StartVector.x 1, ObjectDistanceX 1 and 7
        // columns, the columns sit at x 2 to 8 and cameraX is 1 + 1 + 3 = 5.
        float cameraX = StartVector.x + ObjectDistanceX + (Columns - 1) * ObjectDistanceX * 0.5f;
        Vector3 cameraPosition = GetComponent<Camera>().transform.position;
        cameraPosition.x = cameraX;
        GetComponent<Camera>().transform.position = cameraPosition;

        // Tiles sit at 1 to Rows row spacings, whose midpoint is dy + (Rows - 1) * dy / 2; the
        // extra quarter spacing moves the centre up toward the raised alternate columns.
        float cameraY = 0 + ObjectDistanceY + (Rows - 1) * ObjectDistanceY * 0.5f + ObjectDistanceY * 0.25f;
        cameraPosition = GetComponent<Camera>().transform.position;
        cameraPosition.y = cameraY;
        GetComponent<Camera>().transform.position = cameraPosition;

        // Desktop fits the view to the row count, mobile to the column count.
        float cameraSize = (Rows + 0.5f) * 0.5222f;
        if (PlayIntroSound.isMobile) cameraSize = (Columns + 0.5f) * 0.7066f;
        GetComponent<Camera>().orthographicSize = cameraSize;

        GridWidth = Columns;
        GridHeight = Rows;
        Database = gameObject.GetComponent<WordDatabase>();

        int n = WordDatabase.wordsText.Length;
        int totalLetters = Columns * Rows;

        int selectedLetter = 0;
        string assignedLetter = null;
        string lastAssignedLetter = null;

        // Integer division: 48 cells give a quota of 16, and 50 cells also give 16.
        var vowelLimit = totalLetters / 3;
        var vowelCount = 0;

        // The whole letter string is redrawn until it holds exactly vowelLimit of a, e, i, o and
        // u; with 48 cells a draw of 15 or 17 vowels is thrown away and started again.
        while (vowelCount < vowelLimit)
        {
            for (var j = 0; j < totalLetters; j++)
            {
                selectedLetter = UnityEngine.Random.Range(0, n - 1);
                assignedLetter = WordDatabase.wordsText[selectedLetter].ToString();

                // Rejected picks step j back, so each pass appends exactly totalLetters letters,
                // none equal to the letter before it.
                if (assignedLetter != " " &&
                    assignedLetter != "\n" &&
                    assignedLetter != null &&
                    assignedLetter != lastAssignedLetter)
                {
                    if (assignedLetter == "a" ||
                        assignedLetter == "e" ||
                        assignedLetter == "i" ||
                        assignedLetter == "o" ||
                        assignedLetter == "u") vowelCount++;

                    LetterArray = LetterArray + assignedLetter;

                    lastAssignedLetter = assignedLetter;
                }
                else { j--; }
            }

            if (vowelCount != vowelLimit)
            {
                LetterArray = string.Empty;
                vowelCount = 0;
            }
        }

        var nextInt = 0;
        var childOffset = new Vector3();
        HexagonGridObject childHexObject = null;
        LetterGridArray = new Array();
        var evenNextVector = false;

        // Columns go left to right; alternate columns start ObjectOffsetY higher for the hexagonal
        // stagger, and each tile takes the next letter of LetterArray, so the string's order
        // becomes column by column, bottom to top.
        for (int iE = 0; iE < Columns; iE++)
        {
            NextVector.x = NextVector.x + ObjectDistanceX;

            if (evenNextVector)
                NextVector.y = ObjectOffsetY;
            else
                NextVector.y = 0;

            LetterGridArray[iE] = new Array();

            for (var j = 0; j < Rows; j++)
            {
                childHexObject = new HexagonGridObject();
                NextVector.y = NextVector.y + ObjectDistanceY;
                childHexObject.HexObject =
                      (GameObject)Instantiate(CubeObject, NextVector, Quaternion.identity);

                childOffset = NextVector;
                childOffset.y = childOffset.y + FontDistance + FontOffset;
                var EachLetter = LetterArray[nextInt].ToString();
                var index = LetterOrder.IndexOf(EachLetter);

                Material letterMaterial = null;

                if (GUISettingss.selectionFont == 0) letterMaterial = LetterMaterials0[index];
                if (GUISettingss.selectionFont == 1) letterMaterial = LetterMaterials1[index];
                if (GUISettingss.selectionFont == 2) letterMaterial = LetterMaterials2[index];				

                childHexObject.HexObject.GetComponent<Renderer>().materials = new Material[]
                {
                    childHexObject.HexObject.GetComponent<Renderer>().materials[0],
                    childHexObject.HexObject.GetComponent<Renderer>().materials[1],
                    letterMaterial
                };
                childHexObject.HexObject.tag = EachLetter;
                childHexObject.letter = LetterArray[nextInt];
                ((Array)LetterGridArray[iE]).Push(childHexObject);
                nextInt++;
            }

            if (evenNextVector)
                evenNextVector = false;
            else
                evenNextVector = true;

        }

        // Starts the word search on the new letters without waiting; AppendGrid is the method that
        // waits on HelperScript.processing.
        StartCoroutine(Helper.WordCollector(LetterArray));
    }

    public IEnumerator checkPPPRegister()
    {
        string theresult = null;
        int tempkoins = 0;
        WWWForm myform = new WWWForm();
        WWW macaddress_post = null;
        string[] lines = null;
        // Each request sends the same two fields: id with a fixed value and Key from
        // PlayIntroSound.thecode.
        myform.AddField("id", "null");
        myform.AddField("Key", PlayIntroSound.thecode);
        macaddress_post = new WWW(GUIAbout.thepaddress, myform);
        yield return macaddress_post;
        if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error";
        else
        {
            theresult = macaddress_post.text;
            if (theresult != null && theresult != string.Empty)
            {
                // The reply is parsed by deleting every "<br" and splitting on '>'; for example
                // x<br>ID<br>5 becomes x, ID and 5, giving theresult ID and tempkoins 5. Fewer
                // than three parts counts as Error.
                theresult = theresult.Replace("<br", string.Empty);
                lines = theresult.Split('>');
                if (lines.Length > 2)
                {
                    theresult = lines[1];
                    tempkoins = UnityBuiltins.parseInt(lines[2]);
                }
                else theresult = "Error";
            }
        }

        // A second attempt after two seconds happens only when the first reply leaves theresult
        // null; a network error or a short reply has already set it to Error.
        if (theresult == null)
        {
            yield return new WaitForSeconds(2);
            macaddress_post = new WWW(GUIAbout.thepaddress, myform);
            yield return macaddress_post;
            if (!string.IsNullOrEmpty(macaddress_post.error)) theresult = "Error";
            else
            {
                theresult = macaddress_post.text;
                if (theresult != null && theresult != string.Empty)
                {
                    theresult = theresult.Replace("<br", string.Empty);
                    lines = theresult.Split('>');
                    if (lines.Length > 2)
                    {
                        theresult = lines[1];
                        tempkoins = UnityBuiltins.parseInt(lines[2]);
                    }
                    else theresult = "Error";
                }
            }
        }


        // An Error result sets the balance to zero.
        if (theresult == "Error") GUIAbout.koins = 0;
        var themacaddress = MacFinder.GetMacAddress();
        // The reply matches this device when, uppercased, it equals one of the MAC addresses from
        // MacFinder, or when unchanged it equals SystemInfo.deviceUniqueIdentifier.
        if (Containss(themacaddress, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
        {
            if (tempkoins < 1) GUIAbout.koins = 0;
            else
            {
                // With at least one coin a second request goes to GUIAbout.theppaddress; only if
                // it returns no error is the local balance set one below tempkoins, coincharged
                // set and the coin sound played at full volume.
                myform = new WWWForm(); myform.AddField("id", "null"); myform.AddField("Key", PlayIntroSound.thecode);
                macaddress_post = new WWW(GUIAbout.theppaddress, myform);
                yield return macaddress_post;
                if (string.IsNullOrEmpty(macaddress_post.error))
                {
                    GUIAbout.koins = tempkoins - 1;
                    GUIAbout.coincharged = true;
                    GetComponent<AudioSource>().clip = koin;
                    GetComponent<AudioSource>().volume = 1;
                    GetComponent<AudioSource>().Play();
                }
            }
        }
    }

    /// <summary>
    /// Linear search that returns true if any element equals palabra exactly; an empty array gives
    /// false, and the scan does not stop at the first match.
    /// </summary>
    public bool Containss(string[] arreglo, string palabra)
    {
        var flag = false;
        for (var h = 0; h < System.Linq.Enumerable.Count(arreglo); h++)
            if (arreglo[h] == palabra) flag = true;
        return flag;
    }
}
