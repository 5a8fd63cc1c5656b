using UnityEngine;

/// <summary>
/// The coin account: what the coin server's check left, and where it is asked.
/// </summary>
[System.Serializable]
public class GUIAbout : MonoBehaviour {

	public static bool coincharged;
	public static int koins;
	public static bool unibill;
	public static string thepaddress = "https://coins.wordgame.example/Neven/check.php";
	public static string theppaddress = "https://coins.wordgame.example/Neven/charge.php";
}
