using System.Collections.Generic;

/// <summary>
/// Facebook payments that the store has accepted but not yet confirmed; each keeps the package and
/// the reward to give once it is.
/// </summary>
public class FacebookPayments
{
	public List<FBDeferredPayment> deferredPayments = new List<FBDeferredPayment>();

	public void AddDeferredPayment(FBDeferredPayment payment)
	{
		deferredPayments.Add(payment);
	}
}
