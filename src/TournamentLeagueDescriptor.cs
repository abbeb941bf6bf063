/// <summary>
/// Pairs a tournament league with its first, second and third place prizes.
/// </summary>
public class TournamentLeagueDescriptor
{
    public TournamentLeague league;
    public int firstPositionPrise;
    public int secondPositionPrise;
    public int thirdPositionPrise;
}
