/*
 * Serializable data for displaying one ability icon: the ability and its status, its draw ways,
 * view mode, library read state and grid column, its callbacks, and its scale and sorting order.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace ABILITYICON
{
    [System.Serializable]
    public class AbilityIconViewData
    {
        public int MatrixID;
        public ABILITY.Ability AbilityData;
        public EABILITYICONSTATUS Status;
        public List<ABILITY.EABILITYICONWAY> DrawWay;
        public RestManager.EVIEW_MODE eVIEW_MODE;
        public UnityAction UA;
        public UnityAction TouchEvent_Lib;
        public COMDATA.ELIBREAD eLIBREAD;
        public int Column;
        public bool NewFlg;
        public float Sale = 1f;
        public int SortingOrder = -1;
    }
}
