/*
 * Drives the achievements list screen, which shows one row per achievement whose view condition is
 * met, and one row per playable character for character achievements. Initialized must run after
 * Awake has cached the save data: it builds the rows, wires the cancel button, shortcuts and grid
 * navigation, then either focuses the first row or opens the achievement tutorial. Selecting a row
 * opens its description board one frame later, through the row's on-select listener. Closing
 * clears the board and shortcuts, invokes the caller's EndEvent and restores depth through
 * GameManager. AchieveManager_in carries the caller's data in and the close callback out.
 */
using DG.Tweening;
using CALBETEC;
using CALBETEC.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static UnityEngine.UI.Scrollbar;

namespace ACH
{
    /// <summary>
    /// アーカイブ画面の操作
    /// </summary>
    public class AchieveManager : SingletonMonoBehaviour<AchieveManager>
    {
        [SerializeField] private GameObject _fadePanelB;
        [SerializeField] private GameObject _image_DialogBody;

        [SerializeField] private GameObject _textTitle;
        [SerializeField] private GameObject _textTotal;

        [SerializeField] private GameObject _scrollView;
        [SerializeField] private GameObject _scrollViewContent;
        [SerializeField] private GameObject _scrollbarVertical;

        [SerializeField] private GameObject _buttonCancel;

        [SerializeField] private GameObject _archivePrefab;

        private class AchieveObject
        {
            public GameObject obj;
            public Achieve Achieve;
        }
        /// <summary>
        /// Rows in creation order. Each row is appended to the scroll content as its last child, so
        /// list order matches display order, and index 0 is the row that gets focus first.
        /// </summary>
        List<AchieveObject> _achieveObjects = new List<AchieveObject>();

        GameManager _gameManager;
        UtilityManager _utilityManager;

        SYS.SystemVariableMaster _systemVariableMaster;
        private SYS.TextMassage _textMassage;

        SaveData _saveData;

        /// <summary>
        /// Request passed to Initialized; TouchReturn reads its EndEvent.
        /// </summary>
        AchieveManager_in _achieveManager_In;

        /// <summary>
        /// Stored when a sub-screen opens. Closing the sub-screen focuses the first row instead of
        /// reading this value.
        /// </summary>
        private GameObject _prevSelectedObj;

        /// <summary>
        /// Passed as the offset argument when grid navigation is set up over the rows.
        /// </summary>
        private int _verticalOffset = 2;

        private void Awake()
        {
            // Cached here because Initialized and CreateAchieveObject read _saveData, so Awake has
            // to run before Initialized.
            _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
            _textMassage = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.TextMassage;
        }

        /// <summary>
        /// Clears the row list before rebuilding it, and switches depth on. CloseScreen later
        /// switches it off again.
        /// </summary>
        public void Initialized(AchieveManager_in archiveManager_In)
        {
            _achieveObjects.Clear();
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);

            _achieveManager_In = archiveManager_In;

            TextSetting();

            foreach (Achieve achieve in SingletonMonoBehaviour<GameManager>.Ins.achieveMaster.Achieves)
            {
                // An achievement is listed when it has no view condition (NONE) or its condition
                // cut is cleared. Otherwise no row is created for it.
                if (achieve.eCUTID_VIEW_CONDITION == CUT.ECUTID.NONE
                    || SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(achieve.eCUTID_VIEW_CONDITION))
                {
                    // A character achievement gets one row for each playable character in the
                    // save. For example, three playable characters give three rows for the same
                    // achievement.
                    if (achieve.CHARACTERFLG)
                    {
                        foreach (CHAR.CharaData chara in _saveData.PlayableCharacters)
                        {
                            CreateAchieveObject(achieve, chara.PlayerData.eCHARAID);
                        }
                    }
                    else
                    {
                        CreateAchieveObject(achieve);
                    }
                }
            }

            // Pointer clicks and the right-click callback below both lead to TouchReturn, so every
            // way back closes the screen the same way.
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(_buttonCancel,
                delegate (PointerEventData _)
                {
                    TouchReturn();
                });

            // 右クリックで戻る
            _buttonCancel.GetComponent<ButtonIndicatorController>().SetCallback(() =>
            {
                TouchReturn();
            });

            SetShortCut();

            // The scrollbar is selected before the rows get focus, so the EventSystem already has
            // a selection on this screen.
            EventSystem.current.SetSelectedGameObject(_scrollbarVertical);

            // Builds side-to-side grid navigation over the row buttons, in list order, wrapping
            // around with Repeat.
            _achieveObjects.Select(GetButton).SetGridNavigationSideToSide(_verticalOffset, SelectableUtility.SelectionWrapMode.Repeat);

            // The first row is focused right away only if the tutorial was already seen. Otherwise
            // CheckTutorial opens it, and CloseTutorial focuses the first row afterwards.
            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_QUEST_004))
            {
                //最初の項目にカーソルを合わせる
                if (_achieveObjects.Count != 0)
                {
                    OnTouch(_achieveObjects[0].obj);
                }
            }
            else
            {
                CheckTutorial();
            }
        }

        /// <summary>
        /// 別スクリーン（チュートリアル）が開かれているとき
        /// </summary>
        /// <param name="flg">true,別スクリーンが開いた false,別スクリーンが閉じた</param>
        public void SubScreenInitialize(bool flg)
        {
            // True turns off the CanvasGroup's interaction and raycasts and clears shortcuts and
            // the board, so input reaches only the sub-screen. False turns them back on, restores
            // the shortcuts and focuses the first row, if any.
            if (flg)
            {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
                SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
                SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
                gameObject.GetComponent<CanvasGroup>().interactable = false;   // クリックとかできなくする
                gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false; // レイキャストを無効化
                _prevSelectedObj = EventSystem.current.currentSelectedGameObject; // 操作されていたボタンを記録しておく
            }
            else
            {
                gameObject.GetComponent<CanvasGroup>().interactable = true;   // クリックできるようにする
                gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true; // レイキャストを有効化
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
                SetShortCut();

                if (_achieveObjects.Count != 0)
                {
                    OnTouch(_achieveObjects[0].obj);
                }
            }
        }

        /// <summary>
        /// 一覧オブジェクト登録処理
        /// </summary>
        /// <param name="achieve">実績</param>
        /// <param name="eCHARAID">キャラクター(あれば)</param>
        private void CreateAchieveObject(Achieve achieve, CHAR.ECHARAID eCHARAID = CHAR.ECHARAID.CH_None)
        {
            AchieveObject achieveObject = new AchieveObject();

            achieveObject.obj = Instantiate(_archivePrefab);
            achieveObject.obj.transform.SetParent(_scrollViewContent.transform);

            AchivementBarManager_In archivementBarManager = new AchivementBarManager_In();
            archivementBarManager.achieve = achieve;
            archivementBarManager.RecordData = _saveData.archiverecord;
            archivementBarManager.eCHARAID = eCHARAID;

            achieveObject.obj.GetComponent<AchivementBarManager>().Init(archivementBarManager);

            // On select, the description board opens through the coroutine. The lambda captures
            // this call's local achieveObject, so each row opens its own board.
            GetCustomButton(achieveObject.obj).RemoveAllAndAddListenerOnSelect(() => StartCoroutine(OnArchiveBord(achieveObject.obj)));

            // A click either selects the row or, if it is already selected, reopens its board
            // through OnTouch.
            GetButton(achieveObject.obj).RemoveAllAndAddListener(delegate () { OnTouch(achieveObject.obj); });

            _achieveObjects.Add(achieveObject);
        }

        /// <summary>
        /// Waits one frame, so the rest runs after the select event that started it has finished,
        /// then swaps the old board for this row's board and moves the pointer onto it.
        /// </summary>
        IEnumerator OnArchiveBord(GameObject @object)
        {
            yield return null;

            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
            GetCustomButton(@object).SetPointer();

            @object.GetComponent<AchivementBarManager>().ShowDescriptionBoard();
        }

        /// <summary>
        /// Select alone would not fire the on-select listener again for an object that is already
        /// selected, so that case starts the board coroutine directly.
        /// </summary>
        private void OnTouch(GameObject @object)
        {
            var button = GetButton(@object);
            if (EventSystem.current.currentSelectedGameObject == @object)
            {
                StartCoroutine(OnArchiveBord(@object));
            }
            else
            {
                button.Select();
            }
        }

        private CustomButton GetCustomButton(GameObject game)
        {
            return game.GetComponent<CustomButton>();
        }

        private Button GetButton(GameObject game)
        {
            return game.GetComponent<Button>();
        }

        private Button GetButton(AchieveObject game)
        {
            return GetButton(game.obj);
        }

        /// <summary>
        /// Shows one Back entry in the bottom-right shortcut area. It also calls TouchReturn, and
        /// the shortcut screen is set to the archive screen.
        /// </summary>
        public void SetShortCut()
        {
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            //右下に”戻る”を表示
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonCancel, ESHORTCUTLAYOUT.BOTTOM_R,
                                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
                                        false, false,
                                        "", false, false, false, 1,
                                        delegate ()
                                        {
                                            TouchReturn();
                                        });

            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetScreen(COMDATA.ESCREEN.ARCHIV);
        }

        public void SelectedScrollStop()
        {
            SelectTopMostButtonInView();
        }

        /// <summary>
        /// Picks the first row in list order that lies fully inside the scroll view and focuses it.
        /// If no row fits completely, nothing changes.
        /// </summary>
        private void SelectTopMostButtonInView()
        {
            foreach (AchieveObject obj in _achieveObjects)
            {
                if (IsVisibleToScrollRect(GetButton(obj.obj)))
                {
                    OnTouch(obj.obj);
                    return;
                }
            }
        }

        /// <summary>
        /// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so index 0 is the
        /// minimum corner and index 2 the maximum. A button is visible only if all four of its
        /// corners are inside that box, so a row that is partly clipped counts as not visible.
        /// </summary>
        private bool IsVisibleToScrollRect(Button button)
        {
            RectTransform scrollRect = _scrollView.transform as RectTransform;
            RectTransform targetRect = button.GetComponent<RectTransform>();

            Vector3[] worldCorners = new Vector3[4];
            Vector3[] scrollCorners = new Vector3[4];

            targetRect.GetWorldCorners(worldCorners);
            scrollRect.GetWorldCorners(scrollCorners);

            return worldCorners.All(corner =>
                corner.x >= scrollCorners[0].x &&
                corner.x <= scrollCorners[2].x &&
                corner.y >= scrollCorners[0].y &&
                corner.y <= scrollCorners[2].y);
        }

        /// <summary>
        /// タイトル、実績解除個数を設定する
        /// </summary>
        private void TextSetting()
        {
            //タイトルなど
            _textTitle.GetComponent<TMPro.TextMeshProUGUI>().text =
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AM_E_ACHIVEMENT);

            //解除数とか
            int achievementExtent = _saveData.AcquiredAchieveRecods.Sum(v => v.ACHIVE_LEVEL);

            // Sum of the rank counts over all achievements. The total text below shows only the
            // acquired count.
            int allAchievementExtent = SingletonMonoBehaviour<GameManager>.Ins.achieveMaster.Achieves.Sum(v => v.RankValue.Count);

            // The count is the sum of ACHIVE_LEVEL over acquired records. For example, records at
            // level 2 and level 1 show "3".
            _textTotal.GetComponent<TMPro.TextMeshProUGUI>().text = $"{achievementExtent.ToString()}";
        }

        /// <summary>
        /// 閉じます
        /// </summary>
        private void TouchReturn()
        {
            // Order matters here: shortcuts are cleared and the cancel sound plays, then the
            // caller's EndEvent runs before the screen is closed. The null check covers an
            // EndEvent that was replaced with null.
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true, 0, 1f);
            if (_achieveManager_In.EndEvent != null)
            {
                _achieveManager_In.EndEvent.Invoke();
            }

            CloseScreen();
        }

        private void CloseScreen()
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
            // Undoes the SwithcDepth(true) from Initialized.
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
            SingletonMonoBehaviour<GameManager>.Ins.CloseAchieveScreen();
        }

        /// <summary>
        /// 実績のチュートリアルを開いていない場合は開く
        /// </summary>
        private void CheckTutorial()
        {
            //トロフィーのチュートリアルを開いていない場合はそれを開く
            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_QUEST_004))
            {
                return;
            }

            // The tutorial ID is registered through AddTutorial before the tutorial opens.
            List<TUT.TUTORIALID> tutorialIDs = new List<TUT.TUTORIALID>();
            tutorialIDs.Add(TUT.TUTORIALID.TR_QUEST_004);
            SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tutorialIDs);

            OpenTutorial(TUT.TUTORIALID.TR_QUEST_004);
        }

        /// <summary>
        /// チュートリアルを開く
        /// </summary>
        /// <param name="tUTORIALID"></param>
        private void OpenTutorial(TUT.TUTORIALID tUTORIALID)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN, false, 0, 1f);
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
            // Blocks this screen's input while the tutorial is open. CloseTutorial passes false
            // through its listener.
            SubScreenInitialize(true);
            UnityEvent tutEvents = new UnityEvent();
            tutEvents.AddListener(delegate () { CloseTutorial(); });
            SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, tutEvents);
        }

        /// <summary>
        /// チュートリアルを閉じる
        /// </summary>
        private void CloseTutorial()
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE, false, 0, 1f);
            SubScreenInitialize(false);

            //最初の項目にカーソルを合わせる
            if (_achieveObjects.Count != 0)
            {
                OnTouch(_achieveObjects[0].obj);
            }
        }
    }

    /// <summary>
    /// Request object for Initialized.
    /// </summary>
    public class AchieveManager_in
    {
        public GUILD.EGUILDID eGUILDID;
        public QUEST.EQUESTTYPE eQUESTTYPE;
        /// <summary>
        /// Starts as an empty event, so callers can add listeners without creating one first.
        /// </summary>
        public UnityEvent EndEvent = new UnityEvent();
    }
}
