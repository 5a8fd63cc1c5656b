/*
 * Loads the interface text for the chosen language and keeps the language files current. Start
 * picks a writable folder and a path separator for each platform. StartSequence then copies the
 * bundled files there, loads the selected language, checks a remote version list, downloads newer
 * files and loads the language again. LoadLanguage parses a file into a fresh table and swaps it
 * into the shared langPack, which GetText reads. allDone turns true when this sequence ends.
 */
using UnityEngine;
using System.Collections;
using System.IO;

[System.Serializable]
public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by GUISettingss.defaultLanguage; each entry names a file in langspath with .txt
    /// added.
    /// </summary>
    static public string[] langNames = new string[6] {
    "English",
    "French",
    "German",
    "Italian",
    "Portuguese",
    "Spanish"
};
    public TextAsset[] langFiles;
    static public Hashtable langPack = new Hashtable();
    static public string langspath;
    static public string separator;
    static public string gameName = "Neven";
    string langsURL;
    static public bool allDone;
    bool getDone;
    static public int loadedLang;

    public virtual void Start()
    {
        langsURL = "http://www.wordgame-languages.example/" + gameName + "/Languages/";
        getDone = false;
        allDone = false;

        separator = "/";

        if (Application.platform == RuntimePlatform.OSXEditor) {
            langspath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Library/Application Support/"
	    + "quabeTix Games" + '/'
	    + gameName + '/'
	    + "Languages";
            if (!Directory.Exists(langspath))
                System.IO.Directory.CreateDirectory(langspath);
        }
        if (Application.platform == RuntimePlatform.OSXPlayer) {

            langspath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Library/Application Support/" 
	    + "quabeTix Games" + '/'
	    + gameName + '/'
	    + "Languages";
            if (!Directory.Exists(langspath)) {
                System.IO.Directory.CreateDirectory(langspath);
            }
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            langspath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "Library/Caches") + "/"
	    + gameName + '/'
	    + "Languages";
            if (!Directory.Exists(langspath)) {
                System.IO.Directory.CreateDirectory(langspath);
            }
        }
        if (Application.platform == RuntimePlatform.Android) {
            langspath = Application.persistentDataPath + "/Languages";
            if (!Directory.Exists(langspath))
                System.IO.Directory.CreateDirectory(langspath);
        }
        // Windows paths are rebuilt with backslashes and separator is switched to match;
        // CreateDirectory does nothing when the folder already exists.
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            string path = Application.persistentDataPath;
            path = path.Replace("/", "\\");
            langspath = path+"\\Languages";
            separator = "\\";
            System.IO.Directory.CreateDirectory(langspath);
        }
        if (Application.platform == RuntimePlatform.LinuxPlayer) {
            langspath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Library/Application Support/"
	    + "quabeTix Games" + '/'
	    + gameName + '/'
	    + "Languages";
            if (!Directory.Exists(langspath))
                System.IO.Directory.CreateDirectory(langspath);
        }

        StartCoroutine(StartSequence());
    }

    public IEnumerator StartSequence()
    {
        SaveLangs();
        // ReadAllText throws if version.txt is missing, so the file must already be in the folder;
        // SaveLangs writes it when langFiles has an asset named version.
        GUISettingss.langsVersions = File.ReadAllText(langspath + separator + "version.txt");
        // The first load uses the local files at once; the second load, after GetNewLangs, picks
        // up any files that were replaced.
        StartCoroutine(LoadLanguage(GUISettingss.defaultLanguage));
        StartCoroutine(GetNewLangs());
        while (!getDone)
            yield return null;
        StartCoroutine(LoadLanguage(GUISettingss.defaultLanguage));
        allDone = true;
    }

    public virtual void SaveLangs()
    {
        for (int i = 0; i < langFiles.Length; i++) {
            // Existing files are left as they are, so downloaded updates are not overwritten by
            // the bundled copies.
            if (!File.Exists(langspath + separator + langFiles[i].name + ".txt")) {
                File.WriteAllBytes(langspath + separator + langFiles[i].name + ".txt", langFiles[i].bytes);
            }
        }
    }
    public IEnumerator GetNewLangs()
    {
        WWW urllangs = new WWW(langsURL + "version.txt");
        yield return urllangs;

        if (!string.IsNullOrEmpty(urllangs.error)) {
            Debug.Log(urllangs.error);
        } else {
            string newLangVersions = urllangs.text;
            if (newLangVersions != GUISettingss.langsVersions) {

                // Both lists hold name,version lines and are compared by line position, not by
                // name. A missing local line or version counts as 1, and a missing remote version
                // counts as 0. So a remote French,3 against a local French,2 triggers a download.
                string[] onlines = newLangVersions.Split('\n');
                string[] lines = GUISettingss.langsVersions.Split('\n');
                for (int i = 0; i < onlines.Length; i++) {
                    string[] newLangInfo = onlines[i].Split(',');
                    string[] langInfo = (i < lines.Length ? lines[i] : "").Split(',');
                    int newVer = newLangInfo.Length > 1 ? int.Parse(newLangInfo[1]) : 0;
                    int oldVer;
                    if (langInfo.Length > 1)
                        oldVer = int.Parse(langInfo[1]);
                    else
                        oldVer = 1;

                    if (newVer > oldVer) {

                        WWW www = new WWW(langsURL + newLangInfo[0] + ".txt");
                        yield return www;

                        if (!string.IsNullOrEmpty(www.error)) {
                            Debug.Log(www.error);
                            // Keeps the stored versions, so the pack is asked for again next time.
                            newLangVersions = GUISettingss.langsVersions;
                        } else {
                            byte[] theFile = www.bytes;
                            // The name comes from the remote list, and the file is written only if
                            // the resulting path stays inside langspath.
                            if (IsInLangsFolder(newLangInfo[0]))
                                File.WriteAllBytes(langspath + separator + newLangInfo[0] + ".txt", theFile);
                            else
                                Debug.Log("Invalid language name: " + newLangInfo[0]);
                        }
                    }
                }
                GUISettingss.langsVersions = newLangVersions;
                File.WriteAllText(langspath + separator + "version.txt", newLangVersions);
            }
        }
        // Set on every path, including a failed version check, so StartSequence can finish.
        getDone = true;
    }

    /// <summary>
    /// Resolves the folder and the target file to full paths and accepts the name only when the
    /// file path starts with the folder path. A name such as ../x resolves outside the folder and
    /// fails, and any path error also returns false.
    /// </summary>
    private static bool IsInLangsFolder(string name)
    {
        try {
            string basePath = Path.GetFullPath(langspath + separator);
            string fullPath = Path.GetFullPath(langspath + separator + name + ".txt");
            return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
        } catch (System.Exception) {
            return false;
        }
    }

    static public IEnumerator LoadLanguage(int lang)
    {
        Hashtable newLangPack = new Hashtable();

        string filePath = langspath + separator + langNames[lang] + ".txt";
        WWW www = new WWW("file://" + filePath);
        yield return www; 

        string tex = www.text;
        string[] lines = tex.Split('\n');

        for (int i = 0; i < lines.Length; i++) {
            // Lines of the form "Key = Translation" are split on " = ", only the first two pieces
            // are kept, and #n becomes a newline. A repeated key makes Hashtable.Add throw, which
            // ends the coroutine before the swap.
            if (lines[i].Contains(" = ")) {
                string Key = lines[i].Split(new [] {" = "}, System.StringSplitOptions.None)[0];
                string Trn = lines[i].Split(new [] {" = "}, System.StringSplitOptions.None)[1];
                Trn = Trn.Replace("#n", "\n");
                newLangPack.Add(Key, Trn);
            }
        }

        // The new table replaces langPack only once it is complete, so GetText never sees a
        // half-built pack.
        langPack = newLangPack;
        loadedLang = lang;
    }

    static public string GetText(string key)
    {
        // A missing key returns the key itself, so text with no translation still shows.
        string str = langPack[key] as string;
        if (str == null)
            str = key;
        else {
            if (langNames[loadedLang] == "Arabic")
                str = ArabicSupport.ArabicFixer.Fix(str);
        }
        return str;
    }

    /// <summary>
    /// Moves each Devanagari vowel sign I (U+093F) in front of the character before it, word by
    /// word, so [KA, sign] becomes [sign, KA]. A sign at the start of a word stays put, and
    /// splitting on single spaces keeps runs of spaces when the words are joined again.
    /// </summary>
    static public string HindiFixer(string originalText)
    {
        string[] words = originalText.Split(' ');
        char iSign = '\u093F';
        string chars = iSign + "";

        for (int i = 0; i < words.Length; i++) {
            if (words[i].Contains(chars)) {
                char[] letters = words[i].ToCharArray();
                for (int x = 1; x < letters.Length; x++) {
                    if (letters[x] == iSign) {
                        letters[x] = letters[x - 1];
                        letters[x - 1] = iSign;
                    }
                }
                words[i] = new string(letters);
            }
        }

        originalText = string.Join(" ", words);
        return originalText;
    }
}
