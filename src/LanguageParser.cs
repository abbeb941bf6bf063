/*
 * Loads the language XML from Resources and adds one StringElement per "s" element, reading its
 * "tag" and "text" children. GetFilePath uses the same Russian-else-English rule as
 * LanguageDispatcher.
 */
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

class LanguageParser
{
    public static void Read(List<StringElement> strings)
    {
        // A TextAsset must exist at this path; otherwise the cast gives null.
        TextAsset asset = Resources.Load(GetFilePath()) as TextAsset;
        
        System.IO.StringReader reader = new System.IO.StringReader(asset.text);
        
        string str = reader.ReadToEnd();
        XmlDocument xmlContent = new XmlDocument();
        // A null resolver keeps external entities and DTDs from being fetched while loading.
        xmlContent.XmlResolver = null;
        xmlContent.LoadXml(str);
        // Matches "s" elements at any depth in the document.
        XmlNodeList elements = xmlContent.GetElementsByTagName("s");
        foreach (XmlNode node in elements)
        {
            StringElement element = new StringElement();
            foreach(XmlNode childNode in node.ChildNodes)
            {
                // Other child names are ignored, and a repeated tag or text child overwrites the
                // earlier one.
                switch(childNode.Name)
                {
                    case "tag":
                        element.tag = childNode.InnerText;
                        break;
                    case "text":
                        element.translation = childNode.InnerText;
                        break;
                }
            }
            // Added even when its tag or text child was missing.
            strings.Add(element);
        }
    }

    public static string GetFilePath()
    {
        SystemLanguage lang = Application.systemLanguage;
        switch(lang)
        {
            case SystemLanguage.Russian:
                return "XML/russian";
            default:
                return "XML/english";
        }
    }
}
