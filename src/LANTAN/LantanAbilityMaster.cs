/*
 * A list of lantern ability definitions kept as an asset. BDUILantanManager finds an entry by ID
 * with List.Find, so if IDs repeat, the first matching entry is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANTAN
{
    [CreateAssetMenu(fileName = "LantanAbility", menuName = "Masters/LantanAbility")]
    public class LantanAbilityMaster : ScriptableObject
    {
        public List<LantanAbility> lantanAbilities = new List<LantanAbility>();
    }
    [Serializable]
    public class LantanAbility
    {
        public ELANTANABILITYID ID;
        public string NAME;
        public string DESCRIPTION;
        /// <summary>
        /// Outside boss battles this is compared with the dungeon's CurrentLantan and then
        /// subtracted from it.
        /// </summary>
        public int COST;
        public Sprite ICON;
        public float EffectWait;
        public COMDATA.ECHARATYPE TARGET;
        public MAGIC.Magic AbilityMagic;
        public GameObject FX;
    }
}
