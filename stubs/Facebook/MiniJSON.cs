// Stand-in for Facebook SDK's Facebook.MiniJSON.Json, over .NET's System.Text.Json.
// Deserialize gives Dictionary<string, object> for objects, List<object> for arrays, long for integers,
// double for other numbers, string, bool and null; it returns null for malformed input.
// Serialize writes dictionaries, lists and other enumerables, strings, chars, bools, numbers (invariant
// culture, floats round-trip), enums as their numbers and null; any other object is written as its ToString().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return plain(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object plain(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> obj = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					obj[p.Name] = plain(p.Value);
				}
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(plain(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long n;
				return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
			}
			else if (value is string || value is char)
			{
				writer.WriteStringValue(value.ToString());
			}
			else if (value is bool b)
			{
				writer.WriteBooleanValue(b);
			}
			else if (value is Enum)
			{
				writer.WriteRawValue(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is float || value is double)
			{
				double d = Convert.ToDouble(value);
				writer.WriteRawValue(double.IsNaN(d) || double.IsInfinity(d) ? "null" : ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is IConvertible && value.GetType().IsPrimitive || value is decimal)
			{
				writer.WriteRawValue(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary dict)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					writer.WritePropertyName(entry.Key.ToString());
					write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable items)
			{
				writer.WriteStartArray();
				foreach (object item in items)
				{
					write(writer, item);
				}
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStringValue(value.ToString());
			}
		}
	}
}
