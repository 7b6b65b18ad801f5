/*
 * Serializable data record for one cut scene: its ID, trigger conditions, character and check
 * flags, and the ordered Behavior list that CutSceneMaster's tools read and edit.
 */
using CHAR;
using System;
using System.Collections.Generic;

namespace CUT
{
    [Serializable]
    public class CutScene
    {
        public ECUTID ID;
        public string NAME;
        public EADDRES eADDRES;
        public List<CutScenesCondition> CSCs;
        public ECUTID CHAINCID;
        public bool CINEMATIC;

        public bool ONCE = true;
        public bool SKIP_OK = false;
        public ECHARAID ONLY_CHARID;
        public ECHARAID OUT_CHARID;
        public bool ITEM_CHECK = false;
        public bool LACRIMA_CHECK = false;
        public bool LANTERN_CHECK = false;
        public bool NEGATIVE = false;
        public bool TALKZOOM = true;
        public List<Behavior> BEHAVIORs = new List<Behavior>();
        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the CSCs and BEHAVIORs lists with the
        /// original.
        /// </summary>
        public CutScene Clone() { return (CutScene)MemberwiseClone(); }
    }


}
