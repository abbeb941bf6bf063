// Stand-in for the Facebook SDK's InitDelegate: told when FB.Init is done.
namespace Facebook
{
	public delegate void InitDelegate();
}
