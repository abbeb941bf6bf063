/*
 * Runs a bot simulation of simple-mode level 50 two seconds after the component wakes.
 */
using System.Collections.Generic;
using System.Collections;
using System;


using UnityEngine;


class Tester : BaseBehaviour
{
    void Awake()
    {
        StartCoroutine(BotCor());
	}

    /// <summary>
    /// Waits two seconds, logs in, and asks for scores only when the login succeeds.
    /// </summary>
    IEnumerator FacebookScoresCoroutine()
    {
        yield return new WaitForSeconds(2);
        FBWrapper.Instance.Login(new Action<bool> ((bool res) =>
        {
            if(res == true)
            {
                FBWrapper.Instance.GetScores();
            }
        }));
    }

	IEnumerator BotCor()
	{
		yield return new WaitForSeconds(2);

		MissionDescriptor md = LevelXMLReader.Read(WorldTypes.SimpleMode, LevelTypes.Level_50); 

		List<BotSimulator.SimpleTower> towers = new List<BotSimulator.SimpleTower>();
		foreach(var t in md.towerPlaces)
		{
			// Each tower place becomes one SimpleTower at its position, with null as the first
			// argument.
			towers.Add(new BotSimulator.SimpleTower(null, t.pos));
		}

		BotSimulator.Simulate(0, md.moneyStart, 0, towers, 0, md);
	}
}
