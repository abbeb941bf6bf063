// Stand-in for UnityEngine's ParticleSystem: no particles are drawn; it keeps its settings and is alive from Play until Stop.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool alive;
		private float durationValue = 5f;

		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;

		public float duration
		{
			get { return durationValue; }
		}

		public void Play()
		{
			alive = true;
		}

		// Holds the particles where they are; nothing moves here anyway.
		public void Pause()
		{
		}

		// The particles left die at once.
		public void Stop()
		{
			alive = false;
		}

		public bool IsAlive()
		{
			return alive;
		}
	}
}
