/*
 * Tracks DissolveItem entries so callers can ask through Check whether fewer than ten are
 * registered before adding another.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

class DissolvingsManager
{
    private int maxCount = 10;

    private List<DissolveItem> items = new List<DissolveItem>();
    
    /// <summary>
    /// Check does not reserve a slot, and Add never enforces the limit, so callers must check
    /// first.
    /// </summary>
    public bool Check()
    {
        return items.Count < maxCount;
    }
    
    public void Add(DissolveItem item)
    {
        items.Add(item);
    }

    public void Remove(DissolveItem item)
    {
        items.Remove(item);
    }
}
