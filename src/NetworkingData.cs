/*
 * Holds network level settings: PvP and co-op level descriptor lists, plus tournament descriptors
 * keyed by league.
 */
using UnityEngine;
using System.Collections.Generic;
public class NetworkingData
{
	public List<NetworkPvPLevelDescriptor> pvpLevels = new List<NetworkPvPLevelDescriptor>();
	public List<NetworkCoopLevelDescriptor> coopLevels = new List<NetworkCoopLevelDescriptor>();
	public Dictionary<TournamentLeague, TournamentLeagueDescriptor> tournamentData = new Dictionary<TournamentLeague, TournamentLeagueDescriptor>();
}
