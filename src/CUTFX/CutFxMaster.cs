/*
 * Asset listing cut effects; each entry ties an EFXID and a name to an effect GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CUTFX
{

    [CreateAssetMenu(fileName = "CutFx", menuName = "Masters/CutFx", order = 0)]
    public class CutFxMaster : ScriptableObject
    {
        public List<CutFx> CFXs = new List<CutFx>();
    }


    [System.Serializable]
    public class CutFx
    {
        public EFXID ID;
        public string NAME;
        public GameObject FXOBJ;



        /// <summary>
        /// Shallow copy: the clone shares the same FXOBJ reference and NAME string.
        /// </summary>
        public CutFx Clone()
        {
            return this.MemberwiseClone() as CutFx;
        }
    }
}
