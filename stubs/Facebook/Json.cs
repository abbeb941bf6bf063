// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON.Json): JSON text to objects (Dictionary<string, object>, List<object>, string, long, double, bool, null) and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Null when the text is not JSON.
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				int index = 0;
				object value = ParseValue(json, ref index);
				SkipSpace(json, ref index);
				return index == json.Length ? value : null;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static string Serialize(object value)
		{
			StringBuilder builder = new StringBuilder();
			Write(builder, value);
			return builder.ToString();
		}

		private static object ParseValue(string json, ref int index)
		{
			SkipSpace(json, ref index);
			if (index >= json.Length)
			{
				throw new FormatException();
			}
			char c = json[index];
			if (c == '{')
			{
				Dictionary<string, object> table = new Dictionary<string, object>();
				index++;
				SkipSpace(json, ref index);
				if (index < json.Length && json[index] == '}')
				{
					index++;
					return table;
				}
				while (true)
				{
					SkipSpace(json, ref index);
					string key = ParseString(json, ref index);
					SkipSpace(json, ref index);
					Expect(json, ref index, ':');
					table[key] = ParseValue(json, ref index);
					SkipSpace(json, ref index);
					if (index < json.Length && json[index] == ',')
					{
						index++;
						continue;
					}
					Expect(json, ref index, '}');
					return table;
				}
			}
			if (c == '[')
			{
				List<object> list = new List<object>();
				index++;
				SkipSpace(json, ref index);
				if (index < json.Length && json[index] == ']')
				{
					index++;
					return list;
				}
				while (true)
				{
					list.Add(ParseValue(json, ref index));
					SkipSpace(json, ref index);
					if (index < json.Length && json[index] == ',')
					{
						index++;
						continue;
					}
					Expect(json, ref index, ']');
					return list;
				}
			}
			if (c == '"')
			{
				return ParseString(json, ref index);
			}
			if (Word(json, ref index, "true"))
			{
				return true;
			}
			if (Word(json, ref index, "false"))
			{
				return false;
			}
			if (Word(json, ref index, "null"))
			{
				return null;
			}
			int start = index;
			while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
			{
				index++;
			}
			string number = json.Substring(start, index - start);
			long whole;
			if (number.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out whole))
			{
				return whole;
			}
			double real;
			if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
			{
				return real;
			}
			throw new FormatException();
		}

		private static string ParseString(string json, ref int index)
		{
			Expect(json, ref index, '"');
			StringBuilder builder = new StringBuilder();
			while (index < json.Length)
			{
				char c = json[index++];
				if (c == '"')
				{
					return builder.ToString();
				}
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}
				if (index >= json.Length)
				{
					break;
				}
				c = json[index++];
				switch (c)
				{
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						if (index + 4 > json.Length)
						{
							throw new FormatException();
						}
						builder.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						index += 4;
						break;
					default: builder.Append(c); break;
				}
			}
			throw new FormatException();
		}

		private static bool Word(string json, ref int index, string word)
		{
			if (string.CompareOrdinal(json, index, word, 0, word.Length) == 0)
			{
				index += word.Length;
				return true;
			}
			return false;
		}

		private static void Expect(string json, ref int index, char c)
		{
			if (index >= json.Length || json[index] != c)
			{
				throw new FormatException();
			}
			index++;
		}

		private static void SkipSpace(string json, ref int index)
		{
			while (index < json.Length && char.IsWhiteSpace(json[index]))
			{
				index++;
			}
		}

		private static void Write(StringBuilder builder, object value)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string || value is char || value is Enum)
			{
				WriteString(builder, value.ToString());
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				builder.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					if (!first)
					{
						builder.Append(',');
					}
					first = false;
					WriteString(builder, entry.Key.ToString());
					builder.Append(':');
					Write(builder, entry.Value);
				}
				builder.Append('}');
			}
			else if (value is IEnumerable)
			{
				builder.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first)
					{
						builder.Append(',');
					}
					first = false;
					Write(builder, item);
				}
				builder.Append(']');
			}
			else if (value is IConvertible)
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				WriteString(builder, value.ToString());
			}
		}

		private static void WriteString(StringBuilder builder, string text)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							builder.Append("\\u").Append(((int)c).ToString("x4"));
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
