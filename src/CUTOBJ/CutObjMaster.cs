/*
 * Asset listing cut objects; each entry ties an EOBJID and a name to a GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CUTOBJ
{

    [CreateAssetMenu(fileName = "CutObj", menuName = "Masters/CutObj", order = 0)]
    public class CutObjMaster : ScriptableObject
    {
        public List<CutObj> CFOBJ = new List<CutObj>();
    }


    [System.Serializable]
    public class CutObj
    {
        public EOBJID ID;
        public string NAME;
        public GameObject OBJ;



        /// <summary>
        /// Shallow copy: the clone shares the same OBJ reference and NAME string.
        /// </summary>
        public CutObj Clone()
        {
            return this.MemberwiseClone() as CutObj;
        }
    }
}
