// Stand-in for MiniJSON.Json: JSON text <-> Dictionary<string,object> / List<object> / long / double / string /
// bool / null, handed on to System.Text.Json. Plain objects serialise their public fields and properties.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MiniJSON
{
	public static class Json
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			Converters = { new JsonStringEnumConverter() }
		};

		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			// Objects become JSON objects of their public fields and properties here, whereas
			// MiniJSON writes any type it does not handle as its ToString() string.
			return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), options);
		}
	}
}
