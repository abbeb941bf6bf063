/*
 * Builds an InfiniteWavesData from the XML/infinite_waves_params resource in one static call. The
 * first pvp, tournament and singleplayer elements found anywhere in the document each fill one
 * InfiniteWavesParams. Nodes and targets are paired by position in two parallel arrays.
 */
using UnityEngine;
using System.Globalization;
using System.IO;
using System.Xml;

public class InfiniteWavesParamsXMLReader : MonoBehaviour
{
	public static InfiniteWavesData Read()
	{
		InfiniteWavesData readedData = new InfiniteWavesData();
		
		TextAsset textAsset = Resources.Load("XML/infinite_waves_params") as TextAsset;
		StringReader stringReader = new StringReader(textAsset.text);
		string xmlStr = stringReader.ReadToEnd();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xmlStr);
		XmlNode pvpNode = xmlDoc.GetElementsByTagName("pvp")[0];
		XmlNode tournNode = xmlDoc.GetElementsByTagName("tournament")[0];
		XmlNode spNode = xmlDoc.GetElementsByTagName("singleplayer")[0];
		
		readedData.pvp = new InfiniteWavesParams();
		readedData.tournament = new InfiniteWavesParams();
		readedData.singlePlayer = new InfiniteWavesParams();
		// Both arrays keep the same order, so index 0 pairs the pvp node with readedData.pvp, 1
		// the tournament node and 2 the singleplayer node.
		XmlNode[] nodesToRead = { pvpNode, tournNode, spNode };
		InfiniteWavesParams[] paramsToWrite = { readedData.pvp, readedData.tournament, readedData.singlePlayer };
		for (int idx = 0; idx < nodesToRead.Length; ++idx)
		{
			XmlNode node = nodesToRead[idx];
			InfiniteWavesParams data = paramsToWrite[idx];
			foreach (XmlNode child in node.ChildNodes)
			{

				// Only the three multiplier names are read, each from the child's value attribute.
				// Other children are ignored, and a multiplier with no element keeps the float
				// default 0.
				switch (child.Name)
				{
					case "healthMultiplier":
						// The file writes a decimal point whatever the device's locale.
						data.healthMultiplier = float.Parse(child.Attributes["value"].InnerText, CultureInfo.InvariantCulture);
						break;
					case "speedMultiplier":
						data.speedMultiplier = float.Parse(child.Attributes["value"].InnerText, CultureInfo.InvariantCulture);
						break;
					case "maxSpeedMultiplier":
						data.maxSpeedMultiplier = float.Parse(child.Attributes["value"].InnerText, CultureInfo.InvariantCulture);
						break;
					default:
						break;
				}
			}
		}
		
		return readedData;
	}
}
