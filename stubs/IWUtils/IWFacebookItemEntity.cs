// Stand-in for the maker's IWUtils library's IWFacebookItemEntity: an item (a gift) a friend sent through a Facebook request.
public class IWFacebookItemEntity
{
	// The request's id, which deletes it.
	public string id;
	// What was sent: the item id the request carries as its data.
	public string data;
	public string message;
	public string fromId;
	public string fromName;
}
