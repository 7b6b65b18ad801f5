/*
 * Plain data for one amulet icon, filled by callers and read and updated by AmuletIconManager.
 */
using UnityEngine;
using AM;
using LIB;
using UnityEngine.Events;
using AMULET;
namespace AMURETICON
{
    public class AmuletIconViewData
    {
        public int No;
        public AMULET.Amulet AmuletData;
        public EABILITYICONSTATUS Status;
        public EVIEW_MODE eVIEW_MODE;
        public UnityEvent OnMouseEvent;
        public string Desc;
        /// <summary>
        /// The value -1 tells Init to leave child canvas sorting unchanged.
        /// </summary>
        public int SortingOrder = -1;
        public bool Active = true;
        //ライブラリ用
        public UnityAction TouchEvent_Lib;

        public COMDATA.ELIBREAD eLIBREAD;
        public int Column;  // ライブラリで使う用

    }



}
