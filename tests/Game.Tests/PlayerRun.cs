using System;
using System.Diagnostics;
using System.IO;

// Runs the start (player) as a person would: its own process and data folder, one command a
// line on standard input; gives what it printed.
public static class PlayerRun
{
	public static string Run(string dataDir, string server, string scene, string culture, params string[] commands)
	{
		string args = "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" --data \"" + dataDir + "\"";
		if (server != null)
			args += " --server " + server;
		if (scene != null)
			args += " --scene " + scene;
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", args)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		if (culture != null)
			psi.Environment["LC_ALL"] = culture;
		using (Process p = Process.Start(psi))
		{
			foreach (string c in commands)
				p.StandardInput.WriteLine(c);
			p.StandardInput.Close();
			string err = null;
			p.ErrorDataReceived += (s, e) => err += e.Data;
			p.BeginErrorReadLine();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + err;
		}
	}
}
