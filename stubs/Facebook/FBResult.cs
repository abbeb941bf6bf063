// Stand-in for the Facebook SDK's FBResult: the answer to a call, as JSON text, with the error text when it failed.
namespace Facebook
{
	public class FBResult
	{
		public FBResult(string text, string error)
		{
			Text = text;
			Error = error;
		}

		public string Text { get; private set; }

		// Null when the call succeeded.
		public string Error { get; private set; }
	}
}
