// Stand-in for Unity's engine: Application, Screen, Input and KeyCode.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string dataFolder, screenshot;

		// The working folder at the first use after start or EngineHost.Reset.
		public static string persistentDataPath {
			get {
				if (dataFolder == null)
					dataFolder = Environment.CurrentDirectory;
				return dataFolder;
			}
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			EngineHost.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		// No screen here: a blank 1x1 white PNG, written at the end of the frame as Unity does.
		public static void CaptureScreenshot(string filename)
		{
			screenshot = Path.Combine(persistentDataPath, filename);
		}

		internal static void WriteScreenshot()
		{
			if (screenshot != null)
				File.WriteAllBytes(screenshot, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC"));
			screenshot = null;
		}
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key); }
		public static Vector3 mousePosition { get { return EngineHost.MousePosition; } }
	}
}
