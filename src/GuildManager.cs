/*
 * Runs the guild hub menu. Init scans the story sequences addressed to the guild. If one is due,
 * it plays that cut scene and closes the guild screen; otherwise GuildOpen builds the menu.
 * GuildOpen shows or hides unlockable buttons from the cleared cut IDs in the save data, collects
 * the visible ones in _buttons for vertical navigation, wires each to a screen opener and plays
 * the guild cut scene that matches story progress. Every sub-screen opener calls
 * SubScreenInitialize(true) to hide and lock the menu, and passes an end event that calls
 * SubScreenInitialize(false) to restore it and refocus the previous button. Update polls until the
 * solo button becomes interactable, and a one-shot UniRx subscription then gives that button its
 * first focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Events;
using CALBETEC;
using CALBETEC.UI;
/// <summary>
/// Extension used by GuildOpen to bind click handlers.
/// </summary>
static class ButtonExt
{
    /// <summary>
    /// Buttonクリック
    /// </summary>
    public static void RemoveAllAndAddListener(this Button btn, UnityAction act)
    {
        // Clearing first means each button has only the given action. If binding runs again on the
        // same button, handlers do not stack, so one click does not open a screen several times.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(act);
    }
}
/// <summary>
/// Menu component for the guild screen. Awake caches shared references from the GameManager
/// singleton, so it must have run before Init, which reads them.
/// </summary>
public class GuildManager : MonoBehaviour
{
    /// <summary>
    /// Starts false and is set by Update once the solo button reports interactable. Nothing in this
    /// class sets it back to false. The stream at the end of GuildOpen watches it to give initial
    /// focus once.
    /// </summary>
    private bool _canvasInteractable;
    #region Gameobject              

    /// <summary>
    /// ランク報酬
    /// </summary>
    [SerializeField] private GameObject _rankTextName;
    /// <summary>
    /// ギルドセレクト
    /// </summary>
    [SerializeField] private GameObject _guildNameBoardTextName;
    /// <summary>
    /// Hidden while a sub-screen is open and shown again when SubScreenInitialize(false) restores
    /// the menu.
    /// </summary>
    [SerializeField] private GameObject _guildNameBoard;
    /// <summary>
    /// メニュー表示制御用
    /// </summary>
    [SerializeField] private GameObject _menuPanel;

    // 探索
    [SerializeField] private GameObject _dungeon;

    // 探索テキスト
    [SerializeField] private GameObject _dungeonTextName;

    // キャラ情報
    [SerializeField] private GameObject _bookshelf;

    // キャラ情報テキスト
    [SerializeField] private GameObject _bookshelfTextName;

    // ランク報酬
    [SerializeField] private GameObject _rankReward;

    // ランク報酬テキスト
    [SerializeField] private GameObject _rankRewardTextName;

    // ギルドセレクト
    [SerializeField] private GameObject _guildSelect;

    // ギルドセレクトテキスト
    [SerializeField] private GameObject _textGuildSelect;

    // クエスト
    [SerializeField] private GameObject _achivement;

    // クエストテキスト
    [SerializeField] private GameObject _achivementTextName;

    // お守り情報
    [SerializeField] private GameObject _amulet;

    // お守り情報テキスト
    [SerializeField] private GameObject _amuletTextName;

    // ギルドメンバー情報
    [SerializeField] private GameObject _character;
    // ギルドメンバー情報テキスト
    [SerializeField] private GameObject _characterTextName;

    // 記録ボタンオブジェ
    [SerializeField] private GameObject _buttonSave;

    // 記録テキスト
    [SerializeField] private GameObject _textSave;

    // 再開ボタンオブジェ
    [SerializeField] private GameObject _buttonLoad;

    // 再開テキスト
    [SerializeField] private GameObject _textLoad;

    // １人で
    [SerializeField] private GameObject _buttonSolo;

    // 皆で
    [SerializeField] private GameObject _buttonMulti;

    // ライブラリ
    [SerializeField] private GameObject _buttonLibrary;

    // ライブラリテキスト
    [SerializeField] private GameObject _textGuildLibrary;

    // チュートリアル
    [SerializeField] private GameObject _buttonTutorial;

    // チュートリアルテキスト
    [SerializeField] private GameObject _textTutorial;

    // ヘルプ
    [SerializeField] private GameObject _buttonHelp;

    // ヘルプテキスト
    [SerializeField] private GameObject _textHelp;

    [SerializeField] private GameObject _debug;
    [SerializeField] private GameObject _DummyButtonShoutCutHelp;

    #endregion

    #region Value                   

    TimerManager _timerManager;

    /// <summary>
    /// セーブデータ
    /// </summary>
    SaveData _saveData;
    /// <summary>
    /// ギルド
    /// </summary>
    GUILD.Guild _guild;


    /// <summary>
    /// カメラオブジェ
    /// </summary>        
    GameObject _mainCameraObject;

    /// <summary>
    /// UIカメラ
    /// </summary>
    GameObject _uiCameraObject;

    #endregion

    #region Variable                

    /// <summary>
    /// ゲームマネージャー
    /// </summary>        
    GameManager _gameManager;

    /// <summary>
    /// ユーティリティマネージャー
    /// </summary>        
    UtilityManager _utilityManager;

    /// <summary>
    /// システム変数マスター
    /// </summary>
    SYS.SystemVariableMaster _systemVariableMaster;

    /// <summary>
    /// ギルドマスター
    /// </summary>        
    GUILD.GuildMaster _guildMaster;

    /// <summary>
    /// ボタン情報
    /// </summary>
    private List<Button> _buttons = new List<Button>();

    /// <summary>
    /// 前回フォーカスのあったメニュー
    /// </summary>
    Button _prevSelectedMenu;

    /// <summary>
    /// サブ画面表示時に前回選択していたボタン
    /// </summary>
    GameObject _prevSelectedObj;
    #endregion
    //--------------------------------------------------------------------------
    //Monobehaviourイベント
    //--------------------------------------------------------------------------
    #region MonoBehaviour                                                               

    void Update()
    {        
        // Polls only while the flag is false. After the first frame in which UtilityManager
        // reports the solo button's transform as interactable, the flag stays true and Update does
        // nothing more.
        if (!_canvasInteractable)
        {
            _canvasInteractable = SingletonMonoBehaviour<UtilityManager>.Ins.IsInteractable(_buttonSolo.transform);
            return;
        }
    }
    #endregion

        #region Public Method           
        /// <summary>
        /// Copies the guild master, save data, system variables and both camera objects from
        /// GameManager. GuildOpen, CameraInit and the checks use these fields without null checks.
        /// </summary>
        void Awake()
    {               
        //ギルドマスター
        _guildMaster = SingletonMonoBehaviour<GameManager>.Ins.guildMaster;

        //セーブデータの取得
        _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

        //システム変数
        _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;

        //メインカメラ
        _mainCameraObject = SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject;

        // Used with the main camera in CameraInit.
        _uiCameraObject = SingletonMonoBehaviour<GameManager>.Ins.uiCameraObject;
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Walks the story sequences in master order and stops at the first one addressed to the
        // guild that is still pending and whose conditions all hold. At most one story scene
        // starts per call. If none qualifies, the loop ends and GuildOpen builds the menu.
        foreach (SSEQ.StorySeq ss in SingletonMonoBehaviour<GameManager>.Ins.storySeqMaster.STORYSEQS)
        {
            // Sequences addressed anywhere else are ignored here.
            if (ss.eADDRES == CUT.EADDRES.Guild)
            {
                //空なら
                if (ss.eCUTID == CUT.ECUTID.TUTORIAL_END_02 || _saveData.archiverecord.eCLREARCUTIDs.FindIndex(p => p == ss.eCUTID) == -1)
                {
                    // A sequence is pending if its cut ID is not in the cleared list, or if it is
                    // TUTORIAL_END_02, which is checked again even after clearing. Flg starts true
                    // and any failed condition sets it false; nothing sets it back, so conditions
                    // combine with AND. A null condition list means no requirements.
                    var Flg = true;
                    if (ss.CONDITIONs != null)
                    {
                        foreach (SSEQ.StoryCondition condition in ss.CONDITIONs)
                        {
                            // The switch has no default, so a condition type not listed here never
                            // blocks the sequence.
                            switch (condition.eCONDITION)
                            {
                                case SSEQ.ECONDITION_TYPE.CUTID:
                                    // CUTID condition: the named cut must appear at least once
                                    // among the cleared cut IDs.
                                    if (_saveData.archiverecord.eCLREARCUTIDs.Count(ec => ec == condition.eCUTID) == 0)
                                    {
                                        Flg = false;
                                    }
                                    break;
                                case SSEQ.ECONDITION_TYPE.ALLBOOK:
                                    // ALLBOOK condition: it fails if any playable character has no
                                    // memory lacrymas. With no playable characters the loop does
                                    // nothing and the condition passes.
                                    foreach (CHAR.CharaData characterData in _saveData.PlayableCharacters)
                                    {
                                        if (characterData.PlayerData.memoryLacrymas.Count == 0)
                                        {
                                            Flg = false;
                                        }
                                    }
                                    break;
                                case SSEQ.ECONDITION_TYPE.QUEST:
                                    // QUEST condition: with CH_None, a clear of the quest by any
                                    // character counts. Otherwise the clear must be recorded for
                                    // that character. Example: quest Q with character A passes
                                    // only if clearInfoDatas holds an entry with both Q and A.
                                    if (condition.eCHARAID == CHAR.ECHARAID.CH_None)
                                    {
                                        if (_saveData.archiverecord.clearInfoDatas.Count(cq => cq.eQUESTID == condition.eQUEST) == 0)
                                        {
                                            Flg = false;
                                        }
                                    }
                                    else
                                    {
                                        //キャラの指定がある場合
                                        if (_saveData.archiverecord.clearInfoDatas.Count(cq => cq.eQUESTID == condition.eQUEST && cq.eCHARAID == condition.eCHARAID) == 0)
                                        {
                                            Flg = false;
                                        }
                                    }
                                    break;
                            }
                        }
                    }

                    if (Flg)
                    {
                        // Requests the qualifying sequence's own cut ID at the guild address.
                        CutSceneManager_in cutSceneManagerIn = new CutSceneManager_in
                        {
                            eCUTID1 = ss.eCUTID,
                            eADDRES = CUT.EADDRES.Guild,
                        };

                        UnityEvent endEvent = new UnityEvent();
                        // The guild screen is reopened when the scene ends only if the sequence
                        // asks for it; otherwise the end event has no listeners.
                        if (ss.OpenGuildScreenFlg)
                        {
                            endEvent.AddListener(() => { SingletonMonoBehaviour<GameManager>.Ins.OpenGuildScrean(); });
                        }
                        cutSceneManagerIn.EndEvent = endEvent;

                        SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManagerIn);
                        // Every started sequence except TUTORIAL_LOSE is written into the archive
                        // record as a story record. TUTORIAL_LOSE plays without being recorded.
                        if (ss.ID != SSEQ.ESTORYID.TUTORIAL_LOSE)
                        {
                            ACH.UpdateArchiveRecordData_in updateArchiveRecordDataIn = new ACH.UpdateArchiveRecordData_in
                            {
                                eCONDITION = ACH.ECONDITION.STORY_RECODE,
                                sTORYID = ss.ID,
                            };

                            _saveData.archiverecord.UpdateArchiveRecordData(updateArchiveRecordDataIn);
                        }
                        // The guild screen closes right after the scene is requested, and the
                        // early return skips GuildOpen, so the menu is not built on this pass.
                        SingletonMonoBehaviour<GameManager>.Ins.CloseGuildScreen();
                        return;
                    }
                }
            }
        }
        // Reached only when no guild sequence qualified.
        GuildOpen();
    }

    /// <summary>
    /// Guild開始
    /// </summary>
    private void GuildOpen()
    {
        // _buttons is filled in top-to-bottom navigation order: solo, multi, character, amulet,
        // rank reward, achievement, library, help, tutorial, guild select. Solo is always first.
        // An unlockable button is added only when its unlock cut ID is in the cleared list;
        // otherwise it is hidden and left out of navigation.
        _buttons.Add(_buttonSolo.GetComponent<Button>());
        //マルチは解放していなければボタンを隠す
        if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(at => at == _systemVariableMaster.ScreenGuild.GUILD_MULTI) == -1)
        {
            _buttonMulti.SetActive(false);
        }
        else
        {
            _buttons.Add(_buttonMulti.GetComponent<Button>());
        }

        if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(at => at == _systemVariableMaster.ScreenGuild.CHARA_INFO) == -1)
        {
            _character.SetActive(false);
        }
        else
        {
            _buttons.Add(_character.GetComponent<Button>());
        }

        if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(at => at == _systemVariableMaster.ScreenGuild.AMULET_INFO) == -1)
        {
            _amulet.SetActive(false);
        }
        else
        {
            _buttons.Add(_amulet.GetComponent<Button>());
        }

        // These five buttons have no unlock check and always enter the navigation list.
        _buttons.Add(_rankReward.GetComponent<Button>());
        _buttons.Add(_achivement.GetComponent<Button>());

        _buttons.Add(_buttonLibrary.GetComponent<Button>());
        _buttons.Add(_buttonHelp.GetComponent<Button>());
        _buttons.Add(_buttonTutorial.GetComponent<Button>());

        //ギルド切替解禁してなければボタン非表示
        if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(at => at == _systemVariableMaster.ScreenGuild.GUILD_SELECT) == -1)
        {
            // When unlocked, guild select is added last, so it sits at the bottom of the
            // navigation order.
            _guildSelect.SetActive(false);
        }
        else
        {
            _buttons.Add(_guildSelect.GetComponent<Button>());
        }

        //ギルド選択
        _guild = _guildMaster.Guilds.Find(ge => ge.ID == _saveData.EGUILDADDR);
        // _guild, found just above by the save's guild address, later supplies the cut list, quest
        // lists and character-select guild ID. The name board label itself comes from a fixed
        // localization key.
        _guildNameBoardTextName.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_GUILD_UNDER);

        //テキストの初期値設定
        TextInit();

        // Fixes both cameras to the guild zoom before the guild cut scene opens.
        CameraInit();


        //カットシーン
        CutSceneManager_in cutSceneManagerIn = new CutSceneManager_in();
        // Highest cleared cut, comparing enum values; the guild cut is chosen against this value.
        CUT.ECUTID maxClearCUTID = _saveData.archiverecord.eCLREARCUTIDs.Max();
        // Sorts a copy of the guild's cuts by CLEARCUT in ascending order, comparing integer
        // values.
        List<GUILD.GuildCut> gcList = new List<GUILD.GuildCut>(_guild.GUILDCUTs.OrderBy(a => (int)a.CLEARCUT));
        int count = 0;
        foreach (GUILD.GuildCut gc in gcList)
        {
            // Counts cuts until the first whose CLEARCUT is above the highest cleared cut. Because
            // the list is sorted, all later cuts are above it too.
            if ((int)gc.CLEARCUT > (int)maxClearCUTID)
            {
                break;
            }
            count++;
        }
        // Turns the count into the index of the last cut that is not above the maximum. Example:
        // CLEARCUT 10, 20, 30 and highest cleared 25 give count 2, then index 1, so the cut tied
        // to 20 plays. If even the first cut is above, count stays 0 and index 0 plays.
        if (count != 0) count--;
        cutSceneManagerIn.eCUTID1 = gcList[count].PLAYCUT;
        cutSceneManagerIn.eADDRES = CUT.EADDRES.Guild;
        // Marks the request as the guild's background cut rather than a story scene.
        cutSceneManagerIn.GUILDCUT_FLG = true;
        SingletonMonoBehaviour<GameManager>.Ins.OpenGuildCutScene(cutSceneManagerIn);

        //ランク報酬
        _rankReward.GetComponent<Button>().RemoveAllAndAddListener(() => OpenRankBonus());

        //ギルドセレクト
        _guildSelect.GetComponent<Button>().RemoveAllAndAddListener(() => OpenGuildSelect());

        //キャラクター情報
        _character.GetComponent<Button>().RemoveAllAndAddListener(() => OpenCharaInfo());

        //お守り情報
        _amulet.GetComponent<Button>().RemoveAllAndAddListener(() => OpenAmuletInfo());

        //実績
        _achivement.GetComponent<Button>().RemoveAllAndAddListener(() => OpenArchive());

        //一人で
        CharaSelectManager_in charaSelectManager_In = new CharaSelectManager_in();
        // Each request is built once here and captured by its click lambda, so every click on solo
        // passes this same object to OpenCharaSelect.
        charaSelectManager_In.eQUESTTYPE = QUEST.EQUESTTYPE.SOLO;
        charaSelectManager_In.eGUILDID = _guild.ID;
        _buttonSolo.GetComponent<Button>().RemoveAllAndAddListener(() => OpenCharaSelect(charaSelectManager_In));

        //みんなで
        CharaSelectManager_in charaSelectManager_In_m = new CharaSelectManager_in();
        charaSelectManager_In_m.eQUESTTYPE = QUEST.EQUESTTYPE.MULTI;
        // Multi gets its handler even when hidden, which has no visible effect until it is shown.
        charaSelectManager_In_m.eGUILDID = _guild.ID;
        _buttonMulti.GetComponent<Button>().RemoveAllAndAddListener(() => OpenCharaSelect(charaSelectManager_In_m));

        //ライブラリ
        _buttonLibrary.GetComponent<Button>().RemoveAllAndAddListener(() => OpenLibraryScreen());

        // The help button opens help with TR_NONE as the tutorial ID.
        _buttonHelp.GetComponent<Button>().RemoveAllAndAddListener(() => OpenHelp(TUT.TUTORIALID.TR_NONE));

        _buttonTutorial.GetComponent<Button>().RemoveAllAndAddListener(() => OpenTutorial());

        // A pointer event on each button selects it through TouchEnter, so pointer focus and
        // navigation focus stay on the same button.
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_rankReward, (PointerEventData x) => TouchEnter(_rankReward.GetComponent<Button>()));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_guildSelect, (PointerEventData x) => TouchEnter(_guildSelect.GetComponent<Button>()));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_character, (PointerEventData x) => TouchEnter(_character.GetComponent<Button>()));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_amulet, (PointerEventData x) => TouchEnter(_amulet.GetComponent<Button>()));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_achivement, (PointerEventData x) => TouchEnter(_achivement.GetComponent<Button>()));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_buttonSolo, (PointerEventData x) => TouchEnter(_buttonSolo.GetComponent<Button>()));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_buttonMulti, (PointerEventData x) => TouchEnter(_buttonMulti.GetComponent<Button>()));        
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_buttonLibrary, (PointerEventData x) => TouchEnter(_buttonLibrary.GetComponent<Button>()));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_buttonHelp, (PointerEventData x) => TouchEnter(_buttonHelp.GetComponent<Button>()));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_buttonTutorial, (PointerEventData x) => TouchEnter(_buttonTutorial.GetComponent<Button>()));

        // Sets button labels after the bindings; it only changes text.
        SetText();

        // ボタン準備
        SelectableUtility.SetVerticalNavigation(_buttons, SelectableUtility.SelectionWrapMode.Repeat);        

        SingletonMonoBehaviour<GameManager>.Ins.SwitchAutoSaveStop(false);

        SingletonMonoBehaviour<GameManager>.Ins.TutorialSkipFlg = false;               

        // Tells the shortcut UI that the guild screen is active, which matters after a sub-screen
        // cleared the shortcuts.
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetScreen(COMDATA.ESCREEN.GUILD);

        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
        SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
        // Runs after the menu is ready, because it may open the information sub-screen at once,
        // which hides the menu.
        CheckInfomation();


        // Records that play resumes at the guild and is not in a dungeon, then auto-saves. This
        // comes after CheckInfomation in the call order.
        SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        saveData.DungeonFlg = false;
        saveData.eRESUME_TYPE = ERESUME_TYPE.GUILD;
        SingletonMonoBehaviour<GameManager>.Ins.AutoSave(true);

        // Emits _canvasInteractable every frame, passes only changes to true, and takes the first.
        // The cancel sound is set and solo is focused once, when Update first sees the solo button
        // interactable. AddTo ends the subscription when this component is destroyed.
        Observable.EveryUpdate()
            .Select(_ => _canvasInteractable)
            .DistinctUntilChanged()
            .Where(isInteractable => isInteractable)
            .Take(1)
            .Subscribe(_ =>
        {
            // SEStopに備えて、PlaySEで再生すべきセレクトSEを再生しておく。
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
            // Solo is focused directly, whatever was selected before.
            TouchEnter(GetButton(_buttonSolo));
        }).AddTo(this);
    }

    /// <summary>
    /// The null-conditional means a null object gives a null Button instead of a GetComponent call.
    /// </summary>
    Button GetButton(GameObject obj) => obj?.GetComponent<Button>();

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText()
    {
        // Each label reads the INPUT table. The character button's label uses the BOOKSHELF key.
        GetTextMeshProUGUI(_dungeonTextName).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DUNGEON);
        GetTextMeshProUGUI(_characterTextName).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BOOKSHELF);
        GetTextMeshProUGUI(_amuletTextName).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET);
        GetTextMeshProUGUI(_rankRewardTextName).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RANKBONUS);
        GetTextMeshProUGUI(_achivementTextName).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_QUEST);
        GetTextMeshProUGUI(_textGuildLibrary).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LIBRARY);
        GetTextMeshProUGUI(_textTutorial).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TUTORIAL);
        GetTextMeshProUGUI(_textHelp).text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_HELP);
    }

    /// <summary>
    /// Same null-conditional lookup as GetButton, for the label components.
    /// </summary>
    TextMeshProUGUI GetTextMeshProUGUI(GameObject obj) => obj?.GetComponent<TextMeshProUGUI>();

    /// <summary>
    /// 資料や衣装情報確認
    /// </summary>
    private void CheckInfomation()
    {
        //クエストギルドの不一致を確認
        CheckQuestInfomation();

        // The quest check runs before the difficulty check. The information screen then opens only
        // if the save holds entries, whether queued by these checks or already stored.
        CheckDifficultyInfomation();

        //インフォメーションが保存されていたらインフォメーションオープン
        if (_saveData.infomationDatas.Count != 0)
        {
            OpenInfomation();
        }
    }

    /// <summary>
    /// One-time unlock. Once DifficultyFlg is true it returns at once. Otherwise, when the release
    /// cut is cleared, it queues one ADD_DIFFICULTY entry and sets the flag so the entry is never
    /// queued again.
    /// </summary>
    private void CheckDifficultyInfomation()
    {
        //難易度情報が解放済みなら何もしない
        if (_saveData.releasFeature.DifficultyFlg)
        {
            Debug.Log("難易度機能解放済み");
            return;
        }

        CUT.ECUTID id = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenCharaSelect.DifficultyReleasID;
        //条件が合ってるか
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(id))
        {
            //インフォメーション登録
            _saveData.AddInfomation(INFO.EINFO_TYPE.ADD_DIFFICULTY, CHAR.ECHARAID.CH_None, AMULET.EAMULETID.AM_NONE, QUEST.EQUESTID.QS_NONE, GUILD.EGUILDID.GL_NONE, MAGIC.EMAGICID.NONE, INFO.EINFO_IN_TYPE.NONE);
            //解放フラグ
            _saveData.releasFeature.DifficultyFlg = true;
        }
    }

    /// <summary>
    /// クエストギルド不一致時インフォメーション登録
    /// </summary>
    private void CheckQuestInfomation()
    {
        //ギルドセレクトクエストリストの作成
        _guild = _guildMaster.Guilds.Find(gi => gi.ID == _guild.ID);
        // Refetches _guild by its own ID, then gathers its solo quest IDs followed by its multi
        // quest IDs for the selection below.
        List<QUEST.EQUESTID> EQUESTIDs = new List<QUEST.EQUESTID>();
        _guild.SOLOQUEST.ForEach(sq =>
        {
            EQUESTIDs.Add(sq);
        });
        _guild.MULTIQUEST.ForEach(mq =>
              {
                  EQUESTIDs.Add(mq);
              });

        //セーブデータと比較するのに、難易度も選択したクエストの作成
        List<QUEST.Quest> SelectedQuests = SingletonMonoBehaviour<UtilityManager>.Ins.GetSelectedQuest(EQUESTIDs, _saveData);

        //現在のギルドのクエスト数とオープンクエスト数を比較
        if (SelectedQuests.Count != _saveData.OpenQuests.Count || SelectedQuests.Except(_saveData.OpenQuests).Any())
        {
            //選択したギルドがセーブデータのものと違っていた場合
            List<QUEST.Quest> ListDifferenceQuests = SelectedQuests.Except(_saveData.OpenQuests).ToList();
            // Except uses default equality. Each selected quest missing from OpenQuests gets an
            // ADD_QUEST entry, except the NOINFOID placeholder, and OpenQuests is then replaced.
            // Example: selected A, B, C against open A, B gives one entry for C. Selected A
            // against open A, B gives no entry but still replaces the list, because the counts
            // differ.
            foreach (QUEST.Quest q in ListDifferenceQuests)
            {
                //QSはどのクエストにも存在しない用のIDとして使ってるので除外
                if (q.ID != _systemVariableMaster.ScreenGuild.NOINFOID)
                {
                    _saveData.AddInfomation(INFO.EINFO_TYPE.ADD_QUEST, CHAR.ECHARAID.CH_None, AMULET.EAMULETID.AM_NONE, q.ID, GUILD.EGUILDID.GL_NONE, MAGIC.EMAGICID.NONE, INFO.EINFO_IN_TYPE.NONE);
                }
            }
            //最新のクエストをセーブデータに上書き
            _saveData.OpenQuests = SelectedQuests;
        }
    }

    /// <summary>
    /// ボタン選択
    /// </summary>
    public void TouchEnter(Button button)
    {
        // Also the target of the pointer listeners and the initial focus, so the button becomes
        // EventSystem's current selection.
        button.Select();
    }

    /// <summary>
    /// テキスト初期化
    /// </summary>
    private void TextInit()
    {

    }
    #endregion

    #region Button Method           

    /// <summary>
    /// ライブラリ選択
    /// </summary>
    private void OpenLibraryScreen()
    {
        // Hides and locks the menu before the library opens. The end listener restores it when the
        // library closes; every other sub-screen opener below follows this pairing.
        SubScreenInitialize(true);

        LIB.LibraryManager_in libraryManagerIn = new LIB.LibraryManager_in();
        libraryManagerIn.EndEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenLibraryScreen(libraryManagerIn);
    }

    /// <summary>
    /// セーブ選択
    /// </summary>
    private void OpenSaveScreen()
    {
        // Opens the save/load screen in SAVE mode. Unlike the sub-screen openers, it neither hides
        // the menu nor registers an end event.
        SAVELOAD.SaveLoadManager_in saveLoadManagerIn = new SAVELOAD.SaveLoadManager_in();
        saveLoadManagerIn.eSAVELOAD = COMDATA.ESAVELOAD.SAVE;

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenSaveLoadScreen(saveLoadManagerIn);
    }

    /// <summary>
    /// ロード選択
    /// </summary>
    private void OpenLoadScreen()
    {
        // Opens the screen in LOAD mode and reopens the guild screen when it ends. Right after
        // opening, it closes the cut screen and the guild screen, so the menu does not stay behind
        // the load screen.
        SAVELOAD.SaveLoadManager_in saveLoadManagerIn = new SAVELOAD.SaveLoadManager_in();
        saveLoadManagerIn.eSAVELOAD = COMDATA.ESAVELOAD.LOAD;

        UnityEvent endEvent = new UnityEvent();
        endEvent.AddListener(() => SingletonMonoBehaviour<GameManager>.Ins.OpenGuildScrean());
        saveLoadManagerIn.EndEvent = endEvent;


        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenSaveLoadScreen(saveLoadManagerIn);
        SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen(null);
        SingletonMonoBehaviour<GameManager>.Ins.CloseGuildScreen();
    }
    #endregion

    #region SubScreenOpen           

    /// <summary>
    /// Calls must be paired. true stores the focused object in _prevSelectedObj, and a second true
    /// before false would overwrite it with whatever is focused then. false clears shortcuts again,
    /// rebuilds navigation, reverses the CanvasGroup changes and restores focus.
    /// </summary>
    public void SubScreenInitialize(bool flg)
    {
        if (flg)
        {
            // Hides the pointer and clears the shortcut UI, since the screen is changing.
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            // ショートカットUIを破棄(画面遷移するタイミング)
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
            // Both this object and the menu panel must carry a CanvasGroup. Blocking raycasts and
            // interaction stops clicks from reaching the hidden menu, and alpha 0 hides it without
            // deactivating it.
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            gameObject.GetComponent<CanvasGroup>().interactable = false;
            _menuPanel.GetComponent<CanvasGroup>().interactable = false;
            _menuPanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
            _menuPanel.GetComponent<CanvasGroup>().alpha = 0;

            // Focus is captured before navigation is cleared, and the cleared links keep
            // directional input from landing on hidden buttons.
            _prevSelectedObj = EventSystem.current.currentSelectedGameObject;
            SelectableUtility.SetCleanNavigation(_buttons);

            _guildNameBoard.SetActive(false);
        }
        else
        {
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
            SelectableUtility.SetVerticalNavigation(_buttons, SelectableUtility.SelectionWrapMode.Repeat);
            _guildNameBoard.SetActive(true);
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            gameObject.GetComponent<CanvasGroup>().interactable = true;
            _menuPanel.GetComponent<CanvasGroup>().interactable = true;
            _menuPanel.GetComponent<CanvasGroup>().blocksRaycasts = true;
            _menuPanel.GetComponent<CanvasGroup>().alpha = 1;

            // If nothing was focused when the sub-screen opened, focus falls back to solo. A
            // stored object must have a Button component.
            if (_prevSelectedObj != null)
            {
                _prevSelectedObj.GetComponent<Button>().Select();
            }
            else
            {
                _buttonSolo.GetComponent<Button>().Select();
            }
        }
    }
    #endregion

    #region ScreenOpen              

    /// <summary>
    /// ランク報酬
    /// </summary>
    private void OpenRankBonus()
    {
        // Opens the rank bonus screen using the same hide-then-restore pairing as the library.
        SubScreenInitialize(true);

        RankBonusManager_In r = new RankBonusManager_In();
        r.EndEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenRankBonusScreen(r);
    }

    /// <summary>
    /// ギルドセレクト
    /// </summary>
    private void OpenGuildSelect()
    {
        SubScreenInitialize(true);

        SelectGuildManager_In g = new SelectGuildManager_In();
        g.EndEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenSelectGuildScreen(g);
    }

    /// <summary>
    /// キャラ情報
    /// </summary>
    private void OpenCharaInfo()
    {
        SubScreenInitialize(true);

        CHARAINFO.CharaInfoManager_in c = new CHARAINFO.CharaInfoManager_in();
        c.EndEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenCharaInfoScreen(c);
    }

    /// <summary>
    /// お守り情報
    /// </summary>
    private void OpenAmuletInfo()
    {
        SubScreenInitialize(true);

        AMULET.AmuletInfoManager_In a = new AMULET.AmuletInfoManager_In();
        a.EndEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenAmuletInfoScreen(a);
    }

    /// <summary>
    /// 実績画面オープン
    /// </summary>
    private void OpenArchive()
    {
        SubScreenInitialize(true);

        ACH.AchieveManager_in a = new ACH.AchieveManager_in();
        a.EndEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenAchieveScreen(a);
    }

    /// <summary>
    /// キャラ選択
    /// </summary>
    private void OpenCharaSelect(CharaSelectManager_in charaSelectManager_In)
    {
        // Receives the request captured in GuildOpen for solo or multi. The request already holds
        // its quest type and guild ID, and the restore listener is added to its end event here.
        SubScreenInitialize(true);

        charaSelectManager_In.EndEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenCharaSelectScreen(charaSelectManager_In);
    }

    /// <summary>
    /// インフォメーション開放
    /// </summary>
    private void OpenInfomation()
    {
        SubScreenInitialize(true);
        INFO.InfomationManager_In i = new INFO.InfomationManager_In();
        // Assigns a new UnityEvent before adding the listener, so any end event already on the
        // request is replaced.
        i.EndEvent = new UnityEvent();
        i.EndEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenInfomationScreen(i);
    }

    #endregion

    #region ClearData               
    /// <summary>
    /// ギルド選択からクリアデータへ移行
    /// </summary>
    public void TouchGuildNaviClearData()
    {
        // Deactivates this menu object before opening the clear-data screen. Nothing in this class
        // activates it again.
        gameObject.SetActive(false);

        SingletonMonoBehaviour<GameManager>.Ins.OpenClearDataScreen();
    }
    #endregion

    #region Dungeon                 
    /// <summary>
    /// ダンジョン酒場->ギルドへの戻り
    /// ステータス類をセーブ開始前まで戻す
    /// </summary>
    public void DungeonBack()
    {
        // Puts each character's HP, MP and stats back to the values of its current lacryma and
        // clears its death flag.
        _saveData.charaDatas.ForEach(cd =>
        {
            cd.currentHp = cd.PlayerData.currentLacryma.Hp;
            cd.currentMp = cd.PlayerData.currentLacryma.Mp;
            cd.Atk = cd.PlayerData.currentLacryma.Atk;
            cd.Def = cd.PlayerData.currentLacryma.Def;
            cd.Spd = cd.PlayerData.currentLacryma.Spd;
            cd.Luc = cd.PlayerData.currentLacryma.Luc;
            cd.DeathFlg = false;
        });
    }
    public void TouchGuildNaviCharaData()
    {

    }
    #endregion

    #region GuildCore               

    /// <summary>
    /// カメラの初期化
    /// </summary>
    public void CameraInit()
    {
        // Each camera needs a zoom-to-fit component, a Camera and ProCamera2D. The two ProCamera2D
        // components are disabled so they do not change the fixed guild sizes taken from the
        // master.
        _mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().enabled = false;
        _mainCameraObject.GetComponent<Camera>().orthographicSize = _systemVariableMaster.MainCameraPrm.GuildCameraSize;
        _mainCameraObject.GetComponent<ProCamera2D>().enabled = false;

        _uiCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().enabled = false;
        _uiCameraObject.GetComponent<Camera>().orthographicSize = _systemVariableMaster.UICameraPrm.GuildCameraSize;
        _uiCameraObject.GetComponent<ProCamera2D>().enabled = false;
    }
    #endregion

    #region Tutorial                
    /// <summary>
    /// ギルドに入る際のチュートリアルチェック
    /// </summary>
    private void CheckTutorial(TUT.TUTORIALID tUTORIALID)
    {
        //入手済みのチュートリアルなら何もしない
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(tUTORIALID)) return;

        //チュートリアルを入手したことにしてヘルプ画面を開く
        List<TUT.TUTORIALID> ls = new List<TUT.TUTORIALID>();
        // Marks the tutorial as obtained before opening help on it, so the check above returns
        // early next time.
        ls.Add(tUTORIALID);
        SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(ls);
        OpenHelp(tUTORIALID);
    }
    /// <summary>
    /// Like CheckTutorial, but the check uses QUEST_009 only, QUEST_009 through QUEST_011 are
    /// granted together, and help opens at 009.
    /// </summary>
    private void CheckTutorial_Difficulty()
    {
        //入手済みのチュートリアルなら何もしない
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_QUEST_009)) return;

        //チュートリアルを入手したことにしてヘルプ画面を開く
        List<TUT.TUTORIALID> ls = new List<TUT.TUTORIALID>();
        ls.Add(TUT.TUTORIALID.TR_QUEST_009);
        ls.Add(TUT.TUTORIALID.TR_QUEST_010);
        ls.Add(TUT.TUTORIALID.TR_QUEST_011);
        SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(ls);
        OpenHelp(TUT.TUTORIALID.TR_QUEST_009);
    }

    /// <summary>
    /// チュートリアル開始
    /// </summary>
    private void OpenTutorial()
    {
        // Asks for confirmation before leaving the guild for the tutorial. endEvent starts
        // PlayTutorial and OKEvent restores the menu; which dialog choice fires which is decided
        // by AddEventListenerOnDialog.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);

        UnityEvent endEvent = new UnityEvent();
        UnityEvent OKEvent = new UnityEvent();
        endEvent.AddListener(() =>
        {

            PlayTutorial();
        });
        OKEvent.AddListener(() =>
        {
            SubScreenInitialize(false);
        });

        // Hides the menu while the dialog is up, after both events are built.
        SubScreenInitialize(true);

        string s = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TUTORIAL_PLAY);
        // The dialog text is two localized lines joined with the platform newline.
        s += System.Environment.NewLine + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TUTORIAL_DONTBACK);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(s, endEvent, false, null, OKEvent, false);
    }

    /// <summary>
    /// チュートリアルカットの再生
    /// </summary>
    private void PlayTutorial()
    {
        //ギルド画面クローズ
        SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen(null);
        // Closes the cut screen, plays the TUTORIAL_OK cut with an empty end event and closes the
        // guild screen last.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
        //カットシーン
        CutSceneManager_in cutSceneManagerIn = new CutSceneManager_in();
        cutSceneManagerIn.eCUTID1 = CUT.ECUTID.TUTORIAL_OK;
        cutSceneManagerIn.eADDRES = CUT.EADDRES.Guild;
        UnityEvent endEvent = new UnityEvent();
        cutSceneManagerIn.EndEvent = endEvent;

        // A playable character with CH_Natsu must exist, because InitCurrentLacrima reads its data
        // at once. The character is reset before the tutorial scene opens.
        InitCurrentLacrima(_saveData.PlayableCharacters.Find(p => p.PlayerData.eCHARAID == CHAR.ECHARAID.CH_Natsu));

        SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManagerIn);
        SingletonMonoBehaviour<GameManager>.Ins.CloseGuildScreen();
    }

    /// <summary>
    /// 初期ステータス持ちのキャラに変身させる
    /// </summary>
    /// <param name="charaData"></param>
    private void InitCurrentLacrima(CHAR.CharaData charaData)
    {
        // Resets the character to its starting form. It gets a fresh lacryma, is re-initialized
        // from its master entry, has its amulets replaced by the single AM_000_01, and has its
        // ability matrix rebuilt, in that order.
        CHAR.ECHARAID eCHARAID = charaData.PlayerData.eCHARAID;
        CHAR.Chara chara = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(ch => ch.ID == eCHARAID);
        List<AMULET.EAMULETID> lisAmuletId = new List<AMULET.EAMULETID>();
        lisAmuletId.Add(AMULET.EAMULETID.AM_000_01);

        charaData.PlayerData.currentLacryma = new MemoryLacryma();
        charaData.PlayerData.PlayerDataInit(chara);
        charaData.PlayerData.EAMULETIDs.Clear();
        charaData.PlayerData.EAMULETIDs.AddRange(lisAmuletId);
        charaData.PlayerData.MakeAbilityMatrix(chara);

        ABILITY.EABILITID eABILITID = ABILITY.EABILITID.AB_NONE;
        // Takes the first ability, in the master's order for this character, whose ability entry
        // has level 0. If none has level 0, the ID stays AB_NONE and no ability is set.
        foreach (ABILITY.EABILITID aid in SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == charaData.PlayerData.eCHARAID).eABILITIEs)
        {
            if (SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == aid).LV == 0)
            {
                eABILITID = aid;
                break;
            }
        }
        //習得可能特性又はLv0特性指定
        if (eABILITID != ABILITY.EABILITID.AB_NONE)
        {
            SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetAbility(charaData.PlayerData.currentLacryma, eABILITID);
        }
        // Runs last so the status is rebuilt from the reset data while keeping the character's
        // position and sequence.
        charaData.InitPlayerStatus(charaData.PlayerData, charaData.ePOS, charaData.SEQ);
    }

    /// <summary>
    /// ヘルプ表示
    /// </summary>
    private void OpenHelp(TUT.TUTORIALID tUTORIALID)
    {
        // Plays the book-open sound, hides the menu, then opens the tutorial viewer at the given
        // ID. When the viewer ends, CloseHelp plays the closing sound and restores the menu.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
        SubScreenInitialize(true);

        UnityEvent _helpEndEVent = new UnityEvent();
        _helpEndEVent.AddListener(() =>
        {
            CloseHelp();
        });

        SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, _helpEndEVent);
    }

    /// <summary>
    /// ヘルプ閉じる
    /// </summary>
    private void CloseHelp()
    {
        // Pairs with OpenHelp's SubScreenInitialize(true), so focus returns to the button selected
        // before help opened.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE);
        SubScreenInitialize(false);
    }
    #endregion
}
