// Stand-in for the Facebook SDK's FacebookDelegate: the callback of a call, given its FBResult.
namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
}
