using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attack markers of one path: at the screen's edge where the path's waves come from, one
/// marker per enemy type of the coming subwaves, spread side by side along the edge.
/// The prefab holds the first marker; more are copied from it as needed.
/// </summary>
internal class MultiAttackMarker : BaseBehaviour
{
	public List<AttackMarker> markers;

	/// <summary>
	/// Distance between the centres of two markers shown together.
	/// </summary>
	public float markersDistance = 60f;

	public void InitMarkerCurrentWave(SubWave subwave)
	{
		ShowMarker(subwave);
	}

	public void InitMarkerNextWave(SubWave subwave)
	{
		ShowMarker(subwave);
	}

	/// <summary>
	/// A subwave of a type already shown restarts that marker's bar; else a free marker shows it.
	/// </summary>
	private void ShowMarker(SubWave subwave)
	{
		AttackMarker marker = markers.Find(a => a.isActive && a.enemyType == subwave.type);
		if (marker != null)
		{
			marker.ResetTime();
			return;
		}
		marker = markers.Find(a => !a.isActive);
		if (marker == null)
		{
			marker = (Instantiate(markers[0].gameObject) as GameObject).GetComponent<AttackMarker>();
			marker.cachedTransform.parent = cachedTransform;
			markers.Add(marker);
		}
		marker.parent = this;
		marker.Init(GameService.instance.levelManager.waveManager.splines[subwave.pathId], subwave.type);
		Spread();
	}

	/// <summary>
	/// A marker of this path was hidden: the others close up.
	/// </summary>
	public void HideThis()
	{
		Spread();
	}

	public void HideAll()
	{
		foreach (AttackMarker marker in markers)
		{
			if (marker.isActive)
			{
				marker.Hide();
			}
		}
	}

	/// <summary>
	/// The level ends: the markers and this object go.
	/// </summary>
	public void Clear()
	{
		HideAll();
		Destroy(cachedGameObject);
	}

	private void Spread()
	{
		List<AttackMarker> active = markers.FindAll(a => a.isActive);
		for (int i = 0; i < active.Count; i++)
		{
			active[i].delta = (i - (active.Count - 1) / 2f) * markersDistance;
		}
	}
}
