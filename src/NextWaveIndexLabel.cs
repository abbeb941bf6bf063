using System.Collections;
using UnityEngine;

/// <summary>
/// Wave number label that removes itself two seconds after Init.
/// </summary>
internal class NextWaveIndexLabel : BaseBehaviour
{
    public Transform labelTransform;
    public tk2dTextMesh label;
    public tk2dTextMesh counterLabel;

    public void Init(int index)
    {
        counterLabel.text = index.ToString();
        // Moved to y 2000, the middle of the UI camera's view, where the label shows for its two
        // seconds.
        this.cachedTransform.position = new Vector3(0f, 2000f, 0f);
        base.StartCoroutine("Dissolve");
    }

    private IEnumerator Dissolve()
    {
        yield return new WaitForSeconds(2f);
        Destroy(this.gameObject);
    }
}
