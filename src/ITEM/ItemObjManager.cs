/*
 * Drives one item cell in the library from an ItemObjViewData record. Given null, Init hides the
 * cell and disables its input. Otherwise it shows the cell, wires its select listeners, and sets
 * the icon and a tint chosen by read state. The tint colors come from the GameManager singleton's
 * system settings. The cell needs an Image, a CanvasGroup and a CustomButton on its own
 * GameObject, plus a ClipRectToTarget for clipping.
 */
using COMDATA;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ITEM
{
    public class ItemObjManager : MonoBehaviour
    {
        [SerializeField] public GameObject Image_item_select_under;

        [SerializeField] public GameObject Image_item_select_top;
        
        [SerializeField] private GameObject _pointer;
        
        private ItemObjViewData _itemObjViewData;

        public void SetPointer(bool flg)
        {
            _pointer.SetActive(flg);
        }
        
        /// <summary>
        /// Passing null makes an empty slot: zero alpha with raycasts and interaction off keeps it
        /// invisible and unclickable, and the early return leaves the previous sprite and color as
        /// they were.
        /// </summary>
        public void Init(ItemObjViewData itemObjViewData)
        {
            _itemObjViewData = itemObjViewData;

            if (_itemObjViewData == null)
            {
                GetCanvasGroup().alpha = 0;

                GetCanvasGroup().blocksRaycasts = false;

                GetCanvasGroup().interactable = false;
                return;
            }
            
           
            
            GetCanvasGroup().alpha = 1;
            
            GetCanvasGroup().blocksRaycasts = true;
            
            GetCanvasGroup().interactable = true;
            
            // Earlier select listeners are cleared first so calling Init again does not stack
            // callbacks; the column update and the pointer placement at offset 20, 20 are then
            // added after the library handler.
            if(_itemObjViewData.TouchEvent_Lib != null)
            {
                GetCustomButton().RemoveAllAndAddListenerOnSelect(_itemObjViewData.TouchEvent_Lib);
                
                GetCustomButton().AddListenerOnSelect(() =>
                {
                    SingletonMonoBehaviour<LIB.LibraryManager>.Ins.SetColum(_itemObjViewData.Column);
                });
                
                GetCustomButton().AddListenerOnSelect(() =>
                {
                    SingletonMonoBehaviour<UtilityManager>.Ins.SetPointer(gameObject, 20, 20);
                });
            }
            
            
            
            GetComponent<Image>().sprite = _itemObjViewData.ItemData.ITEMICON;
            // Read states other than READ and NO_READ leave the current color unchanged.
            switch (_itemObjViewData.eLIBREAD)
            {
                case ELIBREAD.READ:
                    SetColoer(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster
                        .SystemColor.SystemColorEnable);
                    break;
                case ELIBREAD.NO_READ:
                    SetColoer(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster
                        .SystemColor.SystemAbilityLocked);
                    break;
            }

          
        }

        public void SetColoer(Color coloer)
        {
            GetComponent<Image>().color = coloer;
        }

        private ClipRectToTarget GetClipRectToTarget(GameObject obj) => obj?.GetComponent<ClipRectToTarget>();
        private RectTransform GetRectTransform(GameObject obj) => obj?.GetComponent<RectTransform>();

        /// <summary>
        /// A null target object sets the clip target to null through the null-conditional lookup.
        /// </summary>
        public void SetClipRectToTarget(GameObject targetObj) => GetClipRectToTarget(gameObject).target = GetRectTransform(targetObj);

        private CanvasGroup GetCanvasGroup() => GetComponent<CanvasGroup>();
        
        private CustomButton GetCustomButton() => GetComponent<CustomButton>();
        
    }
    public class ItemObjViewData
    {
        public Item ItemData;
        public int SortingOrder;
        public UnityAction TouchEvent_Lib;
        public ELIBREAD eLIBREAD;
        public int Column;
    }
}
