// Stand-in for the maker's IWUtils library's FBPaymentStatus: the state of a Facebook payment asked about; the game reads nothing from it.
public class FBPaymentStatus
{
}
