/*
 * Drives the upgrades tab: initialises each shop row and the upgrade icon, selects the first row
 * on the first Init, and moves a pointer to a clicked row.
 */
using UnityEngine;
using System.Collections.Generic;

class UpgradesTabsController : ShopTabController
{
	public List<ShopUpgradesRow> rows = new List<ShopUpgradesRow>();
	public Transform rowPointer;
	public Transform elementPointer;
	public ShopElementInfo info;
	public UpgradeIconInShop upgradeIcon;

	void Start()
	{
		Init();
	}

	public override void Init()
	{
		foreach (ShopUpgradesRow row in rows)
		{
			row.Init();
		}

		// Needs at least one row. Reinit skips this step, so the current selection stays.
		rows[0].DownHandler(new Vector3(0.0f, 0.0f, 0.0f));

		upgradeIcon.Init();
	}

	public override void Reinit()
	{
		foreach (ShopUpgradesRow row in rows)
		{
			row.Init();
		}
		upgradeIcon.Init();
	}

	public void ClickRow(ShopUpgradesRow row)
	{
		rowPointer.position = new Vector3(row.cachedTransform.position.x, row.cachedTransform.position.y, rowPointer.position.z);
	}

	public void SelectRow(ShopUpgradesRow row)
	{
		rowPointer.position = new Vector3(row.cachedTransform.position.x, row.cachedTransform.position.y, rowPointer.position.z);
	}
}
