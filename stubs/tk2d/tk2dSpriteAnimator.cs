// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays a clip on the simulated clock, firing the clip's frame events and its completion. A clip without frames (or one the Library lacks) lasts one second at its own frame rate.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteAnimation library;

	[NonSerialized]
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	[NonSerialized]
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;
	// Sent when Play starts a clip other than the current one.
	[NonSerialized]
	public Action<tk2dSpriteAnimator> clipChangedEvent;

	[NonSerialized]
	private tk2dSpriteAnimationClip currentClip;
	// Time into the clip, in frames.
	[NonSerialized]
	private float clipTime;
	[NonSerialized]
	private float clipFps;
	// The last frame whose event has been handled.
	[NonSerialized]
	private int lastFrame;
	[NonSerialized]
	private bool playing;
	[NonSerialized]
	private bool paused;
	// Counts Play calls, so a handler that starts another clip ends the handling of this one.
	[NonSerialized]
	private int plays;

	public tk2dSpriteAnimation Library
	{
		get { return library; }
	}

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return currentClip; }
	}

	public float ClipFps
	{
		get { return clipFps; }
		set { clipFps = value; }
	}

	public float ClipTimeSeconds
	{
		get { return clipFps > 0f ? clipTime / clipFps : 0f; }
	}

	public bool Playing
	{
		get { return playing; }
	}

	public bool Paused
	{
		get { return paused; }
	}

	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = null;
		if (library != null && library.clips != null)
		{
			foreach (tk2dSpriteAnimationClip c in library.clips)
			{
				if (c.name == name)
				{
					clip = c;
					break;
				}
			}
		}
		if (clip == null)
		{
			clip = new tk2dSpriteAnimationClip { name = name };
		}
		Play(clip, 0f, clip.fps);
	}

	// Starts the clip clipStartTime seconds in, at overrideFps frames a second (the clip's own rate when 0).
	public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
	{
		bool changed = clip != currentClip;
		currentClip = clip;
		clipFps = overrideFps > 0f ? overrideFps : clip.fps;
		clipTime = clipStartTime * clipFps;
		lastFrame = (int)Math.Floor(clipTime) - 1;
		playing = true;
		paused = false;
		plays++;
		if (changed && clipChangedEvent != null)
		{
			clipChangedEvent(this);
		}
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	private void Update()
	{
		if (!playing || paused)
		{
			return;
		}
		tk2dSpriteAnimationClip clip = currentClip;
		int play = plays;
		clipTime += Time.deltaTime * clipFps;
		int frameCount = clip.frames.Length;
		float length = frameCount > 0 ? frameCount : clip.fps;
		int frame = Math.Min((int)Math.Floor(clipTime), frameCount - 1);
		while (lastFrame < frame)
		{
			lastFrame++;
			if (!string.IsNullOrEmpty(clip.frames[lastFrame].eventInfo) && AnimationEventTriggered != null)
			{
				AnimationEventTriggered(this, clip, lastFrame);
				if (play != plays)
				{
					return;
				}
			}
		}
		if (clipTime >= length)
		{
			playing = false;
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, clip);
			}
		}
	}
}
