/// <summary>
/// Scales the menu up on screens shorter than maxScaleHeight_inches physical inches; for example,
/// 960 px at 480 dpi is 2 inches, giving scale 3/2 = 1.5, while taller screens keep scale 1.
/// </summary>
internal class ScalableMenu : BaseBehaviour
{
	public float maxScaleHeight_inches = 3f;

	private void Awake()
	{
		float screenHeightInches = UnityEngine.Screen.height / UnityEngine.Screen.dpi;
		if (screenHeightInches < this.maxScaleHeight_inches)
		{
			float scale = this.maxScaleHeight_inches / screenHeightInches;
			this.cachedTransform.localScale = new UnityEngine.Vector3(scale, scale, 1f);
		}
		else
		{
			this.cachedTransform.localScale = new UnityEngine.Vector3(
				1f,
				1f,
				1f);
		}
	}
}
