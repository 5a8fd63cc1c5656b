/*
 * Tests single parts without a game: a board prefab with WordDatabase and HelperScript, the
 * language loader and Shell. Coroutines are run to the end by calling MoveNext until it returns
 * false.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class Parts : Play
{
    [Fact]
    public void WordCollectorFindsEachWordOnNeighbouringTilesOnce()
    {
        var board = GameObject.Prefab("board");
        var words = board.AddComponent<WordDatabase>();
        words.WordTable = new Hashtable { { "cat", 0 }, { "cats", 1 }, { "can", 2 }, { "sat", 3 }, { "at", 4 } };
        words.InternalsTable = new Hashtable { { "ca", 0 }, { "cat", 1 }, { "sa", 2 } };
        var helper = board.AddComponent<HelperScript>();
        // Four letters per column, so "cat" is tiles 0,1,2 and "can" uses the n at index 5.
        var collect = helper.WordCollector("cats" + "xnxx" + "xxxx" + "xxxx" + "xxxx");
        while (collect.MoveNext()) { }
        // WordList ends with an empty string after the words, while CollectedHexes holds one path
        // per word.
        Assert.Equal(new[] { "cat", "cats", "can", "" }, helper.WordList.Cast<string>());
        Assert.Equal(new[] { "0,1,2", "0,1,2,3", "0,1,5" }, HelperScript.CollectedHexes.Cast<string>());
    }

    [Fact]
    public void LanguagePackLinesAreParsedAndUnknownKeysFallBack()
    {
        LanguageManager.langspath = System.IO.Path.GetTempPath().TrimEnd('/');
        LanguageManager.separator = "/";
        // Lines have the form "key = value", "#n" stands for a line break, and a line without " =
        // " yields no entry, so its key falls back to itself.
        System.IO.File.WriteAllText(LanguageManager.langspath + "/Italian.txt", "Word = Parola\nno separator here\nTwo = one#ntwo\n");
        var load = LanguageManager.LoadLanguage(3);
        while (load.MoveNext()) { }
        Assert.Equal("Parola", LanguageManager.GetText("Word"));
        Assert.Equal("one\ntwo", LanguageManager.GetText("Two"));
        Assert.Equal("no separator here", LanguageManager.GetText("no separator here"));
        // Language 3 is Italian, hence the Italian.txt file above.
        Assert.Equal(3, LanguageManager.loadedLang);
    }

    [Fact]
    public void HindiFixerPutsTheISignBeforeItsConsonant()
    {
        // The vowel sign U+093F moves in front of the consonant U+0915; the sign U+093E in the
        // second word stays where it is.
        Assert.Equal("\u093F\u0915 \u0915\u093E", LanguageManager.HindiFixer("\u0915\u093F \u0915\u093E"));
    }

    [Fact]
    public void ShellRunsAProgramAndReturnsItsOutput()
    {
        Assert.Equal("a b\n", Shell.shell("echo", "a b"));
        var p = Shell.shellp("cat", "");
        p.StandardInput.WriteLine("typed");
        p.StandardInput.Close();
        Assert.Equal("typed\n", p.StandardOutput.ReadToEnd());
        // The command writes 100000 bytes to standard error; finishing within 10 seconds with only
        // "done" returned shows that standard output alone is returned and that the large error
        // stream does not stall the call.
        var run = System.Threading.Tasks.Task.Run(() => Shell.shell("sh", "-c \"cat; head -c 100000 /dev/zero >&2; echo done\""));
        Assert.True(run.Wait(10000));
        Assert.Equal("done\n", run.Result);
    }
}
