// Stand-in for the Facebook SDK's HttpMethod: the method of a Graph request (FB.API).
namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}
