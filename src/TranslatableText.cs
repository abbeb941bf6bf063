/*
 * On Start, treats the text mesh's current text as a tag and replaces it with its translation,
 * then asks an optional ScalableText to refit it.
 */
using UnityEngine;



class TranslatableText : BaseBehaviour
{
    public tk2dTextMesh textMesh;
    public ScalableText scalableText;
    
    void Start()
    {
        TranslateThis();
        if (scalableText != null)
        {
            scalableText.Rescale();
        }
    }
    
    protected virtual void TranslateThis()
    {
        // The text is overwritten, so a second call would look up the translated text instead of
        // the tag.
        textMesh.text = LanguageDispatcher.instance.GetString(textMesh.text);
    }
}
