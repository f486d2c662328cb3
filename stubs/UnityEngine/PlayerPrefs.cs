// Stand-in for Unity's engine: PlayerPrefs kept in PlayerPrefs.txt in the working folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// value is int or string
		static Dictionary<string, object> prefs;
		static string file;

		static Dictionary<string, object> Prefs { get { if (prefs == null) Load(); return prefs; } }

		// One line per key: type letter (i, s), tab, escaped key, tab, escaped value.
		internal static void Load()
		{
			prefs = new Dictionary<string, object>();
			file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (!File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
				string[] f = line.Split('\t');
				if (f.Length != 3)
					continue;
				string key = Unescape(f[1]), value = Unescape(f[2]);
				if (f[0] == "i")
					prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else
					prefs[key] = value;
			}
		}

		/// <summary>
		/// Save is the only method here that writes the file; Unity also writes PlayerPrefs by
		/// itself when the application quits.
		/// </summary>
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs) {
				string value = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 >= s.Length) {
					sb.Append(s[i]);
					continue;
				}
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }

		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }

		public static int GetInt(string key) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static string GetString(string key) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : ""; }
	}
}
