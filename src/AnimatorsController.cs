/*
 * Scales the frame rate of a list of tk2d sprite animators by the game's time scale and a freeze
 * coefficient, and pauses or resumes them when the game mode changes. SetDefaultFPS must run
 * before any speed scaling happens. It waits one frame, records each animator's unscaled rate, and
 * only then subscribes to speed and clip changes. Start snapshots which animators were playing,
 * and that snapshot decides which ones a later mode change resumes. The animators list must keep
 * its length after Start, since both per-animator arrays are indexed in step with it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimatorsController : MonoBehaviour
{
    public List<tk2dSpriteAnimator> animators;
	
	public List<GameModes> enableGameModes = new List<GameModes>(){GameModes.Play};
	
	/// <summary>
	/// Starts at 1 (no freeze), which SetDefaultFPS applies; FreezeAnim calls are ignored until
	/// SetDefaultFPS has run.
	/// </summary>
	private float freezeCoef = 1.0f;
	/// <summary>
	/// Index-aligned with animators: the playing state captured in Start or at the last pause, used
	/// to resume only those animators.
	/// </summary>
	private bool[] isAnimatorsPlaying;
	/// <summary>
	/// Base frame rate per animator with the time scale divided out; stays null until
	/// SetDefaultFPSCoroutine runs.
	/// </summary>
	private List<float> defaultFPS;
	
	private void Start()
	{
		EventDispatcher.instance.Subscribe(EventTypes.GameModeChanged, GameModeChangedHandler);
		
		isAnimatorsPlaying = new bool[animators.Count];
		for (int i = 0; i < animators.Count; i++)
		{
			isAnimatorsPlaying[i] = animators[i].Playing;
		}
	}
	
	public void SetDefaultFPS(float coef)
	{
		StartCoroutine(SetDefaultFPSCoroutine(coef));
	}
	
	/// <summary>
	/// A repeated value is a no-op. A coefficient of 0 drives every ClipFps to 0, and 1 restores
	/// the normal scaled rate.
	/// </summary>
	public void FreezeAnim(float _freezeCoef)
	{
		if (freezeCoef != _freezeCoef)
		{
			if (defaultFPS != null)
			{
				freezeCoef = _freezeCoef;
				
				SpeedChangedHandler();
			}
		}
    }

    /// <summary>
    /// Runs a frame late, then stores ClipFps * coef / timeScale. Example: ClipFps 30, coef 1 and
    /// timeScale 2 give a base of 15, which SpeedChangedHandler turns back into 15 * 2 * 1 = 30.
    /// </summary>
    private IEnumerator SetDefaultFPSCoroutine(float coef)
	{
		yield return null;
		defaultFPS = new List<float>();
        foreach (var animator in animators)
        {
            defaultFPS.Add(animator.ClipFps * coef / GameService.instance.timeManager.timeScale);
            animator.clipChangedEvent += ClipChangedHandler;
        }
        EventDispatcher.instance.Subscribe(EventTypes.SpeedChanged, SpeedChangedHandler);

        SpeedChangedHandler();
    }

    private void ClipChangedHandler(tk2dSpriteAnimator animat)
    {
        StartCoroutine(ClipChangedHandlerCoroutine());
    }

    /// <summary>
    /// Waits a frame after a clip change, then reapplies the stored per-index base rate, so the new
    /// clip plays at the same scaled rate as the old one.
    /// </summary>
    private IEnumerator ClipChangedHandlerCoroutine()
	{
		yield return null;
		SpeedChangedHandler();
	}
	
	private void GameModeChangedHandler()
	{
		// Entering an enabled mode resumes only the animators recorded as playing. Leaving one
		// records the current state first, so animators that were already stopped stay stopped.
		if (enableGameModes.Contains(GameService.instance.mode))
		{
			for (int i = 0; i < animators.Count; i++)
			{
				if (isAnimatorsPlaying[i])
				{
					animators[i].Resume();
				}
			}
		}
		else
		{
			for (int i = 0; i < animators.Count; i++)
			{
				isAnimatorsPlaying[i] = animators[i].Playing;
				animators[i].Pause();
			}
		}
	}
	
	/// <summary>
	/// Unlike the mode handler, these two do not update isAnimatorsPlaying.
	/// </summary>
	public void Pause()
	{
		for (int i = 0; i < animators.Count; i++)
		{
			animators[i].Pause();
		}
	}
	
	public void Resume()
	{
		for (int i = 0; i < animators.Count; i++)
		{
			if (animators[i].Paused)
			{
				animators[i].Resume();
			}
		}
	}
	
	private void SpeedChangedHandler()
	{
		for (int i = 0; i < animators.Count; i++)
		{
			// Final rate = base * timeScale * freezeCoef. This needs defaultFPS to hold one entry
			// per animator.
			animators[i].ClipFps = defaultFPS[i] * GameService.instance.timeManager.timeScale * freezeCoef;
		}
	}

    public void OnDestroy()
    {
        EventDispatcher.instance.Unsubscribe(EventTypes.SpeedChanged, SpeedChangedHandler);
        EventDispatcher.instance.Unsubscribe(EventTypes.GameModeChanged, GameModeChangedHandler);
    }
}
