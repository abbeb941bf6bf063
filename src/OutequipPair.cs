/*
 * Pairs a passenger's spawn offset from its carrier with the sprite it starts with.
 */
using UnityEngine;

internal class OutequipPair
{
    public Vector2 pos;
    public string spriteName;

    public OutequipPair(Vector2 _pos, string _spriteName)
    {
        pos = _pos;
        spriteName = _spriteName;
    }
}
