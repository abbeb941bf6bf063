/*
 * Container that runs Init on every upgrade button it holds, so all their prices refresh together.
 */
using System.Collections.Generic;

internal class AdditParametersBlock : BaseBehaviour
{
	public List<AdditParameterUpgradeButton> buttons;

	public AdditParametersBlock()
	{
	}

	public void Init()
	{
		foreach (AdditParameterUpgradeButton item in this.buttons)
		{
			item.Init();
		}
	}
}
