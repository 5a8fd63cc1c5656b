using UnityEngine;
using System.Collections;

/// <summary>
/// The intro script of the Menu scene: plays the intro, tells mobile players apart, and reads the
/// published major version from the download site.
/// </summary>
[System.Serializable]
public class PlayIntroSound : MonoBehaviour {

	public static bool isMobile;
	public static int mayorversion = 1;
	public static int publmayorversion = mayorversion;
	public static string thecode;

	public virtual void Start() {
		isMobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		thecode = PlayerPrefs.GetString("thecode", string.Empty);
		GetComponent<AudioSource>().volume = GUISettingss.volumeBG;
		GetComponent<AudioSource>().Play();
		StartCoroutine(GetPublishedVersion());
	}

	public IEnumerator GetPublishedVersion() {
		WWW www = new WWW("http://downloads.wordgame.example/Neven/downloads/version.txt");
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) Debug.Log(www.error);
		else publmayorversion = UnityBuiltins.parseInt(www.text);
	}

	public virtual void Main () {}
}
