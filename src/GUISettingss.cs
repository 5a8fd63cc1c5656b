/*
 * Draws the options screen with Unity's immediate-mode GUI and keeps each choice in a static field
 * that other scripts read. For example, HelperScript reads selectionLevel to pick its grid size.
 * Each OnGUI pass rebuilds the localised labels and picks a layout space. It then draws a
 * difficulty column, a font column, volume sliders and toggles, an optional download button and a
 * row of six language flags. A change of flag starts LanguageManager.LoadLanguage, and the labels
 * follow on a later pass once the new pack is swapped in.
 */
using UnityEngine;

[System.Serializable]
public class GUISettingss : MonoBehaviour
{
    static public bool lite;
    static public bool netbook;
    static public bool relaxMode;
    static public int scoresList;
    /// <summary>
    /// Difficulty 0 to 2. HelperScript maps it to a 3x2, 5x4 or 7x6 grid and to a minimum word
    /// length of selectionLevel + 2.
    /// </summary>
    static public int selectionLevel = 1;
    static public int selectionFont;
    static public int selectionLanguage;
    static public string username;
    /// <summary>
    /// Built at class load, possibly before any pack is loaded, in which case GetText returns the
    /// keys themselves; OnGUI rebuilds it on every pass.
    /// </summary>
    static public string[] gameLevel = new string[3] {LanguageManager.GetText("Beginner"),
    LanguageManager.GetText("Intermediate"),
    LanguageManager.GetText("Advanced")
    };

    static public bool showInstructions = true;
    static public bool startNewGame = true;
    static public bool timeAttack;
    static public float volumeBG = 0.5f;
    static public float volumeFX = 1f;

    /// <summary>
    /// Screens narrower than this, and all mobile screens, are laid out in a virtual space this
    /// many pixels wide and scaled to fit.
    /// </summary>
    static public int widthLimit = 720;
    string[] gameFont = new string[3] {LanguageManager.GetText("Bold"),
    LanguageManager.GetText("Black"),
    LanguageManager.GetText("Rounded")
    };

    public GUISkin skinbottom;
    public GUISkin skinmiddle;
    public GUISkin skinrest;
    public GUISkin skintop;

    string[] languages = new string[7] {"English",
    "French",
    "German",
    "Italian",
    "Japanese",
    "Portuguese",
    "Spanish"
    };
    float maxheight = 0;
    float maxwidth = 0;
    int offy = -40;

    static public int defaultLanguage;
    static public string langsVersions;
    public GUISkin[] skinFlags;
    /// <summary>
    /// Language index from the previous pass, so a pack is requested only on the pass where the
    /// flag choice changes.
    /// </summary>
    int prevLang;

    public virtual void OnGUI()
    {
        gameLevel = new string[3] {LanguageManager.GetText("Beginner"),
    LanguageManager.GetText("Intermediate"),
    LanguageManager.GetText("Advanced")
    };
        gameFont = new string[3] {LanguageManager.GetText("Bold"),
    LanguageManager.GetText("Black"),
    LanguageManager.GetText("Rounded")
    };

        maxwidth = Screen.width;
        maxheight = Screen.height;

        // The scale is Screen.width / widthLimit and the rotation is the identity. For a 1080x1920
        // screen the scale is 1.5, maxwidth is 720 and maxheight is 720*1920/1080 = 1280, using
        // integer division so any fraction is dropped.
        if (Screen.width < widthLimit || PlayIntroSound.isMobile) {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3((1f * Screen.width) / widthLimit, (1f * Screen.width) / widthLimit, 1));
            maxwidth = widthLimit;
            maxheight = (widthLimit * Screen.height) / (Screen.width);
        } else {
            maxwidth = Screen.width;
            maxheight = Screen.height;
        }

        GUI.skin = skinrest;
        GUI.Label(new Rect(maxwidth * 0.5f - 240, maxheight * 0.5f - 200 + offy, 200, 40), LanguageManager.GetText("Difficulty"));
        GUI.skin = skintop;
        // SelectionGrid returns the index it was given unless its button is clicked, and then it
        // returns 0. Each of the three one-button grids gets selectionLevel minus its offset and
        // adds the offset back, so together they act as one radio group. Example: selectionLevel
        // is 2 and the middle button is clicked, so the middle grid returns 0, giving 1. The
        // bottom grid then gets -1, returns it, and 2 + -1 keeps 1.
        selectionLevel = GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 240, maxheight * 0.5f - 160 + offy, 160, 60), selectionLevel, new string[1] {gameLevel[0] }, 1);
        GUI.skin = skinmiddle;
        selectionLevel = 1 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 240, maxheight * 0.5f - 100 + offy, 160, 60), selectionLevel - 1, new string[1] {gameLevel[1] }, 1);
        GUI.skin = skinbottom;
        selectionLevel = 2 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 240, maxheight * 0.5f - 40 + offy, 160, 60), selectionLevel - 2, new string[1] {gameLevel[2] }, 1);

        GUI.Label(new Rect(maxwidth * 0.5f - 240, maxheight * 0.5f + 40 + offy, 200, 40), LanguageManager.GetText("Font"));
        GUI.skin = skintop;
        selectionFont = GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 240, maxheight * 0.5f + 80 + offy, 160, 60), selectionFont, new string[1] {gameFont[0] }, 1);
        GUI.skin = skinmiddle;
        selectionFont = 1 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 240, maxheight * 0.5f + 140 + offy, 160, 60), selectionFont - 1, new string[1] {gameFont[1] }, 1);
        GUI.skin = skinbottom;
        selectionFont = 2 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 240, maxheight * 0.5f + 200 + offy, 160, 60), selectionFont - 2, new string[1] {gameFont[2] }, 1);

        GUI.skin = skinrest;
        GUI.Label(new Rect(maxwidth * 0.5f + 40, maxheight * 0.5f - 200 + offy, 200, 40), LanguageManager.GetText("Sounds Volume"));
        volumeFX = GUI.HorizontalSlider(new Rect(maxwidth * 0.5f + 40, maxheight * 0.5f - 150 + offy, 200, 40), volumeFX, 0, 1);
        GUI.Label(new Rect(maxwidth * 0.5f + 40, maxheight * 0.5f - 100 + offy, 200, 40), LanguageManager.GetText("Music Volume"));
        volumeBG = GUI.HorizontalSlider(new Rect(maxwidth * 0.5f + 40, maxheight * 0.5f - 50 + offy, 200, 40), volumeBG, 0, 1);
        showInstructions = GUI.Toggle(new Rect(maxwidth * 0.5f + 40, maxheight * 0.5f + 40 + offy, 250, 60), showInstructions, LanguageManager.GetText("Show Instructions"));
        relaxMode = GUI.Toggle(new Rect(maxwidth * 0.5f + 40, maxheight * 0.5f + 120 + offy, 200, 60), relaxMode, LanguageManager.GetText("Relax Mode"));
        timeAttack = GUI.Toggle(new Rect(maxwidth * 0.5f + 40, maxheight * 0.5f + 200 + offy, 200, 60), timeAttack, LanguageManager.GetText("Time Attack"));

        GUI.skin = skinrest;
        // The button is offered only when the published and running version numbers differ,
        // GUIAbout.unibill is false and the build is not mobile.
        if (PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion && !GUIAbout.unibill && !PlayIntroSound.isMobile) {
            if (GUI.Button(new Rect(maxwidth * 0.5f - 140, maxheight - 130, 280, 60), LanguageManager.GetText("Download New Version"))) {
                if (Application.platform == RuntimePlatform.OSXPlayer)
                    Application.OpenURL("https://downloads.wordgame.example/Neven/downloads/MacOSX/Neven.zip");
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                    Application.OpenURL("https://downloads.wordgame.example/Neven/downloads/Windows/Neven.zip");
                // On Linux the link goes to xdg-open through Shell.shell rather than to
                // Application.OpenURL.
                if (Application.platform == RuntimePlatform.LinuxPlayer)
                    Shell.shell("xdg-open", "https://downloads.wordgame.example/Neven/downloads/Linux/Neven.zip");

            }
        }
        // Six 60-pixel flag buttons sit at offsets -180 to +120 from the centre and use the same
        // offset pattern, so defaultLanguage ends in 0 to 5, matching the six entries of
        // LanguageManager.langNames. skinFlags needs at least six skins.
        GUI.skin = skinFlags[0];
        defaultLanguage = GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 180, maxheight - 60, 60, 60), defaultLanguage, new string[1] {""}, 1);
        GUI.skin = skinFlags[1];
        defaultLanguage = 1 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 120, maxheight - 60, 60, 60), defaultLanguage - 1, new string[1] {""}, 1);
        GUI.skin = skinFlags[2];
        defaultLanguage = 2 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 60, maxheight - 60, 60, 60), defaultLanguage - 2, new string[1] {""}, 1);
        GUI.skin = skinFlags[3];
        defaultLanguage = 3 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 0, maxheight - 60, 60, 60), defaultLanguage - 3, new string[1] {""}, 1);
        GUI.skin = skinFlags[4];
        defaultLanguage = 4 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f + 60, maxheight - 60, 60, 60), defaultLanguage - 4, new string[1] {""}, 1);
        GUI.skin = skinFlags[5];
        defaultLanguage = 5 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f + 120, maxheight - 60, 60, 60), defaultLanguage - 5, new string[1] {""}, 1);


        // LoadLanguage swaps the pack in only once its file read finishes, so the new text shows
        // on a later pass.
        if (defaultLanguage != prevLang)
            StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));

        prevLang = defaultLanguage;
        selectionLanguage = defaultLanguage;

    }
}
