/*
 * Finds every dictionary word that can be traced through a hex grid of letters, moving between
 * neighbouring cells and using each cell at most once per path. WordCollector turns the letter
 * string into linked HexClass cells, then runs a depth-first CheckHex search from each cell, one
 * cell per frame. Words collect in CollectedWords and WordList, and the cell path of each word
 * goes into the static CollectedHexes. processing is true while a run is in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class HelperScript : MonoBehaviour
{
    static public bool processing;
    public WordDatabase Database;
    public string CollectedWords;
    static public UnityScript.Lang.Array CollectedHexes;
    public UnityScript.Lang.Array WordList = new UnityScript.Lang.Array();
    int nestcount;
    bool ready = false;

    public IEnumerator WordCollector(string LetterArray)
    {
        processing = true;
        Database = gameObject.GetComponent<WordDatabase>();
        int x; int y;
        int gridwidth = 5;
        int gridheight = 4;
        HexClass[] LetterObjArray = null;

        CollectedHexes = new UnityScript.Lang.Array();
        CollectedWords = "";
        // LetterArray must hold at least gridwidth*gridheight letters, since the linking below
        // indexes that far.
        if (GUISettingss.selectionLevel == 0) {
            gridwidth = 3;
            gridheight = 2;
        }
        if (GUISettingss.selectionLevel == 1) {
            gridwidth = 5;
            gridheight = 4;
        }
        if (GUISettingss.selectionLevel == 2) {
            gridwidth = 7;
            gridheight = 6;
        }

        LetterObjArray = new HexClass[LetterArray.Length];
        for (x = 0; x < LetterArray.Length; x++) {
            LetterObjArray[x] = new HexClass();
            LetterObjArray[x].number = x;
            LetterObjArray[x].letter = LetterArray[x];
            LetterObjArray[x].adjacents = new HexClass[6];
        }
        for (x = 0; x < gridwidth; x++) {
            for (y = 0; y < gridheight; y++) {
                // Cells are stored column by column, and odd columns sit half a cell lower, so the
                // side neighbours shift by x % 2. With gridheight 4, cell x=1,y=2 (index 6) gets
                // right neighbours 11 and 10, while x=0,y=2 (index 2) gets 6 and 5. Slots 0 and 3
                // hold the cells below and above; slots 1 and 2 hold the lower-right and
                // upper-right cells, and slots 5 and 4 the lower-left and upper-left.
                int l = x * gridheight + y;
                if (y < gridheight - 1)
                    LetterObjArray[l].adjacents[0] = LetterObjArray[l + 1];
                if (x < gridwidth - 1) {
                    if (y != gridheight - 1 || x % 2 != 1)
                        LetterObjArray[l].adjacents[1] = LetterObjArray[(x + 1) * gridheight + (y + (x % 2))];
                }
                if (x < gridwidth - 1) {
                    if (y != 0 || x % 2 != 0)
                        LetterObjArray[l].adjacents[2] = LetterObjArray[(x + 1) * gridheight + (y - 1 + (x % 2))];
                }
                if (y > 0)
                    LetterObjArray[l].adjacents[3] = LetterObjArray[l - 1];
                if (x > 0) {
                    if (y != 0 || x % 2 != 0)
                        LetterObjArray[l].adjacents[4] = LetterObjArray[(x - 1) * gridheight + (y - 1 + (x % 2))];
                }
                if (x > 0) {
                    if (y != gridheight - 1 || x % 2 != 1)
                        LetterObjArray[l].adjacents[5] = LetterObjArray[(x - 1) * gridheight + (y + (x % 2))];
                }
            }
        }
        for (x = 0; x < LetterArray.Length; x++) {
            nestcount = 0;
            CheckHex(new HexClass[1] {LetterObjArray[x]}, LetterObjArray[x], LetterObjArray[x].letter + "", x + "");
            // CheckHex runs to completion before it returns, so ready is already set here; the
            // extra yield gives one frame per start cell.
            while (!ready) {
                yield return null;
            }
            yield return null;
        }
        WordList = new UnityScript.Lang.Array(CollectedWords.Split('\n'));
        processing = false;

    }

    public virtual void CheckHex(HexClass[] prevHexes, HexClass currentHex, string tword, string thexes)
    {
        ready = false;
        nestcount++;
        for (int n = 0; n < 6; n++) {
            bool m = false;
            for (int i = 0; i < prevHexes.Length; i++) {
                if (currentHex.adjacents[n] == prevHexes[i])
                    m = true;
            }

            if (currentHex.adjacents[n] != null && !m) {
                string theword = tword + currentHex.adjacents[n].letter;
                string thehexes = thexes + "," + currentHex.adjacents[n].number;
                // A word needs more than selectionLevel + 1 letters. Wrapping the search in
                // newlines matches whole entries only, including the first: "\nCAT\nDOG\n" does
                // not contain "\nAT\n".
                if (theword.Length > 1 + GUISettingss.selectionLevel && Database.WordTable.ContainsKey(theword) && !("\n" + CollectedWords).Contains("\n" + theword + "\n")) {
                    CollectedWords = CollectedWords + theword;
                    CollectedWords = CollectedWords + "\n";
                    CollectedHexes.Add(thehexes);
                }

                // A path is extended only while its letters form a key of InternalsTable.
                // currentHex joins the path so that it cannot be reached again deeper down.
                if (Database.InternalsTable.ContainsKey(theword)) {
                    List<HexClass> listA = new List<HexClass>(prevHexes);
                    listA.Add(currentHex);
                    HexClass[] newHexes = listA.ToArray();
                    CheckHex(newHexes, currentHex.adjacents[n], theword, thehexes);
                }
            }

        }
        nestcount--;
        if (nestcount == 0)
            ready = true;
    }
}
