// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: ints kept in PlayerPrefs under an encoded key,
// encoded and signed; a stored value that was altered reads back as the default.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		const string CryptoKey = "e806f6";

		public static void SetInt(string key, int value)
		{
			string v = value.ToString(CultureInfo.InvariantCulture);
			PlayerPrefs.SetString(Encode(key), Encode(v + "|" + Sign(key, v)));
		}

		public static int GetInt(string key, int defaultValue)
		{
			string k = Encode(key);
			if (!PlayerPrefs.HasKey(k)) return defaultValue;
			try
			{
				string[] parts = Decode(PlayerPrefs.GetString(k)).Split('|');
				int v;
				if (parts.Length == 2 && parts[1] == Sign(key, parts[0]) && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
			}
			catch (FormatException) { }
			return defaultValue;
		}

		static string Encode(string s) { return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(s))); }
		static string Decode(string s) { return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(s))); }
		static string Sign(string key, string value) { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key + "|" + value + "|" + CryptoKey))); }

		static byte[] Xor(byte[] b)
		{
			for (int i = 0; i < b.Length; i++) b[i] ^= (byte)CryptoKey[i % CryptoKey.Length];
			return b;
		}
	}
}
