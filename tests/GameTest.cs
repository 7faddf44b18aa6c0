using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene that example/ builds, with its prefs in a file of its own.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly string prefs = Path.GetTempFileName();
	protected Host host;

	protected Host Start(params string[] options) {
		string[] all = new string[options.Length + 4];
		new[] { "--prefs", prefs, "--seed", "7" }.CopyTo(all, 0);
		options.CopyTo(all, 4);
		host = new Host(all);
		return host;
	}

	protected void Run(params string[] commands) {
		foreach (string command in commands) {
			host.Execute(command);
		}
	}

	public void Dispose() {
		File.Delete(prefs);
	}
}
