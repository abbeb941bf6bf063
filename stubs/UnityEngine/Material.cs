// Stand-in for UnityEngine's Material: only the texture it draws with.
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}
}
