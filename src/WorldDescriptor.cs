/*
 * Caches a MissionDescriptor per level for one world, reading it through LevelXMLReader on first
 * request and returning the same object afterwards.
 */
using System.Collections.Generic;

class WorldDescriptor
{
    public WorldTypes worldType;
    Dictionary<LevelTypes, MissionDescriptor> missions = new Dictionary<LevelTypes, MissionDescriptor>();

    public WorldDescriptor(WorldTypes _worldType)
    {
        worldType = _worldType;
    }

    public MissionDescriptor GetLevelDescriptor(LevelTypes levelType)
    {
        if (missions.ContainsKey(levelType))
            return missions[levelType];
        else
        {
			// Tournament levels are read under the enum's zero value, so they share that world's
			// level data.
			missions.Add(levelType, LevelXMLReader.Read((worldType == WorldTypes.Tournament ? default(WorldTypes) : worldType), levelType));
            return missions[levelType];
        }
    }
}
