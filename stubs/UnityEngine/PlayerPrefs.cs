// Stand-in for UnityEngine.PlayerPrefs (not Unity's code): kept in PlayerPrefs.txt under Application.persistentDataPath,
// written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static bool loaded;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load()
		{
			prefs.Clear();
			loaded = true;
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split(' ');
				if (p.Length != 3) continue;
				string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
				prefs[key] = p[0] == "i" ? (object)int.Parse(value) : value;
			}
		}

		public static void Save()
		{
			if (!loaded) Load();
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, prefs.Select(p => (p.Value is int ? "i " : "s ") + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(p.Value.ToString())));
		}

		static object Get(string key) { if (!loaded) Load(); object v; return prefs.TryGetValue(key, out v) ? v : null; }
		/// <summary>
		/// Every Set rewrites the file at once, whereas Unity keeps changes in memory and writes
		/// them to disk only on Save or on quitting.
		/// </summary>
		static void Set(string key, object value) { if (!loaded) Load(); prefs[key] = value; Save(); }

		public static bool HasKey(string key) { return Get(key) != null; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v = Get(key); return v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key) as string ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void DeleteKey(string key) { if (!loaded) Load(); if (prefs.Remove(key)) Save(); }
	}
}
