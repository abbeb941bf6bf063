using System.Collections.Generic;

/// <summary>
/// Shows the gifts friends sent through Facebook: opened with the first gift, the others are added
/// to it; the label counts them.
/// </summary>
class ReceiveGiftWindow : MainWindowScript
{
	public tk2dTextMesh countLabel;

	private List<IWFacebookItemEntity> gifts = new List<IWFacebookItemEntity>();

	public void Init(IWFacebookItemEntity gift)
	{
		gifts.Clear();
		Add(gift);
	}

	public void Add(IWFacebookItemEntity gift)
	{
		gifts.Add(gift);
		countLabel.text = gifts.Count.ToString();
		countLabel.Commit();
	}
}
