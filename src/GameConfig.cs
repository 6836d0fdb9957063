using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Server address (environment PSA_GAME_URL) and the signing helpers.
/// </summary>
public static class GameConfig
{
	public static string gameUrl
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("PSA_GAME_URL");
			return string.IsNullOrEmpty(url) ? "http://127.0.0.1:8089/" : url;
		}
	}

	public static string mStaticKeySrc = string.Empty;

	/// <summary>
	/// MD5 of the UTF-8 bytes as 32 lowercase hex digits.
	/// </summary>
	public static string GetMD5Hash(string input)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
		var s = new StringBuilder();
		foreach (byte b in hash)
			s.Append(b.ToString("x2"));
		return s.ToString();
	}
}
