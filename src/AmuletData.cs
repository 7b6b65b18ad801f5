/*
 * Serializable record of an amulet in an equip slot, with its spawned object and its effect flag.
 */
using UnityEngine;
using AMULET;

/// <summary>
/// 装備スロットのアミュレット
/// </summary>
[System.Serializable]
public class AmuletData
{
    public EAMULETID eAMULETID;
    public int Slot;
    public GameObject AmuletObject;
    // 随時効果を発動済みか
    public bool EnableFlg;
}
