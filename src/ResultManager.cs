/*
 * Drives the result screen shown after a dungeon ends, from the clear or failure cut-in through
 * the scored point rows to the animated rank bar and rank rewards. Initialized picks ClearScreen
 * or LoseScreen, and each path ends in OpenResult. A SOLO clear reaches OpenResult only after the
 * player passes through the rest screen. OpenResult starts a coroutine that adds one row per
 * counted point type, then a difficulty bonus and a total, all summed into _totalPoint. UpdateRank
 * and the self-restarting NextRankCheck then spend that total on RankPoint and Rank, granting
 * rewards as ranks rise, and the OK button finally leads to FinishResultScreen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALBETEC.UI;
using AUDIO;
using AMULET;
using BU;
using CHAR;
using COMDATA;
using CUT;
using DIFF;
using DG.Tweening;
using QUEST;
using SYS;
using TUT;
using DUNRANK;
using MAGIC;
using ACH;
using GUILD;
using INFO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// リザルト
public class ResultManager : SingletonMonoBehaviour<ResultManager>
{
    private bool once = false;

    //画面上
    [SerializeField,Header("Clear/Failure")]
    private GameObject _textDungeonClear;
    [SerializeField,Header("AudioComponent")]
    private GameObject _audioSE;
    [SerializeField,Header("PanelFade")]
    private GameObject _fadePanelA;

    //本
    [SerializeField,Header("Book")]
    private GameObject _button_Book;

    //現在ある　→　次へ
    [SerializeField,Header("Cancel_Button")]
    private GameObject _Button_Cancel;

    //画面下
    [SerializeField,Header("PanelFade")]
    private GameObject _fadePanelB;
    [SerializeField,Header("ResultPanel")]
    private GameObject _image_DialogBody;
    [SerializeField,Header("PointLabel")]
    private GameObject _textPointName;
    [SerializeField,Header("ScrollView")]
    private GameObject _scrollView;
    /// <summary>
    /// Parent for every instantiated score row; SetMove stacks the rows downward inside it,
    /// REWARDTEXT_ADJUSTY apart.
    /// </summary>
    [SerializeField,Header("ScrollViewContent")]
    private GameObject _scrollViewContent;

    [SerializeField,Header("Rank")]
    private GameObject _textRank;
    [SerializeField,Header("Title")]
    private GameObject _textTitle;
    [SerializeField,Header("OKButton")]
    private GameObject _button_OK;

    /// <summary>
    /// Shows progress within the current rank only: SliderInit, UpdateRank and NextRankCheck set
    /// its range to the gap between two rank costs, and pin it at 1 of 1 at rank 100.
    /// </summary>
    [SerializeField,Header("DPSlider")]
    private Slider _uiDPSlider;
    [SerializeField,Header("RankRewarad")]
    private GameObject _imageRankReward;
    /// <summary>
    /// Overlay copy of the reward icon that StartRankUpEffect fades and lifts away while
    /// _imageRankReward is hidden; EndRankUpEffect moves it back under the real icon.
    /// </summary>
    [SerializeField,Header("RankRewarad(演出用)")]
    private GameObject _imageRankRewardRankUpPanel;
    [SerializeField,Header("RankRewarad(サブ)")]
    private GameObject _imageRankReward_Sub;
    [SerializeField,Header("RankRewarad(魔法)")]
    private GameObject _imageRankReward_Magi;
    [SerializeField,Header("RankRewarad(魔法)_Back")]
    private GameObject _imageRankReward_Magi_Back;
    [SerializeField,Header("ResultLevelFx")]
    private GameObject _resultLevelUpFxPrefab;
    [SerializeField,Header("次のランクまで")]
    private GameObject _textNextRankPintLabel;
    [SerializeField,Header("必要チュートリアル")]
    private GameObject _textNextRankPoint;

    [SerializeField,Header("プレイ時間")]
    private GameObject _textPlayTimeLabel;
    [SerializeField,Header("プレイ時間数値")]
    private GameObject _textPlayTime;

    [SerializeField,Header("ResultTextPrefab")]
    private GameObject _resultTextPrefab;
    [SerializeField,Header("報酬獲得プレハブ")]
    private GameObject _rewardGetPrefab;
    /// <summary>
    /// Its CanvasGroup alpha is set to 0 when there is no next reward to show, either at rank 100
    /// or when no reward row exists for the next rank.
    /// </summary>
    [SerializeField,Header("報酬枠")]
    private GameObject _rewardFlame;

    [SerializeField,Header("MUGEN_ラベルTop")]
    private TMPro.TextMeshProUGUI _textTitleLabel;
    [SerializeField,Header("MUGEN_ラベルNEXT")]
    private TMPro.TextMeshProUGUI _textNext;
    [SerializeField,Header("MUGEN_ラベルPt")]
    private TMPro.TextMeshProUGUI _textNextRankPointLabel;
    [SerializeField,Header("MUGEN_ラベルRank")]
    private TMPro.TextMeshProUGUI _textRankLabel;

    [SerializeField,Header("MUGEN_階層")]
    private GameObject _floorView;
    [SerializeField,Header("MUGEN_ラベル階層")]
    private TMPro.TextMeshProUGUI _textFloorLabel;
    [SerializeField,Header("MUGEN_階層数_数値")]
    private TMPro.TextMeshProUGUI _textFloorNum;

    [SerializeField, Header("星表示枠")]
    private GameObject _panelDifficulty ;


    private SystemVariableMaster _systemVariableMaster;
    private DungeonRankTableMaster _dungeonRankTableMaster;
    private TextMassage _textMassage;

    private SaveData _saveData;
    private BuffDebuffMaster _buffDebuffMaster;
    private MagicMaster _magicMaster;
    private CharaData _charaData;
    private QuestMaster _questMaster;
    private Quest _questdata;

    private ScreenResultVariable _resultVariable;

    /// <summary>
    /// Points already earned inside the current rank, that is RankPoint minus the cost of the
    /// previous rank; it is the slider value and the target of the slider tween.
    /// </summary>
    private int _currentDPoint = 0;
    /// <summary>
    /// Running sum of every shown row, including the difficulty bonus; UpdateRank adds it to
    /// RankPoint, so it must be complete before that call.
    /// </summary>
    private int _totalPoint = 0;

    /// <summary>
    /// Input given to Initialized; its GameResult chooses between clear and failure throughout, and
    /// it is handed back to CloseResultScreen.
    /// </summary>
    private ResultManager_in _resultManager_In = null;

    /// <summary>
    /// Selection saved by SubScreenInitialize(true) so that SubScreenInitialize(false) can give
    /// focus back after a sub screen closes.
    /// </summary>
    private GameObject _prevSelectedObj = null;

    /// <summary>
    /// Set once OpenResult runs; from then on SetShortCut no longer registers the shortcut that
    /// opens the rest-screen dialog.
    /// </summary>
    private bool _resultCount = false;

    /// <summary>
    /// Caches save data and masters from GameManager and hides every panel and reward image that
    /// later steps switch on.
    /// </summary>
    private void Awake()
    {
        _saveData = GameManager.Ins.GetSaveData();
        _systemVariableMaster = GameManager.Ins.systemVariableMaster;
        _resultVariable = _systemVariableMaster.ScreenResult;
        _textMassage = GameManager.Ins.systemVariableMaster.TextMassage;
        _buffDebuffMaster = GameManager.Ins.buffDebuffMaster;
        _magicMaster = GameManager.Ins.magicMaster;
        _questMaster = GameManager.Ins.questMaster;
        _dungeonRankTableMaster = GameManager.Ins.dungeonRankTableMaster;

        // Fade panel A covers the cut-in phase and panel B the score phase; ClearScreen and
        // LoseScreen turn on A, and OpenResult swaps to B.
        _fadePanelA.SetActive(false);
        _fadePanelB.SetActive(false);
        // The cancel button appears only after ShowClearButton's wait on a SOLO clear.
        _Button_Cancel.SetActive(false);

        // setText reads _questdata.ID, so a quest whose ID matches the current dungeon's quest ID
        // has to exist.
        _questdata = _questMaster.Quests.Find(qu => qu.ID == _saveData.currentDungeon.qUESTID);

        _imageRankRewardRankUpPanel.SetActive(false);
        _imageRankReward.SetActive(false);
        _imageRankReward_Sub.SetActive(false);
        _imageRankReward_Magi.SetActive(false);
        _imageRankReward_Magi_Back.SetActive(false);

        _floorView.SetActive(false);

        // The book button stays in the hierarchy but is made invisible through its CanvasGroup;
        // BDUISetUpResult later also turns off its interaction.
        _button_Book.GetComponent<CanvasGroup>().alpha = 0;
    }

    // 初期設定
    private void setText()
    {
        // The title is built from a localized format string, with the quest's localized name as
        // VALUE; the fixed labels are then filled in.
        StringConv sc = new StringConv();
        sc.format = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RESULT_TITLE);
        sc.VALUE = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, _questdata.ID.ToString());
        _textTitleLabel.text = UtilityManager.Ins.StringFormattingConv(sc, false);
        _textNext.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RANKBONUS_NEXT);
        _textNextRankPointLabel.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RESULT_PTs);
        _textRankLabel.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RESULT_RANK);

        // A clear shows the dungeon result title. A failure in a MUGEN quest shows the same title
        // plus the floor count. Any other failure recolors the dialog and title with the failure
        // colors and shows the failure title. Because a clear always takes the first branch, the
        // floor view appears only on a MUGEN failure.
        if (_resultManager_In.GameResult)
        {
            _textTitle.GetComponent<TMPro.TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_DUNGEON_RESULT);
        }
        else if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
        {
            _textTitle.GetComponent<TMPro.TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_DUNGEON_RESULT);
            _floorView.SetActive(true);
            _textFloorLabel.GetComponent<TMPro.TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAXIMUM_LEVEL);
            // The floor count is read from the current dungeon at the moment the screen opens.
            _textFloorNum.GetComponent<TMPro.TextMeshProUGUI>().text = _saveData.currentDungeon.CurrentFloor.ToString();
        }
        else
        {
            _image_DialogBody.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemFailurResultBG;
            _textTitle.GetComponent<TMPro.TextMeshProUGUI>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemFailurResultText;
            _textTitle.GetComponent<TMPro.TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_FAILUE_RESULT);

        }

        _textNextRankPintLabel.GetComponent<TMPro.TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NEXT_RANK);
        _textPlayTimeLabel.GetComponent<TMPro.TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_PLAY_TIME);
    }

    /// <summary>
    /// Entry point. setText has to run after _resultManager_In is stored because it reads
    /// GameResult; the chosen screen path then starts the timed coroutines.
    /// </summary>
    public void Initialized(ResultManager_in ResultManager_in)
    {
        // Paired with SwithcDepth(false) in FinishResultScreen, which is called on both its
        // tutorial branch and its direct-close branch.
        GameManager.Ins.SwithcDepth(true);

        _resultManager_In = ResultManager_in;

        setText();
        if (ResultManager_in.GameResult)
        {
            ClearScreen();
        }
        else
        {
            LoseScreen();
        }
    }

    /// <summary>
    /// Layering used during the cut-in phase: the menu stays visible, but it can neither be clicked
    /// nor hit by raycasts.
    /// </summary>
    private void BDUISetUpPreResult()
    {
        BDUIManager.Ins.SetBDUIResult();
        BDUIManager.Ins.SetBDUIOrderInLayer(_resultVariable.customOrderPreResult);
        UtilityManager.Ins.DungeonScreenControl(false);
        GameObject go = BDUIManager.Ins.GetUIObject(EUIOBJ.MENU);
        go.GetComponent<CanvasGroup>().interactable = false;
        go.GetComponent<CanvasGroup>().blocksRaycasts = false;

    }

    /// <summary>
    /// Layering for the score phase, using customOrderResult instead of customOrderPreResult.
    /// </summary>
    private void BDUISetUpResult()
    {
        BDUIManager.Ins.SetBDUIResult();
        BDUIManager.Ins.SetBDUIOrderInLayer(_resultVariable.customOrderResult) ;
        _button_Book.GetComponent<CanvasGroup>().interactable = false;
        UtilityManager.Ins.DungeonScreenControl(false);
    }

    /// <summary>
    /// Returns null rather than throwing when the given reference is null, through the
    /// null-conditional operator.
    /// </summary>
    private Button GetButton(GameObject obj)
    {
        return obj?.GetComponent<Button>();
    }

    // クリア画面
    private void ClearScreen()
    {
        // Looks up the selected difficulty's clear cut; any value other than the enum default
        // marks that cut scene as seen in the archive record before the screen continues.
        ECUTID cID = GameManager.Ins.difficultyMaster.Difficultys.Find(d => d.ID == _saveData.tmpQuestData.Difficulty.ID).RESULT_CLEAR_CUT;

        if (cID != default(ECUTID))
        {
            UpdateArchiveRecordData_in u_in = new UpdateArchiveRecordData_in();
            u_in.eCONDITION = ECONDITION.CUT_SCENE;
            u_in.CUTID = cID;
            _saveData.archiverecord.UpdateArchiveRecordData(u_in);
        }

        BDUISetUpPreResult();

        _fadePanelA.SetActive(true);
        _fadePanelB.SetActive(false);

        // SOLO waits for the player to press the next button and visit the rest screen before
        // scoring. MULTI hides the menu and lacrima UI and scores on its own after three seconds.
        switch (_saveData.currentDungeon.eQUESTTYPE)
        {
            case EQUESTTYPE.SOLO:
                AudioManager.Ins.PlayBGM(EBGM.RESULT);
                // OpenRestScreen adds _charaData to the rest view, and that screen is reached only
                // through this SOLO button path.
                _charaData = _saveData.GetMainCharaData();
                _textDungeonClear.GetComponent<TMPro.TextMeshProUGUI>().text = "";
                UtilityManager.Ins.SetCutinDungeonClear();
                StartCoroutine(ShowClearButton());
                break;
            case EQUESTTYPE.MULTI:
                BDUIManager.Ins.GetUIObject(EUIOBJ.MENU).SetActive(false);
                BDUIManager.Ins.GetUIObject(EUIOBJ.LACRIMA).SetActive(false);
                _textDungeonClear.GetComponent<TMPro.TextMeshProUGUI>().text = "";
                UtilityManager.Ins.SetCutinDungeonClear();
                StartCoroutine(ShowResultButton(3));
                break;

        }
    }

    /// <summary>
    /// Waits CREAR_DOTEXT_WAIT so the button appears only after the clear text has played, then
    /// wires both the button and its shortcut to OpenDialog.
    /// </summary>
    private IEnumerator ShowClearButton()
    {
        yield return new WaitForSeconds(_resultVariable.CREAR_DOTEXT_WAIT);

        //本
        _Button_Cancel.SetActive(true);

        SetShortCut();
        _Button_Cancel.GetComponent<Button>().RemoveAllAndAddListener(() => OpenDialog());
    }

    /// <summary>
    /// Removes the clear cut-in, pauses 0.3 seconds, then scores; this is the path MULTI clears
    /// take.
    /// </summary>
    private IEnumerator ShowResultButton(float wait)
    {
        yield return new WaitForSeconds(wait);
        UtilityManager.Ins.AwayDungeonClear();
        yield return new WaitForSeconds(0.3f);
        OpenResult();
    }

    /// <summary>
    /// Failure counterpart of ShowResultButton; it removes the failure text instead of the clear
    /// cut-in.
    /// </summary>
    private IEnumerator ShowLoseButton(float wait)
    {
        yield return new WaitForSeconds(wait);
        UtilityManager.Ins.AwayText();
        yield return new WaitForSeconds(0.3f);
        OpenResult();
    }

    // ショートカットのセット
    private void SetShortCut()
    {
        // Skipped once scoring has started, so returning from a sub screen through
        // SubScreenInitialize(false) cannot bring back the shortcut that reopens the rest dialog.
        if (!_resultCount)
        {
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            // The shortcut runs the same OpenDialog as the button listener set in ShowClearButton.
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_Button_Cancel, ESHORTCUTLAYOUT.BOTTOM_R, UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_NEXT.ToString()), false, false, "", false, false, false, 1f, () => OpenDialog());
        }
    }
    /// <summary>
    /// Replaces all shortcuts with a single one on the OK button that ends the result; it is called
    /// only once the rank animation has stopped.
    /// </summary>
    private void SetShortCutFinishResult()
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_button_OK, ESHORTCUTLAYOUT.BOTTOM_R, UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_NEXT.ToString()), false, false, "", false, false, false, 1f, () => FinishResultScreen());
    }

    // ダイアログを開く
    private void OpenDialog()
    {
        // Asks for confirmation before leaving for the score screen; only the confirm event ue
        // gets a listener, and uenext stays empty.
        AudioManager.Ins.PlaySE(ESE.OK, true);

        UnityEvent ue = new UnityEvent();
        UnityEvent uenext = new UnityEvent();

        ue.AddListener(() => OpenRestScreen());
        UtilityManager.Ins.AddEventListenerOnDialog(UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_GO_TO_SCOER_SCREEN), ue, false, uenext, null,true);
    }

    // リザルト（敗北）画面
    private void LoseScreen()
    {
        // On failure, a MUGEN run still records the difficulty's clear cut and uses the pre-result
        // layering, while other quest types only show the failure text; in both cases scoring
        // starts two seconds later.
        _fadePanelA.SetActive(true);
        _fadePanelB.SetActive(false);
        _textDungeonClear.GetComponent<TMPro.TextMeshProUGUI>().text = "";

        if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
        {
            UtilityManager.Ins.SetCutinFailureText(ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_QUEST_FINISH.ToString(), false);

            //階層クリアのカットイン
            ECUTID cID = GameManager.Ins.difficultyMaster.Difficultys.Find(d => d.ID == _saveData.tmpQuestData.Difficulty.ID).RESULT_CLEAR_CUT;

            if (cID != default(ECUTID))
            {
                UpdateArchiveRecordData_in u_in = new UpdateArchiveRecordData_in();
                u_in.eCONDITION = ECONDITION.CUT_SCENE;
                u_in.CUTID = cID;
                _saveData.archiverecord.UpdateArchiveRecordData(u_in);
            }

            BDUISetUpPreResult();
        }
        else
        {
            UtilityManager.Ins.SetCutinFailureText(ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_QUEST_FAILURE.ToString(), false);
        }

        StartCoroutine(ShowLoseButton(2));
    }

    // 拠点
    private void OpenRestScreen()
    {
        // Opens the rest screen in edit mode for the main character. EndEvent only reactivates
        // this object. EndEvent_UI then runs OpenResult followed by SubScreenInitialize(false), so
        // closing the rest screen starts the scoring.
        AudioManager.Ins.PlaySE(ESE.OK, true);

        UnityEvent ue = new UnityEvent();
        ue.AddListener(() => ReturnRestScreen());

        RestManager.RestViewData vd = new RestManager.RestViewData();
        UnityEvent ueEnd = new UnityEvent();
        ueEnd.AddListener(() => OpenResult());
        ueEnd.AddListener(() => SubScreenInitialize(false));
        vd.EndEvent = ue;
        vd.EndEvent_UI = ueEnd;
        vd.CharaDatas.Add(_charaData);

        vd.ViewMode = RestManager.EVIEW_MODE.EDITMODE;  // 強制的に編成モードに設定
        vd.PARENTSCREEN = ESCREEN.RESULT;

        // Must run before this object is deactivated, so the current selection is still captured
        // and interaction is switched off.
        SubScreenInitialize(true);
        GameManager.Ins.OpenRestScreen(vd);

        // Hidden while the rest screen is open; ReturnRestScreen turns it back on.
        gameObject.SetActive(false);
    }

    // 自画面に戻る
    private void ReturnRestScreen()
    {
        gameObject.SetActive(true);
    }

    // 結果を見る
    private void OpenResult()
    {
        //クリアだったら
        if (_resultManager_In.GameResult)
        {
            // Only a SOLO clear still has the clear cut-in on screen here, because MULTI already
            // removed it in ShowResultButton.
            switch (_saveData.currentDungeon.eQUESTTYPE)
            {
                case EQUESTTYPE.SOLO:
                    UtilityManager.Ins.AwayDungeonClear();
                    break;
                case EQUESTTYPE.MUGEN:
                case EQUESTTYPE.MULTI:
                    break;

            }
        }

        BDUISetUpResult();

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        // Set before the rest screen's end event calls SubScreenInitialize(false), so the
        // rest-dialog shortcut is not restored from here on.
        _resultCount = true;
        // Stores the remaining life lacrima and CurrentLantan counts before CreateResultScore
        // builds the score rows.
        DPCount();
        AudioManager.Ins.PlaySE(ESE.OK, true);
        // The OK button stays hidden and its listener is replaced now; UpdateRank or NextRankCheck
        // shows it once the rank bar stops.
        _button_OK.SetActive(false);
        _button_OK.GetComponent<Button>().RemoveAllAndAddListener(() => FinishResultScreen());
        _fadePanelA.SetActive(false);
        _fadePanelB.SetActive(true);

        ShowDifficulty(_saveData.tmpQuestData.Difficulty.StarNum);

        // ランクが100未満のとき、次のランクの報酬を表示する
        if (_saveData.Rank < 100)
        {
            // SetRankRewardSprite looks up the reward for Rank + 1, so this previews the next
            // reward; at rank 100 the image stays hidden as Awake left it.
            _imageRankReward.SetActive(true);
            SetRankRewardSprite(_saveData.Rank);
        }

        // RankCostCheck(rank) is compared with RankPoint as the total needed to leave that rank,
        // so the label below shows the points still missing. For example, 300 - 250 = 50.
        int tmp_nextRankPoint = _dungeonRankTableMaster.RankCostCheck(_saveData.Rank);

        _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = _saveData.Rank.ToString();

        // ClearTime is computed from the quest start time and the archive's play time, stored in
        // tmpQuestData, and then displayed.
        _saveData.tmpQuestData.ClearTime = TimerManager.Ins.CalculatePlayTimeAsDateTime(_saveData.tmpQuestData.PlayStartTime, _saveData.archiverecord.PlyaTime);
        ShowPlayTime(_saveData.tmpQuestData.ClearTime);
        _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = (tmp_nextRankPoint - _saveData.RankPoint).ToString();

        // デューランクバーの初期化
        SliderInit();

        // Starts the score coroutine; everything after this point runs from that coroutine and
        // from tween callbacks.
        CreateResultScore();

    }

    // プレイ時間表示
    private void ShowPlayTime(System.DateTime PlayTime)
    {
        _textPlayTime.GetComponent<TMPro.TextMeshProUGUI>().text = TimerManager.Ins.GetPlayTime(PlayTime);
    }

    // デューしか数取り
    private void DPCount()
    {
        // Reads the LIFE lacrima total and the dungeon's CurrentLantan into the save's point
        // counters, and only then clears lacrima from the battle UI.
        int num = 0;
        num = _saveData.lacrimaDatas.Find(ld => ld.eLACRIMAID == LA.ELACRIMAID.LIFE).TotalLacrimaNum;

        _saveData.DPCountSet(DUNRANK.EGUNGEONPOINTID.DR_REST_LACRIMA, num);
        _saveData.DPCountSet(DUNRANK.EGUNGEONPOINTID.DR_REST_LANTAN, _saveData.currentDungeon.CurrentLantan);

        BDUILacrimaManager.Ins.ClearLacrima(true);
    }

    // 呼び出した時のスクリーン周りの処理
    public void SubScreenInitialize(bool flg)
    {
        // true prepares for a sub screen opening on top: shortcuts are cleared, the pointer is
        // hidden, this screen's CanvasGroup stops taking input and the selected object is
        // remembered. false reverses this and reselects the remembered object.
        if (flg)
        {
            CALBETEC.UI.ShortCutUIManager.Ins.ClearShortCut();
            UtilityManager.Ins.AwayPointer();
            gameObject.GetComponent<CanvasGroup>().interactable = false;

            _prevSelectedObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        }
        else
        {
            gameObject.GetComponent<CanvasGroup>().interactable = true;
            SetShortCut();

            if(_prevSelectedObj != null)
            {
                _prevSelectedObj.GetComponent<Button>().Select();
            }
        }
    }

    // デューランクバーの初期化
    private void SliderInit()
    {
        // 必要ランクDP
        int nextrankPoint = _dungeonRankTableMaster.RankCostCheck(_saveData.Rank);

        // 前のランクまでの必用DP
        int tmp_prerankPoint;
        // Rank 1 has no previous cost, so its band starts at 0. For example, Rank 3 with
        // RankCostCheck(2) = 200, RankCostCheck(3) = 300 and RankPoint 250 gives a slider max of
        // 100 and a value of 50.
        if (_saveData.Rank == 1)
        {
            tmp_prerankPoint = 0;
        }
        else
        {
            tmp_prerankPoint = _dungeonRankTableMaster.RankCostCheck(_saveData.Rank - 1);
        }

        //画面用の現在DP（プレイヤーデータのDPから前のランクの必用DPを引いた数）
        _currentDPoint = _saveData.RankPoint - tmp_prerankPoint;

        //今のランクの最大DP
        _uiDPSlider.maxValue = nextrankPoint - tmp_prerankPoint;
        //現在DP
        _uiDPSlider.value = _currentDPoint;

    }

    // スライダーの更新
    public void UpdateRank()
    {
        //ランクが最大に達したときときだけRankを100に設定
        if (_saveData.Rank == 100)
        {
            // At rank 100 the bar is pinned full and the OK button appears at once; _totalPoint is
            // not added to RankPoint in this case.
            _uiDPSlider.maxValue = 1f;
            _uiDPSlider.value = 1f;
            _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = "0";
            _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = "100";
            _button_OK.SetActive(true);
            SetShortCutFinishResult();

            return;
        }

        // 必要ランクDP
        int nextrankPoint = _dungeonRankTableMaster.RankCostCheck(_saveData.Rank);

        // 前のランクまでの必用DP
        int tmp_prerankPoint;
        // Same band calculation as SliderInit, repeated so the bar starts from the right place
        // just before the tween.
        if (_saveData.Rank == 1)
        {
            tmp_prerankPoint = 0;
        }
        else
        {
            tmp_prerankPoint = _dungeonRankTableMaster.RankCostCheck(_saveData.Rank - 1);
        }
        //画面用の現在DP（プレイヤーデータのDPから前のランクの必用DPを引いた数）
        _currentDPoint = _saveData.RankPoint - tmp_prerankPoint;

        //今のランクの最大DP
        _uiDPSlider.maxValue = nextrankPoint - tmp_prerankPoint;
        //現在DP
        _uiDPSlider.value = _currentDPoint;

        // tmp_restPoint2 is the number of points missing before this run's total is applied, and
        // the counter tween starts from it.
        int tmp_restPoint2 = nextrankPoint - _saveData.RankPoint;
        int to_nextrankpoint = 0;

        int restpoint = 0;
        bool nextrank = false;
        _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = _saveData.Rank.ToString();
        _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = tmp_restPoint2.ToString();
        //ランクアップしているかどうかの確認
        if (nextrankPoint <= _saveData.RankPoint + _totalPoint)
        {
            //ランクアップしている場合
            nextrank = true;
            // On a rank up, RankPoint is set to exactly the rank's cost and the excess is carried
            // into NextRankCheck. For example, RankPoint 250, _totalPoint 120 and cost 300 give
            // restpoint 70 and RankPoint 300, and the counter runs from 50 to 0.
            restpoint = _saveData.RankPoint + _totalPoint - nextrankPoint;
            to_nextrankpoint = 0;
            _saveData.RankPoint = nextrankPoint;
            _currentDPoint = nextrankPoint - tmp_prerankPoint;


        }
        else
        {
            //ランクアップしてない場合
            nextrank = false;
            // Without a rank up, the whole total is added. For example, 250 + 30 = 280 against a
            // cost of 300 leaves 20, so the counter runs from 50 to 20.
            _saveData.RankPoint += _totalPoint;
            to_nextrankpoint = nextrankPoint - _saveData.RankPoint;
            _currentDPoint = _saveData.RankPoint - tmp_prerankPoint;
        }

        // The slider and counter tweens share NEXTRANK_DOCOUNT_WAIT, so the bar fills while the
        // counter falls.
        _uiDPSlider.DOValue(_currentDPoint, _resultVariable.NEXTRANK_DOCOUNT_WAIT).SetEase(Ease.OutCirc);

        // When the counter finishes, NextRankCheck starts with the rank-up flag and the carried
        // points, which chains further ranks one at a time.
        _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().DOCounter(tmp_restPoint2, to_nextrankpoint, _resultVariable.NEXTRANK_DOCOUNT_WAIT).SetEase(Ease.OutCirc).OnComplete(() => StartCoroutine(NextRankCheck(nextrank, restpoint)));

    }

    // リザルトのスコアの表示
    private void CreateResultScore()
    {
        // One counter is made for each entry in dPointTables, and each cleared dungeon's dPoints
        // Num is added to the counter with the same ID, so points from all cleared dungeons are
        // summed per type.
        List<DPointCountr> TotaldPoint = new List<DPointCountr>();
        _dungeonRankTableMaster.dPointTables.ForEach(p => TotaldPoint.Add(p.DCounterInit(p)));

        _saveData.CleraDungeonDatas.ForEach(dd => dd.dPoints.ForEach(dp => TotaldPoint.Find(tp => tp.ID == dp.ID).Num += dp.Num));
        // The coroutine shows the rows and updates the rank, while ResultPoint is computed at once
        // from the same list with the same filters but without the difficulty bonus.
        switch (_saveData.currentDungeon.eQUESTTYPE)
        {
            case EQUESTTYPE.SOLO:
                _charaData = _saveData.GetMainCharaData();
                // The SOLO path also stores the summed list on the main character's
                // currentLacryma.
                _charaData.PlayerData.currentLacryma.dPoints = TotaldPoint;
                StartCoroutine(SetBonus(TotaldPoint));
                _saveData.tmpQuestData.ResultPoint = GetTotalPoint(TotaldPoint);
                break;
            case EQUESTTYPE.MUGEN:
                StartCoroutine(SetBonusMugen(TotaldPoint));
                _saveData.tmpQuestData.ResultPoint = GetTotalPointMugen(TotaldPoint);
                BDUIManager.Ins.GetUIObject(EUIOBJ.MENU).SetActive(false);
                BDUIManager.Ins.GetUIObject(EUIOBJ.LACRIMA).SetActive(false);
                break;
            case EQUESTTYPE.MULTI:
                StartCoroutine(SetBonus(TotaldPoint));
                _saveData.tmpQuestData.ResultPoint = GetTotalPoint(TotaldPoint);
                BDUIManager.Ins.GetUIObject(EUIOBJ.MENU).SetActive(false);
                BDUIManager.Ins.GetUIObject(EUIOBJ.LACRIMA).SetActive(false);
                break;

        }


    }

    // 合計ポイントの取得
    private int GetTotalPointMugen(List<DPointCountr> TotaldPoints)
    {
        // Sums Num × POINT over IDs listed in mUGENPrm.RankBounus and skips DR_DIFFICULTY, whose
        // row comes from DifficultyRunkBounus instead.
        int totalpoint = 0;

        foreach (DPointCountr dp in TotaldPoints)
        {
            if (_systemVariableMaster.mUGENPrm.RankBounus.FindIndex(ed => ed == dp.ID) != -1)
            {
                if (dp.ID != EGUNGEONPOINTID.DR_DIFFICULTY)
                {
                    totalpoint += dp.Num * dp.POINT;
                }
            }
        }
        return totalpoint;
    }
    // 合計ポイントの取得
    private int GetTotalPoint(List<DPointCountr> TotaldPoints)
    {
        // Soloの場合は SOLO_RankBounus を使い、Multiの場合は MULTI_RankBounusを使う
        List<EGUNGEONPOINTID> rankPoints = null;

        // Picks SOLO_RankBounus or MULTI_RankBounus by quest type; CreateResultScore calls this
        // method only for those two types.
        switch (_saveData.currentDungeon.eQUESTTYPE)
        {
            case EQUESTTYPE.SOLO:
                rankPoints = _systemVariableMaster.ScreenResult.SOLO_RankBounus;
                break;
            case EQUESTTYPE.MULTI:
                rankPoints = _systemVariableMaster.ScreenResult.MULTI_RankBounus;
                break;
        }

        int totalpoint = 0;

        foreach (DPointCountr dp in TotaldPoints)
        {
            if (rankPoints.FindIndex(ed => ed == dp.ID) != -1)
            {
                // Points flagged DO_NOT_COUNT_FAILUER_FLG count only on a clear. For example, a
                // type with Num 4 and POINT 15 adds 60.
                if (!dp.DO_NOT_COUNT_FAILUER_FLG || _resultManager_In.GameResult)
                {
                    if (dp.ID != EGUNGEONPOINTID.DR_DIFFICULTY)
                    {
                        totalpoint += dp.Num * dp.POINT;
                    }
                }
            }
        }
        return totalpoint;
    }

    /// <summary>
    /// Same sequence as SetBonus but filtered by mUGENPrm.RankBounus and without the failure-flag
    /// check: each row adds to _totalPoint, waits and plays a sound, and then the difficulty bonus,
    /// the total row and UpdateRank follow.
    /// </summary>
    private IEnumerator SetBonusMugen(List<DPointCountr> TotaldPoints)
    {
        int bonuscount = 0;

        // At rank 100 the bar is pinned full and the reward frame hidden before any row appears.
        if (_saveData.Rank == 100)
        {
            _uiDPSlider.maxValue = 1f;
            _uiDPSlider.value = 1f;
            _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = "0";
            _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = "100";
            _rewardFlame.GetComponent<CanvasGroup>().alpha = 0;
        }

        foreach (DPointCountr dp in TotaldPoints)
        {
            if (_systemVariableMaster.mUGENPrm.RankBounus.FindIndex(ed => ed == dp.ID) != -1)
            {
                if (dp.ID != EGUNGEONPOINTID.DR_DIFFICULTY)
                {
                    ResultTextManager_In m_in = new ResultTextManager_In();
                    m_in.str_PointTitleName = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, dp.ID.ToString());
                    m_in.str_Num = dp.Num.ToString();
                    m_in.str_Unit = UtilityManager.Ins.GetString_U(ESTRINGTABLE.INPUT, dp.ID.ToString());
                    m_in.str_TotalPoint = (dp.Num * dp.POINT).ToString();
                    _totalPoint += dp.Num * dp.POINT;

                    GameObject o = Instantiate(_resultTextPrefab);
                    o.GetComponent<global::ResultTextManager>().Initialized(m_in);
                    SetMove(o, bonuscount);
                    bonuscount++;

                    // The wait comes after SetMove, so each row finishes its slide before the next
                    // one is created.
                    yield return new WaitForSeconds(_systemVariableMaster.ScreenResult.REWARDTEXT_DURATION);
                    AudioManager.Ins.PlaySE(ESE.RESULT_BONUS, false);
                }
            }

        }

        // Applied after all rows so that the bonus multiplies the full sum.
        bonuscount = DifficultyRunkBounus(bonuscount);

        yield return new WaitForSeconds(_systemVariableMaster.ScreenResult.REWARDTEXT_DURATION);

        // 合計ポイントを表示
        ResultTextManager_In m_intotal = new ResultTextManager_In();
        // bonuscount is raised once more, which leaves one empty row slot before the total. For
        // example, three rows at slots 0 to 2 and a bonus at 3 put the total at slot 5.
        bonuscount++;
        m_intotal.str_PointTitleName = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_TOTAL_POINT);
        m_intotal.str_Num = "";
        m_intotal.str_TotalPoint = _totalPoint.ToString();
        m_intotal.totalflg = true;

        GameObject op = Instantiate(_resultTextPrefab);
        op.GetComponent<ResultTextManager>().Initialized(m_intotal);
        SetMove(op, bonuscount);

        yield return new WaitForSeconds(_systemVariableMaster.ScreenResult.REWARDTEXT_DURATION);

        AudioManager.Ins.PlaySE(ESE.RESULT_BONUS_TOTAL, false);

        //ランク確認
        UpdateRank();

    }

    // 討伐報酬を並べる
    // パラメーターはクエストで倒した討伐のリスト？
    private IEnumerator SetBonus(List<DPointCountr> TotaldPoints)
    {
        // Shows one row per counted point type for SOLO and MULTI, using the same filters as
        // GetTotalPoint, then the difficulty bonus and the total, and finally starts the rank
        // update.
        int bonuscount = 0;

        if (_saveData.Rank == 100)
        {
            _uiDPSlider.maxValue = 1f;
            _uiDPSlider.value = 1f;
            _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = "0";
            _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = "100";
            _rewardFlame.GetComponent<CanvasGroup>().alpha = 0;
        }

        // Soloの場合は SOLO_RankBounus を使い、Multiの場合は MULTI_RankBounusを使う
        List<EGUNGEONPOINTID> rankPoints = null;
        // rankPoints is chosen by quest type exactly as in GetTotalPoint, so the rows shown match
        // ResultPoint.
        switch (_saveData.currentDungeon.eQUESTTYPE)
        {
            case EQUESTTYPE.SOLO:
                rankPoints = _systemVariableMaster.ScreenResult.SOLO_RankBounus;
                break;
            case EQUESTTYPE.MULTI:
                rankPoints = _systemVariableMaster.ScreenResult.MULTI_RankBounus;
                break;
        }

        foreach (DPointCountr dp in TotaldPoints)
        {
            if (rankPoints.FindIndex(ed => ed == dp.ID) != -1)
            {
                // Same failure rule as GetTotalPoint, so before the difficulty bonus the displayed
                // total equals ResultPoint.
                if (!dp.DO_NOT_COUNT_FAILUER_FLG || _resultManager_In.GameResult)
                {
                    if (dp.ID != EGUNGEONPOINTID.DR_DIFFICULTY)
                    {
                        ResultTextManager_In m_in = new ResultTextManager_In();
                        m_in.str_PointTitleName = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, dp.ID.ToString());
                        m_in.str_Num = dp.Num.ToString();
                        m_in.str_Unit = UtilityManager.Ins.GetString_U(ESTRINGTABLE.INPUT, dp.ID.ToString());
                        m_in.str_TotalPoint = (dp.Num * dp.POINT).ToString();
                        _totalPoint += dp.Num * dp.POINT;

                        GameObject o = Instantiate(_resultTextPrefab);
                        o.GetComponent<ResultTextManager>().Initialized(m_in);
                        SetMove(o, bonuscount);
                        bonuscount++;

                        yield return new WaitForSeconds(_systemVariableMaster.ScreenResult.REWARDTEXT_DURATION);
                        AudioManager.Ins.PlaySE(ESE.RESULT_BONUS, false);
                    }
                }
            }

        }

        bonuscount = DifficultyRunkBounus(bonuscount);

        yield return new WaitForSeconds(_systemVariableMaster.ScreenResult.REWARDTEXT_DURATION);

        // 合計ポイントを表示
        ResultTextManager_In m_intotal = new ResultTextManager_In();
        bonuscount++;
        m_intotal.str_PointTitleName = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_TOTAL_POINT);
        m_intotal.str_Num = "";
        m_intotal.str_TotalPoint = _totalPoint.ToString();
        m_intotal.totalflg = true;

        GameObject op = Instantiate(_resultTextPrefab);
        op.GetComponent<ResultTextManager>().Initialized(m_intotal);
        SetMove(op, bonuscount);

        yield return new WaitForSeconds(_systemVariableMaster.ScreenResult.REWARDTEXT_DURATION);

        AudioManager.Ins.PlaySE(ESE.RESULT_BONUS_TOTAL, false);

        //ランク確認
        UpdateRank();

    }

    // 難易度ボーナス表示
    private int DifficultyRunkBounus(int bonuscount)
    {
        // Adds one row worth the ceiling of _totalPoint × ResuluBonus and adds that amount to
        // _totalPoint. For example, 120 with ResuluBonus 0.25 adds 30, giving 150. A bonus of 0
        // adds no row and returns bonuscount unchanged.
        if (_saveData.tmpQuestData.Difficulty.ResuluBonus != 0)
        {
            ResultTextManager_In m_in = new ResultTextManager_In();
            m_in.str_PointTitleName = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, EGUNGEONPOINTID.DR_DIFFICULTY.ToString());
            m_in.str_Num = "";
            m_in.str_Unit = UtilityManager.Ins.GetString_U(ESTRINGTABLE.INPUT, EGUNGEONPOINTID.DR_DIFFICULTY.ToString());
            m_in.str_TotalPoint = Math.Ceiling(_totalPoint * _saveData.tmpQuestData.Difficulty.ResuluBonus).ToString();
            _totalPoint += (int)Math.Ceiling(_totalPoint * _saveData.tmpQuestData.Difficulty.ResuluBonus);
            GameObject o = Instantiate(_resultTextPrefab);
            o.GetComponent<ResultTextManager>().Initialized(m_in);
            SetMove(o, bonuscount);
            bonuscount++;
        }

        return bonuscount;
    }

    /// <summary>
    /// Places the row at its slot, y = -count × REWARDTEXT_ADJUSTY, then shifts it 100 to the right
    /// (or 30 down when totalflg is set) and tweens it back over REWARDTEXT_DURATION; the row's FX
    /// plays when the slide ends.
    /// </summary>
    private void SetMove(GameObject obj, int count,bool totalflg = false)
    {
        obj.transform.SetParent(_scrollViewContent.transform);
        // The slot position is set first and saved in pos so the tween has a target to return to.
        obj.transform.localPosition = new Vector3(0, -count * _systemVariableMaster.ScreenResult.REWARDTEXT_ADJUSTY);

        //ここからスライドのやつ
        Vector3 pos = obj.transform.localPosition;
        Vector3 movePos;
        if (totalflg)
        {
            movePos = new Vector3(pos.x, pos.y - 30);
        }
        else
        {
            movePos = new Vector3(pos.x + 100, pos.y);
        }
        obj.transform.localPosition = movePos;
        obj.transform.DOLocalMove(pos, _systemVariableMaster.ScreenResult.REWARDTEXT_DURATION).SetEase(_systemVariableMaster.ScreenResult.REWARDTEXT_EASE).Play().OnComplete(() => PlayRewardTextFX(obj));
    }

    private void PlayRewardTextFX(GameObject obj)
    {
        obj.GetComponent<ResultTextManager>().PlayFX();
    }

    /// <summary>
    /// Called when a counter tween ends. With no rank up it shows the OK button. Otherwise it
    /// raises Rank, grants the reward and spends the carried points on the new rank, restarting
    /// itself until the points run out or rank 100 is reached.
    /// </summary>
    private IEnumerator NextRankCheck(bool in_levelupflg, int in_restpoint)
    {
        if (in_levelupflg)
        {
            //ランクアップ
            _saveData.Rank++;
            // Rank is raised first, so the reward granted is the one for the new rank, and
            // EndRankUpEffect previews the one after it.
            GetRankReward(_saveData.Rank);

            // Reaching rank 100 ends the chain here, and any carried points are not added to
            // RankPoint.
            if (_saveData.Rank == 100)
            {
                // ランクが最大値に達したとき、ランクを最大値にセットする
                _uiDPSlider.maxValue = 1f;
                _uiDPSlider.value = 1f;
                _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = "0";
                _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = "100";
                _button_OK.SetActive(true);
                SetShortCutFinishResult();
                yield break ;
            }

            int nextrankPoint = _dungeonRankTableMaster.RankCostCheck(_saveData.Rank);
            int tmp_prerankPoint = _dungeonRankTableMaster.RankCostCheck(_saveData.Rank - 1);

            _currentDPoint = tmp_prerankPoint - _saveData.RankPoint;
            int tmp_restPoint2 = nextrankPoint - _saveData.RankPoint;
            int to_nextrankpoint = 0;

            int restpoint = 0;
            bool nextrank = false;
            // ポイントを超えたら、次のランクのポイントまで演出する。

            GameObject o = Instantiate(_resultLevelUpFxPrefab);
            // The level-up particles are parented to the rank text and sit at its local origin.
            o.transform.SetParent(_textRank.transform);
            o.transform.localPosition = Vector3.zero;
            o.GetComponent<ParticleSystem>().Play();

            _uiDPSlider.maxValue = nextrankPoint - tmp_prerankPoint;
            _uiDPSlider.value = _currentDPoint;
            _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = _saveData.Rank.ToString();
            _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = tmp_restPoint2.ToString();

            // Gives the rank-up effect NEXTRANK_LEVELUP_WAIT before the bar starts moving again.
            yield return new WaitForSeconds(_resultVariable.NEXTRANK_LEVELUP_WAIT);

            //ランクアップしているかどうかの確認
            if (nextrankPoint <= _saveData.RankPoint + in_restpoint)
            {
                //ランクアップしている場合
                nextrank = true;
                // For example, with Rank raised to 4, RankPoint 300, 70 carried points and
                // RankCostCheck(4) = 450, the sum 370 is below 450, so the other branch runs
                // instead.
                restpoint = _saveData.RankPoint + in_restpoint - nextrankPoint;
                to_nextrankpoint = 0;
                _saveData.RankPoint = nextrankPoint;
                _currentDPoint = nextrankPoint - tmp_prerankPoint;


            }
            else
            {
                //ランクアップしてない場合
                nextrank = false;
                // Following that example, 450 - 300 - 70 = 80 points remain, RankPoint becomes
                // 370, and the counter runs from 150 to 80.
                to_nextrankpoint = nextrankPoint - _saveData.RankPoint - in_restpoint;
                _saveData.RankPoint += in_restpoint;
                _currentDPoint = _saveData.RankPoint - tmp_prerankPoint;

            }

            _uiDPSlider.DOValue(_currentDPoint, _resultVariable.NEXTRANK_DOCOUNT_WAIT).SetEase(Ease.OutCirc);

            _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().DOCounter(tmp_restPoint2, to_nextrankpoint, _resultVariable.NEXTRANK_DOCOUNT_WAIT).SetEase(Ease.OutCirc).OnComplete(() => StartCoroutine(NextRankCheck(nextrank, restpoint)));


        }
        else
        {
            // End of the chain: the OK button appears and its shortcut replaces all others.
            _button_OK.SetActive(true);
            SetShortCutFinishResult();
        }
    }

    // リザルト終了
    private void FinishResultScreen()
    {
        Debug.Log("--FinishResultScreen--");
        // After a failed QS_LABYRINTH run, the first of TR_QUEST_020 to TR_QUEST_023 not yet got
        // is chosen. When all are got, or after a clear or another quest, tutorial stays TR_NONE
        // and the screen closes directly.
        TUTORIALID tutorial = TUTORIALID.TR_NONE;


        if (!_resultManager_In.GameResult && _saveData.currentDungeon.qUESTID == QUEST.EQUESTID.QS_LABYRINTH)
        {
            if(!UtilityManager.Ins.IsGotTutorial(TUTORIALID.TR_QUEST_020))
            {
                tutorial = TUTORIALID.TR_QUEST_020;
            }
            else if (!UtilityManager.Ins.IsGotTutorial(TUTORIALID.TR_QUEST_021))
            {
                tutorial = TUTORIALID.TR_QUEST_021;
            }
            else if (!UtilityManager.Ins.IsGotTutorial(TUTORIALID.TR_QUEST_022))
            {
                tutorial = TUTORIALID.TR_QUEST_022;
            }
            else if (!UtilityManager.Ins.IsGotTutorial(TUTORIALID.TR_QUEST_023))
            {
                tutorial = TUTORIALID.TR_QUEST_023;
            }
        }
        

        // Both branches release the depth set in Initialized; the tutorial branch closes the
        // screen later, from CloseTutorial.
        if (tutorial != TUTORIALID.TR_NONE)
        {
            GameManager.Ins.SwithcDepth(false);
            CheckTutorial(tutorial);
        }
        else
        {
            GameManager.Ins.SwithcDepth(false);
            // Input is switched off so the OK button cannot start a second close.
            gameObject.GetComponent<CanvasGroup>().interactable = false;

            AudioManager.Ins.PlaySE(ESE.OK, true);
            GameManager.Ins.CloseResultScreen(_resultManager_In);
        }
    }

    private void CheckTutorial(TUTORIALID tUTORIALID)
    {
        // Returns at once when the tutorial is already got; otherwise it records the tutorial as
        // got and then opens it.
        if (UtilityManager.Ins.IsGotTutorial(tUTORIALID))
        {
            return;
        }

        // チュートリアルがなかったら、リストに追加する
        List<TUTORIALID> tr = new List<TUTORIALID>();
        tr.Add(tUTORIALID);
        UtilityManager.Ins.AddTutorial(tr);

        OpenTutorial(tUTORIALID);
    }

    private void OpenTutorial(TUTORIALID tUTORIALID)
    {
        AudioManager.Ins.PlaySE(ESE.BOOK_OPEN, false);
        // Clears shortcuts and stops this screen from taking input while the tutorial book is
        // open.
        SubScreenInitialize(true);

        UnityEvent ue = new UnityEvent();
        ue.AddListener(() => CloseTutorial());
        UtilityManager.Ins.OpenTutorial(tUTORIALID, ue);
    }

    private void CloseTutorial()
    {
        AudioManager.Ins.PlaySE(ESE.BOOK_CLOSE, false);
        // The result screen is closed here, when the tutorial book is closed.
        GameManager.Ins.CloseResultScreen(_resultManager_In);
    }

    // ランクボーナスの獲得
    private void GetRankReward(int Rank)
    {
        // Uses the reward row whose RANK equals the new rank; when no such row exists there is no
        // reward and no rank-up effect.
        RewadTable resultrt = _dungeonRankTableMaster.RewadTable.Find(rt => rt.RANK == Rank);

        if (resultrt == null)
        {
            return;
        }

        switch (resultrt.rANK_REWARD_TYPEl)
        {
            case RANK_REWARD_TYPE.AMULET:
                {
                    EAMULETID eAMULETID = GameManager.Ins.amuletMaster.Amulets.Find(am => am.ID == resultrt.eAMULETID).ID;
                    // AMULET adds the amulet to the save plus an info entry, SLOT adds an info
                    // entry and one amulet slot, and MAGIC and GUILD only add info entries here.
                    _saveData.SetAmulet(eAMULETID);
                    _saveData.AddInfomation(EINFO_TYPE.ADD_AMULET, ECHARAID.CH_None, eAMULETID, EQUESTID.QS_NONE, GUILD.EGUILDID.GL_NONE, EMAGICID.NONE, EINFO_IN_TYPE.RANKBOUNUS);

                }
                break;
            case RANK_REWARD_TYPE.SLOT:
                _saveData.AddInfomation(EINFO_TYPE.ADD_AMULET_SLOT, ECHARAID.CH_None, EAMULETID.AM_NONE, EQUESTID.QS_NONE, GUILD.EGUILDID.GL_NONE, EMAGICID.NONE, EINFO_IN_TYPE.RANKBOUNUS);
                _saveData.AmuletSlot += 1;
                break;
            case RANK_REWARD_TYPE.MAGIC:
                _saveData.AddInfomation(EINFO_TYPE.ADD_MAGIC, ECHARAID.CH_None, EAMULETID.AM_NONE, EQUESTID.QS_NONE, GUILD.EGUILDID.GL_NONE, resultrt.eMAGICID, EINFO_IN_TYPE.RANKBOUNUS);
                break;
            case RANK_REWARD_TYPE.GUILD:
                _saveData.AddInfomation(EINFO_TYPE.ADD_GUILD, ECHARAID.CH_None, EAMULETID.AM_NONE, EQUESTID.QS_NONE, resultrt.eGUILDID, EMAGICID.NONE, EINFO_IN_TYPE.RANKBOUNUS);
                break;
        }

        // Runs for every reward type, once a row for the rank was found.
        StartRankUpEffect();
    }

    // ランクアップの演出
    private void StartRankUpEffect()
    {
        // Plays the reward particles at the reward frame, then copies the shown icon onto the
        // overlay panel, hides the real icon, and fades and lifts the overlay by MOVE_Y_EWARDPANEL
        // over MOVE_DURATIONL.
        AudioManager.Ins.PlaySE(ESE.TRESURE_GET, false);

        // 報酬枠の演出
        GameObject o = Instantiate(_rewardGetPrefab);
        o.transform.SetParent(gameObject.transform);
        o.transform.position = _rewardFlame.transform.position;
        o.GetComponent<ParticleSystem>().Play();

        _imageRankRewardRankUpPanel.SetActive(true);

        // 報酬の演出
        _imageRankRewardRankUpPanel.GetComponent<Image>().sprite = _imageRankReward.GetComponent<Image>().sprite;
        _imageRankReward.SetActive(false);
        _imageRankRewardRankUpPanel.GetComponent<Image>().DOFade(0, _resultVariable.MOVE_DURATIONL);
        _imageRankRewardRankUpPanel.transform.DOLocalMoveY(_imageRankRewardRankUpPanel.transform.localPosition.y + _resultVariable.MOVE_Y_EWARDPANEL, _resultVariable.MOVE_DURATIONL).OnComplete(() => EndRankUpEffect());
    }

    // ランクアップの演出終わり
    private void EndRankUpEffect()
    {
        // 報酬アイコン動かしたところを元に戻す
        _imageRankRewardRankUpPanel.transform.localPosition = _imageRankReward.transform.localPosition;
        _imageRankRewardRankUpPanel.SetActive(false);

        // Restores full alpha at once, so the next StartRankUpEffect starts from an opaque
        // overlay.
        _imageRankRewardRankUpPanel.GetComponent<Image>().DOFade(1, 0f);
        _imageRankReward.SetActive(true);

        // Rank already holds the new value, so this shows the reward for the rank after it.
        SetRankRewardSprite(_saveData.Rank);
    }

    // ランクリワードのスプライト設定
    private void SetRankRewardSprite(int Rank)
    {
        // Previews the reward for Rank + 1; for example, at rank 5 the row with RANK 6 is used.
        // With no such row the icon sprite is cleared and the reward frame hidden.
        RewadTable resultrt = _dungeonRankTableMaster.RewadTable.Find(rt => rt.RANK == Rank + 1);
        bool magi = false;
        Sprite retsprite = null;
        Sprite retspritesub = null;

        if (resultrt == null)
        {
            _imageRankReward.GetComponent<Image>().sprite = retsprite;
            _rewardFlame.GetComponent<CanvasGroup>().alpha = 0;
            return;
        }

        switch (resultrt.rANK_REWARD_TYPEl)
        {
            case RANK_REWARD_TYPE.AMULET:
                Amulet a = GameManager.Ins.amuletMaster.Amulets.Find(am => am.ID == resultrt.eAMULETID);
                retsprite = a.ICON;

                // An amulet without its own icon whose first value is MAGIC_CHANGE is shown with
                // the two icons of the magic it changes to, in the magic style.
                if (a.AMULETVALUES != null && a.ICON == null)
                {
                    if (a.AMULETVALUES[0].eAMULETYTYPE == EAMULETYTYPE.MAGIC_CHANGE)
                    {
                        //魔法
                        magi = true;
                        EMAGICID eMAGICID_C = GameManager.Ins.amuletMaster.Amulets.Find(am => am.ID == resultrt.eAMULETID).AMULETVALUES[0].MagicChange.ChangeMagic;
                        Magic magic = GameManager.Ins.magicMaster.MAGICs.Find(m => m.ID == eMAGICID_C);
                        retsprite = magic.SPRITE_ICONA;
                        retspritesub = magic.SPRITE_ICONB;
                    }
                }
                break;
            case RANK_REWARD_TYPE.SLOT:
                retsprite = GameManager.Ins.systemVariableMaster.SystemImage.ImageAmuletSlot;
                break;
            case RANK_REWARD_TYPE.MAGIC:
                retsprite = GameManager.Ins.magicMaster.MAGICs.Find(am => am.ID == resultrt.eMAGICID).SPRITE_ICONA;
                break;
            case RANK_REWARD_TYPE.GUILD:
                retsprite = GameManager.Ins.guildMaster.Guilds.Find(am => am.ID == resultrt.eGUILDID).RANKBONUS_ICON;
                break;
        }

        SetRankRewardImage(retsprite, magi, retspritesub);
    }

    // ランクリワードの報酬の設定(サブ画面扱い)
    public void SetRankRewardImage(Sprite retsprite, bool magi = false, Sprite retspritesub = null)
    {
        // Sub and magic images are reset on every call, so a previous magic display does not
        // remain. The magic style tints with SystemMgaiColor at 0.9 scale, and other rewards use
        // SystemColorEnable at full scale.
        _imageRankReward.GetComponent<Image>().sprite = retsprite;
        _imageRankReward_Sub.SetActive(false);
        _imageRankReward_Magi.SetActive(false);
        _imageRankReward_Magi_Back.SetActive(false);

        if (magi)
        {
            _imageRankReward_Magi.SetActive(true);
            _imageRankReward_Magi_Back.SetActive(true);
            _imageRankReward.GetComponent<Image>().sprite = retsprite;
            _imageRankReward.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
            _imageRankReward.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f);
            if (retspritesub != null)
            {
                // The sub image is shown only when a second sprite is given.
                _imageRankReward_Sub.SetActive(true);
                _imageRankReward_Sub.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
                _imageRankReward_Sub.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f);
                _imageRankReward_Sub.GetComponent<Image>().sprite = retspritesub;
            }
        }
        else
        {
            _imageRankReward.GetComponent<Image>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorEnable;
            _imageRankReward.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f);
        }
    }

    // 現在の難易度表示
    public void ShowDifficulty(int total)
    {
        // Adds one star prefab under the difficulty panel for each unit of total; a total of 0 or
        // less adds none.
        for (int i = 0; i < total; i++)
        {
            GameObject o = Instantiate(GameManager.Ins.systemVariableMaster.generalPrefab.Star);
            o.transform.SetParent(_panelDifficulty.transform);
            o.transform.localPosition = Vector3.zero;
        }
    }
}
