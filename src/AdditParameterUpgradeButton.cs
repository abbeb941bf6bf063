/// <summary>
/// Upgrade button for one extra tower parameter: Init sets a price that doubles with each level
/// already owned, and Click moves the menu's OK button onto this button and shows that parameter's
/// description.
/// </summary>
internal class AdditParameterUpgradeButton : BaseBehaviour
{
	public TowerMenu towerMenu;

	public AdditUpgradeParameters type;

	public tk2dTextMesh priceLabel;

	public int price;

	public AdditParameterUpgradeButton()
	{
	}

	public void Init()
	{
		// Integer division runs first: a shopPrice of 250 with count 2 gives 250/10 = 25, times
		// 2^2 = 100.
		price = towerMenu.tower.descriptor.shopPrice / 10 * (int)UnityEngine.Mathf.Pow(
			2,
			towerMenu.tower.additParameters[type].count);
		this.priceLabel.text = this.price.ToString();
	}

	public void Click()
	{
		towerMenu.okButton.gameObject.SetActive(true);
		towerMenu.okButton.position = cachedTransform.position;
		towerMenu.descriptionBlock.Init(type);
	}
}
