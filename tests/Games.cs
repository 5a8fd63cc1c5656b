/*
 * Plays whole games through the Play helpers and checks what a player would see. Each fact may
 * first set GUISettingss statics and then start a game with Game(). After that it acts through
 * drags over tile indices, key presses, waits in seconds and clicks, and checks the score, printed
 * lines, the GUI controls of the last frame and the positions and colours of tiles. Tiles are
 * indexed 0 to 19, column by column. Most facts take a word that the game's own collector already
 * found, through CollectedWord, so that they have a path known to score.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;

public class Games : Play
{
    [Fact]
    public void NewGameDealsTheLevelsGridInTheFontAndCollectsItsWords()
    {
        // Font 2 is the one that the settings test selects with "Rounded", so every tile's third
        // material below must be named "rounded" followed by its tag.
        GUISettingss.selectionFont = 2;
        var grid = Game();
        var words = Find<WordDatabase>();
        // The grid is 5 columns of 4 tiles.
        Assert.Equal(5, LetterGrid.LetterGridArray.length);
        Assert.All(LetterGrid.LetterGridArray.Cast<Array>(), c => Assert.Equal(4, c.length));
        // 20 / 3 is integer division, so exactly 6 of the 20 letters must be vowels.
        Assert.Equal(20 / 3, grid.LetterArray.Count(c => "aeiou".Contains(c)));
        Assert.All(Tiles(), t => Assert.Equal("rounded " + t.tag, t.GetComponent<Renderer>().materials[2].name));
        var helper = Find<HelperScript>();
        Assert.True(helper.WordList.length > 1);
        // The loop stops before the last entry, because WordList ends with an empty string after
        // its words, as the collector test in Parts shows, and CollectedHexes has no path for it.
        for (var i = 0; i < helper.WordList.length - 1; i++)
        {
            // A path is tile indices joined by commas, for example "0,1,2".
            var path = ((string)HelperScript.CollectedHexes[i]).Split(',').Select(int.Parse).ToArray();
            Assert.Equal((string)helper.WordList[i], Letters(path));
            Assert.True(words.WordTable.ContainsKey(helper.WordList[i]));
            for (var j = 1; j < path.Length; j++)
                Assert.True(Vector3.Distance(Player.Tile(path[j - 1]).transform.position, Player.Tile(path[j]).transform.position) < 1);
        }
    }

    [Fact]
    public void FormedWordScoresAndItsTilesAreReplacedAndFall()
    {
        Game();
        var (word, path) = CollectedWord();
        var used = path.Select(Player.Tile).ToArray();
        Drag(path);
        // The score equals the word's length, so a four-letter word gives 4.
        Assert.Equal(word.Length, LetterGrid.FinalScore);
        Assert.True(Printed("sound: word at volume 1"));
        // The tiles of the word are gone from the scene, and each column has been filled back up
        // to 4.
        Assert.DoesNotContain(Engine.Objects, used.Contains);
        Assert.All(LetterGrid.LetterGridArray.Cast<Array>(), c => Assert.Equal(4, c.length));
        Player.Command("wait 3");
        // Tile x*4+y rests at 0.9*(y+1), raised by 0.45 in odd columns, checked to 3 decimals; for
        // example tile 6 (x 1, y 2) is at 2.7 + 0.45 = 3.15.
        for (var x = 0; x < 5; x++)
            for (var y = 0; y < 4; y++)
                Assert.Equal(0.9f * (y + 1) + (x % 2) * 0.45f, Player.Tile(x * 4 + y).transform.position.y, 3);
        Assert.All(Tiles(), t => Assert.False(t.GetComponent<WelvalioObject>().Selected));
        Assert.Equal(string.Empty, Selector.FormedWord);
    }

    [Fact]
    public void DetourOverATileThatIsNoNeighbourIsLeftOut()
    {
        Game();
        var (word, path) = CollectedWord();
        // The first tile more than 1 unit from the word's first tile is taken, so it is no
        // neighbour of it.
        var far = Enumerable.Range(0, 20).First(i => Vector3.Distance(Player.Tile(i).transform.position, Player.Tile(path[0]).transform.position) > 1);
        // It is dragged over between the first and second letters, and the full score shows that
        // the detour was skipped.
        Drag(path.Take(1).Append(far).Concat(path.Skip(1)).ToArray());
        Assert.Equal(word.Length, LetterGrid.FinalScore);
    }

    [Fact]
    public void WordTooShortOrNotInTheListScoresNothing()
    {
        Game();
        var words = Find<WordDatabase>();
        // Every ordered pair of distinct neighbouring tiles.
        var pairs = from a in Enumerable.Range(0, 20) from b in Enumerable.Range(0, 20)
                    where Vector3.Distance(Player.Tile(a).transform.position, Player.Tile(b).transform.position) < 1 && a != b
                    select new[] { a, b };
        // A two-letter word that is in the table, so it fails only on length.
        var shortWord = pairs.First(p => words.WordTable.ContainsKey(Letters(p)));
        // Extends each pair by a third neighbour of its second tile, and keeps the first chain
        // whose letters are not a word.
        var nonWord = pairs.SelectMany(p => Enumerable.Range(0, 20).Where(c => c != p[0] && Vector3.Distance(Player.Tile(p[1]).transform.position, Player.Tile(c).transform.position) < 1).Select(c => p.Append(c).ToArray()))
                           .First(p => !words.WordTable.ContainsKey(Letters(p)));
        var tiles = Tiles();
        Drag(shortWord);
        Drag(nonWord);
        Assert.Equal(0, LetterGrid.FinalScore);
        // Neither drag removed or replaced any tile.
        Assert.Equal(tiles, Tiles());
        Assert.False(Printed("sound: word at volume 1"));
        Player.Command("wait 1");
        Assert.All(tiles.Where(t => t != Player.Tile(nonWord.Last())), t => Assert.True(Near(Normal(t), Look(t))));
    }

    [Fact]
    public void HintShowsOneWordsTilesForASecond()
    {
        var grid = Game();
        Player.Command("key h");
        // MappedHexArray holds the tiles of the hint, and their tags' first letters must spell a
        // word of the list.
        var hinted = grid.MappedHexArray.Cast<GameObject>().ToArray();
        var words = Find<HelperScript>().WordList.Cast<string>().ToArray();
        Assert.Contains(new string(hinted.Select(t => t.tag[0]).ToArray()), words);
        Assert.All(hinted, t => Assert.True(Near(LetterGrid.SchemeColor(grid.hintArray[0]), Look(t))));
        // After one second the hint is off and the tiles have their normal look exactly again.
        Player.Command("wait 1");
        Assert.False(grid.Hint);
        Assert.All(hinted, t => Assert.Equal(Normal(t), Look(t)));
    }

    [Fact]
    public void TimeAttackEndsAfter61SecondsAndAsksForTheScores()
    {
        GUISettingss.timeAttack = true;
        Game();
        Assert.Contains(GUI.Controls, c => c.text == "Time: 00:58");
        // The clock already shows 58 seconds left, so waiting 59 seconds reaches the end.
        Player.Command("wait 59");
        Assert.True(Shows("time over English"));
        Player.Command("wait 2.1");
        Assert.True(Printed("sound: finish at volume 1"));
        Assert.True(Printed("scene: Scores asked for"));
        // Three more seconds still give a single request, so the scores scene is asked for only
        // once.
        Player.Command("wait 3");
        Assert.Single(Engine.Printed, l => l == "scene: Scores asked for");
    }

    [Fact]
    public void RelaxModeShowsNoScoreAndStaysAfterTheGame()
    {
        GUISettingss.relaxMode = GUISettingss.timeAttack = true;
        Game();
        Assert.DoesNotContain(GUI.Controls, c => c.text.StartsWith("Score"));
        Player.Command("wait 62");
        Assert.True(Shows("time over English"));
        Assert.False(Printed("scene: Scores asked for"));
    }

    [Fact]
    public void RefillThatLeavesNoWordEndsTheGame()
    {
        var grid = Game();
        var (word, path) = CollectedWord();
        var words = Find<WordDatabase>();
        // Only the word about to be formed stays in the table, so after it is removed and the grid
        // refilled no word can remain, and the game ends.
        words.WordTable = new Hashtable { { word, 0 } };
        Drag(path);
        Player.Command("wait 2");
        Assert.True(grid.GAMEOVER);
        Assert.True(Shows("game over English"));
        Player.Command("wait 2.1");
        Assert.True(Printed("scene: Scores asked for"));
    }

    [Fact]
    public void InstructionsShowAtStartUntilAKeyIsPressed()
    {
        GUISettingss.showInstructions = true;
        Game();
        Assert.True(Shows("instructions"));
        Assert.True(Shows(LanguageManager.GetText("instructions03")));
        Player.Command("key x");
        Assert.False(Shows("instructions"));
    }

    [Fact]
    public void ClickOnTheWordLooksItUpInTheGamesLanguage()
    {
        // Language 1 is French, the second of English, French, German, Italian, Portuguese and
        // Spanish, hence the fr address.
        GUISettingss.selectionLanguage = 1;
        Game();
        var (word, path) = CollectedWord();
        Drag(path);
        Click("Word: " + word);
        Assert.True(Printed("open: http://fr.wikipedia.org/wiki/" + word));
    }

    [Fact]
    public void CoinCheckIsRefusedAndChargesNothing()
    {
        Game();
        // The coin check is refused, so the koin count stays 0, nothing is charged and no koin
        // sound plays.
        lock (Server.Printed) Assert.Contains("stand-in server: refused POST coins.wordgame.example/Neven/check.php", Server.Printed);
        Assert.Equal(0, GUIAbout.koins);
        Assert.False(GUIAbout.coincharged);
        Assert.False(Printed("sound: koin at volume 1"));
    }

    [Fact]
    public void TilesFlipAndLightUnderThePointerAndDeformWhileFalling()
    {
        Game();
        var tile = Player.Tile(0);
        var before = Look(tile);
        Drag(0);
        Player.Command("wait 0.5");
        // A rotation whose w is not ±1 means the tile is turned; after 3.5 more seconds |w| is 1
        // again, so the flip is over.
        Assert.NotEqual(1, System.Math.Abs(tile.transform.rotation.w), 3);
        // A higher red channel is how the tile's lighting under the pointer shows.
        Assert.True(Look(tile).r > before.r);
        Player.Command("wait 3.5");
        Assert.Equal(1, System.Math.Abs(tile.transform.rotation.w), 3);

        // The vertices of a tile at rest, taken before the word falls.
        var ring = tile.GetComponent<MeshFilter>().mesh.vertices;
        Drag(CollectedWord().path);
        var deformed = false;
        // The check is made on every one of 100 frames, so a deformation seen in any frame counts;
        // at the end every tile must have the rest shape again.
        for (var frame = 0; frame < 100; frame++)
        {
            Engine.Frame();
            deformed |= Tiles().Any(t => !t.GetComponent<MeshFilter>().mesh.vertices.SequenceEqual(ring));
        }
        Assert.True(deformed);
        Assert.All(Tiles(), t => Assert.Equal(ring, t.GetComponent<MeshFilter>().mesh.vertices));
    }
}
