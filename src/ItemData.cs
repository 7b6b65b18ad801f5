/*
 * Serializable pair of an item id and its count.
 */
using ITEM;
using UnityEngine;
using DUN ;
using ABILITY;
using MAGIC;

[System.Serializable]
public class ItemData
{
    public EITEMID eITEMID;
    public int Number;
}
