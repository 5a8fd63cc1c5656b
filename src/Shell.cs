using UnityEngine;
using System.Diagnostics;

[System.Serializable]
public class Shell : MonoBehaviour {

	/// <summary>
	/// Starts the process with all three streams redirected and returns it still running; the
	/// caller must read and close those streams.
	/// </summary>
	public static Process shellp(string filename, string arguments) {
		var p = new Process();
			p.StartInfo.Arguments = arguments;
			p.StartInfo.CreateNoWindow = true;
			p.StartInfo.UseShellExecute = false;
			p.StartInfo.RedirectStandardOutput = true;
			p.StartInfo.RedirectStandardInput = true;
			p.StartInfo.RedirectStandardError = true;
		
		p.StartInfo.FileName = filename;
		p.Start();
		return p;
	}
	
	public static string shell(string filename, string arguments) {
		var p = shellp(filename, arguments);
		p.StandardInput.Close();
		p.BeginErrorReadLine();
		
		// Reads standard output to the end before WaitForExit, and standard error in the background,
		// so a full pipe cannot block the child.
		var output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		p.Close();
		return output;
	}
	
	public virtual void Main () {}
}
