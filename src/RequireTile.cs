/*
 * Holds one collection target with its goal and progress; remain is the goal minus what has been
 * collected.
 */
using UnityEngine;
using ixroRex;

public class RequireTile
{
    public EnumManager.EmotionType tileType;
    public int requireTile;
    public int collectedTile;

    public int remain
    {
        get
        {
            return requireTile - collectedTile;
        }
    }
}
