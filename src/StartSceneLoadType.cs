/// <summary>
/// Where MainWorkflow goes once StartScene is loaded again; Default: nowhere.
/// </summary>
public enum StartSceneLoadType
{
	Default,
	MainMenu,
	Map,
	TournWindow,
	PvP
}
