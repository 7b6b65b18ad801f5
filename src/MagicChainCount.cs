/*
 * Pairs a character ID with a count; as a struct it is copied on assignment.
 */
using UnityEngine;

public struct MagicChainCount
{
    public CHAR.ECHARAID eCHARAID;
    public int Count;
}
