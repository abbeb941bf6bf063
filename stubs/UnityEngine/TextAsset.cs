// Stand-in for UnityEngine's TextAsset: the text of a file under Resources/.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}
}
