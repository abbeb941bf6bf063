/*
 * Lazily creates one WorldDescriptor per WorldTypes value and returns the cached one on later
 * calls, so each world's mission cache is built once.
 */
using System.Collections.Generic;

class WorldsDescriptorCollection
{
    Dictionary<WorldTypes, WorldDescriptor> worlds = new Dictionary<WorldTypes, WorldDescriptor>();

    public WorldDescriptor GetWorldDescriptor(WorldTypes worldType)
    {
        if (worlds.ContainsKey(worldType))
            return worlds[worldType];
        else
        {
            worlds.Add(worldType, new WorldDescriptor(worldType));
            return worlds[worldType];
        }
    }

}
