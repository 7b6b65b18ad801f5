/*
 * Plain data holders for the library screen: per-tab UI references with layout defaults, an end
 * event, and two counters that start at zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using CALBETEC.UI;
using UnityEngine.UI;

namespace LIB
{
    [System.Serializable] 
    public class LibraryTable
    {
        public ETABLE_TYPE eTABLE_TYPE;
        public GameObject TabButton;
        public GameObject ScroollView;
        public Scrollbar scrollbar;
        public GameObject Content;
        public CellView cellView;
        /// <summary>
        /// Field initializers give new entries 10 and 60 until they are set in the Inspector.
        /// </summary>
        public int ReturnCount = 10;
        public float ItemHeight = 60;
    }

    public class LibraryManager_in
    {
        public UnityEvent EndEvent = new UnityEvent();
    }

    public class LibraryData
    {
        public int Count = 0;
        public int Total = 0;
    }
}
