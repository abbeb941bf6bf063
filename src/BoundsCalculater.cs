/*
 * Reports the largest half-width or half-height among a list of renderers' world bounds. When
 * useDefaultWaidth is on, width returns defaultWidth instead, which is −1 unless set. Height
 * ignores inactive objects and disabled renderers, while width counts every renderer.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BoundsCalculater : BaseBehaviour 
{
    #region Public fields

    public bool useDefaultWaidth;//отключит вычисления размера области и будет использовать присвоенное число
    public float defaultWidth = -1;
    public List<Renderer> elements = new List<Renderer>();//рендеры для вычисления размера пространства

    #endregion
    #region Public methods

    public float GetBoundsX()
    {
        if (useDefaultWaidth)
        {
            return defaultWidth;
        }
        // Starting from 0 means an empty list returns 0, and so does a list whose extents are all
        // zero.
        float max = 0;
        foreach (var element in elements)
        {
            float val = element.bounds.extents.x;
            if (max < val)
            {
                max = val;
            }
        }
        return max;
    }

    public float GetBoundsY()
    {
        float max = 0;
        foreach (var element in elements)
        {
            if (!element.gameObject.activeSelf || !element.enabled)
            {
                continue;
            }


            float val = element.bounds.extents.y;
            if (max < val)
            {
                max = val;
            }
        }
        return max;
    }

    #endregion
}
