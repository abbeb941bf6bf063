/*
 * A lazily created singleton that picks Russian or English from the system language, mapping any
 * other language to English. On construction it loads the list of tags and translations through
 * LanguageParser. GetString finds a tag by a linear search and falls back to the tag itself, so
 * untranslated text stays visible.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

class LanguageDispatcher
{
    public SystemLanguage currentLanguage { get; private set; }
    
    private static LanguageDispatcher _instance;

    private SystemLanguage tagLanguage = SystemLanguage.Russian;

    private List<StringElement> strings = new List<StringElement>();
    
    public static LanguageDispatcher instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LanguageDispatcher();
            }
            return _instance;
        }
    }
    
    public LanguageDispatcher()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                currentLanguage = SystemLanguage.Russian;
                break;
            case SystemLanguage.English:
                currentLanguage = SystemLanguage.English;
                break;
            default:
                currentLanguage = SystemLanguage.English;
                break;
        }
        LanguageParser.Read(strings);
    }
    
    public string GetString(string tag)
    {
        // For duplicate tags the first entry wins; an entry whose tag node was missing has a null
        // tag and never matches a non-null tag.
        StringElement element = strings.AsEnumerable().FirstOrDefault(a => a.tag == tag);
        if (element == null)
        {
            return tag;
        }
        return element.translation;
    }
}

/// <summary>
/// One parsed entry; either field stays null when its child node is absent.
/// </summary>
class StringElement
{
    public string tag;
    public string translation;
}
