/*
 * Runs the tutorial book screen. Initialized hides the status UI, builds one menu entry per saved
 * tutorial, adds the back shortcut and slides the book in; ShowBook then makes it interactive and
 * focuses the first entry or the one matching STARTID. Selecting an entry calls Touch, which marks
 * it read in the save data, shows its localized description with an optional image or prefab, and
 * scrolls the list to it. CloseScreen restores the status UI, clears shortcuts, fires EndEvent
 * once and asks GameManager to close the screen. NOT_SELECT locks the screen to the STARTID entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CALBETEC;
using CALBETEC.UI;
using UnityEngine;
using TMPro;
using COMDATA;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using CUT;
using Cysharp.Threading.Tasks;

namespace TUT
{
    public class TutorialManager : SingletonMonoBehaviour<TutorialManager>
    {
        [SerializeField] GameObject _menuContent;
        [SerializeField] GameObject _scrollView;
        [SerializeField] Scrollbar _scrollbarVertical;
        [SerializeField] GameObject _menuPanelPrefab;
        [SerializeField] GameObject _panelTutorial;
        [SerializeField] GameObject _imageTutorial;

        [SerializeField] GameObject _textTutorialDescription;
        [SerializeField] GameObject _buttonStatusTabMask;
        [SerializeField] GameObject _buttonStatusTab;
        [SerializeField] GameObject _textButtonStatusTab;
        [SerializeField] GameObject _buttonAbilityTabMask;
        [SerializeField] GameObject _buttonAbilityTab;
        [SerializeField] GameObject _textButtonAbilityTab;
        [SerializeField] GameObject _buttonClose;
        [SerializeField] GameObject _buttonRoomShift;
        [SerializeField] GameObject _textButtonClose;
        [SerializeField] GameObject _fadePanel;
        [SerializeField] GameObject _panelBook;
        [SerializeField] GameObject _ftd_book_animation;

        /// <summary>
        /// Number of entries SetMenu has created. Each entry's index is the count before it was
        /// added, and MathScrollbarPosition_nomal uses the count as the list length.
        /// </summary>
        int _datacount = 0;
        /// <summary>
        /// Options from Initialized. SetMenu, ShowBook and CloseScreen read it, so it must be
        /// stored before they run.
        /// </summary>
        TutorialManager_in _tutorialManager_in;
        private List<GameObject> _menuPanels = new List<GameObject>();
        /// <summary>
        /// ID of the entry last shown by Touch. RoomChange uses it to check whether the current
        /// prefab is a dungeon panel.
        /// </summary>
        private TUTORIALID _tUTORIALID;
        [SerializeField] GameObject _txt_title;
        GameObject _tutobj;
        /// <summary>
        /// Shortcut objects kept so SetShortCut creates each one only once and can destroy the
        /// room-change one.
        /// </summary>
        GameObject _shortCutButtonClose;
        GameObject _shortCutShiftButton;
        /// <summary>
        /// The room-shift button starts hidden, and the book starts 100 units below its rest
        /// position; Initialized tweens it up to y = 0.
        /// </summary>
        void Awake()
        {
            _buttonRoomShift.SetActive(false);
            _panelBook.transform.localPosition = new Vector3(0, -100);
        }


        /// <summary>
        /// Hides the character status panel only when GameManager returns a BDUI screen and
        /// BDUIManager has that object. ShowBDUIStatus reverses this on close.
        /// </summary>
        void HideBDUIStatus()
        {
            if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI() != null)
            {
                if (SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS) != null)
                {
                    SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS).SetActive(false);
                }
            }
        }
        void ShowBDUIStatus()
        {
            if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI() != null)
            {
                if (SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS) != null)
                {
                    SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS).SetActive(true);
                }
            }
        }

        /// <summary>
        /// The order matters: the options are stored before SetMenu reads NOT_SELECT and STARTID.
        /// The canvas stays non-interactive during the 0.05 s slide-in, until ShowBook runs in the
        /// tween's completion callback.
        /// </summary>
        public void Initialized(TutorialManager_in tutorial_in)
        {
            Debug.Log("$=> Call Initialized");

            HideBDUIStatus();
            _tutorialManager_in = tutorial_in;
            SetFade();
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
            _buttonClose.GetComponent<ButtonIndicatorController>().SetCallback(() =>
            {
                CloseScreen();
            });

            SetMenu();



            gameObject.GetComponent<CanvasGroup>().interactable = false;
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            _txt_title.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_HELP);
            SetShortCut();
           _panelBook.transform.DOLocalMoveY(0, 0.05f).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                ShowBook();
            });
        }
        /// <summary>
        /// With STARTID TR_NONE the first entry gets focus and the list scrolls to value 1.
        /// Otherwise the entry with a matching ID is selected one frame later through SelectButton;
        /// if no entry matches, nothing is selected.
        /// </summary>
        void ShowBook()
        {
            gameObject.GetComponent<CanvasGroup>().interactable = true;
            if (_menuPanels.Count > 0)
            {
                if (_tutorialManager_in.STARTID == TUTORIALID.TR_NONE)
                {
                    SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                    _menuPanels[0].GetComponent<Button>().Select();
                }
                else
                {
                    foreach (GameObject item in _menuPanels)
                    {
                        if (item.GetComponent<TutorialMenuPanelManager>().GetID() == _tutorialManager_in.STARTID)
                        {
                            Debug.Log(item.GetComponent<TutorialMenuPanelManager>().GetID().ToString());
                            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                            StartCoroutine(SelectButton(item));
                            if (_tutorialManager_in.NOT_SELECT)
                            {
                                SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
                            }
                            break;
                        }
                    }
                }
            }
            if (_tutorialManager_in.STARTID == TUTORIALID.TR_NONE)
            {
                AdjustScrollbarPosition(1);
            }

            // NOT_SELECT blocks all pointer and navigation input on the list after the start entry
            // has been selected.
            if (_tutorialManager_in.NOT_SELECT)
            {
                _scrollView.GetComponent<CanvasGroup>().blocksRaycasts = false;
                _scrollView.GetComponent<CanvasGroup>().interactable = false;
            }
        }

        private IEnumerator SelectButton(GameObject button)
        {
            yield return null;
            button.GetComponent<Button>().Select();
        }
        /// <summary>
        /// Creates one panel per tutorial in the save data, sorted by ID and parented under
        /// _menuContent. Each select listener calls Touch, so moving focus onto an entry shows it.
        /// </summary>
        void SetMenu()
        {
            foreach (var tutorial in SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.OrderBy(t => t.ID))
            {
                string name = "";
                name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, tutorial.ID.ToString());
                GameObject menupanel = Instantiate(_menuPanelPrefab);
                menupanel.transform.SetParent(_menuContent.transform);


                TutorialMenuPanel_In tutorialMenuPanel_In = new TutorialMenuPanel_In();
                tutorialMenuPanel_In.index = _datacount;
                tutorialMenuPanel_In.tUTORIALID = tutorial.ID;
                tutorialMenuPanel_In.NAME = name;
                if (tutorial.Read == false)
                {
                    tutorialMenuPanel_In.NEWFLG = true;
                }

                menupanel.GetComponent<TutorialMenuPanelManager>().Initialize(tutorialMenuPanel_In);
                // The lambda captures this iteration's tutorial and panel; C# foreach gives each
                // iteration its own variable, so each listener keeps its own entry.
                menupanel.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => Touch(tutorial.ID, menupanel));

                _datacount++;

                // In NOT_SELECT mode every other entry is dimmed to alpha 0.3 and made
                // non-interactive. Only the start entry gets vertical navigation, which repeats
                // onto itself.
                if (_tutorialManager_in.NOT_SELECT)
                {
                    if (tutorial.ID != _tutorialManager_in.STARTID)
                    {
                        menupanel.GetComponent<CanvasGroup>().interactable = false;
                        menupanel.GetComponent<CanvasGroup>().alpha = 0.3f;
                    }
                    else
                    {
                        List<GameObject> tlist = new List<GameObject>();
                        tlist.Add(menupanel);
                        tlist.Select(GetButton).SetVerticalNavigation(SelectableUtility.SelectionWrapMode.Repeat);
                    }
                }
                _menuPanels.Add(menupanel);
            }
            // In normal mode all panels are linked for vertical navigation in list order, using
            // the Repeat wrap mode.
            if (!_tutorialManager_in.NOT_SELECT)
            {
                _menuPanels.Select(GetButton).SetVerticalNavigation(SelectableUtility.SelectionWrapMode.Repeat);
            }

        }

        /// <summary>
        /// The entry for tUTORIALID must exist in tutorialMaster.Tutorials, since data is read
        /// without a null check. The previous description, image and prefab are cleared before the
        /// new ones are filled in.
        /// </summary>
        public void Touch(TUTORIALID tUTORIALID, GameObject panel)
        {
            Read(tUTORIALID, panel);
            _textTutorialDescription.GetComponent<TextMeshProUGUI>().text = "";
            // Thai gets a line spacing of 40. This is not reset when another language is shown
            // later.
            if (SingletonMonoBehaviour<GameManager>.Ins.LANG == ELANG.THAI)
            {
                _textTutorialDescription.GetComponent<TextMeshProUGUI>().lineSpacing = 40;
            }
            _imageTutorial.GetComponent<Image>().sprite = null;
            _imageTutorial.GetComponent<CanvasGroup>().alpha = 0;
            foreach (Transform item in _panelTutorial.transform)
            {
                GameObject.Destroy(item.gameObject);
            }
            string desc = "";
            var datas = SingletonMonoBehaviour<GameManager>.Ins.tutorialMaster.Tutorials;
            var data = datas.Find(t => t.ID == tUTORIALID);

            desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, data.ID.ToString());
            _textTutorialDescription.GetComponent<TextMeshProUGUI>().text = desc;

            // The image and the prefab are independent: an entry may show either, both or neither,
            // and both use TUTPOS as their local position.
            if (data.TUTIMAGE != null)
            {
                _imageTutorial.GetComponent<Image>().sprite = data.TUTIMAGE;
                _imageTutorial.GetComponent<Transform>().localPosition = data.TUTPOS;
                _imageTutorial.GetComponent<RectTransform>().sizeDelta = data.TUTIMAGESIZE;
                _imageTutorial.GetComponent<CanvasGroup>().alpha = 1;
            }
            if (data.TUTPrefab != null)
            {
                _tutobj = GameObject.Instantiate(data.TUTPrefab);
                _tutobj.transform.SetParent(_panelTutorial.transform);
                _tutobj.GetComponent<Transform>().localPosition = data.TUTPOS;
                // Dungeon panels are initialized and add the room-change shortcut; other prefabs
                // remove it. An entry with no prefab leaves the shortcuts as they were.
                if (data.DungeonPanel)
                {
                    _tutobj.GetComponent<TutorialDungeonPanelManager>().Initialize();
                    SetShortCut(true);
                }
                else
                {
                    SetShortCut();
                }
            }
            _tUTORIALID = data.ID;
            MathScrollbarPosition_nomal(panel.GetComponent<TutorialMenuPanelManager>().GetIndex());
        }

        /// <summary>
        /// Room-change handler. It calls Next only when a prefab instance exists and the current
        /// tutorial is marked DungeonPanel.
        /// </summary>
        void RoomChange()
        {
            Tutorial data = SingletonMonoBehaviour<GameManager>.Ins.tutorialMaster.Tutorials.Find(t => t.ID == _tUTORIALID);
            if (_tutobj == null)
            {
                return;
            }
            if (data != null && data.DungeonPanel == true)
            {
                _tutobj.GetComponent<TutorialDungeonPanelManager>().Next();
            }
        }

        /// <summary>
        /// The back shortcut is created once and reused. The room-change shortcut is created on
        /// demand for dungeon panels and destroyed otherwise, so a call with false after one with
        /// true removes it.
        /// </summary>
        public void SetShortCut(bool dungeonpanel = false)
        {
            if (_shortCutButtonClose == null)
            {
                _shortCutButtonClose = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonClose, 
                ESHORTCUTLAYOUT.BOTTOM_R,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
                false,
                false,
                "",
                false,
                false,
                false,
                1f,
                () => CloseScreen());
            }
            if (dungeonpanel)
            {
                if (_shortCutShiftButton == null)
                {
                    _shortCutShiftButton = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonRoomShift, 
                    ESHORTCUTLAYOUT.BOTTOM_R,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_ROOMCHANGE.ToString()),
                    false,
                    false,
                    "",
                    false,
                    false,
                    false,
                    1f,
                    () =>
                    {
                        RoomChange();
                    });
                }
            }
            else
            {
                if (_shortCutShiftButton != null)
                {
                    GameObject.Destroy(_shortCutShiftButton);
                    _shortCutShiftButton = null;
                }
            }
        }
        UnityEngine.UI.Button GetButton(GameObject obj) => obj?.GetComponent<UnityEngine.UI.Button>();
        void SetFade()
        {
            _fadePanel.GetComponent<CanvasGroup>().alpha = 1;
        }
        /// <summary>
        /// EndEvent is invoked and then cleared, so closing a second time does not rerun its
        /// listeners.
        /// </summary>
        void CloseScreen()
        {
            Debug.Log("=>Call CloseScreen()");
            ShowBDUIStatus();
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            if (_tutorialManager_in.EndEvent != null)
            {
                _tutorialManager_in.EndEvent.Invoke();
                _tutorialManager_in.EndEvent.RemoveAllListeners();
            }
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE, true);
            SingletonMonoBehaviour<GameManager>.Ins.CloseTutorialScreen();
        }
        /// <summary>
        /// A tutorial that is already read returns early, so a panel's check is shown only on the
        /// first read. Otherwise the save data must contain the ID, since Find's result is used
        /// directly.
        /// </summary>
        public void Read(TUTORIALID tUTORIALID, GameObject panel = null)
        {
            if (IsRead(tUTORIALID))
            {
                return;
            }
            if (panel != null)
            {
                panel.GetComponent<TutorialMenuPanelManager>().Check();
            }
            SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.Find(t => t.ID == tUTORIALID).Read = true;

        }

        /// <summary>
        /// An ID missing from the save data reports false, the same as unread.
        /// </summary>
        public bool IsRead(TUTORIALID tUTORIALID)
        {
            bool ret = false;
            var data = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            var tutorial = data.tutorials.Find(t => t.ID == tUTORIALID);
            if (tutorial != null)
            {
                ret = tutorial.Read;
            }
            return ret;
        }

        /// <summary>
        /// Maps a list index to a scrollbar value using 40-unit rows; deviation 1 leaves the values
        /// unchanged. If the list fits in the view, the value is 0. Example: with 20 entries and a
        /// 300-unit view, wholeheight is 800, scrollable is 500 and index 10 gives position 400, so
        /// the value is 1 − (400 − 150)/500 = 0.5. Index 0 gives 1.3, which is clamped to 1.
        /// </summary>
        private void MathScrollbarPosition_nomal(int number)
        {
            int deviation = 1;

            float boxheight = 40;
            float wholeheight = (float)_datacount / (float)deviation * boxheight;
            float position = (float)number / (float)deviation * boxheight;

            float sheight = _scrollView.GetComponent<RectTransform>().rect.height;

            float normalizedPosition = 0f;


            if (wholeheight > sheight)
            {
                float scrollableHeight = wholeheight - sheight;
                normalizedPosition = Mathf.Clamp01(1f - (position - (sheight / 2)) / scrollableHeight);
            }
            AdjustScrollbarPosition(normalizedPosition);
        }
        public void AdjustScrollbarPosition(float normalizedPosition)
        {
            _scrollbarVertical.value = normalizedPosition;
        }
        /// <summary>
        /// Moves focus to the first entry in list order that lies fully inside the scroll view. If
        /// none does, nothing is selected.
        /// </summary>
        public void SelectedScrollStop()
        {
            SelectTopMostButtonInView();
        }
        private void SelectTopMostButtonInView()
        {
            foreach (var button in _menuPanels)
            {
                if (IsVisibleToScrollRect(GetButton(button)))
                {
                    GetButton(button).Select();
                    return; // 最初に見つかったボタンを選択したら、処理を終了
                }
            }
        }
        /// <summary>
        /// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so
        /// scrollCorners[0] and [2] are the view's minimum and maximum. A button counts only if all
        /// four of its corners are inside, so a partly clipped one returns false.
        /// </summary>
        private bool IsVisibleToScrollRect(Button button)
        {
            RectTransform scrollRect = _scrollView.transform as RectTransform;

            // ボタンのRectTransformを取得
            RectTransform buttonRect = button.GetComponent<RectTransform>();

            // ボタンのワールド座標でのコーナーの取得
            Vector3[] corners = new Vector3[4];
            buttonRect.GetWorldCorners(corners);

            Vector3[] scrollCorners = new Vector3[4];
            scrollRect.GetWorldCorners(scrollCorners);

            // ボタンの各コーナーがスクロールビューの可視領域内にあるかどうかをチェック
            foreach (var corner in corners)
            {
                if (corner.x < scrollCorners[0].x ||
                corner.x > scrollCorners[2].x ||
                corner.y < scrollCorners[0].y ||
                corner.y > scrollCorners[2].y)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Options for opening the book. STARTID is the entry to focus (TR_NONE means the first entry),
    /// NOT_SELECT locks the screen to that entry, and EndEvent's listeners run once on close.
    /// </summary>
    public class TutorialManager_in
    {
        public TUTORIALID STARTID;
        public bool NOT_SELECT;
        public UnityEvent EndEvent = new UnityEvent();
    }
}
