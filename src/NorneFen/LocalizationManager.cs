using System.Collections.Generic;
using System.IO;

namespace NorneFen
{
	/// <summary>
	/// Texts by key, read from Resources/&lt;fileName&gt; next to the program: one "key=value" a line,
	/// "\n" in a value is a line break, lines starting with '#' are comments.
	/// </summary>
	public class LocalizationManager : ManagerBase<LocalizationManager>
	{
		public string fileName = "Strings.txt";

		private Dictionary<string, string> mTexts;

		protected override void Awake()
		{
			base.Awake();
			Load();
		}

		private void Load()
		{
			mTexts = new Dictionary<string, string>();
			string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", fileName);
			if (!File.Exists(path))
			{
				Logger.LogError("LocalizationManager.Load() error : no file '" + path + "' !!!");
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				int separator = line.IndexOf('=');
				if (line.StartsWith("#") || separator <= 0)
					continue;
				mTexts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
			}
		}

		/// <summary>
		/// The text of key; the key itself when it has none.
		/// </summary>
		public string Get(string key)
		{
			return Get(key, true);
		}

		/// <summary>
		/// The text of key; when it has none, the key itself with fallback, otherwise null.
		/// </summary>
		public string Get(string key, bool fallback)
		{
			string text;
			if (key != null && mTexts != null && mTexts.TryGetValue(key, out text))
				return text;
			return fallback ? key : null;
		}
	}
}
