// Stand-in for Prime31's Utils: logObject writes an object (a dictionary, list or value, as the JSON decoders give them) to the log, nested.
using System.Collections;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			StringBuilder builder = new StringBuilder();
			Write(builder, obj, 0);
			Debug.Log(builder.ToString().TrimEnd('\n'));
		}

		private static void Write(StringBuilder builder, object obj, int depth)
		{
			string indent = new string('\t', depth);
			if (obj is IDictionary)
			{
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					if (entry.Value is IDictionary || entry.Value is IList)
					{
						builder.Append(indent).Append(entry.Key).Append(":\n");
						Write(builder, entry.Value, depth + 1);
					}
					else
					{
						builder.Append(indent).Append(entry.Key).Append(": ").Append(entry.Value == null ? "null" : entry.Value).Append('\n');
					}
				}
			}
			else if (obj is IList)
			{
				foreach (object item in (IList)obj)
				{
					if (item is IDictionary || item is IList)
					{
						builder.Append(indent).Append("-\n");
						Write(builder, item, depth + 1);
					}
					else
					{
						builder.Append(indent).Append("- ").Append(item == null ? "null" : item).Append('\n');
					}
				}
			}
			else
			{
				builder.Append(indent).Append(obj == null ? "null" : obj).Append('\n');
			}
		}
	}
}
