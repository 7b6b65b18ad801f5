/*
 * Serializable master data stored as a ScriptableObject asset. It holds per-character lists of
 * ability IDs and icon link records. Each link record pairs an integer MatrixID with directional
 * ways, and each way points to another integer LinkMatrixID. StatusCondition pairs a value type
 * with an integer VALUE.
 */
using CHAR;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ABILITYTABLE
{
    [CreateAssetMenu(fileName = "AbilityTable", menuName = "Masters/AbilityTable", order = 0)]
    public class AbilityTableMaster : ScriptableObject
    {
        public List<AbilityTable> ABILITYTABLES = new List<AbilityTable>();
        public List<AbilityIconLinkData> LinkDatas;
    }

    [Serializable]
    public class AbilityTable
    {
        public ECHARAID CHARAID;
        public List<ABILITY.EABILITID> ABILITYs;
    }




    [Serializable]
    public class AbilityIconLinkData
    {
        public int MatrixID;
        public List<AbilityLinkWay> LinkWays;
    }

    [Serializable]
    public class AbilityLinkWay
    {
        public ABILITY.EABILITYICONWAY Way;
        public int LinkMatrixID;
    }

    [Serializable]
    public class StatusCondition
    {
        public COMDATA.EVALUTYPE ID;
        public int VALUE;
    }

}
