/*
 * Drives an EnhancedScroller grid from a Data set. LoadData swaps in the data, the cell prefab,
 * the row width and the scroller object, then reloads. The scroller then calls GetNumberOfCells,
 * GetCellViewSize and GetCellView, and each cell view shows one row. Each row that is built starts
 * a coroutine. After a short delay, it gathers the buttons under the ScrollRect content and
 * rebuilds their gamepad navigation: vertical for the enemy table and a grid otherwise. It selects
 * the first button once per load. SetColum and SelectedObject let a caller move the selection into
 * the second row.
 */
using System.Collections;
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace CALBETEC.UI.Scroll
{
    public class Controller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// The current data set. CellViewClean empties its lists when the next LoadData arrives,
        /// and its Count decides how many rows exist.
        /// </summary>
        Data _data;

        private EnhancedScroller scroller;
        private GameObject scrollerObject;
        private EnhancedScrollerCellView cellViewPrefab;
        /// <summary>
        /// Guards the one-time initial selection in the navigation coroutine. LoadData resets it,
        /// so each new data set selects its first button again.
        /// </summary>
        bool fastSelected;
        int numberOfCellsPerRow = 3;
        float CellViewSize = 60f;
        int _column;
        private void Start()
        {
            Application.targetFrameRate = 60;
            scroller.Delegate = this;
        }

        public void LoadData(Data data, EnhancedScrollerCellView enhancedScrollerCellView, int num, GameObject Scrollerobj, float cellViewSize)
        {
            // Runs before _data is replaced, so the previous set's lists are emptied. If the same
            // Data instance is passed again, its own lists are cleared here too.
            CellViewClean();
            _data = data;
            cellViewPrefab = enhancedScrollerCellView;
            numberOfCellsPerRow = num;
            scrollerObject = Scrollerobj;
            scroller = scrollerObject.GetComponent<EnhancedScroller>();
            scroller.Delegate = this;
            fastSelected = false;

            scroller.ReloadData();
            CellViewSize = cellViewSize;
        }

        #region Clean
        private void CellViewClean()
        {
            if (_data != null)
            {
                _data.magicViewDatas?.Clear();
                _data.abilityIconViewDatas?.Clear();
                _data.enemyDatas?.Clear();
                _data.amuletIconViewDatas?.Clear();
                _data.itemObjViewDatas?.Clear();
            }

            if (scroller != null)
            {
                scroller.ReloadData();
            }
        }

        void ForceObjClean()
        {
            foreach (Transform child in scrollerObject.GetComponent<ScrollRect>().content)
            {
                Destroy(child.gameObject);
            }
        }

        void CellViewSelected(RowCellView cellView)
        {
            if(cellView == null) { return; }

        }
        #endregion
        #region Scroller Function
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // Counts rows, not items. For example, Count 10 with 3 per row gives ceil(3.33) = 4
            // rows, with one item in the last row. Count 0 gives no rows.
            return Mathf.CeilToInt((float)_data.Count / numberOfCellsPerRow);
        }
        #region Cell Size Change
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row gets the same size, taken from the LibraryManager singleton.
            return SingletonMonoBehaviour<LIB.LibraryManager>.Ins.GetViewSize();
        }
        #endregion
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cellView = scroller.GetCellView(cellViewPrefab) as CellView;
            // dataIndex is a row index, so this is the row's first item. Row 2 with 3 per row
            // starts at item 6, and the view is named "Cell 6 to 8".
            var dataIdx = dataIndex * numberOfCellsPerRow;
            cellView.name = "Cell " + (dataIdx).ToString() + " to " + (dataIdx + numberOfCellsPerRow - 1).ToString();
            cellView.SetData(ref _data, dataIdx);
            // One navigation rebuild is scheduled for every row created, so a single reload queues
            // several overlapping coroutines.
            StartCoroutine(GetActiveCellsAndButtons(_data.eTABLE_TYPE));


            return cellView;
        }
        #endregion

        #region Button Navigation

        private List<GameObject> _libraryObject = new List<GameObject>();

        private List<Button> _libraryAllObject = new List<Button>();


        private void GetActiveButtons(GameObject parent, List<Button> buttonsList)
        {
            // Only buttons that are direct children of active rows are kept, and each needs a
            // CanvasGroup marked interactable. Buttons without a CanvasGroup are left out.
            foreach (Transform child in parent.GetComponent<ScrollRect>().content)
            {
                var cell = child.gameObject;
                if (cell.activeSelf)
                {
                    foreach (Transform slot in cell.transform)
                    {
                        Button button = slot.GetComponent<Button>();
                        if (button != null && button.gameObject.activeSelf && button.gameObject.GetComponent<CanvasGroup>() != null && button.gameObject.GetComponent<CanvasGroup>().interactable == true)
                        {
                            buttonsList.Add(button);
                        }
                    }
                }
            }
        }

        private void GetAllButtons(GameObject parent, List<Button> buttonsList)
        {
            foreach (Transform child in parent.GetComponent<ScrollRect>().content)
            {
                Button button = child.GetComponent<Button>();
                if (button != null)
                {
                    buttonsList.Add(button);
                }
            }
        }

        IEnumerator GetActiveCellsAndButtons(LIB.ETABLE_TYPE eTABLE_TYPE)
        {
            yield return new WaitForSeconds(0.1f);
            _libraryAllObject.Clear();
            GetAllButtons(scrollerObject, _libraryAllObject);
            if (0 < _libraryAllObject.Count)
            {
                Debug.Log("_libraryAllObject.Count :"+_libraryAllObject.Count);
                SelectableUtility.SetCleanNavigation(_libraryAllObject);
            }
            // The list is not cleared before this call. It now holds the row-level buttons from
            // GetAllButtons followed by the active slot buttons, and navigation is built over
            // both.
            GetActiveButtons(scrollerObject, _libraryAllObject);
            if (0 < _libraryAllObject.Count)
            {
                Debug.Log("_libraryAllObject.Count :"+_libraryAllObject.Count);
                // Enemy rows navigate as a single vertical column. Every other table navigates as
                // a grid numberOfCellsPerRow wide. Both are clamped at the edges.
                if (eTABLE_TYPE == LIB.ETABLE_TYPE.Enemy)
                {
                    SelectableUtility.SetVerticalNavigation(_libraryAllObject, SelectableUtility.SelectionWrapMode.Clamp, 1);
                }
                else
                {
                    SelectableUtility.SetGridNavigationSideToSide(_libraryAllObject, numberOfCellsPerRow, SelectableUtility.SelectionWrapMode.Clamp);
                }
                if (!fastSelected)
                {
                    // Takes the first Button inside the cell at data index 0. fastSelected then
                    // stops later coroutines from moving the selection back there.
                    var button = scroller.GetCellViewAtDataIndex(0).GetComponentsInChildren<Button>();
                    //make the initial button selected
                    AudioManager.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                    button[0].Select();
                    fastSelected = true;
                }
            }
        }
        private Button GetButton(GameObject obj)
        {
            return obj?.GetComponent<Button>();
        }

        public void SelectedObject()
        {
            List<Button> selectables = new List<Button>();
            GetActiveButtons(scrollerObject, selectables);
            // The target skips one full row and adds the column. With 3 per row and _column 1,
            // index 4 is selected, the second button of the second row. With fewer buttons than
            // that, the first one is selected.
            if (selectables.Count > numberOfCellsPerRow + _column)
            {
                selectables[numberOfCellsPerRow + _column].Select();
            }
            else
            {
                selectables[0].Select();
            }

        }

        #endregion

        public void SetColum(int i)
        {
            _column = i;
        }
    }

    public class Data
    {
        public LIB.ETABLE_TYPE eTABLE_TYPE;
        public SmallList<MagicCommandManager.MagicViewData> magicViewDatas;
        public SmallList<ABILITYICON.AbilityIconViewData> abilityIconViewDatas;
        public SmallList<AMURETICON.AmuletIconViewData> amuletIconViewDatas;
        public SmallList<ITEM.ItemObjViewData> itemObjViewDatas;
        public SmallList<LIB.LibEnemyNamePanelManager_In> enemyDatas;
        /// <summary>
        /// Total item count for the table. It is divided by the row width to get the number of
        /// rows.
        /// </summary>
        public int Count;
        public GameObject MaskView;

    }
}
