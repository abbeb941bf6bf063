/*
 * Loads the commander bonus settings from the commander_bonuses XML resource once and caches the
 * result in a static field, so every later Read call returns the same CommanderData object. For
 * each child of the first commander_bonuses element, fireRate, damage and range fill the matching
 * arrays on the result, while any other name writes into throwaway arrays.
 */
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Парсинг XML с данными коммандира.
/// </summary>
class CommanderXMLReader
{
    /// <summary>
    /// Null until the first Read completes and never reset here, so later changes to the XML are
    /// not picked up in the same run.
    /// </summary>
    private static CommanderData data;

    /// <summary>
    /// Чтение.
    /// </summary>
    public static CommanderData Read()
    {
        if (null != data)
        {
            return data;
        }

        var result = new CommanderData();

        TextAsset commanderAsset = Resources.Load("XML/commander_bonuses") as TextAsset;
        StringReader reader = new StringReader(commanderAsset.text);
        string xml = reader.ReadToEnd();

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);

        XmlNodeList list = doc.GetElementsByTagName("commander_bonuses");
        foreach (XmlNode node in list[0].ChildNodes)
        {
            float[] values;
            int[] prices;
            switch (node.Name)
            {
                case "fireRate":
                    // Takes the value attribute of the element's first child node, whatever that
                    // child's name is.
                    result.fireRateBonusInitialValue = FloatParser.Parse(node.ChildNodes[0].Attributes["value"].InnerText);
                    values = result.fireRateBonusValues;
                    prices = result.fireRateBonusPrices;
                    break;
                case "damage":
                    result.damageBonusInitialValue = FloatParser.Parse(node.ChildNodes[0].Attributes["value"].InnerText);
                    values = result.damageBonusValues;
                    prices = result.damageBonusPrices;
                    break;
                case "range":
                    result.rangeBonusInitialValue = FloatParser.Parse(node.ChildNodes[0].Attributes["value"].InnerText);
                    values = result.rangeBonusValues;
                    prices = result.rangeBonusPrices;
                    break;
                default:
                    values = new float[6];
                    prices = new int[6];
                    break;
            }
            // Index 0 always holds a zero value and a zero price; bonus elements fill the arrays
            // from index 1 upward.
            values[0] = 0f;
            prices[0] = 0;
            int i = 1;
            // Only children named bonus advance i, and the arrays have six slots, so a sixth bonus
            // element pushes i to 6 and throws IndexOutOfRangeException.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if ("bonus".Equals(childNode.Name))
                {
                    values[i] = FloatParser.Parse(childNode.Attributes["value"].InnerText);
                    prices[i] = int.Parse(childNode.Attributes["price"].InnerText);
                    i++;
                }
            }
        }
        data = result;
        return result;
    }
}
