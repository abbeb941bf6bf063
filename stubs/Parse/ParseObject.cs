// Stand-in for the Parse SDK's ParseObject: a record of a class, its fields by key; SaveAsync keeps it in the stand-in's store (ParseStore).
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		internal string ClassName { get; private set; }

		// Reading a key the record lacks throws KeyNotFoundException.
		public object this[string key]
		{
			get { return fields[key]; }
			set { fields[key] = value; }
		}

		public bool ContainsKey(string key)
		{
			return fields.ContainsKey(key);
		}

		public T Get<T>(string key)
		{
			return (T)fields[key];
		}

		public Task SaveAsync()
		{
			ParseStore.Save(this);
			return Task.CompletedTask;
		}
	}
}
