/// <summary>
/// One row of a tournament standings list: Init sets the place number and shows a medal sprite for
/// places 1 to 3, hiding it for any other place, and SetIcon puts a texture on the avatar renderer
/// when one is assigned.
/// </summary>
internal class TournamentEndLine : BaseBehaviour
{
	private const string firstPlaceSpriteName = "window_Tournament_cut_19";

	private const string secondPlaceSpriteName = "window_Tournament_cut_17";

	private const string thirdPlaceSpriteName = "window_Tournament_cut_14";

	public UnityEngine.Renderer icon;

	public tk2dSprite placeIcon;

	public tk2dSprite topPlaceSprite;

	public tk2dTextMesh place;

	public tk2dTextMesh name;

	public tk2dTextMesh score;

	public tk2dTextMesh award;

	public TournamentEndLine()
	{
	}

	public void Init(int place)
	{
		switch (place)
		{
			case 1:
				this.topPlaceSprite.gameObject.SetActive(true);
				this.topPlaceSprite.SetSprite(firstPlaceSpriteName);
				break;
			case 2:
				this.topPlaceSprite.gameObject.SetActive(true);
				this.topPlaceSprite.SetSprite(secondPlaceSpriteName);
				break;
			case 3:
				this.topPlaceSprite.gameObject.SetActive(true);
				this.topPlaceSprite.SetSprite(thirdPlaceSpriteName);
				break;
			default:
				// Hiding matters because rows are cloned from row 0, so a first-place medal would
				// otherwise carry over.
				this.topPlaceSprite.gameObject.SetActive(false);
				break;
		}
		this.place.text = place.ToString();
	}

	public void SetIcon(UnityEngine.Texture2D tex)
	{
		if (this.icon != null)
		{
			this.icon.material.mainTexture = tex;
		}
	}
}
