/*
 * Builds the on-screen shortcut hints from clones of _shortCutPrefab. Each clone is parented under
 * one of four corner panels, the talk area, or next to a source object. Corner and replace clones
 * are recorded in lists so ClearShortCut can destroy them. Hints come from three sources: a live
 * ButtonIndicatorController (SetConsole, then SetConvert), per-screen tables in GameManager's
 * systemVariableMaster (SetScreen, SetScreenCut), or a list passed by the caller (SetShorcut).
 * When a bottom-right hint is added on a Switch device, CheckAB may reorder the siblings.
 * SetRestNP turns the top panels' grid layout off or on.
 */
using CALBETEC;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CALBETEC.UI
{
    public class ShortCutUIManager : SingletonMonoBehaviour<ShortCutUIManager>
    {

        /// <summary>
        /// Template cloned for every hint. It must carry a ShortCutIconManager, and the OPTION path
        /// also uses its CanvasGroup.
        /// </summary>
        [SerializeField] GameObject _shortCutPrefab;
        [SerializeField] GameObject _topPanel_L;
        [SerializeField] GameObject _topPanel_R;
        [SerializeField] GameObject _bottomPnale_L;
        [SerializeField] GameObject _bottomPanel_R;
        [SerializeField] GameObject _bottomTalk;
        /// <summary>
        /// Each list tracks the clones in one panel so ClearShortCut can destroy them. The lists
        /// are public, so other code can read or change them.
        /// </summary>
        public List<GameObject> Top_L_Buttons;
        public List<GameObject> Top_R_Buttons;
        public List<GameObject> Bottom_L_Buttons;
        public List<GameObject> Bottom_R_Buttons;
        GameObject _checkABtmp;


        //特殊ボタン（入力の代わりにボタンのあるもの）
        public List<GameObject> ReplaceButtons;

        /// <summary>
        /// Indicator that is shown when a TALK hint is placed and hidden by ClearShortCut.
        /// </summary>
        [SerializeField]
        GameObject TalkNext;



        /// <summary>
        /// Destroys every tracked clone and empties each list. Null entries, already destroyed
        /// elsewhere, are skipped. Unity's Destroy takes effect at the end of the frame, so the
        /// objects still exist for the rest of this frame.
        /// </summary>
        public void ClearShortCut()
        {
            Debug.Log("---ClearShortCut通過");

            foreach (var obj in Top_L_Buttons)
            {
                if(obj != null)
                {
                    Destroy(obj);
                }
            }
            Top_L_Buttons.Clear();

            foreach (var obj in Top_R_Buttons)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            Top_R_Buttons.Clear();
            foreach (var obj in Bottom_R_Buttons)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            Bottom_R_Buttons.Clear();

            foreach (var obj in Bottom_L_Buttons)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            Bottom_L_Buttons.Clear();


            foreach (var obj in ReplaceButtons)
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
            ReplaceButtons.Clear();


            // Talk clones are not kept in a list, so every child of the talk area is destroyed
            // instead. OPTION-layout clones are in no list and are not removed here.
            foreach(Transform obj in _bottomTalk.transform)
            {
                Destroy(obj.gameObject);
            }
            TalkNext.SetActive(false);
        }

        /// <summary>
        /// Prepares the source object and hands off to SetConvert. A CanvasGroup is added if
        /// missing, because these steps and the replace path in SetConvert read it. Unless show is
        /// set, the source becomes fully transparent and its raycast blocking follows blockRaycast,
        /// so the clone takes its place visually.
        /// </summary>
        public GameObject SetConsole(GameObject obj, ESHORTCUTLAYOUT eSHORTCUTLAYOUT, string shortcutname = "", bool replaceflg = false, bool blockRaycast = false, string name ="",  bool hold = false, bool show = false, bool holdblink = false, float size = 1.0f, UnityEngine.Events.UnityAction bA = null, bool absBA = false, bool ForceFlameflg = false)
        {
            GameObject cloneObj = null;
            UnityEngine.Debug.Log("SetConsole");
            if (obj.GetComponent<CanvasGroup>() == null)
            {
                obj.AddComponent<CanvasGroup>();
            }

            if (!show)
            {
                obj.GetComponent<CanvasGroup>().alpha = 0;
                obj.GetComponent<CanvasGroup>().blocksRaycasts = blockRaycast;
            }

            // absFlg is true when a click action is given or absBA is set. It is ORed with
            // ForceFlameflg and passed into ShortCutIconManager.Initialize as the last argument.
            bool absFlg =false;
            if (bA != null || absBA)
            {
                absFlg = true;
            }


            cloneObj = SetConvert(obj, eSHORTCUTLAYOUT, shortcutname, replaceflg,name,hold,holdblink,size,absFlg || ForceFlameflg);

            // With a click action, the source stops being interactable and the clone's Button
            // receives bA through RemoveAllAndAddListener, so the clone is what gets clicked.
            if (bA != null )
            {
                 obj.GetComponent<CanvasGroup>().interactable = false;
                GetButton(cloneObj).RemoveAllAndAddListener(bA);

                // The device string is matched case-insensitively against "Keyboard". On keyboard
                // the clone also calls SetBGImage. When bA and ForceFlameflg are both given, it is
                // called twice.
                if (SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains(
                                        "Keyboard", StringComparison.OrdinalIgnoreCase))
                {
                    cloneObj.GetComponent<ShortCutIconManager>().SetBGImage();
                }
            }


            if (ForceFlameflg && SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains(
                                        "Keyboard", StringComparison.OrdinalIgnoreCase))
            {
                cloneObj.GetComponent<ShortCutIconManager>().SetBGImage();
            }



            return cloneObj;
        }




        private Button GetButton(GameObject obj)
        {
            return obj?.GetComponent<Button>();
        }


        /// <summary>
        /// The clone takes its action and override key from the source's ButtonIndicatorController,
        /// so the source must have one. The name argument is appended to the clone's name.
        /// </summary>
        public GameObject SetConvert(GameObject obj, ESHORTCUTLAYOUT eSHORTCUTLAYOUT, string shortcutname = "", bool replaceflg = false, string name = "", bool hold = false, bool holdblink = false, float size = 1.0f,bool ba = false)
        {
            GameObject cloneObj = Instantiate(_shortCutPrefab);
            cloneObj.name = cloneObj.name + name;
            cloneObj.GetComponent<ShortCutIconManager>().Initialize(
                obj.GetComponent<ButtonIndicatorController>().GetAction(), shortcutname, hold, holdblink, obj.GetComponent<ButtonIndicatorController>().GetOverRideKey(),size,ba);

            Debug.Log("SetConvert1");
            if (replaceflg)
            {
                // The replace path reads the source's CanvasGroup without adding one. SetConsole
                // guarantees it exists, but direct callers must provide it.
                obj.GetComponent<CanvasGroup>().blocksRaycasts = true;

                // OPTION: the clone sits beside the source under the same parent, at the
                // configured icon offset. The parent's OptionButtonManager hides its own icon. The
                // clone is not tracked.
                if (eSHORTCUTLAYOUT == ESHORTCUTLAYOUT.OPTION)
                {
                    cloneObj.transform.SetParent(obj.transform.parent.transform);
                    obj.transform.parent.GetComponent<OptionButtonManager>().HideIcon();

                    cloneObj.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.OptionButtonPrm.IconOffset;
                }
                else
                {
                    // Parenting to the source and zeroing localPosition puts the clone exactly on
                    // the source. SetParent keeps world position by default, so moving it to the
                    // source's parent keeps it there.
                    cloneObj.transform.SetParent(obj.transform);
                    cloneObj.transform.localPosition = Vector3.zero;
                    cloneObj.transform.SetParent(obj.transform.parent);
                    ReplaceButtons.Add(cloneObj);
                }

            }
            else
            {
                // Without replace, the layout selects the panel. SetParent keeps the prefab's
                // world position, and the panel's layout group, if any, does the arranging.
                switch (eSHORTCUTLAYOUT)
                {
                    case ESHORTCUTLAYOUT.TOP_L:
                        cloneObj.transform.SetParent(_topPanel_L.transform);
                        Top_L_Buttons.Add(cloneObj);
                        break;
                    case ESHORTCUTLAYOUT.TOP_R:

                        cloneObj.transform.SetParent(_topPanel_R.transform);
                        Top_R_Buttons.Add(cloneObj);

                        break;
                    case ESHORTCUTLAYOUT.BOTTOM_L:
                        cloneObj.transform.SetParent(_bottomPnale_L.transform);
                        Bottom_L_Buttons.Add(cloneObj);
                        break;
                    case ESHORTCUTLAYOUT.BOTTOM_R:

                        cloneObj.transform.SetParent(_bottomPanel_R.transform);
                        Bottom_R_Buttons.Add(cloneObj);

                        // Reordering only makes sense once at least two bottom-right hints exist.
                        // CheckAB reads index 1.
                        if (Bottom_R_Buttons.Count() > 1)
                        {
                            CheckAB();
                        }
                        break;
                    case ESHORTCUTLAYOUT.OPTION:

                        // OPTION without replace: the clone neither takes clicks nor blocks
                        // raycasts, and it is not added to any list.
                        cloneObj.GetComponent<CanvasGroup>().interactable = false;
                        cloneObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
                        cloneObj.transform.SetParent(obj.transform.parent.transform);
                        cloneObj.transform.localPosition = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.OptionButtonPrm.IconOffset;
                        
                        break;

                    case ESHORTCUTLAYOUT.TALK:

                        // TALK: the clone's icon is hidden and it is placed at (0, -600) in the
                        // talk area. TalkNext is then shown.
                        cloneObj.GetComponent<ShortCutIconManager>().HideIcon();
                        cloneObj.transform.SetParent(_bottomTalk.transform);
                        cloneObj.transform.localPosition = new Vector3(0, -600);
                        TalkNext.SetActive(true);

                        break;
                }
            }


            return cloneObj;
        }




        /// <summary>
        /// Runs only when the device string contains "switch", in any case. For every bottom-right
        /// entry reporting IsAbutton, the entry at index 1 is moved to the front. For example, with
        /// entries [B, A], the A entry becomes the first sibling. The moved entry is always index
        /// 1, whichever entry matched.
        /// </summary>
        void CheckAB()
        {
            if(SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("switch", StringComparison.OrdinalIgnoreCase))
            {
                foreach (var obj in Bottom_R_Buttons)
                {
                    if (obj == null)
                        continue;

                    if (obj.GetComponent<ShortCutIconManager>().IsAbutton())
                    {
                        Bottom_R_Buttons[1].transform.SetAsFirstSibling();

                    }
                }
            }
        }







        //スクショ用
        public void SetScreenCut(COMDATA.ESCREENCUT eSCREENCUT)
        {

            // Count checks that a table entry exists before Find, and only the first entry for
            // this screen cut is used. Top hints go to the top-left panel and bottom hints to the
            // bottom-right panel.
            if (SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ShortCutUiPrm.ScreenCutShortCuts.Count(s => s.SCREENCUT == eSCREENCUT) > 0)
            {
                var shortcut = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ShortCutUiPrm.ScreenCutShortCuts.Find(s => s.SCREENCUT == eSCREENCUT);

                shortcut.TopShortCuts.ForEach(t =>
                {
                    GameObject cloneObj = Instantiate(_shortCutPrefab);
                    cloneObj.transform.SetParent(_topPanel_L.transform);
                    // The label is looked up in the INPUT string table by the entry's eNAME.
                    // Screen-cut hints always use no override key and size 1.
                    cloneObj.GetComponent<ShortCutIconManager>().Initialize(t.INPUT, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, t.eNAME.ToString()), false,false,Controller.ControllerObjectBase.ActionKeyName.None,1.0f,false);
                    Top_L_Buttons.Add(cloneObj);


                });
                shortcut.BottomShortCuts.ForEach(t =>
                {
                    GameObject cloneObj = Instantiate(_shortCutPrefab);
                    cloneObj.transform.SetParent(_bottomPanel_R.transform);
                    cloneObj.GetComponent<ShortCutIconManager>().Initialize(t.INPUT, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, t.eNAME.ToString()), false,false,Controller.ControllerObjectBase.ActionKeyName.None,1.0f,false);
                    Bottom_R_Buttons.Add(cloneObj);

                    if (Bottom_R_Buttons.Count() > 1)
                    {
                        CheckAB();
                    }

                });

            }

        }

        /// <summary>
        /// Works like SetScreenCut but is keyed by ESCREEN, and it passes each entry's own override
        /// key and size.
        /// </summary>
        public void SetScreen(COMDATA.ESCREEN eSCREEN)
        {

            if (SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ShortCutUiPrm.ScreenShortCuts.Count(s => s.SCREEN == eSCREEN) > 0)
            {
                var shortcut = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ShortCutUiPrm.ScreenShortCuts.Find(s => s.SCREEN == eSCREEN);

                shortcut.TopShortCuts.ForEach(t =>
                {
                    GameObject cloneObj = Instantiate(_shortCutPrefab);
                    cloneObj.transform.SetParent(_topPanel_L.transform);
                    cloneObj.GetComponent<ShortCutIconManager>().Initialize(t.INPUT, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, t.eNAME.ToString()),false, false, t.OverRidekeyName,t.size);
                    Top_L_Buttons.Add(cloneObj);


                });
                shortcut.BottomShortCuts.ForEach(t =>
                {
                    GameObject cloneObj = Instantiate(_shortCutPrefab);
                    cloneObj.transform.SetParent(_bottomPanel_R.transform);
                    cloneObj.GetComponent<ShortCutIconManager>().Initialize(t.INPUT, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, t.eNAME.ToString()),false, false, t.OverRidekeyName, t.size);
                    Bottom_R_Buttons.Add(cloneObj);

                    if (Bottom_R_Buttons.Count() > 1)
                    {
                        CheckAB();
                    }

                });

            }

        }



        /// <summary>
        /// Places each entry by its own layout and does not call CheckAB. An entry whose layout is
        /// not one of the four corners still gets initialised, but stays at the scene root and is
        /// not tracked.
        /// </summary>
        public void SetShorcut(List<SYS.ScreenShortCutData> shortcutDatas)
        {
            shortcutDatas.ForEach(t =>
            {
                GameObject cloneObj = Instantiate(_shortCutPrefab);

                switch (t.eSHORTCUTLAYOUT)
                {
                    case ESHORTCUTLAYOUT.TOP_L:
                        cloneObj.transform.SetParent(_topPanel_L.transform);
                        Top_L_Buttons.Add(cloneObj);
                        break;
                    case ESHORTCUTLAYOUT.TOP_R:

                        cloneObj.transform.SetParent(_topPanel_R.transform);
                        Top_R_Buttons.Add(cloneObj);
                        break;
                    case ESHORTCUTLAYOUT.BOTTOM_L:
                        cloneObj.transform.SetParent(_bottomPnale_L.transform);
                        Bottom_L_Buttons.Add(cloneObj);
                        break;
                    case ESHORTCUTLAYOUT.BOTTOM_R:

                        cloneObj.transform.SetParent(_bottomPanel_R.transform);
                        Bottom_R_Buttons.Add(cloneObj);
                        break;
                }
                cloneObj.GetComponent<ShortCutIconManager>().Initialize(t.INPUT, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, t.eNAME.ToString()),false, false, t.OverRidekeyName, t.size);


            });
        }



        //残り人数の表示
        public void SetRestNP(bool flg)
        {
            
            // When true, the grid layouts are switched off and every top-left child is pinned to
            // (-350, 0) and every top-right child to (+215, 0), so the children in each panel
            // overlap at one spot. When false, the grids are re-enabled and arrange the children
            // again.
            if (flg)
            {
                _topPanel_L.GetComponent<GridLayoutGroup>().SetEnable(false);
                _topPanel_R.GetComponent<GridLayoutGroup>().SetEnable(false);

                foreach (Transform obj in _topPanel_L.transform)
                {
                    obj.localPosition = new Vector3(-350, 0);
                }
                foreach (Transform obj in _topPanel_R.transform)
                {
                    obj.localPosition = new Vector3(+215, 0);
                }
            }
            else
            {
                _topPanel_L.GetComponent<GridLayoutGroup>().SetEnable(true);
                _topPanel_R.GetComponent<GridLayoutGroup>().SetEnable(true);
            }
        }
    }
}
