/*
 * Keeps one multi-attack marker per wave spline and drives the markers from the wave manager's
 * state. Init must run first: it caches the wave manager, clears the old markers and creates a
 * fresh marker for each spline, keyed by spline index. Subwaves find their marker by that index
 * through pathId. UpdateState shows the current wave's imminent subwaves, IndicateNextWave
 * previews the following wave, and NextWaveClick pays money for calling a wave early. Both marker
 * paths do nothing in multiplayer PvP.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class AttackMarkerManager : BaseBehaviour
{
    private NewWaveManager waveManager;
    /// <summary>
    /// Keys run from 0 to splines.Count - 1; a subwave whose pathId is not among them makes the
    /// lookup throw KeyNotFoundException.
    /// </summary>
    private Dictionary<int, MultiAttackMarker> multiAttackMarkers = new Dictionary<int, MultiAttackMarker>();

    public int timeToShowMarker = 1;
    public float barTime = 10;

    public void Init()
    {
        waveManager = GameService.instance.levelManager.waveManager;
        foreach(var key in multiAttackMarkers.Keys)
        {
            multiAttackMarkers[key].Clear();
        }
        multiAttackMarkers = new Dictionary<int, MultiAttackMarker>();
        for(int i = 0; i < waveManager.splines.Count; i++)
        {
            // The 'as' cast yields null if the loaded asset is not a GameObject.
            var go = Instantiate(Resources.Load("ui.multi.attack.marker")) as GameObject;
            multiAttackMarkers.Add(i, go.GetComponent<MultiAttackMarker>());
        } 
    }

    public void UpdateState(float time)
    {
        // Past the last wave there is no current wave to index.
        if(waveManager.waveIndex >= waveManager.waves.Count || NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            return;
        }
		foreach (var subwave in waveManager.waves[waveManager.waveIndex].subWaves) {
			// Example: timeToShowMarker 1 and time 4.5 show a subwave starting at 5 (5 < 5.5) but
			// not one at 6; subwaves that have already started also pass, and allCreated filters
			// out those that are finished.
			if (subwave.startTime < time + timeToShowMarker) {
				var subwaveMan = waveManager.subwaveManagers.FirstOrDefault (a => a.subwave == subwave);
				if (subwaveMan != null && !subwaveMan.allCreated) {
					multiAttackMarkers [subwave.pathId].InitMarkerCurrentWave (subwave);
				}
			}
		}
    }

    public void IndicateSubwave(SubWave subwave)
    {
    }
    
    public void IndicateNextWave()
    {
        if(NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            return;
        }
        bool t = GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament;

        int ind = waveManager.waveIndex + 1;
        List<SubWave> subwaves;
        // When no listed wave follows, the preview comes from the first entry of
        // nextInfiniteWavesBlock.
        if (waveManager.waves.Count > ind)
        {
            subwaves = waveManager.waves[ind].subWaves;
        }
        else
        {
            subwaves = waveManager.nextInfiniteWavesBlock[0].subWaves;
        }
        foreach (var subwave in subwaves)
        {
            multiAttackMarkers[subwave.pathId].InitMarkerNextWave(subwave);
        }
    }

    public void NextWaveClick()
    {
        int bonusMoney = 10;
        var waveManager = GameService.instance.levelManager.waveManager;
        // Example: lastUnitTime 30, currentWaveTime 25, barTime 10 gives 5 / 10 * 10 = 5 money;
        // the result is clamped at 0 and the cast truncates.
        int money = (int)Mathf.Max((waveManager.lastUnitTime - waveManager.currentWaveTime) / barTime * bonusMoney, 0);
        if(money > 0)
        {
            ProfileService.instance.currentLevelData.money += money;
        }
        waveManager.StartNextWaveFromAttackMarker();
    }

    public void HideAll()
    {
        foreach (var marker in multiAttackMarkers.Values)
        {
            marker.HideAll();
        }
    }
}
