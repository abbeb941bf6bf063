/// <summary>
/// One achievement: its type, the localisation keys of its title and description, and its id in
/// Google Play Games.
/// </summary>
public class AchievementDescriptor
{
	public AchievementTypes type;
	public string title;
	public string description;
	public string googleServiceID;
}
