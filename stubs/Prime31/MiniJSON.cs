// Stand-in for the MiniJSON class that ships with the Prime31 plug-ins: JSON text to Hashtable, ArrayList, string, double, bool and null (jsonDecode), and back (jsonEncode).
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
	// Null when the text is not JSON.
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		int index = 0;
		bool success = true;
		object value = ParseValue(json, ref index, ref success);
		SkipSpace(json, ref index);
		return success && index == json.Length ? value : null;
	}

	// Null when a value can't be written as JSON.
	public static string jsonEncode(object json)
	{
		StringBuilder builder = new StringBuilder();
		return Write(builder, json) ? builder.ToString() : null;
	}

	private static object ParseValue(string json, ref int index, ref bool success)
	{
		SkipSpace(json, ref index);
		if (!success || index >= json.Length)
		{
			success = false;
			return null;
		}
		char c = json[index];
		if (c == '{')
		{
			Hashtable table = new Hashtable();
			index++;
			SkipSpace(json, ref index);
			if (Take(json, ref index, '}'))
			{
				return table;
			}
			while (success)
			{
				SkipSpace(json, ref index);
				string key = ParseString(json, ref index, ref success);
				SkipSpace(json, ref index);
				if (!success || !Take(json, ref index, ':'))
				{
					success = false;
					return null;
				}
				table[key] = ParseValue(json, ref index, ref success);
				SkipSpace(json, ref index);
				if (Take(json, ref index, ','))
				{
					continue;
				}
				success = success && Take(json, ref index, '}');
				return table;
			}
			return null;
		}
		if (c == '[')
		{
			ArrayList list = new ArrayList();
			index++;
			SkipSpace(json, ref index);
			if (Take(json, ref index, ']'))
			{
				return list;
			}
			while (success)
			{
				list.Add(ParseValue(json, ref index, ref success));
				SkipSpace(json, ref index);
				if (Take(json, ref index, ','))
				{
					continue;
				}
				success = success && Take(json, ref index, ']');
				return list;
			}
			return null;
		}
		if (c == '"')
		{
			return ParseString(json, ref index, ref success);
		}
		foreach (string word in new string[] { "true", "false", "null" })
		{
			if (string.CompareOrdinal(json, index, word, 0, word.Length) == 0)
			{
				index += word.Length;
				return word == "null" ? null : (object)(word == "true");
			}
		}
		int start = index;
		while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
		{
			index++;
		}
		double number;
		success = double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		return number;
	}

	private static string ParseString(string json, ref int index, ref bool success)
	{
		StringBuilder builder = new StringBuilder();
		if (!Take(json, ref index, '"'))
		{
			success = false;
			return null;
		}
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
					int code;
					if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
					{
						success = false;
						return null;
					}
					builder.Append((char)code);
					index += 4;
					break;
				default: builder.Append(c); break;
			}
		}
		success = false;
		return null;
	}

	private static bool Take(string json, ref int index, char c)
	{
		if (index < json.Length && json[index] == c)
		{
			index++;
			return true;
		}
		return false;
	}

	private static void SkipSpace(string json, ref int index)
	{
		while (index < json.Length && char.IsWhiteSpace(json[index]))
		{
			index++;
		}
	}

	private static bool Write(StringBuilder builder, object value)
	{
		if (value == null)
		{
			builder.Append("null");
		}
		else if (value is string || value is char)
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
				if (!Write(builder, entry.Value))
				{
					return false;
				}
			}
			builder.Append('}');
		}
		else if (value is IList)
		{
			builder.Append('[');
			bool first = true;
			foreach (object item in (IList)value)
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				if (!Write(builder, item))
				{
					return false;
				}
			}
			builder.Append(']');
		}
		else if (value is IConvertible && !(value is DateTime))
		{
			builder.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			return false;
		}
		return true;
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
