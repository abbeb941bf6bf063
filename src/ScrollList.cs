/*
 * Keeps a scrollable column of prefab instances matched to a list of data objects fetched through
 * a handler. Both Init paths store the handler and parameters. They then add or remove items until
 * the item count equals the data count, changing the scroll length by padding for each item.
 * Finally they call Init on each item with the data object at the same index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScrollList : BaseBehaviour
{
    #region Public fields
    
    public List<BaseItemController> items = new List<BaseItemController>();
    public tk2dUIScrollableArea area;
    public GameObject content;
    public string prefabItem;
    public float startY;
    public float padding = 130;

    #endregion
    #region Static fields

    /// <summary>
    /// Supplies the data and is run again on every GetDataList call, so each count check and lookup
    /// below re-runs it.
    /// </summary>
    public delegate List<object> DataHandler();

    #endregion
    #region Private fields

    DataHandler getDataHandler;
    Action onCoroutineCompleteHandler;
    Dictionary<string, object> initParams;

    #endregion

    #region Public methods

    public List<object> GetDataList()
    {
        if (getDataHandler != null)
            return getDataHandler();
        else
            return null;
    }

    #region Events

    public void EventUpdateList()
    {
        Init();
    }

    #endregion

    #region Init

    public void Init(DataHandler _getDataHandler, Dictionary<string, object> initParams)
    {
        getDataHandler = _getDataHandler;
        this.initParams = initParams;
        Init();
    }

    public void InitWithCoroutine(DataHandler _getDataHandler, Dictionary<string, object> initParams, Action _onCorountineCompleteHandler)
    {
        getDataHandler = _getDataHandler;
        this.initParams = initParams;
        onCoroutineCompleteHandler = _onCorountineCompleteHandler;
        StartCoroutine(InitCoroutine());
    }

    /// <summary>
    /// Spreads the work over frames: one item is added or removed per frame, then one older item is
    /// refreshed per frame.
    /// </summary>
    IEnumerator InitCoroutine()
    {
        // Kept so the refresh pass touches only items that existed before; new ones get Init right
        // after they are created.
        var startCount = items.Count;

        if (items.Count <= GetDataList().Count())
        {
            for (int i = startCount; i < GetDataList().Count(); i++)
            {
                items.Add(AddGOElement(i).GetComponent<BaseItemController>());
                items[i].Init(GetDataList()[i], initParams);
                yield return null;
            }
        }
        else
        {
            // Removes from the end downward, so each RemoveAt index stays valid. Example: 5 items
            // and 3 data objects removes indices 4, then 3.
            for (int i = items.Count - 1; i >= GetDataList().Count(); i--)
            {
                RemoveGOElement(i);
                yield return null;
            }
        }

        yield return null;

        for (int i = 0; i < Math.Min(startCount, items.Count); i++)
        {
            items[i].Init(GetDataList()[i], initParams);
            yield return null;
        }

        onCoroutineCompleteHandler();
    }

    private void Init()
    {
        if (items.Count <= GetDataList().Count())
        {
            for (int i = items.Count; i < GetDataList().Count(); i++)
            {
                items.Add(AddGOElement(i).GetComponent<BaseItemController>());
            }
        }
        else
        {
            for (int i = items.Count - 1; i >= GetDataList().Count(); i--)
            {
                RemoveGOElement(i);
            }
        }

        ReinitList();
    }

    #endregion

    GameObject AddGOElement(int pos)
    {
        var obj = Instantiate(Resources.Load(prefabItem)) as GameObject;
        obj.transform.parent = content.transform;
        // Stacks items downward. Example: startY 0, padding 130 and pos 2 give y = −260.
        obj.transform.localPosition = new Vector3(0, startY - pos * padding, 0);
        // Removal subtracts the same amount, so the length changes by padding for each item added
        // or removed.
        area.ContentLength += padding;

        return obj;
    }

    void RemoveGOElement(int pos)
    {
        // Finds the child by the same index as the item, so child order under content has to match
        // the order of items.
        var obj = content.transform.GetChild(pos).gameObject;
        items.RemoveAt(pos);
        Destroy(obj);
        area.ContentLength -= padding;
    }

    void ReinitList()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Init(GetDataList()[i], initParams);
        }
    }

    #endregion
}
