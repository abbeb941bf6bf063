/*
 * Plain data holder for one level: lives, starting money, default wave count, map size, and lists
 * of bastions, back objects, tower places, paths, waves and infinite wave blocks, each list
 * starting empty.
 */
using System.Collections.Generic;

using UnityEngine;

class MissionDescriptor
{
    public int livesCount;
    public int moneyStart;
    public int defaultWavesCount;

    public float sizeX;
    public float sizeY;

    public List<LevelBackObject> bastions = new List<LevelBackObject>();
    public List<LevelBackObject> backObjects = new List<LevelBackObject>();
    public List<LevelBackObject> towerPlaces = new List<LevelBackObject>();
    public List<WavePath> pathes = new List<WavePath>();
    public List<Wave> waves = new List<Wave>();
    public List<WavesBlock> infiniteWavesBlocks = new List<WavesBlock>();
}
