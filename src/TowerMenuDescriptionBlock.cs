/*
 * Fills and places the text block describing a pending choice: the name and description of an
 * upgrade, or the localized title and description of a boost type. The boost overload records the
 * type, which TowerMenu.OkButtonClick reads to apply the purchase.
 */
using System;
using System.Text;
using UnityEngine;

class TowerMenuDescriptionBlock : BaseBehaviour
{
	/// <summary>
	/// Left at the last boost type chosen; the descriptor overload does not reset it.
	/// </summary>
	public AdditUpgradeParameters additParamType = AdditUpgradeParameters.None;
	public tk2dTextMesh title;
	public tk2dTextMesh description;
	/// <summary>
	/// Local offsets to the right and to the left of the parent, chosen by SetPosition.
	/// </summary>
	Vector3[] descriptionPositions = new Vector3[]{new Vector3(200, 0, 0), new Vector3(-200, 0, 0)}; 
	
	
	/// <summary>
	/// Sets only the text from the descriptor's localization keys, without moving the block.
	/// </summary>
	public void Init(UpgradeDescriptor descriptor)
	{
		title.text = LanguageDispatcher.instance.GetString(descriptor.name);
		description.text = LanguageDispatcher.instance.GetString(descriptor.description);
	}
	
	/// <summary>
	/// The description key is the title key plus "_d", e.g. "range" gives "range_d".
	/// </summary>
	public void Init(AdditUpgradeParameters type)
	{
		additParamType = type;
		SetPosition();
		string _title = string.Empty;
		switch(type)
		{
		case AdditUpgradeParameters.Attack:
			_title = "att";
			break;
		case AdditUpgradeParameters.AttackSpeed:
			_title = "att_sp";
			break;
		case AdditUpgradeParameters.Range:
			_title = "range";
			break;
		}
		title.text = LanguageDispatcher.instance.GetString(_title);
		description.text = LanguageDispatcher.instance.GetString(_title + "_d");
	}
	
	void SetPosition()
	{
		// Puts the block on the side of its parent nearer x = 0, the middle of the range that
		// TowerMenuPanelController clamps to: a parent right of 0 gets the left offset.
		if (cachedTransform.parent.position.x > 0)
		{
			cachedTransform.localPosition = descriptionPositions[1];
		}
		else
			cachedTransform.localPosition = descriptionPositions[0];
	}
	
	public void Hide()
	{
		cachedGameObject.SetActive(false);
	}
}
