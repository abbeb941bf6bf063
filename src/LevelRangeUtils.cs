/*
 * Computes a range of levels around a given level; GetLevelRange returns level - 5 to level + 5,
 * using the first entry of ranges on both sides.
 */
using UnityEngine;

public class LevelRangeUtils
{
    const string TAG = "Unity:Deadstand:LevelRangeUtils: ";

    static int[] rangesLevels = { 10, 25, 50, int.MaxValue };
    static int[] ranges = { 5, 10, 15, 25 };

    /// <summary>
    /// Returns the first index whose bound in rangesLevels is at least level: 30 gives 2, since 10
    /// and 25 are below it.
    /// </summary>
    static int GetRangeIndex(int level)
    {
        for (int i = 0; i < rangesLevels.Length; ++i)
        {
            if (rangesLevels[i] >= level)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Example: level 12 gives 7 to 17.
    /// </summary>
    public static LevelRange GetLevelRange(int level)
    {
        int index = 0;
        LevelRange levelRange = new LevelRange(level - ranges[0], level + ranges[index]);
        if (index > 0)
        {
            int min = level - ranges[index];
            int min_index = GetRangeIndex(min);
            if (min_index == index)
            {
                levelRange.min = min;
            } else
            {
                levelRange.min = Mathf.Min(rangesLevels[index - 1] + 1, level - ranges[index - 1]);
            }
        }

        return levelRange;
    }

    public static void Test()
    {
        for (int i = 4; i <= 72; ++i)
        {
            Debug.Log(TAG + "Test: " + i + " -> " + GetLevelRange(i));
        }
    }
}
