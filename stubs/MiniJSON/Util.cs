// Stand-in for the in-house MiniJSON.Util: typed reads from a parsed JSON object; false when the key is
// missing or holds another type (a numeric string is not an int).
using System;
using System.Collections.Generic;

namespace MiniJSON
{
	public static class Util
	{
		public static bool ParseInt(Dictionary<string, object> dict, string key, ref int value)
		{
			object v;
			if (!dict.TryGetValue(key, out v) || !(v is long || v is double)) return false;
			value = Convert.ToInt32(v);
			return true;
		}

		public static bool ParseString(Dictionary<string, object> dict, string key, ref string value)
		{
			object v;
			if (!dict.TryGetValue(key, out v) || !(v is string)) return false;
			value = (string)v;
			return true;
		}

		public static bool ParseBool(Dictionary<string, object> dict, string key, ref bool value)
		{
			object v;
			if (!dict.TryGetValue(key, out v) || !(v is bool)) return false;
			value = (bool)v;
			return true;
		}

		public static bool ParseEnum<TEnum>(Dictionary<string, object> dict, string key, ref TEnum value) where TEnum : struct
		{
			object v;
			TEnum parsed;
			if (!dict.TryGetValue(key, out v)) return false;
			if (v is string s && Enum.TryParse(s, out parsed)) { value = parsed; return true; }
			if (v is long l) { value = (TEnum)Enum.ToObject(typeof(TEnum), l); return true; }
			return false;
		}
	}
}
