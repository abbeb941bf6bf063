/*
 * Plain serializable data describing one world; it holds values only and has no behaviour.
 */
using System;

[Serializable]
public class WorldDefinition
{
    public WorldTypes worldType;
    public string worldName;
    public int levelCount;
    public int starsPerLevel;
    public string spriteName;
    public string levelSpritePrefix;
    public WorldTypes nextWorld;
    public string weatherName;
    public bool comingSoon;
}
