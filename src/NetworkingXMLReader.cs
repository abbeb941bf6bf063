/*
 * Reads the XML/networking resource into a NetworkingData in one static call. The first
 * network_data element's children are dispatched by name. pvp_levels and coop_levels build level
 * descriptors in document order, and tournament builds one descriptor per league. Other children
 * are ignored.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class NetworkingXMLReader : MonoBehaviour
{
	public static NetworkingData Read()
	{
		NetworkingData data = new NetworkingData();
		
		TextAsset textAsset = Resources.Load("XML/networking") as TextAsset;
		StringReader stringReader = new StringReader(textAsset.text);
		string xmlStr = stringReader.ReadToEnd();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlStr);
		
		XmlNodeList networkDataNodes = xmlDoc.GetElementsByTagName("network_data");
		XmlNode mainNode = networkDataNodes[0];
		foreach (XmlNode childNode in mainNode.ChildNodes)
		{
			switch (childNode.Name)
			{
				case "pvp_levels":
					foreach (XmlNode level in childNode.ChildNodes)
					{
						// index counts from 1 in the file, so index="1" becomes (LevelTypes)0.
						// Every PvP level is tied to WorldTypes.PvP.
						int index = int.Parse(level.Attributes["index"].InnerText) - 1;
						int bet = int.Parse(level.Attributes["bet"].InnerText);
						NetworkPvPLevelDescriptor pvpLevelDescriptor = new NetworkPvPLevelDescriptor(WorldTypes.PvP, (LevelTypes)index, bet);
						data.pvpLevels.Add(pvpLevelDescriptor);
					}
					break;
					
				case "coop_levels":
					foreach (XmlNode level in childNode.ChildNodes)
					{
						// Co-op levels use WorldTypes.SimpleMode and need all seven attributes,
						// each parsed as an int with the same 1-based index rule.
						int index = int.Parse(level.Attributes["index"].InnerText) - 1;
						int bet = int.Parse(level.Attributes["bet"].InnerText);
						int startLives = int.Parse(level.Attributes["startLives"].InnerText);
						int startMoney = int.Parse(level.Attributes["startMoney"].InnerText);
						int bronzePrise = int.Parse(level.Attributes["bronzePrise"].InnerText);
						int silverPrise = int.Parse(level.Attributes["silverPrise"].InnerText);
						int goldPrise = int.Parse(level.Attributes["goldPrise"].InnerText);
						NetworkCoopLevelDescriptor coopLevelDescriptor = new NetworkCoopLevelDescriptor(WorldTypes.SimpleMode, (LevelTypes)index, bet, startLives, startMoney, bronzePrise, silverPrise, goldPrise);
						data.coopLevels.Add(coopLevelDescriptor);
					}
					break;
					
				case "tournament":
					
					foreach (XmlNode league in childNode.ChildNodes)
					{
						TournamentLeagueDescriptor descriptor = new TournamentLeagueDescriptor();
						// The league name is upper-cased before Enum.Parse, so a lower-case name
						// in the file matches an upper-case enum member. Dictionary.Add throws if
						// two leagues resolve to the same value.
						descriptor.league = (TournamentLeague)System.Enum.Parse(typeof(TournamentLeague), league.Attributes["name"].InnerText.ToUpper());
						descriptor.firstPositionPrise = int.Parse(league.Attributes["firstPositionPrise"].InnerText);
						descriptor.secondPositionPrise = int.Parse(league.Attributes["secondPositionPrise"].InnerText);
						descriptor.thirdPositionPrise = int.Parse(league.Attributes["thirdPositionPrise"].InnerText);			
						data.tournamentData.Add(descriptor.league, descriptor);
					}
					
					break;
			}
		}
		
		return data;
	}
}
