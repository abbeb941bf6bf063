// Stand-in for Photon's client library (ExitGames.Client.Photon, the client of Photon's game server): the game imports the namespace and uses nothing from it, so it holds just this placeholder.
namespace ExitGames.Client.Photon
{
	// Placeholder: a namespace exists only with a type in it.
	internal class PhotonPlaceholder
	{
	}
}
