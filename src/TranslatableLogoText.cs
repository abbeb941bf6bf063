/*
 * Handles a logo whose Russian form fits one text mesh and whose English form is split over two.
 * It fills and shows the meshes for the current language and hides the others.
 */
using UnityEngine;

class TranslatableLogoText : TranslatableText
{
    public tk2dTextMesh textMesh1;
    public tk2dTextMesh textMesh2;

    public string russianName;
    public string[] englishName;

    protected override void TranslateThis()
    {
        // currentLanguage is only ever Russian or English, so one case always applies.
        switch(LanguageDispatcher.instance.currentLanguage)
        {
            case SystemLanguage.Russian:
                textMesh.text = russianName;
                textMesh.gameObject.SetActive(true);
                textMesh1.gameObject.SetActive(false);
                textMesh2.gameObject.SetActive(false);
                break;
            case SystemLanguage.English:
                // englishName needs at least two entries; only the first two are used.
                textMesh1.text = englishName[0];
                textMesh2.text = englishName[1];
                textMesh.gameObject.SetActive(false);
                textMesh1.gameObject.SetActive(true);
                textMesh2.gameObject.SetActive(true);
                break;
        }
    }
}
