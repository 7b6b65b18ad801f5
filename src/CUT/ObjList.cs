/*
 * Serializable record for one cut-scene object. It links a step's BSEQ and behavior type to its
 * GameObject, shadow and light, plus per-object flags.
 */
using UnityEngine;
using CHAR;

namespace CUT
{
    [System.Serializable]
    public class ObjList
    {
        public int BSEQ;
        public EBHAVIORTYPE eBHAVIORTYPE;
        public EOBJIDTYPE OBJIDTYPE;
        public int ID;
        public string NAME;
        public GameObject OBJ;
        public EOBJTYPE OBJTYPE;
        public bool STAYFLG;//BSEQで異なるOBJ
        public bool RIDERFLG;//キャラだけに適応
        public GameObject SHADOW;
        public string TRIGGER;
        public bool UTSUWA; // moveする度に0にリセット
        public bool ENVFXYFLG;
        public GameObject LIGHT;
        public bool BG_STAY;
    }
}
