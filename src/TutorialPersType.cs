/// <summary>
/// Character who speaks a tutorial hint.
/// </summary>
public enum TutorialPersType
{
	Commandor,
	Zombie,
	Woman
}
