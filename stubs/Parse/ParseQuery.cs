// Stand-in for the Parse SDK's ParseQuery<T>: the records of a class in the stand-in's store (ParseStore) whose fields equal the values asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		private readonly string className;
		private readonly Dictionary<string, object> equalTo = new Dictionary<string, object>();

		public ParseQuery(string className)
		{
			this.className = className;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			ParseQuery<T> query = new ParseQuery<T>(className);
			foreach (KeyValuePair<string, object> condition in equalTo)
			{
				query.equalTo[condition.Key] = condition.Value;
			}
			query.equalTo[key] = value;
			return query;
		}

		// The first match; with none the task fails, as Parse does, with "No results matched the query."
		public Task<T> FirstAsync()
		{
			T found = ParseStore.Objects(className).OfType<T>()
				.FirstOrDefault(o => equalTo.All(c => o.ContainsKey(c.Key) && Equals(o[c.Key], c.Value)));
			if (found == null)
			{
				return Task.FromException<T>(new InvalidOperationException("No results matched the query."));
			}
			return Task.FromResult(found);
		}
	}
}
