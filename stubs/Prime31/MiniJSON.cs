// Stand-in for the MiniJSON class that ships with the Prime31 plug-ins: JSON text to Hashtable, ArrayList, string, double, bool and null (jsonDecode), and back (jsonEncode), over System.Text.Json.
using System;
using System.Collections;
using System.Text.Json;

public class MiniJSON
{
	// Null when the text is not JSON.
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return ToObject(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	// Null when a value can't be written as JSON.
	public static string jsonEncode(object json)
	{
		try
		{
			return JsonSerializer.Serialize(json);
		}
		catch (NotSupportedException)
		{
			return null;
		}
	}

	private static object ToObject(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = ToObject(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(ToObject(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
