// The host's part: builds the scene, runs the player loop in real time and takes one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>Game time before which Main runs no further command (set by "wait").</summary>
	public static double ResumeAt;

	// args: behaviours of the game (ServerExample) that join the scene, each on an object of its name.
	static void Main(string[] args)
	{
		PointServerHostHere();
		EngineHost.RealTime = true;
		Scene.Build();
		foreach (string behaviour in args)
			new GameObject(behaviour).AddComponent(typeof(LudoGame).Assembly.GetType(behaviour, true));
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
		while (!EngineHost.QuitRequested) {
			EngineHost.Frame();
			if (Time.time < ResumeAt)
				continue;
			string command;
			if (lines.TryTake(out command)) {
				try {
					Run(command.Trim());
				} catch (Exception e) {
					Console.WriteLine("error: " + (e.InnerException ?? e).Message);
				}
			} else if (lines.IsCompleted)
				Application.Quit();
		}
	}

	/// <summary>The game server's host is this machine unless GAME_SERVER_HOST names one.</summary>
	public static void PointServerHostHere()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_HOST")))
			Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
	}

	/// <summary>Runs one command line as Main does on the player loop.</summary>
	public static void Run(string line)
	{
		if (line == "" || line.StartsWith("#"))
			return;
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0]) {
		case "quit":
			Application.Quit();
			return;
		case "pause":
		case "resume":
			EngineHost.Pause(words[0] == "pause");
			return;
		case "wait":
			ResumeAt = Time.time + double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
			return;
		case "key":
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
			return;
		case "show":
			foreach (string shown in Show(rest == "" ? null : Need(rest)))
				Console.WriteLine("  " + shown);
			return;
		case "type":
			int at;
			GameObject input = Longest(words, 1, out at);
			string text = string.Join(" ", words, at, words.Length - at);
			input.GetComponent<UIInput>().value = text;
			object[] submit;
			if (Scene.Submit.TryGetValue(input, out submit))
				Need((string)submit[0]).SendMessage((string)submit[1], submit[2]);
			return;
		}
		int next;
		GameObject target = Longest(words, 0, out next);
		if (next >= words.Length)
			throw new ArgumentException("no message for " + target.name);
		string message = words[next];
		string argument = string.Join(" ", words, next + 1, words.Length - next - 1);
		int number;
		bool flag;
		if (argument == "")
			target.SendMessage(message);
		else if (argument.Length > 1 && argument[0] == '"' && argument[argument.Length - 1] == '"')
			target.SendMessage(message, argument.Substring(1, argument.Length - 2)); // text that reads as a number
		else if (int.TryParse(argument, out number))
			target.SendMessage(message, number);
		else if (bool.TryParse(argument, out flag))
			target.SendMessage(message, flag);
		else
			target.SendMessage(message, argument);
	}

	// The object named by the most words from words[from] on (paths may hold spaces); next is the word after it.
	static GameObject Longest(string[] words, int from, out int next)
	{
		for (next = words.Length; next > from; next--) {
			GameObject go = Scene.Find(string.Join(" ", words, from, next - from));
			if (go != null)
				return go;
		}
		throw new ArgumentException("no object " + (from < words.Length ? words[from] : ""));
	}

	static GameObject Need(string path)
	{
		GameObject go = Scene.Find(path);
		if (go == null)
			throw new ArgumentException("no object " + path);
		return go;
	}

	// The labels on screen under an object (or everywhere), as "path: text": active, not in a panel
	// faded out, not moved a screen away (rows of a list or scroll view count as on screen: they scroll).
	public static List<string> Show(GameObject under)
	{
		List<string> shown = new List<string>();
		foreach (GameObject go in Scene.All()) {
			UILabel label = go.GetComponent<UILabel>();
			if (label == null || !go.activeInHierarchy || string.IsNullOrEmpty(label.text) || !OnScreen(go.transform))
				continue;
			string path = go.name;
			bool inside = go == under;
			for (Transform t = go.transform.parent; t != null; t = t.parent) {
				inside |= t.gameObject == under;
				path = t.name + "/" + path;
			}
			if (under == null || inside)
				shown.Add(path + ": " + Regex.Replace(label.text, @"\[([0-9A-Fa-f]{6}|-)\]", ""));
		}
		return shown;
	}

	static bool OnScreen(Transform t)
	{
		Vector3 sum = Vector3.zero;
		for (; t != null; t = t.parent) {
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null && panel.alpha <= 0f)
				return false;
			if (t.parent != null && t.parent.GetComponent<UITable>() == null && !t.parent.name.StartsWith("ScrollView"))
				sum += t.localPosition;
		}
		return Mathf.Abs(sum.x) < 1000f && Mathf.Abs(sum.y) < 1000f;
	}
}
