/*
 * Runs a modal navigate mode in which the player cycles the selection through a caller-supplied
 * list of objects. OpenNavigateMode stores the input and blacks out either the battle screen or
 * the BDUI screen. It also sets interactivity on the listed UI objects, wires the close button and
 * the left/right buttons, registers shortcuts, links the buttons horizontally with wraparound, and
 * selects the first object. SelectNextObject moves the selection by index, wrapping around at both
 * ends. CloseNaviEvent reverses the screen changes and invokes the caller's EndEvent.
 * OpenNavigateMode must run first, because the other methods read the input it stores.
 */
using CALBETEC;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using CALBETEC.UI;

namespace NAVI
{
    public class BDUINavigateManager : SingletonMonoBehaviour<BDUINavigateManager>
    {
        [SerializeField] private GameObject _openNavigate;
        [SerializeField] private GameObject _closeNavigate;

        [SerializeField] private GameObject _selectNavigate;
        [SerializeField] private GameObject _selectRightNavigate;
        [SerializeField] private GameObject _selectLeftNavigate;

        /// <summary>
        /// Stays null until OpenNavigateMode runs. SelectNextObject, RemoveNaviGate and
        /// CloseNaviEvent all dereference it.
        /// </summary>
        BDUINavigateManager_In _bDUINavigateManager_In;
        GameObject _shortCutCloseNavigate;
        GameObject _shortCutSelectNavigate;

        /// <summary>
        /// The inspector value is replaced by the caller's list every time OpenNavigateMode runs.
        /// </summary>
        [SerializeField] List<EUIOBJ> _accseceUIOBJs;

        UnityAction tempAction;

        /// <summary>
        /// While true, SelectNextObject returns without moving. TutorialStopNaviGate sets it, and
        /// CreateSelectNavigateShortCut clears it.
        /// </summary>
        private bool _stopNavigateFlg;
        private void Awake()
        {
            // Keeps the arrow buttons non-interactable until a navigate mode opens.
            EnableEnemySelect(false); //いったん消す
        }

        /// <summary>
        /// ナビゲートモードを開く処理
        /// </summary>
        public void OpenNavigateMode(BDUINavigateManager_In bDUINavigateManager_In)
        {
            _bDUINavigateManager_In = bDUINavigateManager_In;
            if (_bDUINavigateManager_In.BallteFLG)
            {
                SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle().GetComponent<BattleManager>().SwitchBlackOutPanel(true);
            }
            else
            {
                SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI().GetComponent<BDUIManager>().SwitchBlackOutPanel(true);
                // On the BDUI screen the amulet has its sorting override turned off and its order
                // set to the navigation value from the master. CloseNaviEvent restores the default
                // order.
                var amulet = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.AMULET); //お守りさんだけはね
                amulet.GetComponent<BDUIAmuletManager>().SetSortingOveride(false);
                amulet.GetComponent<Canvas>().sortingOrder = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBDUI.bDUINavigation.AmuletOrder;
            }
            _accseceUIOBJs = bDUINavigateManager_In.AccseceUIOBJs;
            // Sets the battle screen, and the listed BDUI objects, to interactable with true.
            NaviScreenControl(true);
            EnableEnemySelect(true);
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
            _closeNavigate.GetComponent<CanvasGroup>().interactable = true;
            // Replacing the listeners keeps the close button from running CloseNaviEvent more than
            // once after repeated opens.
            _closeNavigate.GetComponent<Button>().RemoveAllAndAddListener(() => CloseNaviEvent());
            _selectRightNavigate.GetComponent<ButtonIndicatorController>().SetCallback(() => SelectNextObject(true));
            _selectLeftNavigate.GetComponent<ButtonIndicatorController>().SetCallback(() => SelectNextObject(false));
            // Earlier shortcuts are cleared, so only back and select are registered while the mode
            // is open.
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_closeNavigate, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "", false, false, false, 1, () =>
            {
                CloseNaviEvent();
            });
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_selectNavigate, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECT.ToString()), false, false, "", false, false, false, 1, () =>
            {
                SelectNextObject(true);
            });
            // Links the buttons left and right in list order. Repeat wraps the last button around
            // to the first.
            _bDUINavigateManager_In.NaviObjects.Select(GetObjButton).SetHorizontalNavigation(SelectableUtility.SelectionWrapMode.Repeat, 1);
            _bDUINavigateManager_In.NaviObjects.Select(GetObjButton).SetCleanNavigation();
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();

            // With an empty list nothing is selected and the cancel sound is not changed.
            if (_bDUINavigateManager_In.NaviObjects.Count != 0)
            {
                SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                // The default slot of -1 selects the first object. Any other value is used as an
                // index; for example, slot 2 selects the third object.
                if (_bDUINavigateManager_In.slot == -1)
                {
                    GetObjButton(_bDUINavigateManager_In.NaviObjects[0]).Select();
                }
                else
                {
                    GetObjButton(_bDUINavigateManager_In.NaviObjects[_bDUINavigateManager_In.slot]).Select();
                }
            }
        }

        public void TutorialStopNaviGate(bool Flg)
        {
            _stopNavigateFlg = Flg;
        }

        /// <summary>
        /// 対象を一つNaviObjects消す処理
        /// </summary>
        public void RemoveNaviGate(int index)
        {
            // Later entries move down by one index. An index outside the list makes List.RemoveAt
            // throw.
            _bDUINavigateManager_In.NaviObjects.RemoveAt(index);
        }

        /// <summary>
        /// ナビゲート移動処理
        /// </summary>
        /// <param name="isPositiveDirection">進行方向が正か否か</param>
        private void SelectNextObject(bool isPositiveDirection)
        {

            int currentSelectedIndex = -1;
            if (_stopNavigateFlg)
            {
                return;
            }

            // 現在選択中のオブジェクトを探す
            for (int i = 0; i < _bDUINavigateManager_In.NaviObjects.Count; i++)
            {
                // The selected object is compared with the list entries themselves. If the
                // selection sits on a child Button found by GetObjButton, nothing matches and the
                // index stays -1.
                if (_bDUINavigateManager_In.NaviObjects[i] == EventSystem.current.currentSelectedGameObject)
                {
                    currentSelectedIndex = i;
                    break;
                }
            }

            if (_bDUINavigateManager_In.NaviObjects.Count > 0)
            {
                if (currentSelectedIndex != -1)
                {
                    // 次のオブジェクトを選択
                    int nextIndex;
                    if (isPositiveDirection)
                    {
                        // With 4 objects, index 3 moves forward to (3+1)%4 = 0.
                        nextIndex = (currentSelectedIndex + 1) % _bDUINavigateManager_In.NaviObjects.Count;
                    }
                    else
                    {
                        // Adding Count keeps the value from going negative. With 4 objects, index
                        // 0 moves back to (0-1+4)%4 = 3.
                        nextIndex = (currentSelectedIndex - 1 + _bDUINavigateManager_In.NaviObjects.Count) % _bDUINavigateManager_In.NaviObjects.Count;
                    }
                    EventSystem.current.SetSelectedGameObject(_bDUINavigateManager_In.NaviObjects[nextIndex]);
                }
                else
                {
                    // When nothing in the list is selected, forward jumps to the first object and
                    // backward jumps to the last.
                    if (isPositiveDirection)
                    {
                        EventSystem.current.SetSelectedGameObject(_bDUINavigateManager_In.NaviObjects[0]);
                    }
                    else
                        EventSystem.current.SetSelectedGameObject(_bDUINavigateManager_In.NaviObjects[_bDUINavigateManager_In.NaviObjects.Count - 1]);
                }

            }
            else
            {
                Debug.LogWarning("NaviObjectsリストに要素が存在しません。");
            }
        }

        CanvasGroup GetCanvasGroup(GameObject obj)
        {
            // Returns null for a null object instead of calling GetComponent on it.
            if (obj != null)
                return obj.GetComponent<CanvasGroup>();
            else return null;
        }

        void EnableEnemySelect(bool Flg)
        {
            // Only the arrows' CanvasGroup interactivity changes; their active state is not
            // touched.
            GetCanvasGroup(_selectRightNavigate).interactable = Flg;
            GetCanvasGroup(_selectLeftNavigate).interactable = Flg;
        }

        /// <summary>
        /// ボタン指定を返す
        /// </summary>
        /// <param name="obj">ボタンオブジェクト</param>
        /// <returns>返ボタンオブジェクト</returns>
        Button GetObjButton(GameObject obj)
        {
            // Prefers a Button on the object itself, otherwise the first Button found in its
            // children.
            if (obj.GetComponent<Button>() != null) return obj.GetComponent<Button>();
            return obj.GetComponentInChildren<Button>();
        }

        /// <summary>
        /// closeナビ用操作
        /// </summary>
        private void CloseNaviEvent()
        {
            // Plays the cancel sound, then undoes OpenNavigateMode's screen changes in the
            // matching order: blackout off, amulet order back to its default, option button back
            // on.
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, false, 0, 1);
            if (_bDUINavigateManager_In.BallteFLG)
            {
                SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle().GetComponent<BattleManager>().SwitchBlackOutPanel(false);
            }
            else
            {
                SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI().GetComponent<BDUIManager>().SwitchBlackOutPanel(false);
                var amulet = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.AMULET); //お守りさんだけはね
                amulet.GetComponent<BDUIAmuletManager>().SetSortingOveride(true);
                amulet.GetComponent<Canvas>().sortingOrder = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBDUI.DefaultOrderInLayerPrm.BDUIAmulet;
            }

            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
            _openNavigate.GetComponent<CanvasGroup>().interactable = true;
            _closeNavigate.GetComponent<CanvasGroup>().interactable = false;

            _bDUINavigateManager_In.NaviObjects.Select(GetObjButton).SetCleanNavigation();
            // ナビゲートが閉じたら、後始末
            if (_bDUINavigateManager_In != null)
            {
                // EndEvent may be null; the ?. operator then skips the call.
                _bDUINavigateManager_In.EndEvent?.Invoke();
            }
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();

            EnableEnemySelect(false);
            // After closing, the close button does nothing until OpenNavigateMode wires it again.
            _closeNavigate.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        Button GetButton(GameObject obj)
        {
            // Unlike GetObjButton, looks only at the object itself.
            return obj.GetComponent<Button>();
        }

        public GameObject GetOpenNaviButtonObject()
        {
            return _openNavigate;
        }
        private void NaviScreenControl(bool Flg)
        {
            // The battle screen's CanvasGroup changes only when that screen exists and is active.
            var ui = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle();
            if (ui != null && ui.activeSelf)
                ui.GetComponent<CanvasGroup>().interactable = Flg;

            ui = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
            if (ui != null)
            {
                // Both interactable and blocksRaycasts are set for each listed object, but only
                // while the BDUI screen is active.
                foreach (var temp in _accseceUIOBJs)
                {
                    var obj = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(temp);
                    if (obj != null && ui.activeSelf)
                    {
                        obj.GetComponent<CanvasGroup>().interactable = Flg;
                        obj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                    }
                }
            }
        }

        public void CreateSelectNavigateShortCut()
        {
            // Shows and enables both arrows, lifts the tutorial stop and registers the select
            // shortcut. Shortcuts that are already registered stay in place.
            _selectRightNavigate.SetActive(true);
            _selectLeftNavigate.SetActive(true);
            GetCanvasGroup(_selectRightNavigate).interactable = true;
            GetCanvasGroup(_selectLeftNavigate).interactable = true;
            TutorialStopNaviGate(false);
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_selectNavigate, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECT.ToString()), false, false, "", false, false, false, 1, () =>
            {
                SelectNextObject(true);
            });
        }
        public void CreateCloseOnlyNavigateShortCut()
        {
            // Hides both arrows and registers only the back shortcut that leads to CloseNaviEvent.
            _selectRightNavigate.SetActive(false);
            _selectLeftNavigate.SetActive(false);
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_closeNavigate, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "", false, false, false, 1, () =>
            {
                CloseNaviEvent();
            });
        }

        public void CreateCloseNavigateShortCut()
        {
            // Registers the back shortcut without changing the arrows.
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_closeNavigate, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "", false, false, false, 1, () =>
            {
                CloseNaviEvent();
            });
        }
    }
    /// <summary>
    /// The caller's settings for one navigate session: which UI objects to affect, which objects to
    /// cycle, which screen to black out, and what to run on close.
    /// </summary>
    public class BDUINavigateManager_In
    {
        public List<EUIOBJ> AccseceUIOBJs;
        public List<GameObject> NaviObjects;
        public UnityEvent EndEvent;
        public GameObject EventSystemTarget;
        public bool BallteFLG;
        /// <summary>
        /// -1 means the first object. Any other value must be a valid index into NaviObjects.
        /// </summary>
        public int slot = -1;
    }

}
