// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: ints kept in PlayerPrefs with key and value
// base64-encoded, so that neither stands in the prefs file as plain text; a value that does not decode reads back
// as the default.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetString(Encode(key), Encode(value.ToString(CultureInfo.InvariantCulture)));
		}

		public static int GetInt(string key, int defaultValue)
		{
			string k = Encode(key);
			int v;
			try
			{
				if (PlayerPrefs.HasKey(k) && int.TryParse(Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString(k))), NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
			}
			catch (FormatException) { }
			return defaultValue;
		}

		static string Encode(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }
	}
}
