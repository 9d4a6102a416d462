// Stand-in for Facebook SDK's Facebook.MiniJSON.Json: a small, complete JSON reader and writer.
// Deserialize gives Dictionary<string, object> for objects, List<object> for arrays, long for integers,
// double for other numbers, string, bool and null; it returns null for malformed input.
// Serialize writes dictionaries, lists and other enumerables, strings, chars, bools, numbers (invariant
// culture, floats round-trip), enums as their numbers and null; any other object is written as its ToString().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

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
			Parser parser = new Parser(json);
			try
			{
				object value;
				parser.skipSpace();
				if (!parser.readValue(out value))
				{
					return null;
				}
				parser.skipSpace();
				if (!parser.atEnd)
				{
					return null;
				}
				return value;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder builder = new StringBuilder();
			writeValue(builder, obj);
			return builder.ToString();
		}

		sealed class Parser
		{
			// Deeper nesting than this is treated as malformed rather than risking the stack.
			const int MaxDepth = 512;

			readonly string _json;
			int _pos;
			int _depth;

			public Parser(string json)
			{
				_json = json;
			}

			public bool atEnd
			{
				get { return _pos >= _json.Length; }
			}

			public void skipSpace()
			{
				while (_pos < _json.Length)
				{
					char c = _json[_pos];
					if (c == ' ' || c == '\t' || c == '\n' || c == '\r' || c == '\uFEFF')
					{
						_pos++;
					}
					else
					{
						break;
					}
				}
			}

			public bool readValue(out object value)
			{
				value = null;
				if (atEnd)
				{
					return false;
				}
				char c = _json[_pos];
				switch (c)
				{
					case '{':
						return readObject(out value);
					case '[':
						return readArray(out value);
					case '"':
						string s;
						if (!readString(out s))
						{
							return false;
						}
						value = s;
						return true;
					case 't':
						value = true;
						return readWord("true");
					case 'f':
						value = false;
						return readWord("false");
					case 'n':
						value = null;
						return readWord("null");
					default:
						if (c == '-' || (c >= '0' && c <= '9'))
						{
							return readNumber(out value);
						}
						return false;
				}
			}

			bool readWord(string word)
			{
				if (string.CompareOrdinal(_json, _pos, word, 0, word.Length) != 0)
				{
					return false;
				}
				_pos += word.Length;
				return true;
			}

			bool readObject(out object value)
			{
				value = null;
				if (++_depth > MaxDepth)
				{
					return false;
				}
				Dictionary<string, object> table = new Dictionary<string, object>();
				_pos++; // '{'
				skipSpace();
				if (!atEnd && _json[_pos] == '}')
				{
					_pos++;
					_depth--;
					value = table;
					return true;
				}
				while (true)
				{
					skipSpace();
					if (atEnd || _json[_pos] != '"')
					{
						return false;
					}
					string key;
					if (!readString(out key))
					{
						return false;
					}
					skipSpace();
					if (atEnd || _json[_pos] != ':')
					{
						return false;
					}
					_pos++;
					skipSpace();
					object item;
					if (!readValue(out item))
					{
						return false;
					}
					table[key] = item;
					skipSpace();
					if (atEnd)
					{
						return false;
					}
					char c = _json[_pos++];
					if (c == '}')
					{
						break;
					}
					if (c != ',')
					{
						return false;
					}
				}
				_depth--;
				value = table;
				return true;
			}

			bool readArray(out object value)
			{
				value = null;
				if (++_depth > MaxDepth)
				{
					return false;
				}
				List<object> list = new List<object>();
				_pos++; // '['
				skipSpace();
				if (!atEnd && _json[_pos] == ']')
				{
					_pos++;
					_depth--;
					value = list;
					return true;
				}
				while (true)
				{
					skipSpace();
					object item;
					if (!readValue(out item))
					{
						return false;
					}
					list.Add(item);
					skipSpace();
					if (atEnd)
					{
						return false;
					}
					char c = _json[_pos++];
					if (c == ']')
					{
						break;
					}
					if (c != ',')
					{
						return false;
					}
				}
				_depth--;
				value = list;
				return true;
			}

			bool readString(out string value)
			{
				value = null;
				_pos++; // opening quote
				StringBuilder builder = new StringBuilder();
				while (true)
				{
					if (atEnd)
					{
						return false;
					}
					char c = _json[_pos++];
					if (c == '"')
					{
						break;
					}
					if (c < ' ')
					{
						return false;
					}
					if (c != '\\')
					{
						builder.Append(c);
						continue;
					}
					if (atEnd)
					{
						return false;
					}
					char e = _json[_pos++];
					switch (e)
					{
						case '"': builder.Append('"'); break;
						case '\\': builder.Append('\\'); break;
						case '/': builder.Append('/'); break;
						case 'b': builder.Append('\b'); break;
						case 'f': builder.Append('\f'); break;
						case 'n': builder.Append('\n'); break;
						case 'r': builder.Append('\r'); break;
						case 't': builder.Append('\t'); break;
						case 'u':
							if (_pos + 4 > _json.Length)
							{
								return false;
							}
							int code;
							if (!int.TryParse(_json.Substring(_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							{
								return false;
							}
							builder.Append((char)code);
							_pos += 4;
							break;
						default:
							return false;
					}
				}
				value = builder.ToString();
				return true;
			}

			bool readNumber(out object value)
			{
				value = null;
				int start = _pos;
				bool isInteger = true;
				if (_json[_pos] == '-')
				{
					_pos++;
				}
				if (!readDigits())
				{
					return false;
				}
				if (!atEnd && _json[_pos] == '.')
				{
					isInteger = false;
					_pos++;
					if (!readDigits())
					{
						return false;
					}
				}
				if (!atEnd && (_json[_pos] == 'e' || _json[_pos] == 'E'))
				{
					isInteger = false;
					_pos++;
					if (!atEnd && (_json[_pos] == '+' || _json[_pos] == '-'))
					{
						_pos++;
					}
					if (!readDigits())
					{
						return false;
					}
				}
				string text = _json.Substring(start, _pos - start);
				if (isInteger)
				{
					long l;
					if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
					{
						value = l;
						return true;
					}
				}
				double d;
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					return false;
				}
				value = d;
				return true;
			}

			bool readDigits()
			{
				int start = _pos;
				while (!atEnd && _json[_pos] >= '0' && _json[_pos] <= '9')
				{
					_pos++;
				}
				return _pos > start;
			}
		}

		static void writeValue(StringBuilder builder, object value)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string)
			{
				writeString(builder, (string)value);
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is char)
			{
				writeString(builder, value.ToString());
			}
			else if (value is Enum)
			{
				builder.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is float)
			{
				writeReal(builder, (float)value, ((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is double)
			{
				writeReal(builder, (double)value, ((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is decimal)
			{
				builder.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
			}
			else if (value is int || value is long || value is short || value is sbyte
				|| value is uint || value is ulong || value is ushort || value is byte)
			{
				builder.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			}
			else if (value is IDictionary)
			{
				writeObject(builder, (IDictionary)value);
			}
			else if (value is IDictionary<string, object>)
			{
				writeObject(builder, (IDictionary<string, object>)value);
			}
			else if (value is IEnumerable)
			{
				writeArray(builder, (IEnumerable)value);
			}
			else
			{
				writeString(builder, value.ToString());
			}
		}

		static void writeReal(StringBuilder builder, double number, string text)
		{
			// JSON has no NaN or infinities.
			if (double.IsNaN(number) || double.IsInfinity(number))
			{
				builder.Append("null");
			}
			else
			{
				builder.Append(text);
			}
		}

		static void writeObject(StringBuilder builder, IDictionary table)
		{
			builder.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in table)
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				writeString(builder, entry.Key.ToString());
				builder.Append(':');
				writeValue(builder, entry.Value);
			}
			builder.Append('}');
		}

		static void writeObject(StringBuilder builder, IDictionary<string, object> table)
		{
			builder.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, object> entry in table)
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				writeString(builder, entry.Key);
				builder.Append(':');
				writeValue(builder, entry.Value);
			}
			builder.Append('}');
		}

		static void writeArray(StringBuilder builder, IEnumerable list)
		{
			builder.Append('[');
			bool first = true;
			foreach (object item in list)
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				writeValue(builder, item);
			}
			builder.Append(']');
		}

		static void writeString(StringBuilder builder, string text)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							builder.Append("\\u");
							builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}
	}
}
