/*
 * Pools effect objects by resource name. GetEffect reuses a stored inactive object or instantiates
 * one from Resources, and ReturnEffect deactivates an object and stores it under its name. The
 * pool is rebuilt empty in Awake and on every level load, so objects pooled earlier can no longer
 * be reached.
 */
using System.Collections.Generic;

using UnityEngine;

class EffectManager : BaseBehaviour
{
    private Dictionary<string, List<GameObject>> effectsObjects = new Dictionary<string, List<GameObject>>();
    
    void Awake()
    {
        if (GameService.instance.effectManager == null)
        {
            GameService.instance.effectManager = this;
        }
        effectsObjects = new Dictionary<string, List<GameObject>>();
    }

    void OnLevelWasLoaded()
    {
        effectsObjects = new Dictionary<string, List<GameObject>>();
    }
    
    public GameObject PlayEffect(string _name)
    {
        return null;
    }
    
    public GameObject PlayEffect(string _name, Vector3 pos)
    {
        return null;
    }
    
    public EffectController GetEffect(string _name, bool forceShow = false)
    {
        // While time runs faster than normal this returns null unless forceShow is set, so callers
        // must handle a null controller.
        if (!forceShow && GameService.instance.timeManager.timeScale > 1f)
        {
            return null;
        }
        if (!effectsObjects.ContainsKey(_name))
        {
            // Creating the list here is what lets ReturnEffect accept objects under this name
            // later.
            effectsObjects.Add(_name, new List<GameObject>());
        }
        List<GameObject> effs = effectsObjects[_name];
        GameObject go = null;
        if (effs.Count == 0)
        {
            go = Instantiate(Resources.Load(_name)) as GameObject;
        }
        else
        {
            // Takes the oldest returned object first.
            go = effs[0];
            effs.RemoveAt(0);
        }
        if (go != null)
        {
            go.SetActive(true);
            return go.GetComponent<EffectController>();
        }
        return null;
    }
    
    public void ReturnEffect(string name, GameObject go)
    {
        go.SetActive(false);
        // Objects under a name never requested through GetEffect since the last reset are only
        // deactivated, not stored.
        if (effectsObjects.ContainsKey(name))
        {
            effectsObjects[name].Add(go);
        }
    }
}
