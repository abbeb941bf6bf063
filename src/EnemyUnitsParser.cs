/*
 * Reads enemy unit descriptors from the enemy_units XML resource. Read takes the children of the
 * first units element, skips comments, turns each element's name into an EnemyType and maps its
 * attributes onto the descriptor's fields. Child elements add cannon descriptors or a troop
 * carrier. Unknown attribute and element names are written to the Unity log and otherwise ignored.
 * The returned list keeps the order of the unit elements in the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Загрузка из xml-файла списка зомби.
/// </summary>
class EnemyUnitsParser
{
    /// <summary>
    /// Чтение.
    /// </summary>
    public static List<EnemyUnitDescriptor> Read()
    {
        TextAsset enemyUnitsAsset = Resources.Load("xml/enemy_units") as TextAsset;
        StringReader reader = new StringReader(enemyUnitsAsset.text);
        string xml = reader.ReadToEnd();
        var doc = new XmlDocument();
        doc.LoadXml(xml);

        // Only the first units element is read; if the document has none, enemyUnitsNode[0] is
        // null and the loop below throws.
        XmlNodeList enemyUnitsNode = doc.GetElementsByTagName("units");

        List<EnemyUnitDescriptor> enemyUnits = new List<EnemyUnitDescriptor>();

        //Units
        foreach (XmlNode enemyUnitNode in enemyUnitsNode[0].ChildNodes)
        {
            // Comments are skipped because their node name would not parse as an EnemyType.
            if (enemyUnitNode.NodeType == XmlNodeType.Comment)
            {
                continue;
            }
            EnemyUnitDescriptor unit = new EnemyUnitDescriptor();
            // Enum.Parse is case-sensitive here and throws ArgumentException for an element name
            // that is not an EnemyType member, which stops the whole read.
            var type = (EnemyType)System.Enum.Parse(typeof(EnemyType), enemyUnitNode.Name);
            unit.type = type;

            //Parameters
            foreach (XmlAttribute attribute in enemyUnitNode.Attributes)
            {
                switch (attribute.Name)
                {
                    case "health":
                        unit.health = FloatParser.Parse(attribute.Value);
                        break;
                    case "health_delta":
                        // Expects two numbers separated by a single space, e.g. "100 250" gives
                        // {100, 250}; a single token makes strs[1] throw IndexOutOfRangeException,
                        // and any extra tokens are ignored.
                        string[] strs = attribute.Value.Split(new char[] { ' ' });
                        unit.healthDelta = new float[] { FloatParser.Parse(strs[0]), FloatParser.Parse(strs[1]) };
                        break;
                    case "kind":
                        unit.kind = int.Parse(attribute.Value);
                        break;
                    case "money":
                        unit.money = FloatParser.Parse(attribute.Value);
                        break;
                    case "self_radius":
                        unit.selfRadius = FloatParser.Parse(attribute.Value);
                        break;
                    case "bonus_chance":
                        unit.bonusChance = FloatParser.Parse(attribute.Value);
                        break;
                    case "shoot_period":
                        unit.shootPeriod = FloatParser.Parse(attribute.Value);
                        break;
                    case "speed":
                        unit.speed = FloatParser.Parse(attribute.Value);
                        break;
                    case "track_delta":
                        unit.trackDelta = FloatParser.Parse(attribute.Value);
                        break;
                    case "price":
                        unit.price = int.Parse(attribute.Value);
                        break;
                    case "construct_time":
                        unit.constructTime = FloatParser.Parse(attribute.Value);
                        break;
                    // An unknown attribute name is only logged, so a misspelt attribute leaves its
                    // field at the default value.
                    default:
                        Debug.Log(attribute.Name);
                        break;
                }
            }

            //Graphics
            foreach (XmlNode node in enemyUnitNode.ChildNodes)
            {
                // Comment children of a unit element are skipped before the switch so they are not
                // logged as unknown names.
                if (node.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }

                switch (node.Name)
                {
                    //GAMEPLAY
                    case "base":
                        // The base element is accepted, but nothing is read from it.
                        break;
                    //CANNON
                    case "cannons":
                        // Each cannon child produces one descriptor in file order; other
                        // non-comment children are ignored without a log entry.
                        foreach (XmlNode cannonNode in node.ChildNodes)
                        {
                            if (cannonNode.NodeType == XmlNodeType.Comment)
                            {
                                continue;
                            }
                            else if(cannonNode.Name == "cannon")
                            {
                                EnemyCannonDescriptor cannon = new EnemyCannonDescriptor();
                                foreach (XmlAttribute attribute in cannonNode.Attributes)
                                {
                                    switch (attribute.Name)
                                    {
                                        case "attack_radius":
                                            cannon.attackRadius = FloatParser.Parse(attribute.Value);
                                            break;
                                        case "attack_speed":
                                            cannon.attackSpeed = FloatParser.Parse(attribute.Value);
                                            break;
                                        case "rotation_speed":
                                            cannon.rotationSpeed = FloatParser.Parse(attribute.Value);
                                            break;
                                        case "bullet_name":
                                            cannon.bulletName = attribute.Value;
                                            break;
                                        case "bullet_power":
                                            cannon.bulletPower = FloatParser.Parse(attribute.Value);
                                            break;
                                        case "bullet_range":
                                            cannon.bulletRange = FloatParser.Parse(attribute.Value);
                                            break;
                                        case "bullet_speed":
                                            cannon.bulletSpeed = FloatParser.Parse(attribute.Value);
                                            break;

                                        default:
                                            Debug.Log(attribute.Name);
                                            break;
                                    }
                                }
                                // Adds to the list already held by the descriptor; this code does
                                // not create that list.
                                unit.cannons.Add(cannon);
                            }
                        }
                        break;
                    case "troop_carrier":
                        // A unit with several troop_carrier elements keeps only the last one,
                        // because each one replaces unit.troopCarrier.
                        EnemyTroopCarrierDescriptor carrier = new EnemyTroopCarrierDescriptor();
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            switch (attribute.Name)
                            {
                                case "contain_id":
                                    // contain_id must be an EnemyType member name; it is parsed
                                    // the same way as the unit element names.
                                    carrier.type = (EnemyType)System.Enum.Parse(typeof(EnemyType), attribute.Value);
                                    break;
                                case "count":
                                    carrier.count = int.Parse(attribute.Value);
                                    break;
                                case "delta_time":
                                    carrier.deltaTime = FloatParser.Parse(attribute.Value);
                                    break;
                                default:
                                    Debug.Log(attribute.Name);
                                    break;
                            }
                        }
                        unit.troopCarrier = carrier;
                        break;
                    default:
                        Debug.Log(node.Name);
                        break;
                }
            }
            // The unit is added even when it has no cannons and no carrier.
            enemyUnits.Add(unit);
        }
        return enemyUnits;
    }

    /// <summary>
    /// Получение пути к xml-файлу.
    /// </summary>
    private static string GetPathByWorld(WorldTypes worldType)
    {
        // Returns the same path for every world type; worldType has no effect on the result.
        return "XML/enemy_units";
    }
}
