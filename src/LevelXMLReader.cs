/*
 * Turns XML resources into level data. Read loads a mission file chosen by GetPathByWorld and
 * copies the root attributes into a new MissionDescriptor. It then dispatches each child element:
 * background objects, roads through the recursive ParseRoad, towns, tower places, enemy paths, and
 * wave lists that ParseWavesNode parses for both plain and infinite waves. ReadPrizes reads the
 * common_params resource separately and writes into a dictionary the caller has already sized.
 * Parse16 and the StringVector helpers turn attribute text into numbers, colours and vectors, and
 * each call reloads and reparses its resource.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/*
 * Класс, позволяющий считывать информацию об уровнях игры.
 */
class LevelXMLReader
{
	/// <summary>
	/// Adds curNode as a road object, then recurses into every child, so a nested tree flattens
	/// depth-first: for E1 containing E2 and E3 the list gets E1, E2, E3. A null node ends the
	/// recursion, which also covers an empty roads element whose FirstChild is null. spr and p are
	/// required; lev is optional.
	/// </summary>
	private static void ParseRoad(List<LevelBackObject> roads, XmlNode curNode)
	{
		if (curNode == null)
			return;
		
		LevelBackObject road = new LevelBackObject();
		road.spriteName = curNode.Attributes["spr"].Value;
		road.pos = StringVector.StrToV3(curNode.Attributes["p"].Value);
		if (curNode.Attributes["lev"] != null)
		{
			road.minLevel = int.Parse(curNode.Attributes["lev"].Value);
		}
		roads.Add(road);
		
		foreach (XmlNode child in curNode)
			ParseRoad(roads, child);
	}
	
	/// <summary>
	/// Fills the Easy, Middle and Hard arrays from the bronze, silver and gold attributes of the
	/// prizes element. Values are written in place, so the dictionary must already hold all three
	/// keys with arrays of at least three ints; the ref parameter itself is never reassigned. Each
	/// attribute is space-separated and only its first three numbers are used, so bronze="10 20 30"
	/// gives Easy = {10, 20, 30}.
	/// </summary>
	public static void ReadPrizes(ref Dictionary<ComplexityLevelTypes, int[]> prizes)
	{
		TextAsset textAsset = Resources.Load("XML/common_params") as TextAsset;
		StringReader stringReader = new StringReader(textAsset.text);
		string xmlStr = stringReader.ReadToEnd();		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlStr);
		
		XmlNodeList mainNodeList = xmlDoc.GetElementsByTagName("common_params");
		XmlNode mainNode = mainNodeList[0];
		// Only the first common_params element is scanned, and any child other than prizes is
		// skipped.
		foreach (XmlNode childNode in mainNode)
		{
			switch (childNode.Name)
			{
				case "prizes":
					string prizesStr = childNode.Attributes["bronze"].Value;
					string[] prizesArray = prizesStr.Split(' ');
					for (int i = 0; i < 3; i++)
						prizes[ComplexityLevelTypes.Easy][i] = int.Parse(prizesArray[i]);
					
					prizesStr = childNode.Attributes["silver"].Value;
					prizesArray = prizesStr.Split(' ');
					for (int i = 0; i < 3; i++)
						prizes[ComplexityLevelTypes.Middle][i] = int.Parse(prizesArray[i]);
					
					prizesStr = childNode.Attributes["gold"].Value;
					prizesArray = prizesStr.Split(' ');
					for (int i = 0; i < 3; i++)
						prizes[ComplexityLevelTypes.Hard][i] = int.Parse(prizesArray[i]);
					
					break;
			}
		}
	}
	
	/// <summary>
	/// Loads the mission resource for the world and level, parses it into a fresh MissionDescriptor
	/// and returns it. Root attributes are read from the first M element. Unknown attributes and
	/// unknown child elements are only logged, so misspelled names leave their fields at their
	/// defaults.
	/// </summary>
	public static MissionDescriptor Read(WorldTypes worldType, LevelTypes leveltype)
	{
		TextAsset textAsset = Resources.Load(GetPathByWorld(worldType, leveltype)) as TextAsset;
		
		StringReader stringReader = new StringReader(textAsset.text);
		string xmlStr = stringReader.ReadToEnd();
		
		MissionDescriptor	result = new MissionDescriptor();
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlStr);
		
		XmlNodeList mainNodeList = xmlDoc.GetElementsByTagName("M");
		XmlNode mainNode = mainNodeList[0];
		
		foreach (XmlAttribute attribute in mainNode.Attributes)
		{
			switch (attribute.Name)
			{
				case "lives":
					result.livesCount = int.Parse(attribute.Value);
					break;
				case "money_start":
					result.moneyStart = int.Parse(attribute.Value);
					break;
				case "waves":
					// The attribute's text is not parsed; its presence alone sets the default
					// count to 100.
					result.defaultWavesCount = 100;
					break;
				default:
					Debug.Log(attribute.Name);
					break;
			}
		}
		
		foreach (XmlNode childNode in mainNode)
		{
			switch (childNode.Name)
			{
				case "back":
					// sizeX and sizeY are read from the back element itself. Only its children
					// named E become background objects, with lev and the w layer optional.
					if (childNode.Attributes != null)
					{
						result.sizeX = float.Parse(childNode.Attributes["sizeX"].Value);
						result.sizeY = float.Parse(childNode.Attributes["sizeY"].Value);
					}
					foreach (XmlNode backNode in childNode)
					{
						if (backNode.Name == "E")
						{
							LevelBackObject element = new LevelBackObject();
							element.spriteName = backNode.Attributes["spr"].Value;
							element.pos = StringVector.StrToV3(backNode.Attributes["p"].Value);
							if ( backNode.Attributes["lev"] != null )
							{
								element.minLevel = int.Parse(backNode.Attributes["lev"].Value);
							}
							if (backNode.Attributes["w"] != null)
							{
								element.layer = backNode.Attributes["w"].Value;
							}
							result.backObjects.Add(element);
						}
					}
					break;
				case "roads":
					// Only the first child of roads is handed to ParseRoad; its nested children
					// are read through the recursion. AddRange appends, so roads land after any
					// back entries that came earlier in the document.
					XmlNode roadsNode = childNode.FirstChild;
					List<LevelBackObject> roads = new List<LevelBackObject>();
					ParseRoad(roads, roadsNode);
					
					result.backObjects.AddRange(roads);
					break;
				case "towns":
					// Each child of towns becomes a bastion and, unlike back, is not filtered by
					// name. teamIndex is an integer cast to Teams; lev and w are optional.
					foreach (XmlNode backNode in childNode)
					{
						LevelBackObject element = new LevelBackObject();
						element.spriteName = backNode.Attributes["spr"].Value;
						element.pos = StringVector.StrToV3(backNode.Attributes["p"].Value);
						if (backNode.Attributes["teamIndex"] != null)
						{
							element.team = (Teams)int.Parse(backNode.Attributes["teamIndex"].Value);
						}
						if (backNode.Attributes["lev"] != null)
						{
							element.minLevel = int.Parse(backNode.Attributes["lev"].Value);
						}
						if (backNode.Attributes["w"] != null)
						{
							element.layer = backNode.Attributes["w"].Value;
						}
						result.bastions.Add(element);
					}
					break;
				case "Ts":
					// Tower places read the same attributes as towns except the w layer.
					foreach (XmlNode tNode in childNode)
					{
						LevelBackObject element = new LevelBackObject();
						element.spriteName = tNode.Attributes["spr"].Value;
						element.pos = StringVector.StrToV3(tNode.Attributes["p"].Value);
						if (tNode.Attributes["teamIndex"] != null)
						{
							element.team = (Teams)int.Parse(tNode.Attributes["teamIndex"].Value);
						}
						if (tNode.Attributes["lev"] != null)
						{
							element.minLevel = int.Parse(tNode.Attributes["lev"].Value);
						}
						
						result.towerPlaces.Add(element);
					}
					break;
				case "pathes":
					XmlNodeList pathNodesList = childNode.ChildNodes;
					// Each child of pathes is one WavePath, and each of that path's children
					// supplies a p attribute holding an "x y" pair.
					foreach (XmlNode pathNode in pathNodesList)
					{
						WavePath path = new WavePath();
						XmlNodeList pointNodesList = pathNode.ChildNodes;
						foreach (XmlNode pointNode in pointNodesList)
						{
							path.points.Add(StringVector.StrToV2(pointNode.Attributes["p"].Value));
						}
						
						// The path gains one mirrored point at each end, each end point reflected
						// away from its neighbour. Points (0,0),(1,0),(1,2) become
						// (-1,0),(0,0),(1,0),(1,2),(1,4). A path therefore needs at least two
						// points, or the indexing here throws.
						Vector2 point0 = path.points[0];
						Vector2 point1 = path.points[1];
						Vector2 newPoint = new Vector2(2.0f * point0.x - point1.x, 2.0f * point0.y - point1.y);
						path.points.Insert(0, newPoint);
						
						Vector2 pointN = path.points[path.points.Count - 1];
						Vector2 pointNminus1 = path.points[path.points.Count - 2];
						newPoint = new Vector2(2.0f * pointN.x - pointNminus1.x, 2.0f * pointN.y - pointNminus1.y);
						path.points.Add(newPoint);
						
						result.pathes.Add(path);
						
						if (pathNode.Attributes["teamIndex"] != null)
						{
							path.team = (Teams)int.Parse(pathNode.Attributes["teamIndex"].Value);
						}
						if (pathNode.Attributes["isAir"] != null)
						{
							// bool.Parse accepts true or false in any letter case; other text
							// throws.
							path.isAir = bool.Parse(pathNode.Attributes["isAir"].Value);
						}
					}
					break;
				case "waves":
					result.waves.AddRange(ParseWavesNode(childNode));
					break;
                case "infiniteWaves":
                    // Each child must be a wavesBlock; other children are logged and skipped. Only
                    // a block's first child is parsed, and that child's own children become the
                    // waves of one WavesBlock.
                    foreach (XmlNode child in childNode.ChildNodes)
                    {
                        if (!"wavesBlock".Equals(child.Name))
                        {
                            Debug.LogError("Unexpected xml node: " + child.Name);
                            continue;
                        }
                        WavesBlock block = new WavesBlock(ParseWavesNode(child.ChildNodes[0]));
                        result.infiniteWavesBlocks.Add(block);
                    }
                    break;
				default:
					Debug.Log(childNode.Name);
					break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Reads hex digits left to right, multiplying the running value by 16 before adding each
	/// digit, so "1F" gives 1*16+15 = 31 and "FF" gives 255. Upper and lower case letters both
	/// count. Any other character adds nothing but still shifts the value, and an empty string
	/// returns 0.
	/// </summary>
	private static int Parse16(string s)
	{
		int result = 0;
		for (int i = 0; i < s.Length; i++)
		{
			result *= 16;
			if (s[i] >= '0' && s[i] <= '9')
				result += int.Parse(s.Substring(i, 1));
			else
			{
				switch (s[i])
				{
					case 'A':
					case 'a':
						result += 10;
						break;
					case 'B':
					case 'b':
						result += 11;
						break;
					case 'C':
					case 'c':
						result += 12;
						break;
					case 'D':
					case 'd':
						result += 13;
						break;
					case 'E':
					case 'e':
						result += 14;
						break;
					case 'F':
					case 'f':
						result += 15;
						break;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// The Map world has one fixed resource. Every other world maps to World.N, where N is the
	/// level enum value plus one, so WorldTypes.PvP with level value 0 gives XML/Missions/PvP.1.
	/// Resources.Load paths carry no file extension.
	/// </summary>
	private static string GetPathByWorld( WorldTypes worldType, LevelTypes levelType )
	{
		if ( worldType == WorldTypes.Map )
		{
			return "XML/Missions/Map";
		}
		
		string result = "XML/Missions/" + worldType.ToString() + "." + ( (int)levelType + 1 ).ToString();
		
		return result;
	}
	
	/// <summary>
	/// Follows the same naming as GetPathByWorld but gives a bare file name with the .xml
	/// extension, such as PvP.1.xml. result starts empty, so nothing is prefixed.
	/// </summary>
	private static string GetLocalPathByWorld( WorldTypes worldType, LevelTypes levelType )
	{
		string result = string.Empty;
		if ( worldType == WorldTypes.Map )
		{
			return result + "Map.xml";
		}
		
		string levelName = worldType.ToString() + "." + ( (int)levelType + 1 ).ToString() + ".xml";
		
		return result + levelName;
	}

    /// <summary>
    /// Treats every child of node as one wave, and every non-comment child of that wave's enemies
    /// element as one SubWave, keeping document order. Wave children with any other name are only
    /// logged.
    /// </summary>
    private static List<Wave> ParseWavesNode(XmlNode node)
    {
        List<Wave> result = new List<Wave>();

        XmlNodeList waveNodes = node.ChildNodes;
        foreach (XmlNode waveNode in waveNodes)
        {
            Wave wave = new Wave();
            foreach (XmlNode waveChildNode in waveNode.ChildNodes)
            {
                switch (waveChildNode.Name)
                {
                    case "enemies":
                        {
                            XmlNodeList enemiesNodes = waveChildNode.ChildNodes;
                            foreach (XmlNode enemyNode in enemiesNodes)
                            {
                                // Comment nodes have no attribute collection, so they are skipped
                                // before the attribute loop.
                                if (enemyNode.NodeType == XmlNodeType.Comment) continue;
                                SubWave subWave = new SubWave();
                                foreach (XmlAttribute attribute in enemyNode.Attributes)
                                {
                                    switch (attribute.Name)
                                    {
                                        // Six fields are written only while subWave.random is zero
                                        // or less. random is not set in this loop, so the guard
                                        // depends on the value SubWave starts with.
                                        case "count":
                                            if (subWave.random <= 0)
                                                subWave.count = int.Parse(attribute.Value);
                                            break;
                                        case "delta_time":
                                            if (subWave.random <= 0)
                                                subWave.deltaTime = FloatParser.Parse(attribute.Value.Replace("z", string.Empty).Replace(",", "."));
                                            break;
                                        case "enemy_id":
                                            if (subWave.random <= 0)
                                                subWave.type = (EnemyType)System.Enum.Parse(typeof(EnemyType), attribute.Value);
                                            break;
                                        case "factor_health":
                                            if (subWave.random <= 0)
                                                subWave.factorHealth = FloatParser.Parse(attribute.Value.Replace(",", "."));
                                            break;
                                        case "factor_hit_power":
                                            subWave.factorHitPower = FloatParser.Parse(attribute.Value.Replace(",", "."));
                                            break;
                                        case "factor_speed_attack":
                                            subWave.factorSpeedAttack = FloatParser.Parse(attribute.Value.Replace(",", "."));
                                            break;
                                        case "factor_speed_move":
                                            subWave.factorSpeedMove = FloatParser.Parse(attribute.Value.Replace(",", "."));
                                            break;
                                        case "factor_money":
                                            if (subWave.random <= 0)
                                                subWave.factorMoney = FloatParser.Parse(attribute.Value.Replace(",", "."));
                                            break;
                                        case "path_id":
                                            if (subWave.random <= 0)
                                                subWave.pathId = int.Parse(attribute.Value);
                                            break;
                                        case "start_time":
                                            subWave.startTime = FloatParser.Parse(attribute.Value);
                                            break;
                                        case "boss":
                                            // Any non-zero number marks a boss, so "1" and "0.5"
                                            // are both true.
                                            subWave.boss = FloatParser.Parse(attribute.Value) == 0 ? false : true;
                                            break;
                                        case "color":
                                            // The colour is eight hex digits in alpha, red, green,
                                            // blue order, each pair scaled from 0..255 to 0..1.
                                            // "FF8000FF" gives alpha 1, r 128/255 ≈ 0.50, g 0 and
                                            // b 1. Fewer than eight characters make Substring
                                            // throw.
                                            float alpha = Parse16(attribute.Value.Substring(0, 2));
                                            float r = Parse16(attribute.Value.Substring(2, 2));
                                            float g = Parse16(attribute.Value.Substring(4, 2));
                                            float b = Parse16(attribute.Value.Substring(6, 2));
                                            subWave.color = new Color(r / 255.0f, g / 255.0f, b / 255.0f, alpha / 255.0f);
                                            break;
                                        case "team_index":
                                            subWave.team = (Teams)int.Parse(attribute.Value);
                                            break;
                                        default:
                                            // Unknown attributes are logged and otherwise ignored.
                                            Debug.Log(attribute.Name);
                                            break;
                                    }
                                }
                                wave.subWaves.Add(subWave);
                            }
                        }
                        break;
                    default:
                        Debug.Log(waveChildNode.Name);
                        break;
                }
            }
            result.Add(wave);
        }

        return result;
    }
}
