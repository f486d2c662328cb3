using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The example's scene in a fresh working folder (its own PlayerPrefs.txt), frames of exactly 1/60 s,
// driven by the example's own command lines.
public static class Game
{
	public static string Folder;

	public static GameObject Start(bool newFolder = true)
	{
		if (newFolder) {
			Folder = Path.Combine(Path.GetTempPath(), "ludo-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
		}
		Environment.CurrentDirectory = Folder;
		EngineHost.RealTime = false;
		EngineHost.Reset();
		GameObject ludo = Scene.Build();
		EngineHost.Run(0.5f);
		return ludo;
	}

	// Runs command lines as the example reads them, each followed by a second of play.
	public static void Do(params string[] lines)
	{
		foreach (string line in lines) {
			Program.Run(line);
			EngineHost.Run(1f);
		}
	}

	public static string Shown(string path = null)
	{
		return string.Join("\n", Program.Show(path == null ? null : Scene.Find(path)));
	}
}
