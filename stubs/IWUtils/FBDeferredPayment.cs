// Stand-in for the maker's IWUtils library's FBDeferredPayment: a Facebook payment accepted but not yet confirmed, with the product bought and the reward it is to give.
public class FBDeferredPayment
{
	public IWIAPProduct package;
	public int rewardValue;
}
