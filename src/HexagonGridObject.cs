/*
 * Serializable record pairing a hex tile object, its letter object and character.
 */
using UnityEngine;




[System.Serializable]
public class HexagonGridObject
{
	public GameObject HexObject;
	public GameObject LetterObject;
	public char letter;
}
