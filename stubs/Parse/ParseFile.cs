// Stand-in for the Parse SDK's ParseFile: SaveAsync writes the bytes to a file under Application.persistentDataPath/parse and Url then points at it
// (a file that can't be written fails the task).
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseFile
	{
		private readonly string name;
		private readonly byte[] data;

		public ParseFile(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		// Null until saved.
		public Uri Url { get; private set; }

		public Task SaveAsync(IProgress<ParseUploadProgressEventArgs> progress)
		{
			string folder = Path.Combine(Application.persistentDataPath, "parse");
			string file = Path.Combine(folder, Guid.NewGuid().ToString("N") + "-" + name);
			try
			{
				Directory.CreateDirectory(folder);
				File.WriteAllBytes(file, data);
			}
			catch (IOException e)
			{
				// A failed upload fails the task, as Parse's does.
				return Task.FromException(e);
			}
			Url = new Uri(file);
			if (progress != null)
			{
				progress.Report(new ParseUploadProgressEventArgs { Progress = 1.0 });
			}
			return Task.CompletedTask;
		}
	}
}
