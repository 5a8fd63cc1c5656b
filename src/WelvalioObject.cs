using UnityEngine;

/// <summary>
/// The tile script: pressing a tile, or entering one with the button held, selects it when the
/// Selector lets it; releasing checks the formed word. StartGravity lets the tile fall into place.
/// </summary>
[System.Serializable]
public class WelvalioObject : MonoBehaviour {

	public bool Selected = false;
	public Material[] normalMaterial;

	private Selector Selector;
	private LetterGrid LetterGrid;

	// The tile's normal look in the current colour scheme.
	public Material[] Materials {
		get { return new Material[] { normalMaterial[LetterGrid.colorChange] }; }
	}

	public virtual void Start() {
		Selector = (Selector)FindObjectOfType(typeof(Selector));
		LetterGrid = Selector.GetComponent<LetterGrid>();
	}

	public virtual void OnMouseDown() {
		Select();
	}

	public virtual void OnMouseEnter() {
		if (Input.GetMouseButton(0)) Select();
	}

	public virtual void OnMouseUp() {
		Selector.CheckFormedWord();
		foreach (WelvalioObject tile in FindObjectsOfType(typeof(WelvalioObject))) tile.Selected = false;
	}

	void Select() {
		if (Selected || !Selector.CheckCanSelect(gameObject)) return;
		Selected = true;
		GetComponentInChildren<MeshRenderer>().material.color = LetterGrid.SchemeColor(LetterGrid.activeArray[LetterGrid.colorChange]);
		LetterGrid.LettersSelected++;
	}

	public virtual void StartGravity(GameObject LetterObject, Vector3 newPosition) {
		StartCoroutine(Fall(newPosition));
	}

	/// <summary>
	/// Moves the tile down to newPosition, deformed against its neighbours while it falls.
	/// </summary>
	System.Collections.IEnumerator Fall(Vector3 newPosition) {
		var Deformation = GetComponent<Deformation>();
		Deformation.CheckBounds();
		while (transform.position.y > newPosition.y) {
			yield return null;
			var position = transform.position;
			position.y = Mathf.Max(position.y - 4 * Time.deltaTime, newPosition.y);
			transform.position = position;
		}
		Deformation.UncheckBounds();
		Selector.IsFalling = false;
	}

	public virtual void Main () {}
}
