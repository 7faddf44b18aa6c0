using System;

/// <summary>
/// Plays the game from a terminal: one command a line on standard input, a line of state after each.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Host host = new Host(args);
		Console.WriteLine(host.StateLine());
		string line;
		while (!host.HasQuit && (line = Console.ReadLine()) != null) {
			string output = host.Execute(line);
			if (output != null) {
				Console.WriteLine(output);
			}
		}
		// The engine writes the preferences to disk when the application quits.
		UnityEngine.PlayerPrefs.Save();
		if (host.HasQuit) {
			Console.WriteLine("The game quit.");
		}
	}
}
