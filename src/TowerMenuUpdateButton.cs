/*
 * Shows the upgrade offer in one of two styles, a money price or a star price, and keeps the
 * descriptor and currency mode that TowerMenu.OkButtonClick reads to charge the right currency.
 */
using UnityEngine;

class TowerMenuUpdateButton : BaseBehaviour 
{
	public UpgradeDescriptor descriptor;
	public tk2dSprite labelBack;
	public tk2dSprite labelIcon;
	public tk2dTextMesh label;
	/// <summary>
	/// False after Init and true after InitForStars; chooses between the money and star payment
	/// paths.
	/// </summary>
	public bool forStars = false;
	
	public void Init(UpgradeDescriptor _descr, string labelText)
	{
		gameObject.SetActive(true);
		descriptor = _descr;
		// Sprites and label colour are changed only when the button is in the other style.
		if (labelBack.CurrentSprite.name != "HUD_part30")
		{
			labelBack.SetSprite("HUD_part30");
			labelIcon.SetSprite("HUD_part36");
			label.color = new Color(0.6f, 0.83f, 0.81f, 1);
		}
		label.text = labelText;
		forStars = false;
	}
	
	/// <summary>
	/// Mirrors Init with the star-style sprites and colour.
	/// </summary>
	public void InitForStars(UpgradeDescriptor _descr, string labelText)
	{
		gameObject.SetActive(true);
		descriptor = _descr;
		if (labelBack.CurrentSprite.name != "HUD_part16")
		{
			labelBack.SetSprite("HUD_part16");
			labelIcon.SetSprite("HUD_part35");
			label.color = new Color(0.93f, 0.73f, 0.09f, 1);
		}
		label.text = labelText;
		forStars = true;
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
