// Stand-in for UnityEngine's AudioSource: plays nothing aloud, but keeps its clip, volume and loop, is "playing" for the clip's length (or until stopped when looping), logs what it plays and keeps the one-shots it played in Played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private float volumeValue = 1f;
		private bool playing;
		private float playStart;

		// The names of the clips PlayOneShot played, in order (what the player would have heard).
		public readonly List<string> Played = new List<string>();

		public AudioClip clip { get; set; }

		public bool loop { get; set; }

		public float volume
		{
			get { return volumeValue; }
			set
			{
				float v = value < 0f ? 0f : (value > 1f ? 1f : value);
				if (v != volumeValue)
				{
					Debug.Log("AudioSource: " + (clip != null ? clip.name + " " : "") + "volume " + v);
				}
				volumeValue = v;
			}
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
			Debug.Log("AudioSource: plays " + (clip != null ? clip.name : "nothing") + (loop ? " (loop)" : "") + " at volume " + volumeValue);
		}

		public void Stop()
		{
			playing = false;
			Debug.Log("AudioSource: " + (clip != null ? clip.name : "nothing") + " stopped");
		}

		public void PlayOneShot(AudioClip clip)
		{
			Played.Add(clip.name);
			Debug.Log("AudioSource: plays " + clip.name + " at volume " + volumeValue);
		}
	}
}
