// Stand-in for the Parse server: the saved records of each class, kept in memory for the run.
using System.Collections.Generic;

namespace Parse
{
	internal static class ParseStore
	{
		private static readonly Dictionary<string, List<ParseObject>> classes = new Dictionary<string, List<ParseObject>>();

		internal static List<ParseObject> Objects(string className)
		{
			List<ParseObject> objects;
			if (!classes.TryGetValue(className, out objects))
			{
				objects = new List<ParseObject>();
				classes[className] = objects;
			}
			return objects;
		}

		// A record saved again stays one record.
		internal static void Save(ParseObject obj)
		{
			List<ParseObject> objects = Objects(obj.ClassName);
			if (!objects.Contains(obj))
			{
				objects.Add(obj);
			}
		}
	}
}
