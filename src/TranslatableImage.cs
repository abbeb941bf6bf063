/*
 * On Awake, sets the sprite to the image listed for the current language, falling back to the
 * English entry. If neither is listed, the sprite is left unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

class TranslatableImage : BaseBehaviour
{
    public tk2dSprite sprite;
    /// <summary>
    /// Serializable so the language and image pairs can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class LanguagePair
    {
        public SystemLanguage language;
        public string imageName;
    }
    [SerializeField]
    public List<LanguagePair> names = new List<LanguagePair>();

    void Awake()
    {
        // If a language is listed twice, the first pair wins.
        LanguagePair pair = names.AsEnumerable().FirstOrDefault(a => a.language == LanguageDispatcher.instance.currentLanguage);
        if (pair != null)
        {
            sprite.SetSprite(pair.imageName);
        }
        else
        {
            LanguagePair englishPair = names.AsEnumerable().FirstOrDefault(a => a.language == SystemLanguage.English);
            if (englishPair != null)
            {
                sprite.SetSprite(englishPair.imageName);
            }
        }
    }
}
