using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Deadzone.Managers
{
	/// <summary>
	/// The units the player buys in PvP to send against the other side: a queue per enemy type,
	/// shown on the type's buy button (x N), from which one unit a sendInterval sets off along the
	/// path the player's own waves take.
	/// </summary>
	internal class NetworkWavesManager
	{
		public float sendInterval = 1f;

		private Dictionary<EnemyType, BuyUnitScreenButton> counters = new Dictionary<EnemyType, BuyUnitScreenButton>();
		private List<EnemyType> order = new List<EnemyType>();
		private float timer;

		public void RegisterUICounter(EnemyType type, BuyUnitScreenButton button)
		{
			counters[type] = button;
			UpdateCounter(type);
		}

		public void Enqueue(EnemyType type)
		{
			order.Add(type);
			UpdateCounter(type);
		}

		/// <summary>
		/// Game time passes (only while the level runs): every sendInterval the first unit in the
		/// queue sets off.
		/// </summary>
		public void Tick(float deltaTime)
		{
			if (order.Count == 0)
			{
				timer = 0f;
				return;
			}
			timer += deltaTime;
			if (timer < sendInterval)
			{
				return;
			}
			timer = 0f;
			EnemyType type = order[0];
			order.RemoveAt(0);
			UpdateCounter(type);
			Send(type);
		}

		public void Clear()
		{
			order.Clear();
			foreach (EnemyType type in counters.Keys.ToList())
			{
				UpdateCounter(type);
			}
		}

		private void UpdateCounter(EnemyType type)
		{
			BuyUnitScreenButton button;
			if (counters.TryGetValue(type, out button) && button != null)
			{
				button.UpdateCounter(order.Count(a => a == type));
			}
		}

		/// <summary>
		/// The unit walks the path of the player's team's subwaves towards the other side's bastion.
		/// </summary>
		private void Send(EnemyType type)
		{
			Send(type, NetworkManager.Team);
		}

		/// <summary>
		/// A unit the opponent of a network game bought sets off at once along his team's path
		/// towards the player's bastion.
		/// </summary>
		public void SendOpponentUnit(EnemyType type)
		{
			Send(type, NetworkManager.OpponentTeam);
		}

		private void Send(EnemyType type, Teams team)
		{
			NewWaveManager waveManager = GameService.instance.levelManager.waveManager;
			SubWave own = waveManager.waves.SelectMany(a => a.subWaves).FirstOrDefault(a => a.team == team);
			SubWave subwave = new SubWave();
			subwave.type = type;
			subwave.count = 1;
			subwave.team = team;
			subwave.pathId = own != null ? own.pathId : 0;
			EnemyUnit unit = EnemyUnit.CreateUnit(type, false);
			unit.Init(subwave, type, waveManager.splines[subwave.pathId], true);
			waveManager.AddUnit(unit);
		}
	}
}
