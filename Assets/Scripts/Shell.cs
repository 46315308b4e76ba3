/*
 * Runs an external program with no window and redirected streams; shell waits for it and returns
 * its standard output, which the license checks parse.
 */
using UnityEngine;

using System.Diagnostics;

public class Shell : MonoBehaviour {

	
	/// <summary>
	/// Returns the started process; the caller must read its output and wait for it.
	/// </summary>
	static public Process shellp(string filename, string arguments) {
		Process process = new Process();                
		process.StartInfo.Arguments = arguments;    
		process.StartInfo.CreateNoWindow = true;    
		process.StartInfo.UseShellExecute = false;    
		process.StartInfo.RedirectStandardOutput = true;    
		process.StartInfo.RedirectStandardInput = true;    
		process.StartInfo.RedirectStandardError = true;    
		process.StartInfo.FileName = filename;
		process.Start();
		
		return process;
	}
	
	static public string shell(string filename, string arguments) {
		var process = shellp(filename, arguments);
		// Output is read to the end before WaitForExit so the child cannot block on a full output
		// pipe.
		var output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		
		return output;
	}
}
