/*
 * Pools short-lived game objects by type. GetObject makes an empty list for a type on first use.
 * It instantiates the prefab loaded from Resources when the list is empty, and otherwise
 * reactivates and removes the first pooled object. ReturnObject deactivates an object and appends
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

class OftenTemporaryObjectsManager : BaseBehaviour
{
    private Dictionary<TemporaryObjectTypes, List<GameObject>> objects = new Dictionary<TemporaryObjectTypes, List<GameObject>>();

    private void Awake()
    {
        GameService.instance.oftenTemporaryObjectsManager = this;
    }

    public GameObject GetObject(TemporaryObjectTypes type)
    {
        if (!objects.ContainsKey(type))
        {
            objects.Add(type, new List<GameObject>());
        }
        return GetObject(objects[type], GetPrefabName(type));
    }

    private GameObject GetObject(List<GameObject> list, string prefabName)
    {
        if (list.Count == 0)
        {
            return (GameObject) Instantiate(Resources.Load(prefabName));
        }
        var temp = list[0];
        list.RemoveAt(0);
        temp.SetActive(true);
        return temp;
    }

    private string GetPrefabName(TemporaryObjectTypes type)
    {
        switch (type)
        {
            case TemporaryObjectTypes.TowerBullet:
                return "TowerBullet";
            case TemporaryObjectTypes.Steps:
                return "Steps";
            case TemporaryObjectTypes.EnemyDeathBonus:
                return "EnemyDeathBonus";
            case TemporaryObjectTypes.PathPoint:
                return "ui.path.point";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The dictionary indexer throws if the type has no list yet, so objects may come back only for
    /// types already requested through GetObject.
    /// </summary>
    public void ReturnObject(TemporaryObjectTypes type, GameObject gameObject)
    {
        gameObject.SetActive(false);
        objects[type].Add(gameObject);
    }
}
