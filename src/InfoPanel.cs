/*
 * Panel that shows an item's title and details from an InfoProvider. It looks up its Transform on
 * first access and keeps it for later reads.
 */
using UnityEngine;

public class InfoPanel : MonoBehaviour
{
    public tk2dTextMesh title;
    public tk2dTextMesh details;
    private Transform _cachedTransform;

    public Transform cachedTransform
    {
        get
        {
            if (this._cachedTransform == null)
            {
                this._cachedTransform = base.transform;
            }
            return this._cachedTransform;
        }
    }

    public void SetDetails(InfoProvider item)
    {
        this.title.text = item.GetTitle();
        this.details.text = item.GetDetails();
    }
}
