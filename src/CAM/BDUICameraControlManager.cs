/*
 * Puts the UI into a camera-pan mode and takes it back out. StartCameraControl stores the caller's
 * settings, makes the listed UI objects selectable, and swaps which pan button is interactable. It
 * then routes both the end button and a bottom-right shortcut to ClosePanEvent. ClosePanEvent
 * swaps the buttons back, raises the caller's end event, returns focus and clears the end button's
 * listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CAM
{
    public class BDUICameraControlManager : SingletonMonoBehaviour<BDUICameraControlManager>
    {
        [SerializeField]
        GameObject _buttonPanStart;
        [SerializeField]
        GameObject _buttonPanEnd;
        /// <summary>
        /// Set by StartCameraControl; ClosePanEvent reads it for the end event and focus target,
        /// and skips both while it is null.
        /// </summary>
        BDUICameraControlManager_In _bDUICameraControlManager_In;

        /// <summary>
        /// 選択可能にするUIオブジェクト
        /// </summary>
        [SerializeField]
        System.Collections.Generic.List<EUIOBJ> AccseceUIOBJs;

        public void StartCameraControl(BDUICameraControlManager_In bDUINavigateManager_In)
        {
            _bDUICameraControlManager_In = bDUINavigateManager_In;
            NaviScreenControl(true);
            // Only one pan button is interactable at a time; ClosePanEvent reverses this pair.
            _buttonPanStart.GetComponent<CanvasGroup>().interactable = false;
            _buttonPanEnd.GetComponent<CanvasGroup>().interactable = true;
            // Replacing rather than adding listeners keeps repeated starts from stacking
            // ClosePanEvent calls.
            _buttonPanEnd.GetComponent<Button>().RemoveAllAndAddListener(() =>
            {
                ClosePanEvent();
            });
            // Clearing first leaves the back shortcut as the only shortcut shown during panning.
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonPanEnd, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
                    false, false, "", false, false, false, 1f, () =>
                    {
                        ClosePanEvent();
                    }, false, false);
        }

        /// <summary>
        /// Prefers a Button on the object itself, falling back to the first one found among its
        /// children.
        /// </summary>
        private Button GetObjButton(GameObject obj)
        {
            if(obj.GetComponent<Button>() != null) return obj.GetComponent<Button>();
            return obj.GetComponentInChildren<Button>();
        }

        public void ClosePanEvent()
        {
            _buttonPanStart.GetComponent<CanvasGroup>().interactable = true;
            _buttonPanEnd.GetComponent<CanvasGroup>().interactable = false;
            //カメラ操作終了のイベント
            if(_bDUICameraControlManager_In != null && _bDUICameraControlManager_In.EndEvent != null) _bDUICameraControlManager_In.EndEvent.Invoke();
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
            // Selects the caller's target so navigation resumes there.
            if(_bDUICameraControlManager_In != null) EventSystem.current.SetSelectedGameObject(_bDUICameraControlManager_In.EventSystemTarget);
            //閉じるボタンのリスナーを削除
            _buttonPanEnd.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        /// <summary>
        /// パン開始ボタンのゲームオブジェクト
        /// </summary>
        /// <returns></returns>
        public GameObject GetPanButtonObject()
        {
            return _buttonPanStart;
        }

        /// <summary>
        /// ナビゲーション操作をシーン側で選択項目にできない項目を設定する
        /// </summary>
        private void NaviScreenControl(bool Flg)
        {
            GameObject OBJ = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
            if(OBJ != null)
            {
                foreach (EUIOBJ eobj in AccseceUIOBJs)
                {
                    GameObject UIobj = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(eobj);
                    // Checks only the screen's own active flag, so an object missing from
                    // BDUIManager is skipped. Nothing changes when the screen object is null.
                    if(UIobj != null && OBJ.activeSelf)
                    {
                        UIobj.GetComponent<CanvasGroup>().interactable = Flg;
                        UIobj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Caller-supplied settings for one pan session; either field may be left null.
    /// </summary>
    public class BDUICameraControlManager_In
    {
        public UnityEvent EndEvent;
        /// <summary>
        /// フォーカスを戻すターゲットゲームオブジェクト
        /// </summary>
        public GameObject EventSystemTarget;
    }
}
