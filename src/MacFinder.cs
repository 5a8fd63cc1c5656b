using System.Linq;
using System.Net.NetworkInformation;

public class MacFinder {

	/// <summary>
	/// The upper-case hardware addresses of this machine's network interfaces.
	/// </summary>
	public static string[] GetMacAddress() {
		return NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString().ToUpper()).ToArray();
	}
}
