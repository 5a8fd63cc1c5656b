/*
 * Builds a word from a chain of letter hexes the player selects on the grid. CheckCanSelect
 * accepts a hex if it is the first pick or lies within one unit of the previous pick. It records
 * the hex's grid entry and letter, and links the pick to the one before it. CheckCanSelect must
 * run first, because it is the only place that fetches the LetterGrid component that the other
 * methods read. CheckFormedWord removes the hexes of a long enough dictionary word, refills the
 * grid and drops the rest; then ClearSelections resets everything.
 */
using UnityEngine;

[System.Serializable]
public class Selector : MonoBehaviour {

	public GameObject LinkObject;
	public GameObject[] linkArray;
	public UnityScript.Lang.Array LinkArray = new UnityScript.Lang.Array();
	public bool IsFalling = false;
	public static bool wordfound;
	
	private int SelectCount;
	private GameObject LastSelected;
	private LetterGrid LetterGrid;
	private WordDatabase WordDatabase;
	
	/// <summary>
	/// Static, so every Selector shares one word in progress.
	/// </summary>
	public static string FormedWord = string.Empty;
	
	private UnityScript.Lang.Array SelectedCubes = new UnityScript.Lang.Array();
	
	public virtual void PlaceLink(GameObject HexOne, GameObject HexTwo)
	{
		Vector3 PositionOne = HexOne.transform.position;
		Vector3 PositionTwo = HexTwo.transform.position;
		// The link sits at the midpoint: hexes at (0,0,0) and (0.8,0,0) give (0.4,0,0).
		Vector3 Centered = (PositionTwo + PositionOne) / 2;
		// LetterGrid.colorChange indexes the link prefab array, so it must stay within linkArray's
		// bounds.
		GameObject link = (GameObject)Instantiate(linkArray[LetterGrid.colorChange], Centered, Quaternion.identity);
		LinkArray.Push(link);
	}
	
	public virtual void ClearSelections() {
		FormedWord = string.Empty;
		for (var i = 0; i < SelectedCubes.length; i++) {
			var Renderer = (SelectedCubes[i] as HexagonGridObject).HexObject.GetComponentInChildren<MeshRenderer>();
			var Object = (SelectedCubes[i] as HexagonGridObject).HexObject.GetComponent<WelvalioObject>();
			// Puts each selected hex back to the first entry of its material list.
			Renderer.material = Object.Materials[0];
		}
		LetterGrid.LettersSelected = 0;
		SelectedCubes.Clear();
		LastSelected = null;
		for (var i = 0; i < LinkArray.length; i++) {
			Object.Destroy(LinkArray[i] as Object);
		}
		LinkArray.Clear();
	}

	public virtual void CheckFormedWord()
	{
		WelvalioObject WelvalioScript = null;
		bool Third = false;
		float Offset = 0;
		float CubeSize = 0.25f;
		float ObjectOffset = 0;
		
		if (WordDatabase == null) WordDatabase = this.gameObject.GetComponent<WordDatabase>();
		
		// The word must be longer than 1 + selectionLevel; with selectionLevel 1 it needs at least
		// three letters.
		if (FormedWord.Length > 1 + GUISettingss.selectionLevel && WordDatabase.WordTable.ContainsKey(FormedWord))
		{
			LetterGrid.AddFoundWord(FormedWord);
			wordfound = true;
			for (var i = 0; i < SelectedCubes.length; i++)
			{
				for (var y = 0; y < LetterGrid.LetterGridArray.length; y++)
				{
					for (var x = 0; x < (LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array).length; x++)
					{
						// Matches grid entries to selections by their hex GameObject reference.
						if ((SelectedCubes[i] as HexagonGridObject).HexObject == ((LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array)[x] as HexagonGridObject).HexObject)
						{
							Destroy((SelectedCubes[i] as HexagonGridObject).HexObject);
							(LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array).RemoveAt(x);
						}
					}
				}
			}
			SelectedCubes.Clear();
			StartCoroutine(LetterGrid.AppendGrid());
			// Third flips after each row, so rows 1, 3, 5 and so on start from ObjectOffsetY and
			// even rows start from zero.
			for (var y = 0; y < LetterGrid.LetterGridArray.length; y++) {
				if (Third) Offset = LetterGrid.ObjectOffsetY;
				else Offset = 0;

				ObjectOffset = 0;
				for (var x = 0; x < (LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array).length; x++)
				{
					var currentY = ((LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array)[x] as HexagonGridObject).HexObject.transform.position;
					
					// Entry x in a row targets start + (x + 1) * ObjectDistanceY; with distance 1
					// on row 0, entry 2 targets y = 3.
					Offset = Offset + LetterGrid.ObjectDistanceY;
					var newPosition = currentY;
					newPosition.y = Offset;
					
					// Only hexes above their target fall. Each falling hex is first lifted by a
					// growing offset: 0.25 for the first in the row, 0.5 for the second, and so
					// on.
					if (currentY.y > newPosition.y)
					{
						ObjectOffset = ObjectOffset + CubeSize;
						IsFalling = true;
						WelvalioScript = ((LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array)[x] as HexagonGridObject).HexObject.GetComponent<WelvalioObject>();
						((LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array)[x] as HexagonGridObject).HexObject.transform.position = new Vector3(((LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array)[x] as HexagonGridObject).HexObject.transform.position.x, ((LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array)[x] as HexagonGridObject).HexObject.transform.position.y + ObjectOffset, ((LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array)[x] as HexagonGridObject).HexObject.transform.position.z);
						WelvalioScript.StartGravity(((LetterGrid.LetterGridArray[y] as UnityScript.Lang.Array)[x] as HexagonGridObject).LetterObject, newPosition);
					}
				}
				if (Third) Third = false;
				else Third = true;
			}
		}
		// Runs whether or not a word matched, so a failed attempt also clears the chain.
		ClearSelections();
	}
	
	public virtual bool CheckCanSelect(GameObject SelectedObject) {
		bool Pass = false;
		char letter = default(char);
		if (LetterGrid == null) LetterGrid = this.gameObject.GetComponent<LetterGrid>();
		// The first pick of a chain always passes.
		if (LastSelected == null) Pass = true;
		else if (CompareObjects(LastSelected, SelectedObject)) Pass = true;
		if (Pass) {
			for (var i = 0; i < LetterGrid.LetterGridArray.length; i++) {
				for (var y = 0; y < (LetterGrid.LetterGridArray[i] as UnityScript.Lang.Array).length; y++) {
					if (SelectedObject == ((LetterGrid.LetterGridArray[i] as UnityScript.Lang.Array)[y] as HexagonGridObject).HexObject) {
						SelectedCubes.Push((LetterGrid.LetterGridArray[i] as UnityScript.Lang.Array)[y] as HexagonGridObject);
						letter = ((LetterGrid.LetterGridArray[i] as UnityScript.Lang.Array)[y] as HexagonGridObject).letter;
						// Leaves only the inner loop; the outer loop keeps scanning the other
						// rows.
						break;
					}
				}
			}
			FormedWord = FormedWord + letter;
			// A link is placed only from the second pick onward, between the previous hex and this
			// one.
			if (LastSelected != null	) PlaceLink(LastSelected, SelectedObject);
			LastSelected = SelectedObject;
		}
		return Pass;
	}
	
	public virtual bool CompareObjects(GameObject ObjectOne, GameObject ObjectTwo) {
		Vector3 First = ObjectOne.transform.position;
		Vector3 Second = ObjectTwo.transform.position;
		float distance = Vector3.Distance(First, Second);
		// Two hexes count as neighbours only when their centres are less than one unit apart.
		if (distance >= 1f) return false;
		else return true;
	}
	
	public virtual void Main () {}
}
