/*
 * Fills one row of an EnhancedScroller list, in which each row shows several icons side by side.
 * CellView.SetData picks the data list that matches the table type and spreads consecutive
 * entries, starting at startingIndex, across the row's slot views for that type. It writes each
 * entry's column number back into that entry. RowCellView is a separate slot view that only shows
 * or hides its container depending on whether data is present.
 */
using UnityEngine;
using UnityEngine.UI;

using ABILITYICON;
using AMURETICON;
using ITEM;
using LIB;

namespace CALBETEC.UI
{
    public class CellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
    {
        /// <summary>
        /// Each array holds the slot views for one table type, and its length sets how many entries
        /// one row consumes.
        /// </summary>
        public MagicCommandManager[]     rowCellViews;
        public AbilityIconManager[]      rowCellViews_Abi;
        public AmuletIconManager[]       rowCellViews_Amu;
        public ItemObjManager[]          rowCellViews_item;
        public LibEnemyNamePanelManager[] rowCellViews_enemy;


        public void SetData(ref Scroll.Data data, int startingIndex)
        {
            // A table type with no case leaves the row as it was.
            switch (data.eTABLE_TYPE)
            {
                case ETABLE_TYPE.Magic:
                    SetData_Mag(ref data, startingIndex);
                    break;
                case ETABLE_TYPE.Ability:
                     SetData_Abi(ref data, startingIndex);
                    break;
                case ETABLE_TYPE.Amulet:
                     SetData_Amu(ref data, startingIndex);
                    break;
                case ETABLE_TYPE.Enemy:
                     SetData_Ene(ref data, startingIndex);
                    break;
                case ETABLE_TYPE.Item:               
                     SetData_Item(ref data, startingIndex);
                    break;                
            }
        }
     
        public void SetData_Mag (ref Scroll.Data data, int startingIndex)
        {            
            // Every slot reads an entry, so the list must hold at least startingIndex plus the
            // slot count. For example, with 4 slots and startingIndex 8, entries 8 to 11 fill
            // columns 0 to 3.
            for (int i = 0; i < rowCellViews.Length; i++)
            {
                var dataIndex = startingIndex + i;

                // Null entries are allowed. They skip the column write but are still passed to
                // Init along with the mask view.
                if(data.magicViewDatas[dataIndex] != null) {
                    data.magicViewDatas[dataIndex].Column = i;
                }
                rowCellViews[i].Init(data.magicViewDatas[dataIndex], data.MaskView);
            }
        }
     
        public void SetData_Abi (ref Scroll.Data data, int startingIndex)
        {            
            for (int i = 0; i < rowCellViews_Abi.Length; i++)
            {
                var dataIndex = startingIndex + i;

                if(data.abilityIconViewDatas[dataIndex] != null) {
                    data.abilityIconViewDatas[dataIndex].Column = i;
                }
                rowCellViews_Abi[i].Init(data.abilityIconViewDatas[dataIndex], data.MaskView);
            }
        }
     
        public void SetData_Amu (ref Scroll.Data data, int startingIndex)
        {            
            for (int i = 0; i < rowCellViews_Amu.Length; i++)
            {
                var dataIndex = startingIndex + i;

                if(data.amuletIconViewDatas[dataIndex] != null) {
                    data.amuletIconViewDatas[dataIndex].Column = i;
                }
                rowCellViews_Amu[i].Init(data.amuletIconViewDatas[dataIndex], data.MaskView);
            }
        }

        public void SetData_Ene (ref Scroll.Data data, int startingIndex)
        {            
            for (int i = 0; i < rowCellViews_enemy.Length; i++)
            {
                int dataIndex = startingIndex + i;

                if(data.enemyDatas[dataIndex] != null)
                {data.enemyDatas[dataIndex].Column = i;}
                // Enemy panels are set up through Initialize and receive no mask view.
                rowCellViews_enemy[i].Initialize(data.enemyDatas[dataIndex]);
            }
        }

        public void SetData_Item (ref Scroll.Data data, int startingIndex)
        {            
            for (int i = 0; i < rowCellViews_item.Length; i++)
            {
                int dataIndex = startingIndex + i;

                if(data.itemObjViewDatas[dataIndex] != null) {
                    data.itemObjViewDatas[dataIndex].Column = i;
                }
                // Item views, like enemy panels, receive no mask view.
                rowCellViews_item[i].Init(data.itemObjViewDatas[dataIndex]);
            }
        }

    }



    public class RowCellView : MonoBehaviour
    {
        public GameObject container;
        public Text text;

        public void SetData(MagicCommandManager.MagicViewData data)
        {
            // The container is shown only when data is present.
            container.SetActive(data != null);
        }

    }
}
