/*
 * Builds a per-platform logs folder path, creates the folder and reads the saved run count on
 * Start, then starts two coroutines that send device details over HTTP. Both coroutines read
 * SystemInfo and Screen values and cut a short OS version and platform label from the operating
 * system string. They pack the values as alternating key and value entries, serialize them to JSON
 * with JsonFx, URL-escape the result and append it to the request URL. Static fields hold the
 * counters, paths and time zone that every instance and both coroutines share.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

[Serializable]
public class Analytiks : MonoBehaviour 
{
	/// <summary>
	/// Starts at 1 and is shared by all instances; LogEvent sends it with each event.
	/// </summary>
	[NonSerialized]
	public static int session = 1;
	[NonSerialized]
	public static int totalsessions;
	[NonSerialized]
	public static string gameName = "Neven";
	[NonSerialized]
	public static int runs;
	[NonSerialized]
	public static string logDate;
	[NonSerialized]
	public static string timeZone;
	[NonSerialized]
	public static string logspath;
	[NonSerialized]
	public static string separator;

	public virtual void Start()
	{
		// Defaults to a forward slash and is changed only by the Windows player branch.
		separator = "/";

		// Each platform check is separate, so on a platform that matches none, logspath keeps its
		// earlier value, which is null on the first Start.
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/Northwind Studio/" + gameName + "/Logs";
			if (!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}

		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/Northwind Studio/" + gameName + "/Logs";
			if (!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			logspath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library/Caches") + "/" + gameName + "/Logs";
			if (!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}

		if (Application.platform == RuntimePlatform.Android) 
		{
			logspath = Application.persistentDataPath + "/Logs";
			if (!Directory.Exists(logspath))
				Directory.CreateDirectory(logspath);
		}

		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			var dir = Application.persistentDataPath;
			// Application.persistentDataPath uses forward slashes, so they are swapped to keep the whole
			// Windows path in one style.
			dir = dir.Replace ("/", "\\");
			logspath = dir + "\\Logs";
			separator = "\\";
			// CreateDirectory does nothing when the folder already exists, so no Exists check is
			// needed here.
			Directory.CreateDirectory(logspath);
		}

		if (Application.platform == RuntimePlatform.LinuxPlayer)
		{
			logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/Northwind Studio/"+gameName+"/Logs";
			if (!Directory.Exists (logspath))
				Directory.CreateDirectory (logspath);
		}

		// Falls back to 0 when the key has never been saved; this class only reads it.
		runs = PlayerPrefs.GetInt("Runs", 0);

		StartCoroutine(LogEvent("Start Game"));
		StartCoroutine(reportDevice());
	}

	/// <summary>
	/// Sends one device report and waits for the request to finish without reading the response.
	/// </summary>
	public static IEnumerator reportDevice()
	{
		WWW www;
		
		var url           = "https://stats.example/analytik/report.php?data=";
		var osversion     = SystemInfo.operatingSystem;
		var devicetype    = SystemInfo.deviceType.ToString();
		var devicemodel   = SystemInfo.deviceModel;
		var deviceversion = "unknown";
		var screenWidth   = Screen.width;
		var screenHeight  = Screen.height;
		// Rounds the battery level to two decimals, for example 0.537 gives 53.7, then 54, then
		// 0.54.
		var batterle      = (Mathf.Round(SystemInfo.batteryLevel*100.0f) * 0.01f).ToString();
		var batteryst     = SystemInfo.batteryStatus.ToString();
		var sysmemsize    = SystemInfo.systemMemorySize.ToString();
		var videomemsize  = Mathf.Round(SystemInfo.graphicsMemorySize).ToString();
		var device        = SystemInfo.deviceUniqueIdentifier;
		var charset       = SystemInfo.processorType.ToString();
		
		// Contains is case-sensitive, so the lowercase and uppercase checks pick different labels.
		// Each branch drops a fixed-length prefix. The first three branches then parse the rest as
		// a number and round it, so "14.6" becomes "15". Text that does not parse makes
		// Convert.ToSingle throw, which ends the coroutine before the request is sent.
		if (osversion.Contains("mac os x"))
		{ 
			osversion      = osversion.Substring(13);
			deviceversion  = "iOS";
			osversion      = Mathf.Round(Convert.ToSingle(osversion)).ToString();
		}
		else if (osversion.Contains("Mac OS X"))
		{ 
			osversion      = osversion.Substring(13);
			deviceversion  = "OSX";
			osversion      = Mathf.Round(Convert.ToSingle(osversion)).ToString();
		}
		else if (osversion.Contains("xnu"))
		{ 
			osversion      = osversion.Substring(10);
			deviceversion  = "iOS";
			osversion      = Mathf.Round(Convert.ToSingle(osversion)).ToString();
		}
		else if (osversion.Contains("Linux"))
		{ 
			// Keeps the rest of the string as text, without parsing or rounding.
			osversion      = osversion.Substring(8);
			deviceversion  = "Android";
		}
		
		// Keys and values alternate in one flat object array, so JsonFx writes a JSON array rather
		// than an object.
		var fields=new object[] { "devicetype",devicetype,"osversion",osversion,"deviceversion",deviceversion,"devicemodel",devicemodel,"deviceid",device,"devicememsize",sysmemsize,"videomemsize",videomemsize,"batterylevel",batterle,"batterystatus",batteryst,"screenwidth",screenWidth,"screenheight",screenHeight,"timezone",timeZone,"charset",charset };
		
		// Escaping keeps the JSON's quotes, brackets and commas inside a single query value.
		url += Uri.EscapeDataString(JsonFx.Json.JsonWriter.Serialize(fields));
		
		www = new WWW(url);
		yield return www;
		
		yield break;
	}

	/// <summary>
	/// Reports one named event along with the session counters and the device details.
	/// </summary>
	public static IEnumerator LogEvent(string @event)       
	{
		
		// On Android, this first loads a file from the package's assets and waits for it before
		// building the payload.
		if(Application.platform == RuntimePlatform.Android)
		{
			var www = new WWW("jar:file://" + Application.dataPath + "!/assets/IPList.txt");
			yield return www;
			
		}

		var url         = "https://stats.example/analytik/___analytik.php?data=";
		var screenWidth = Screen.width;
		var screenHeight= Screen.height;
		var osversion   = SystemInfo.operatingSystem;
		var devicetype  = SystemInfo.deviceType.ToString();
		var device        = SystemInfo.deviceUniqueIdentifier;
		var devicemodel = SystemInfo.deviceModel;
		var deviceversion = "unknown";
		var charset        = SystemInfo.processorType.ToString();
		
		if (osversion.Contains("mac os x"))
		{ 
			osversion      = osversion.Substring(13);
			deviceversion  = "iOS";
			osversion      = Mathf.Round(Convert.ToSingle(osversion)).ToString();
		}
		else if (osversion.Contains("Mac OS X"))
		{ 
			osversion      = osversion.Substring(13);
			deviceversion  = "OSX";
			osversion      = Mathf.Round(Convert.ToSingle(osversion)).ToString();
		}
		else if (osversion.Contains("xnu"))
		{ 
			osversion      = osversion.Substring(10);
			deviceversion  = "iOS";
			osversion      = Mathf.Round(Convert.ToSingle(osversion)).ToString();
		}
		else if (osversion.Contains("Linux"))
		{ 
			osversion      = osversion.Substring(8);
			deviceversion  = "Android";
		}
		
		var mb     = true;
		var update = 0;
		Debug.Log(mb);
		// The device type goes under the key "deviceversioType"; mb and update are always sent as
		// true and 0.
		var fields=new object[] { "event",@event,"session",session,"totalsessions",totalsessions,"runs",runs,"osversion",osversion,"deviceversioType",devicetype,"deviceversion",deviceversion, "devicemodel",devicemodel,"deviceid",device,"timezone",timeZone,"charset",charset,"screenwidth",screenWidth,"screenheight",screenHeight,"mb",mb,"update",update };
		
		url += Uri.EscapeDataString(JsonFx.Json.JsonWriter.Serialize(fields));
		
		
		var www1 = new WWW(url);
		// Suspends the coroutine until the request completes.
		yield return www1;

		yield break;
	}
}
