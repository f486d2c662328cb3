using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The example's scene in the test's own temp working folder (its own PlayerPrefs.txt), frames of
// exactly 1/60 s, driven by the example's own command lines; the folder goes at the end.
public abstract class SceneTest : IDisposable
{
	readonly string folder = Directory.CreateTempSubdirectory("ludo").FullName;
	readonly string before = Environment.CurrentDirectory;
	readonly float step;
	protected GameObject ludo;

	// step: the game seconds each command line but "wait x" is followed by.
	protected SceneTest(float step) { this.step = step; }

	public virtual void Dispose()
	{
		EngineHost.Reset();
		Environment.CurrentDirectory = before;
		Directory.Delete(folder, true);
	}

	// A start (or the next start) of the app in the test's folder, then the lines given; the game's
	// statics as a new process has them (they outlive the scene).
	protected void Launch(params string[] lines)
	{
		Environment.CurrentDirectory = folder;
		Program.PointServerHostHere();
		EngineHost.RealTime = false;
		EngineHost.Reset();
		LudoGame.gameActive = false;
		OnlinePlay.username = string.Empty;
		ludo = Scene.Build();
		Do(lines);
	}

	// Commands as the example takes them; "wait x" runs x game seconds.
	protected void Do(params string[] lines)
	{
		foreach (string line in lines)
			if (line.StartsWith("wait "))
				EngineHost.Run(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
			else {
				Program.Run(line);
				EngineHost.Run(step);
			}
	}

	// A start (Launch) on to the main menu as a user gets there: SKIP on the first start; a later
	// start has none, and the short intro leads there by itself.
	protected void LaunchToMenu()
	{
		Launch("wait 0.5");
		Do(Scene.Find("Skip-Button").activeInHierarchy ? "LudoGame skipIntroButtonPressed" : "wait 8.5");
	}

	protected static string Shown(string path = null)
	{
		return string.Join("\n", Program.Show(path == null ? null : Scene.Find(path)));
	}
}
