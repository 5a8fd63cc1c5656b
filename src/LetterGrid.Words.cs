using UnityEngine;
using Array = UnityScript.Lang.Array;

public partial class LetterGrid
{
    /// <summary>
    /// Keeps a found word, scores it one point a letter, moves on to the next colour scheme and plays
    /// the word sound.
    /// </summary>
    public void AddFoundWord(string word)
    {
        FoundWordList.Push(word);
        FinalScore += word.Length;
        wordCounter++;
        colorChange = wordCounter % activeArray.Length;
        GetComponent<AudioSource>().clip = this.word;
        GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Shows the tiles of one formable word in the hint colour; Update restores them after a second.
    /// </summary>
    public void hintFunct()
    {
        // The word list ends with an empty entry, which is never taken.
        if (Helper.WordList.length < 2) return;
        var n = UnityEngine.Random.Range(0, Helper.WordList.length - 1);
        foreach (var tile in ((string)HelperScript.CollectedHexes[n]).Split(','))
        {
            var number = int.Parse(tile);
            var HexObject = ((HexagonGridObject)((Array)LetterGridArray[number / GridHeight])[number % GridHeight]).HexObject;
            var MeshRenderer = HexObject.GetComponentInChildren<UnityEngine.MeshRenderer>();
            MeshRenderer.material.color = SchemeColor(hintArray[colorChange]);
            MappedHexArray.Push(HexObject);
        }
        Hint = true;
    }

    /// <summary>
    /// A colour scheme entry is given in 0 to 255 a channel.
    /// </summary>
    public static Color SchemeColor(Vector4 rgba)
    {
        return new Color(rgba.x / 255, rgba.y / 255, rgba.z / 255, rgba.w / 255);
    }
}
