// Stand-in for UnityEngine's AudioSource: plays nothing aloud, but keeps its clip, volume and loop, and is "playing" for the clip's length (or until stopped when looping).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private float volumeValue = 1f;
		private bool playing;
		private float playStart;

		public AudioClip clip { get; set; }

		public bool loop { get; set; }

		public float volume
		{
			get { return volumeValue; }
			set { volumeValue = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null)
				{
					return false;
				}
				return loop || Time.time - playStart < clip.length;
			}
		}

		public void Play()
		{
			playing = true;
			playStart = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}
