/*
 * Runs a group of particle systems as one effect: scaling, starting, pausing and stopping them,
 * and giving the object back to the effect pool. Play saves each system's emission rate and starts
 * the systems with emission at zero. One frame later it restores the rates and shows the renderer.
 * Stop and StopAndReturn halt the systems and check every frame until none is alive, then run a
 * callback. The Return variants use that callback to hand the object to EffectManager.ReturnEffect
 * under its name with "(Clone)" removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectController : BaseBehaviour
{
    public ParticleSystem mainSystem;
    public Renderer objRenderer;
    public bool noStop = false;

    public List<ParticleSystem> systems = new List<ParticleSystem>();

    /// <summary>
    /// Starts at 100, so setting scaleCoef to 50 halves sizes, speeds and child x/y offsets.
    /// </summary>
    private float _scaleCoef = 100f;
    public float scaleCoef
    {
        get
        {
            return _scaleCoef;
        }
        set
        {
            if (_scaleCoef != value)
            {
                // UpdateScale runs before the field changes because it needs the old value to form
                // the ratio.
                UpdateScale(_scaleCoef, value);
                _scaleCoef = value;
            }
        }
    }

    private Dictionary<ParticleSystem, float> emisRates = new Dictionary<ParticleSystem, float>();

    private void UpdateScale(float oldScale, float newScale)
    {
        foreach (ParticleSystem system in systems)
        {
            if (system != mainSystem)
            {
                Vector3 pos = system.transform.localPosition;
                // Only the x and y offsets of child systems scale; z is kept, and the main system
                // is not moved. For example, going from 100 to 50 turns offset (2,4,1) into
                // (1,2,1).
                pos = new Vector3(pos.x * newScale / oldScale, pos.y * newScale / oldScale, pos.z);
                system.transform.localPosition = pos;
            }
            // The ratio is applied to the current values, so repeated changes compound rather than
            // start from stored originals.
            system.startSize *= newScale / oldScale;
            system.startSpeed *= newScale / oldScale;
        }
    }

    public void Stop(System.Action<bool> handler = null)
    {
        // With noStop set, nothing stops and the handler is never called.
        if (noStop)
        {
            return;
        }
        if (objRenderer != null)
        {
            objRenderer.enabled = false;
        }
        foreach (ParticleSystem ps in systems)
        {
            ps.enableEmission = false;
            ps.Stop();
        }
        if (handler != null)
        {
            // Completion is reported only when a handler is given.
            StartCoroutine(CheckStopCoroutine(handler));
        }
    }

    public void StopAndReturn()
    {
        if (objRenderer != null)
        {
            objRenderer.enabled = false;
        }
        foreach (ParticleSystem ps in systems)
        {
            // Unlike Stop, this ignores noStop and leaves emission enabled; the object is returned
            // only after every system has died.
            ps.Stop();
        }
        StartCoroutine(CheckStopCoroutine(delegate(bool a)
        {
            // Instantiate appends "(Clone)" to the name, so removing it gives back the prefab name
            // used as the pool key.
            GameService.instance.effectManager.ReturnEffect(name.Replace("(Clone)", string.Empty), cachedGameObject);
        }));
    }

    private IEnumerator CheckStopCoroutine(System.Action<bool> handler)
    {
        while (true)
        {
            bool complete = true;
            foreach (ParticleSystem ps in systems)
            {
                // A single live system keeps the wait going for another frame. With an empty
                // systems list the handler runs at once, without yielding.
                if (ps.IsAlive() == true)
                {
                    complete = false;
                    break;
                }
            }
            if (complete)
            {
                break;
            }
            yield return null;
        }
        if (handler != null)
        {
            handler(true);
        }
    }

    public void Pause()
    {
        foreach (ParticleSystem ps in systems)
        {
            ps.Pause();
        }
    }

    public void Play()
    {
        foreach (ParticleSystem ps in systems)
        {
            // The rate is read each time, so Play must not be called again before the previous
            // call's next frame; otherwise the zero set below is what gets stored.
            if (!emisRates.ContainsKey(ps))
            {
                emisRates.Add(ps, ps.emissionRate);
            }
            else
            {
                emisRates[ps] = ps.emissionRate;
            }
            ps.emissionRate = 0f;
            ps.enableEmission = true;
            ps.Play();
        }
        StartCoroutine(PlayCoroutine());
    }

    private IEnumerator PlayCoroutine()
    {
        // Waits one frame with emission at zero before showing the renderer and restoring the
        // saved rates.
        yield return null;
        if (objRenderer != null)
        {
            objRenderer.enabled = true;
        }
        foreach (ParticleSystem ps in systems)
        {
            ps.emissionRate = emisRates[ps];
        }
    }

    public void PlayAndReturn()
    {
        // Uses the longest duration among the systems; for example, durations 1.5 and 3 give a 3
        // second wait before Stop.
        float animationDuration = 0f;
        foreach (ParticleSystem ps in systems)
        {
            if (ps.duration > animationDuration)
            {
                animationDuration = ps.duration;
            }
        }
        Play();
        StartCoroutine(PlayTimeCoroutine(animationDuration, delegate(bool a)
        {
            if (cachedTransform.parent != null)
            {
                // Detached before pooling so destroying the former parent does not destroy the
                // pooled object.
                cachedTransform.parent = null;
            }
            GameService.instance.effectManager.ReturnEffect(name.Replace("(Clone)", string.Empty), cachedGameObject);
        }));
    }

    private IEnumerator PlayTimeCoroutine(float duration, System.Action<bool> handler)
    {
        // WaitForSeconds counts scaled time, so time-scale changes stretch or shorten the wait.
        yield return new WaitForSeconds(duration);
        Stop(handler);
    }
}
