using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the shop's upgrades tab: its elements (a tower's upgrades or a bonus's levels). A press
/// on the row selects it and shows its first element in the info panel; a bonus level clicked in the
/// row is shown instead.
/// </summary>
internal class ShopUpgradesRow : BaseBehaviour
{
	public UpgradesTabsController controller;
	public MouseEventReceiver mouseEventReceiver;
	public List<ShopBuyElement> elements = new List<ShopBuyElement>();

	void Awake()
	{
		mouseEventReceiver.onDown += DownHandler;
	}

	public void Init()
	{
		foreach (ShopBuyElement element in elements)
		{
			element.Init();
		}
	}

	public void DownHandler(Vector3 pos)
	{
		controller.ClickRow(this);
		ShopUpgradeElement upgradeElement = elements[0] as ShopUpgradeElement;
		if (upgradeElement != null)
		{
			UpgradeDescriptor descriptor = ProfileService.instance.purchasesData.GetNextUpgradeDescriptor(upgradeElement.upgradeType);
			if (descriptor != null)
			{
				controller.info.Init(descriptor, upgradeElement);
			}
		}
		else
		{
			ClickElement(elements[0] as ShopUpgradeBonusElement);
		}
	}

	public void ClickElement(ShopUpgradeBonusElement element)
	{
		controller.SelectRow(this);
		// The element pointer keeps its own depth, as the row pointer does.
		controller.elementPointer.position = new Vector3(element.cachedTransform.position.x, element.cachedTransform.position.y, controller.elementPointer.position.z);
		controller.info.Init(GameService.instance.shopDescriptorCollection.GetBonusDescriptor(element.bonusType), element);
	}
}
