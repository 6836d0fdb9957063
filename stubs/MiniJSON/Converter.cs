// Stand-in for the in-house MiniJSON.Converter (the wire codec): public instance fields (not [NonSerialized])
// <-> keys of a parsed JSON object, by name; nested classes as objects, lists/arrays as lists, enums as
// numbers, DateTime as "yyyy-MM-dd HH:mm:ss".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace MiniJSON
{
	public static class Converter
	{
		const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public static void SerializeClass(Dictionary<string, object> dict, object obj)
		{
			foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!f.IsDefined(typeof(NonSerializedAttribute))) dict[f.Name] = ToJson(f.GetValue(obj));
			}
		}

		public static void DeserializeClass(Dictionary<string, object> dict, object obj)
		{
			foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				object v;
				if (!f.IsDefined(typeof(NonSerializedAttribute)) && dict.TryGetValue(f.Name, out v)) f.SetValue(obj, FromJson(v, f.FieldType));
			}
		}

		static object ToJson(object v)
		{
			if (v == null || v is string || v is bool || v is decimal || v is IDictionary || v.GetType().IsPrimitive) return v;
			if (v is Enum) return Convert.ToInt64(v);
			if (v is DateTime) return ((DateTime)v).ToString(DateFormat, CultureInfo.InvariantCulture);
			if (v is IList)
			{
				var list = new List<object>();
				foreach (object item in (IList)v) list.Add(ToJson(item));
				return list;
			}
			var dict = new Dictionary<string, object>();
			SerializeClass(dict, v);
			return dict;
		}

		static object FromJson(object v, Type t)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(v)) return v;
			if (t.IsEnum) return v is string ? Enum.Parse(t, (string)v) : Enum.ToObject(t, Convert.ToInt64(v));
			if (t == typeof(DateTime)) return DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			if (v is List<object> items && (t.IsArray || typeof(IList).IsAssignableFrom(t)))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < items.Count; i++)
				{
					if (t.IsArray) list[i] = FromJson(items[i], e); else list.Add(FromJson(items[i], e));
				}
				return list;
			}
			if (v is Dictionary<string, object> fields)
			{
				object o = Activator.CreateInstance(t);
				DeserializeClass(fields, o);
				return o;
			}
			return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}
	}
}
