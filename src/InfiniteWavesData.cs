/*
 * Plain holders for infinite-wave tuning: one multiplier set each for pvp, tournament and single
 * player.
 */
using UnityEngine;

public class InfiniteWavesData
{
	public InfiniteWavesParams pvp;
	public InfiniteWavesParams tournament;
	public InfiniteWavesParams singlePlayer;
}

public class InfiniteWavesParams
{
	public float healthMultiplier;
	public float speedMultiplier;
	public float maxSpeedMultiplier;
}
