/*
 * Declares an asset listing unique items. Each entry links an EUNIQUITEMID to an EAMULETID and to
 * data made of a quest ID, a floor number and a Vector2 named Adrees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QUEST;
using AMULET;
using UNIQUE;

namespace UNIQUE
{
    [CreateAssetMenu(fileName = "UniqueItem", menuName = "Masters/UniqueItem")]
    public class UniqueItemMaster : ScriptableObject
    {
        public List<UniqueItem> UniquItems = new List<UniqueItem>();
    }

    [Serializable]
    public class UniqueItem
    {
        public EUNIQUITEMID ID;
        public UniqueItemData UniqueItemData;
        public EAMULETID eAMULETID;
    }

    [Serializable]
    public class UniqueItemData
    {
        public EQUESTID QuestID;
        public int Floor;
        public Vector2 Adrees;
    }
}
