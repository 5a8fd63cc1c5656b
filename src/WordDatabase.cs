/*
 * Loads the word list for the chosen language into two lookups, one of whole words and one of
 * their proper prefixes. It then has the sibling LetterGrid build a board sized by the chosen
 * level. Start fetches that component before it launches the loading coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WordDatabase : MonoBehaviour {
	
	public Hashtable WordTable;
	public Hashtable InternalsTable;
	
	public TextAsset englishWords;
	public TextAsset frenchWords;
	public TextAsset germanWords;
	public TextAsset italianWords;
	public TextAsset portugueseWords;
	public TextAsset spanishWords;
	

	private LetterGrid Grid;
	
	public static string wordsText;
	public static UnityScript.Lang.Array WordArray;
	
	public virtual void Start() {
		Grid = (LetterGrid)gameObject.GetComponent("LetterGrid");
		StartCoroutine(LoadDatabase());
	}
	
	public virtual System.Collections.IEnumerator LoadDatabase() {
		// A language value outside 0 to 5 leaves the static text as it was.
		if (GUISettingss.selectionLanguage == 0) {
			wordsText = englishWords.text;
		}
		if (GUISettingss.selectionLanguage == 1) {
			wordsText = frenchWords.text;
		}
		if (GUISettingss.selectionLanguage == 2) {
			wordsText = germanWords.text;
		}
		if (GUISettingss.selectionLanguage == 3) {
			wordsText = italianWords.text;
		}
		if (GUISettingss.selectionLanguage == 4) {
			wordsText = portugueseWords.text;
		}
		if (GUISettingss.selectionLanguage == 5) {
			wordsText = spanishWords.text;
		}
		
		WordArray = wordsText.Split("\n"[0]);
					
		int index = 0;
		int indexinternal = 0;
		
		string Word = null;
		
		int x = 0;
		WordTable = new Hashtable();
		InternalsTable = new Hashtable();
		while (x < WordArray.length) {
			Word = (string)WordArray[x];
			
			if (Word != null && Word.Length > 0) {
				// Hashtable.Add throws on a repeated line, so each word must appear once.
				WordTable.Add(Word, index);
				index++;
				
				// Prefixes span lengths 2 to Length-1: "cats" adds "ca" and "cat", never the whole
				// word.
				int y = 2;
				while (y < Word.Length) {
					string substring = Word.Substring(0, y);
					if (!InternalsTable.ContainsKey(substring)) {
						InternalsTable.Add(substring, indexinternal);
						indexinternal++;
					}
					y++;
				}
			}
			
			++x;
		}
		
		yield return null;
		// A level outside 0 to 2 creates no grid.
		if (GUISettingss.selectionLevel == 0) {
			Grid.CreateGrid(3, 2);
		}
		if (GUISettingss.selectionLevel == 1) {
			Grid.CreateGrid(5, 4);
		}
		if (GUISettingss.selectionLevel == 2) {
			Grid.CreateGrid(7, 6);
		}
		yield break;
	}

	public virtual void Main() {
	}
	
}
