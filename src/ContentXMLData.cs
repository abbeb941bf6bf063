/*
 * Plain data holders for level content: background sprites, enemy paths, waves built from
 * sub-waves, and a table of money prizes per difficulty. Waves hold sub-waves, and a sub-wave
 * refers to its path by `pathId`. `LevelPrizesCollection` starts with zeroed prize arrays and has
 * `LevelXMLReader` fill them when it is constructed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.XPath;

internal class LevelBackObject
{
	public string spriteName;
	public Teams team = Teams.Team1;
	public Vector3 pos;
	public string layer = string.Empty;
	public int minLevel;
}

internal class WavePath
{
	public List<Vector2> points = new List<Vector2>();
	public bool isAir;
	public Teams team = Teams.Team3;
}

internal class Wave
{
	public List<SubWave> subWaves = new List<SubWave>();
}

internal class WavesBlock
{
	public List<Wave> waves = new List<Wave>();
	public WavesBlock(List<Wave> waves)
	{
		this.waves = waves;
	}
}

public class SubWave
{
	public EnemyType type;
	public int random;
	public int count;
	public float deltaTime;
	public int pathId;
	public float startTime;
	public bool boss;

	public float factorHealth = 1f;
	public float factorHitPower = 1f;
	public float factorSpeedAttack = 1f;
	public float factorSpeedMove = 1f;
	public float factorMoney = 1f;
	public Teams team = Teams.Team3;

	public Color color = new Color(1f, 1f, 1f, 1f);

	public SubWave()
	{
	}

	/// <summary>
	/// Copies every field of `sw`, so the copy's values can be changed without touching the source;
	/// `color` is a struct and is copied by value.
	/// </summary>
	public SubWave(SubWave sw)
	{
		type = sw.type;
		random = sw.random;
		count = sw.count;
		deltaTime = sw.deltaTime;
		pathId = sw.pathId;

		factorHealth = sw.factorHealth;
		factorHitPower = sw.factorHitPower;
		factorSpeedAttack = sw.factorSpeedAttack;
		factorSpeedMove = sw.factorSpeedMove;
		factorMoney = sw.factorMoney;

		startTime = sw.startTime;
		team = sw.team;

		boss = sw.boss;
		color = sw.color;
	}
}

internal class LevelPrizesCollection
{
	/// <summary>
	/// Each difficulty starts with three zeroed slots, so any prize the reader does not supply
	/// reads as 0.
	/// </summary>
	private Dictionary<ComplexityLevelTypes, int[]> moneyFinishAwards = new Dictionary<ComplexityLevelTypes, int[]> { { ComplexityLevelTypes.Easy, new int[3] }, { ComplexityLevelTypes.Middle, new int[3] }, { ComplexityLevelTypes.Hard, new int[3] } };

	public LevelPrizesCollection()
	{
		// Passed by `ref`, so the reader may fill the existing arrays or replace the whole
		// dictionary.
		LevelXMLReader.ReadPrizes(ref moneyFinishAwards);
	}

	public int[] GetPrizes(ComplexityLevelTypes complType)
	{
		return moneyFinishAwards[complType];
	}

	public int GetPrize(ComplexityLevelTypes complType, LevelResult levResult)
	{
		// The result's numeric value is shifted down by one: a result with value 1 reads slot 0
		// and value 3 reads slot 2. Values outside 1..3 throw IndexOutOfRangeException, and an
		// unknown difficulty throws KeyNotFoundException.
		return moneyFinishAwards[complType][(int) levResult - 1];
	}
}
