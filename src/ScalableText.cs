/*
 * Fits a text mesh into maxWidth by scaling it evenly, measured once its bounds have updated, with
 * the scale capped at maxScale.
 */
using UnityEngine;
using System.Collections;

internal class ScalableText : BaseBehaviour
{
    public tk2dTextMesh textMesh;
    
    public float maxWidth;
    public float maxScale = 100f;
    
    public void Rescale()
    {
        StartCoroutine(RescaleCoroutine());
    }

    IEnumerator RescaleCoroutine()
    {
        // Waits two frames before reading the renderer bounds, so text set just before Rescale is
        // measured.
        yield return null;
        yield return null;
        // koef is the rendered width over maxWidth; for example, width 300, maxWidth 200 and scale
        // 60 give koef 1.5 and a new scale of 40. A zero width gives an infinite scale, which the
        // cap turns into maxScale.
        float koef = textMesh.renderer.bounds.extents.x * 2f / maxWidth;
        float futureScale = textMesh.scale.x / koef;
        if (futureScale > maxScale)
        {
            futureScale = maxScale;
        }
        textMesh.scale = new Vector3(futureScale, futureScale, 1f);
    }
}
