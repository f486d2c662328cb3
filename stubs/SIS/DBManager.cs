// Stand-in for the SIS shop's DBManager: player data, funds and purchases, kept as JSON in PlayerPrefs "data".
using System;
using SimpleJSON;
using UnityEngine;

namespace SIS
{
	public class DBManager : MonoBehaviour
	{
		// Raised when Save stores data that differs from what was stored, and when Init reloads it.
		public static event Action updatedDataEvent;

		static JSONNode data;

		void Awake() { Load(); }

		// The data set without a Save (the tutorial's steps, the seats' characters) is kept when the
		// app goes to the background or quits.
		void OnApplicationPause(bool paused)
		{
			if (paused)
				Save();
		}

		void OnApplicationQuit() { Save(); }

		// Reloads what PlayerPrefs "data" holds now (SaveGameDataOnline stores the server's copy there first).
		void Init()
		{
			Load();
			if (updatedDataEvent != null)
				updatedDataEvent();
		}

		static void Load()
		{
			string json = PlayerPrefs.GetString("data");
			data = json != "" ? JSONNode.Parse(json) : new JSONClass();
		}

		static JSONNode Section(string name)
		{
			if (data == null)
				Load();
			JSONNode section = data[name];
			if (section == null)
				data[name] = section = new JSONClass();
			return section;
		}

		public static JSONNode GetPlayerData(string key) { return Section("Player")[key]; }

		public static void SetPlayerData(string key, JSONNode value) { Section("Player")[key] = value; }

		public static bool isPurchased(string id) { return Section("Purchased")[id] != null; }

		public static void SetToPurchased(string id) { Section("Purchased")[id] = new JSONData(1); }

		public static int GetFunds(string currency) { return Section("Funds")[currency].AsInt; }

		// A negative amount spends; the funds are saved at once.
		public static void IncreaseFunds(string currency, int amount)
		{
			Section("Funds")[currency] = new JSONData(GetFunds(currency) + amount);
			Save();
		}

		public static void Save()
		{
			if (data == null)
				Load();
			string json = data.ToString();
			if (json == PlayerPrefs.GetString("data"))
				return;
			PlayerPrefs.SetString("data", json);
			PlayerPrefs.Save();
			if (updatedDataEvent != null)
				updatedDataEvent();
		}
	}
}
