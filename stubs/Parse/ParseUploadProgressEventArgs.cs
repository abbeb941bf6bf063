// Stand-in for the Parse SDK's ParseUploadProgressEventArgs: how much of a file is uploaded, from 0 to 1.
using System;

namespace Parse
{
	public class ParseUploadProgressEventArgs : EventArgs
	{
		public double Progress { get; set; }
	}
}
