/*
 * Central Unity singleton that owns every menu and gameplay screen, the loaded save data, the data
 * masters, the post-processing volumes and the input locks on the canvases. A screen is opened
 * through an Open* method, which instantiates its prefab under a canvas via a private Create*
 * method and calls OpenScreenCommon. OpenScreenCommon appends the screen kind to CURRENT_SCREENs,
 * starts a short input lock, switches the option button and plays that screen's BGM. Close*
 * methods call CloseScreenCommon, destroy the instance and restore the option button and BGM of
 * whatever screen is now last in CURRENT_SCREENs. Cut scenes also have their own stack, so closing
 * one reveals the one beneath it. Save slots and system settings are read and written with Easy
 * Save 3, and _saveData must be loaded before any method reads options from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ES3Internal;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using DG.Tweening;
using System.Linq;
using CUT;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Every screen has a serialized prefab field paired with a private instance field. The instance
/// field is null while the screen is closed, and the Close* methods set it back to null after
/// Destroy. Other code reaches this class as SingletonMonoBehaviour&lt;GameManager&gt;.Ins, as
/// OpenTutorialCutScreen does below.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
    /// <summary>
    /// Must carry an ES3AutoSaveMgr component. CreateSaveLoadScreen hands that component to the
    /// save/load screen, and SystemDataSave and SystemDataLoad set its settings path to "FTD.es3".
    /// </summary>
    [SerializeField] private GameObject easySaveObject = null;    // イージーセーブオブジェクト

    /// <summary>
    /// Canvasからセットするメニューオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _screenLogoPrefab = null;    // ロゴ
    /// <summary>
    /// Instance fields like this hold the live copy made from the prefab field above them. Open and
    /// Close methods test these fields for null to tell whether the screen is currently shown.
    /// </summary>
    private GameObject _screenLogo = null;          // ロゴ

    [SerializeField]
    private GameObject _screenTitlePrefab = null;   // タイトル
    private GameObject _screenTitle = null;         // タイトル

    [SerializeField]
    private GameObject _screenSaveLoadPrefab = null;   // セーブロード
    private GameObject _screenSaveLoad = null;         // セーブロード

    [SerializeField]
    private GameObject _screenOptionPrefab = null;   // オプション
    private GameObject _screenOption = null;         // オプション

    [SerializeField]
    private GameObject _screenGuildPrefab = null;   // ギルド
    private GameObject _screenGuild = null;         // ギルド

    [SerializeField]
    private GameObject _screenQuestBoardPrefab = null;   // クエスト掲示板
    private GameObject _screenQuestBoard = null;         // クエスト掲示板

    [SerializeField]
    private GameObject _screenQuestOrderPrefab = null;   // クエスト受注
    private GameObject _screenQuestOrder = null;         // クエスト受注

    [SerializeField]
    private GameObject _screenClearDataPrefab = null;   // クリアデータ
    private GameObject _screenClearData = null;         // クリアデータ

    [SerializeField]
    private GameObject _screenDungeonPrefab = null;     // ダンジョン
    private GameObject _screenDungeon = null;           // ダンジョン

    [SerializeField]
    private GameObject _screenBattlePrefab = null;      // バトル
    private GameObject _screenBattle = null;            // バトル

    [SerializeField]
    private GameObject _screenBDUIPrefab = null;    // UI list
    private GameObject _screenBDUI = null;          // UI list

    [SerializeField]
    private GameObject _screenRewardPrefab = null;      // 報酬
    private GameObject _screenReward = null;            // 報酬

    [SerializeField]
    private GameObject _screenSelectMagicPrefab = null; // 魔強化選択
    private GameObject _screenSelectMagic = null;       // 魔強化選択

    [SerializeField]
    private GameObject _screenRestPrefab = null;        // キャンプ
    private GameObject _screenRest = null;              // キャンプ

    [SerializeField]
    private GameObject _screenCutScenePrefab =null ;    // カットシーンスクリーン
    private GameObject _screenCutScene = null;          // カットシーンスクリーン

    /// <summary>
    /// Title cut scene, built from the same prefab as _screenCutScene but kept out of the cut-scene
    /// stack and out of CURRENT_SCREENs. Closing it therefore never reveals another cut scene and
    /// never changes the BGM.
    /// </summary>
    private GameObject _screenCutTitleScene = null;     // カットシーンスクリーン

    [SerializeField]
    private GameObject _screenResultPrefab = null;     // リザルトスクリーン
    private GameObject _screenResult = null;           // リザルトスクリーン

    [SerializeField]
    private GameObject _screenBookShelfPrefab = null; // 本棚
    private GameObject _screenBookShelf = null;       // 本棚

    [SerializeField]
    private GameObject _screenCharaSelectPrefab = null; // キャラ選択
    private GameObject _screenCharaSelect = null;       // キャラ選択

    [SerializeField]
    private GameObject _screenAmuletSelectPrefab = null;    // お守り選択
    private GameObject _screenAmuletSelect = null;          // お守り選択

    [SerializeField]
    private GameObject _screenRankBonusPrefab = null;    // ランクボーナス
    private GameObject _screenRankBonus = null;          // ランクボーナス

    [SerializeField]
    private GameObject _screenSelectGuildPrefab = null;    // ギルド選択
    private GameObject _screenSelectGuild = null;          // ギルド選択

    [SerializeField]
    private GameObject _screenCharaInfoPrefab = null;    // キャラ情報
    private GameObject _screenCharaInfo = null;          // キャラ情報

    [SerializeField]
    private GameObject _screenAmuletInfoPrefab = null;    // お守り情報
    private GameObject _screenAmuletInfo = null;          // お守り情報

    [SerializeField]
    private GameObject _screenAchievePrefab = null;    // 業績
    private GameObject _screenAchieve = null;          // 業績

    [SerializeField]
    private GameObject _screenTutorialPrefab = null;    // チュートリアル
    private GameObject _screenTutorial = null;          // チュートリアル

    [SerializeField]
    private GameObject _screenInfomationPrefab = null;    // インフォメーション
    private GameObject _screenInfomation = null;          // インフォメーション

    [SerializeField]
    private GameObject _screenlibraryPrefab = null;    // ライブラリ
    private GameObject _screenLibrary = null;          // ライブラリ

    [SerializeField]
    private GameObject _screenLanguageSelectPrefab = null;    // 言語選択
    private GameObject _screenLanguageSelect = null;          // 言語選択

    /// <summary>
    /// Only the timed lock in FoceScreenControlWait changes this canvas's CanvasGroup; the
    /// FoceScreenControl_* methods act on the main, sub and sub-dialog canvases instead.
    /// </summary>
    [SerializeField] GameObject _mastarCanvas = null;   // 起動用
    /// <summary>
    /// Parent of the dungeon, battle, cut scene, clear data and quest order screens.
    /// CloseBattleScreen and CloseRewardScreen reattach the dungeon screen to this canvas.
    /// </summary>
    [SerializeField] GameObject _canvasMain = null;     // メインスクリーン
    /// <summary>
    /// Parent of most menu screens, such as title, option, guild, reward, rest, info and library.
    /// It is public and is also returned by GetSubCanvas.
    /// </summary>
    public GameObject _canvasSub = null;                // サブスクリーン
    [SerializeField] GameObject _canvasTutorial = null; // チュートリアルスクリーン
    /// <summary>
    /// Only FoceScreenControl_All toggles this canvas. Locks taken through
    /// FoceScreenControl_Main_Sub or FoceScreenControl_Sub leave dialogs on this canvas usable.
    /// </summary>
    [SerializeField] GameObject _canvasSubDialog = null;  // サブスクリーンダイアログ
    public GameObject DialogContainer =null;

    //  ポストシステム
    public GameObject mainCameraObject;
    /// <summary>
    /// Both camera objects must carry a Volume and a VOLUME.PostVolumeManager, because the
    /// post-processing methods fetch these with GetComponent on every call.
    /// </summary>
    public GameObject uiCameraObject;

    /// <summary>
    /// GameManager が保持するマスター
    /// </summary>
    public CHAR.CharaMaster                          charaMaster;         		// ***** キャラマスター
    /// <summary>
    /// Master data tables exposed as public fields for other systems to read. Inside this class,
    /// only systemVariableMaster is read.
    /// </summary>
    public ITEM.ItemMaster                           itemMaster;          		// ***** アイテムマスター
    public ABILITY.AbilityMaster                     abilityMaster;           // アビリティマスター
    public ENEMY.EnemyMaster                         enemyMaster;         		// ***** エネミーマスター
    public ENEMY.EnemyGroupMaster                    enemyGroupMaster;    		// ***** エネミーグループマスター
    public EV. RoomEventMaster                       roomEventMaster;     		// ***** ルームイベントマスター
    public AMULET.AmuletMaster                       amuletMaster;                // ***** お守りマスター
    public MAGIC.MagicMaster                         magicMaster;                 // 魔マスター
    public TUT.TutorialMaster                        tutorialMaster;          // ***** チュートリアル
    public CutSceneMaster                            cutSceneMaster;              // カットシーンマスター
    public CutSceneMaster                            cutSceneMaster_Labi;         // カットシーンマスター Labi
    public CutSceneMaster                            cutSceneMaster_Tutorial;     // カットシーンマスター Tutorial
    public CutSceneMaster                            cutSceneMaster_ver_1_1;      // カットシーンマスター ver_1_1

    public QUEST.QuestMaster                         questMaster;                 // クエストマスター
    public DUN.DungeonMaster                         dungeonMaster;               // ダンジョンマスター
    public BU.BuffDebuffMaster                       buffDebuffMaster;            // バフデバフマスター
    public LA.LacrimaMaster                          lacrimaMaster;               // 悔恨の聖核マスター
    public STATUSTABLE.StatusTableMaster             statusTableMaster;           // ステータステーブル
    public ABILITYTABLE.AbilityTableMaster           abilityTableMaster;          // アビリティテーブル
    /// <summary>
    /// Supplies the target resolutions used by SetScreenSize, the lock time used by
    /// FoceScreenControlWait and the key cut checked by AutoSave.
    /// </summary>
    public SYS.SystemVariableMaster                  systemVariableMaster;        // システム変数
    public CUTFX.CutFxMaster                         cutFxMaster;                 // カットシーンエフェクトマスター
    public CUTOBJ.CutObjMaster                       cutObjMaster;                // カットシーンオブジェクトマスター
    public AUDIO.AudioMaster                         audioMaster;                 // オーディオマスター
    public SHOP.ShopTableMaster                      shopTableMaster;             // ショップマスター
    public GUILD.GuildMaster                         guildMaster;                 // ギルドマスター
    public ACH.AchieveMaster                         achieveMaster;               // 業績
    public DUNRANK.DungeonRankTableMaster            dungeonRankTableMaster;      // ダンジョンランクテーブル
    public SSEQ.StorySeqMaster                       storySeqMaster;              // ストーリーシーケンス
    public MAPDATA.MapDataMaster                     mapDataMaster;               // マップデータ
    public LANTAN.LantanAbilityMaster                lantanAbilityMaster;         // ランタンアビリティ
    public GIMMICK.GimmickMaster                     gimmickMaster;               // ギミックマスター
    public DIFF.DifficultyMaster                     difficultyMaster;            // 難易度マスター
    public UNIQUE.UniqueItemMaster                   uniqueItemMaster;            // ユニークアイテムマスター
    public DECK.DeckBonusMaster                      deckBonusMaster;             // デッキボーナス
    public DS.DungeonSelectMaster                    dungeonSelectMaster;         // ダンジョン選択マスター
    public TE.TerrainEffectMaster                    terrainEffectMaster;         // 地形効果マスター


    /// <summary>
    /// Load starts timing through this serialized reference, while AutoSave records play time
    /// through the TimerManager singleton.
    /// </summary>
    [SerializeField] private TimerManager _timerManager = default;  // タイマーマネージャ

    public AUDIO.EBGM    KEEPEBGM { get; set;}                     // キープＢＧＭ

    // Awakeが先に起こるゲームマネージャ
    private GameManager _gameManager = default;
    /// <summary>
    /// Save data of the current slot. It is null until Load runs, and Load either replaces it with
    /// the deserialized object or reuses the SaveData component on this GameObject.
    /// </summary>
    private SaveData _saveData = default;
    /// <summary>
    /// Set only by SystemDataLoad and written to disk by SystemDataSave.
    /// </summary>
    private CALBETEC.SystemSaveData _systemSaveData = default;
    [SerializeField] private GameObject _focusFx = default;

    /// <summary>
    /// Must carry an OptionButtonManager. OpenScreenCommon refuses to register any screen while
    /// this field is unset.
    /// </summary>
    [SerializeField] private GameObject _optionButton = default;
    /// <summary>
    /// UI object that was selected when the option screen opened. It is reselected through its
    /// Button component when the option screen closes.
    /// </summary>
    private GameObject _prevSelectedObj = default; 

    /// <summary>
    /// Private and starting as true, so Awake opens the title screen unless this value is changed
    /// before Awake runs.
    /// </summary>
    private bool _TitleAwakeFlg { get; set; } = true; // タイトル起動フラグ

    // モバイルフラグ
    private bool _mobileFlg = false;

    // オートセーブ制御フラグ
    private bool _AutoSaveStopFlg = false;  

    // スキップフラグ
    public bool SkipFlg = false;

    // 入口の表示切換えフラグ
    public bool EntrySpot = false;

    // ショートカットの表示切換えフラグ
    public bool ShortCutHidden = false;

    // 新コンテンツの切り替えフラグ
    [SerializeField] public bool SwitchBeta = false;

    // 画面ロック用コルーチン
    private Coroutine screenControlCoroutine = null;

    // チュートリアルスキップフラグ
    public bool TutorialSkipFlg = false;

    // 言語設定
    public COMDATA.ELANG LANG { get { return (LocalizationManager.Ins.CurrentLang); }}

    /// <summary>
    /// ゲームマネージャの起動
    /// </summary>
    private void Awake ()
    {
        // 画面を開く前に、ダンジョングリッドの設定と、解像度を切り替えるように変更したので、
        // Post Processing設定がされるタイミングより前に解像度を変更するようにここで対応
        InitializeResolution();

        // GetComponent on this component's own GameObject returns this component itself.
        // CreateQuestBoardScreen hands this reference to QuestBoardManager.Init.
        _gameManager = this.gameObject.GetComponent<GameManager>();

        // Post-processing starts switched off. The false branch reads no save data, so it can run
        // before any slot is loaded; passing true here would read the still-null _saveData.
        PostProcessingEnabled(false);

        // The title screen goes through OpenScreenCommon, so it becomes the first entry of
        // CURRENT_SCREENs and starts the timed input lock.
        if (_TitleAwakeFlg)
        {
            OpenTitleScreen();
        }

        // タッチを無効化
        Input.multiTouchEnabled = false;

        // 現在の解像度が、ゲーム開始時指定の解像度リストに指定がなければ一番近い解像度に変更する
        SetScreenSize();
    }

    private void MouseVisible(bool flg)
    {
        Cursor.visible = flg;       
    }

    /// <summary>
    /// When this returns true, the select-magic, rest and tutorial screens are created at 1.1 scale
    /// instead of 1.
    /// </summary>
    public bool IsMobile()
    {
        return _mobileFlg;
    }

    /// <summary>
    /// Keeps the current resolution if it exactly matches an entry of the master's
    /// TargetResolutions. Otherwise it ranks the display's supported resolutions by pixel area,
    /// largest first, and takes the first one that is also a target. Example: the window is
    /// 1366x768, the targets are 1920x1080 and 1280x720, and the display offers 2560x1440,
    /// 1920x1080 and 1280x720. 2560x1440 ranks first but is not a target, so 1920x1080 is chosen.
    /// Full-screen mode is kept.
    /// </summary>
    private void SetScreenSize()
    {
        var currentReso = new Vector2(Screen.width, Screen.height);
        var targetResos = systemVariableMaster.SystemPrm.TargetResolutions;

        if ( targetResos.Any(r => r.x == currentReso.x && r.y == currentReso.y) ) return;

        var selectReso = Screen.resolutions
            .Select(x => new Vector2Int(x.width, x.height))
            .OrderByDescending(r => r.x * r.y)
            .FirstOrDefault(r => targetResos.Any(x => x == r));

        // FirstOrDefault yields (0,0) when no supported resolution is a target, and that case
        // falls back to 1920x1080.
        if (selectReso == default)
        {
            selectReso = new Vector2Int(1920, 1080);
        }

        Screen.SetResolution(selectReso.x, selectReso.y, Screen.fullScreen);
    }

    /// <summary>
    /// ゲーム終了
    /// </summary>
    public void OnQuit ()
    {
            // Application.Quit has no effect when running inside the Unity editor.
            Application.Quit ();
    }

    /// <summary>
    /// Turning volumes on needs a loaded _saveData and only takes effect when the cinematic
    /// graphics option is set. Turning them off ignores the option and disables both cameras'
    /// volumes.
    /// </summary>
    public void PostProcessingEnabled(bool OnOffFlg )
    {
        if(OnOffFlg)
        {
            if(_saveData.optionData.Graphic_Cinematic)
            {
                mainCameraObject.GetComponent<Volume>().enabled = true;
                uiCameraObject.GetComponent<Volume>().enabled = true;
            }
        }
        else
        {

            mainCameraObject.GetComponent<Volume>().enabled = false;
            uiCameraObject.GetComponent<Volume>().enabled = false;
        }
    }

    /// <summary>
    /// Coroutine form of the overload above: it waits `wait` seconds (0.4 by default) and then
    /// applies the same rule. It must be run with StartCoroutine, because calling it directly only
    /// creates the iterator.
    /// </summary>
    public IEnumerator PostProcessingEnabled(bool OnOffFlg ,float wait = 0.4f )
    {
        yield return new WaitForSeconds(wait);

        if(OnOffFlg)
        {
            if(_saveData.optionData.Graphic_Cinematic)
            {
                mainCameraObject.GetComponent<Volume>().enabled = true;
                uiCameraObject.GetComponent<Volume>().enabled = true;
            }
        }
        else
        {

            mainCameraObject.GetComponent<Volume>().enabled = false;
            uiCameraObject.GetComponent<Volume>().enabled = false;
        }
    }

    /// <summary>
    /// Flashes a profile. The profile is assigned to the main camera's Volume, which is enabled for
    /// `wait` seconds and then disabled; the UI camera then does the same. With the default 0.4 the
    /// whole sequence lasts about 0.8 seconds. The profiles stay assigned afterwards. Nothing
    /// happens when the cinematic option is off.
    /// </summary>
    public IEnumerator SetProcessing(VolumeProfile volumeProfile , float wait = 0.4f)
    {
        if(_saveData.optionData.Graphic_Cinematic)
        {
            mainCameraObject.GetComponent<Volume>().profile = volumeProfile;
            mainCameraObject.GetComponent<Volume>().enabled = true;
            yield return new WaitForSeconds(wait);
            mainCameraObject.GetComponent<Volume>().enabled = false;
            uiCameraObject.GetComponent<Volume>().profile = volumeProfile;
            uiCameraObject.GetComponent<Volume>().enabled = true;
            yield return new WaitForSeconds(wait);
            uiCameraObject.GetComponent<Volume>().enabled = false;   
        }
    }

    /// <summary>
    /// Forwards the parameters to the chosen camera's PostVolumeManager. The battle flag reaches
    /// only the main camera, the UI camera always receives false, and NONE matches no case, so it
    /// does nothing.
    /// </summary>
    public void SetProcessing(List<COMDATA.VolumeParm> volumeParms ,ECAMERATYPE eCAMERATYPE = ECAMERATYPE.EMAINCAMERA , bool battle = false)
    {
        switch(eCAMERATYPE)
        {
            case ECAMERATYPE.EMAINCAMERA:
                mainCameraObject.GetComponent<VOLUME.PostVolumeManager>().SetVolume( volumeParms, battle);
                break;
            case ECAMERATYPE.EUICAMERA:
                uiCameraObject.GetComponent<VOLUME.PostVolumeManager>().SetVolume( volumeParms, false); //UI Controlは常時変更なし
                break;
        }
    }

    /// <summary>
    /// The coroutine is started on this component, so its lifetime follows this GameManager rather
    /// than the camera object.
    /// </summary>
    public void SetSpecialFadeVolume( float wait = 1f, float value = 1f )
    {
        StartCoroutine(mainCameraObject.GetComponent<VOLUME.PostVolumeManager>()
                        .SetSpecialVolume(wait, value));
    }

    public void SwithcDepth( bool flg )
    {
        mainCameraObject.GetComponent<VOLUME.PostVolumeManager>().SetDepth(flg);
    }

    public void PlayFocusFX( bool flg = true)
    {
        _focusFx.SetActive(flg);
    }

    /// <summary>
    /// Chooses the camera in SetProcessing; NONE is not handled there and does nothing.
    /// </summary>
    public enum ECAMERATYPE
    {
        NONE,
        EMAINCAMERA,
        EUICAMERA
    }

    #region GameManager内での画面制御用
    /// <summary>
    /// Passed by the battle code to CloseBattleScreen. LOSE stops CloseScreenCommon from changing
    /// the BGM, and NONE triggers no win, lose or escape event.
    /// </summary>
    public enum EBUTTLE_RESULT
    {
        NONE,
        WIN,
        LOSE,
        ESCAPE
    }

    //  2022.01.14 配列が空になった時と、画面がOpen->Closeした時のBGM変更できなかった対応
    private void OpenScreenCommon( COMDATA.ESCREEN eSCREEN , bool NotChangeBGM = false ,bool ScreenLock = true)
    {
        // Every registered open starts the timed lock on _mastarCanvas unless ScreenLock is false;
        // OpenCutScene passes false. This coroutine's handle is not stored in
        // screenControlCoroutine, so the double-lock check in CoFoceScreenControlWait does not see
        // it.
        if(ScreenLock)
        {
            StartCoroutine(FoceScreenControlWait());
        }

        // Without an option button the screen is never added to CURRENT_SCREENs, so later closes,
        // option-button switches and BGM restores do not know about it.
        if(_optionButton == null)
        {
            Debug.Log("ERROR _optionButton Object Not Set");
            return;
        }

        // Screens are appended, so the last entry is the front screen. The same kind can be added
        // more than once, and CloseScreenCommon removes every copy.
        CURRENT_SCREENs.Add(eSCREEN);

        // A battle is recorded in the list before this check. While any cut scene is listed, the
        // method returns here, so the BGM set by the cut scene keeps playing.
        if(eSCREEN == COMDATA.ESCREEN.BATTLE)
        {
            if(CURRENT_SCREENs.Count( sc => sc == COMDATA.ESCREEN.CUT) > 0)
            {
                return;
            }

            // Team and friend quests change only the BGM key to BATTLE_MULTI, while
            // CURRENT_SCREENs keeps BATTLE. Battles never switch the option button, because that
            // happens only in the else branch.
            switch(_saveData.currentDungeon.eQUESTTYPE)  //  2025/03/21
            {
                case QUEST.EQUESTTYPE.SOLO:
                    break;
                case QUEST.EQUESTTYPE.TEAM:
                case QUEST.EQUESTTYPE.FRIEND:
                    eSCREEN =  COMDATA.ESCREEN.BATTLE_MULTI;
                    break;
            }   
        }   
        else
        {
            _optionButton.GetComponent<OptionButtonManager>().SwitchOptionButton(eSCREEN);
        }

        //  2022/01/13 BGM
        if(!NotChangeBGM)
        {
            // The track is looked up from the screen kind, with EBGM.NONE as the backup.
            // OpenBattleScreen passes BattleManager_In.NotChange, so a battle can keep the current
            // music.
            SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM( eSCREEN , AUDIO.EBGM.NONE );
        }
    }

    //  2024/12/17 一時停止用
    public void OpenScreenTemp( COMDATA.ESCREEN eSCREEN )
    {
        // Registers a screen kind without a lock, an option-button switch or a BGM change.
        // CloseScreenTemp undoes it by removing every entry of that kind.
        CURRENT_SCREENs.Add(eSCREEN);
    }
    //  2024/12/17 一時停止用
    public void CloseScreenTemp( COMDATA.ESCREEN eSCREEN )
    {
        CURRENT_SCREENs.RemoveAll( sc => sc == eSCREEN);
    }

    private void CloseScreenCommon(COMDATA.ESCREEN eSCREEN , AUDIO.EBGM BackUpBGM = AUDIO.EBGM.NONE , EBUTTLE_RESULT eBUTTLE_RESULT = EBUTTLE_RESULT.NONE)
    {
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

        // Removes every entry of this kind, not just the last one. Example: closing BATTLE when
        // the list is [GUILD, DUGEON, BATTLE] leaves [GUILD, DUGEON]. The option button then
        // switches to DUGEON, and DUGEON's BGM plays, with BackUpBGM passed as the fallback.
        CURRENT_SCREENs.RemoveAll( sc => sc == eSCREEN);

        // If the list is now empty, nothing more happens: the option button and the music stay as
        // they were.
        if(CURRENT_SCREENs.Count > 0)
        {
            //  2022.01.14 Rewardだけオプションボタンが被った時の対応
            if (eSCREEN !=  COMDATA.ESCREEN.REWARD)
            {
                _optionButton.GetComponent<OptionButtonManager>()
                                        .SwitchOptionButton(CURRENT_SCREENs[CURRENT_SCREENs.Count - 1]);
            }

            //  2022.01.15 BGM
            // OPTION,REST,TUTORIAL時は変更しない
            switch ( eSCREEN )
            {
                case COMDATA.ESCREEN.OPTION:
                case COMDATA.ESCREEN.REST:
                case COMDATA.ESCREEN.TUTORIAL:
                    return;
            }

            // A lost battle leaves the BGM unchanged.
            if(COMDATA.ESCREEN.BATTLE == eSCREEN && eBUTTLE_RESULT == EBUTTLE_RESULT.LOSE) return;
            // While the tutorial is being skipped and a battle is again in front, the BGM is also
            // left alone.
            if(this.TutorialSkipFlg &&  CURRENT_SCREENs[CURRENT_SCREENs.Count - 1] == COMDATA.ESCREEN.BATTLE) return;

            SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM( CURRENT_SCREENs[CURRENT_SCREENs.Count - 1] , BackUpBGM );

        }
    }
    #endregion


    //----------------------------------------------

    //-----------------------------

    /// <summary>入力制御</summary>
    private void PushInput ()
    {
    }

    //--------------------------------------------
    public void OpenBookShelfScreen(BookShelfManager_in bookShelfManager_In)
    {
        // The shelf is instantiated before it is registered. CloseBookShelfScreen later invokes
        // the endEvent of the input it is given.
        CreateBookShelfScreen(bookShelfManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.BOOKSHELF, false);
    }

    /// <summary>
    /// The quest order screen is placed on the main canvas but is never registered, so it gets no
    /// lock, option-button switch or BGM change.
    /// </summary>
    public  void OpenQuestOrderScreen(QUEST.EQUESTID eQUESTID) {  CreateClearQuestOrder(eQUESTID);                                        }
    //--------------------------------------------
    /// <summary>
    /// セーブロードスクリーンを開く
    /// </summary>
    public void OpenSaveLoadScreen(SAVELOAD.SaveLoadManager_in saveLoadManager_In)
    {
        // SAVELOAD is registered first. If a save/load instance already exists,
        // CreateSaveLoadScreen returns without creating a new one, but the list entry is still
        // added.
        OpenScreenCommon(COMDATA.ESCREEN.SAVELOAD);
        CreateSaveLoadScreen(saveLoadManager_In);
    }

    //-----------------------------

    /// <summary>
    /// ギルドスクリーンを開く
    /// </summary>
    public  void OpenGuildScrean()
    {
       // GUILD is registered on every call. An existing guild instance is reused instead of being
       // instantiated again: DungeonBack and CameraInit reset it before it is reactivated.
       OpenScreenCommon(COMDATA.ESCREEN.GUILD);

        // 表示されていないなら作る
        if(_screenGuild == null)
        {
            CreateGuildScreen();
        }
        else
        {
           _screenGuild.GetComponent<GuildManager>().DungeonBack();
           _screenGuild.GetComponent<GuildManager>().CameraInit();
           _screenGuild.SetActive(true);
        }
    }

    public void OpenResultScreen(ResultManager_in resultManager_In)
    {
        CreateResultScreen(resultManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.RESULT);
    }
    //--------------------------------------------

    /// <summary>
    /// クエスト掲示板画面を開く
    /// </summary>
    public void OpenQuestBoardScrean()
    {
        // Not registered in CURRENT_SCREENs. Every call instantiates a new board and overwrites
        // _screenQuestBoard.
        CreateQuestBoardScreen();
    }
    //--------------------------------------------
    /// <summary>
    /// クリアデータスクリーンを開く
    /// </summary>
    public void OpenClearDataScreen()
    {
        // Not registered either; the clear data screen goes on the main canvas.
        CreateClearDataScreen();
    }

    //--------------------------------------------

    public void OpenBattleScreen(BattleManager_In battleManager_In)
    {
        CreateBattleScreen(battleManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.BATTLE, battleManager_In.NotChange);
    }


    public void OpenBDUIScreen()
    {
        // The BDUI screen is not registered. CloseDungeonScreen destroys it together with the
        // dungeon screen.
        CreateBDUIScreen();
    }
    //--------------------------------------------

    /// <summary>
    /// 報酬スクリーン
    /// </summary>
    public void OpenReward(RewardManager_In rewardManager_In)
    {
        OpenScreenCommon(COMDATA.ESCREEN.REWARD);
        CreateReward(rewardManager_In);
    }
    //--------------------------------------------

    /// <summary>
    /// 魔強化
    /// </summary>
    public void OpenSelectMagicScreen(MAGICSELECT.MagicSelectManager_In magicSelectManager_In)
    {
        CreatetSelectMagicScreen(magicSelectManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.SELECTMAGIC);
    }
    //--------------------------------------------

    /// <summary>
    /// ダンジョン
    /// </summary>
    public void OpenDungeonScreen(DUNGEON.DungeonManager_In dungeonManager_In)
    {
        OpenScreenCommon(COMDATA.ESCREEN.DUGEON);
        CreateDungeonScreen(dungeonManager_In);
    }

    //--------------------------------------------

    /// <summary>
    /// キャンプ
    /// </summary>
    public void OpenRestScreen(RestManager.RestViewData restViewData)
    {
        // The rest screen is registered, but CloseScreenCommon does not change the BGM when REST
        // closes.
        CreatetRestScreen(restViewData);
        OpenScreenCommon(COMDATA.ESCREEN.REST);
    }

    /// <summary>
    /// タイトルカットシーン
    /// </summary>
    public void OpenTitleCutScene(CutSceneManager_in cutSceneManager_In)
    {
        // Stored in _screenCutTitleScene outside both lists; only CloseCutTitleScreen removes it.
        CreatetTitleCutScene(cutSceneManager_In);
    }

    /// <summary>
    /// カットシーン
    /// </summary>
    public void OpenCutScene(CutSceneManager_in cutSceneManager_In)
    {
        // Cut scenes register without the timed lock. Because CUT is added before the instance is
        // created, a battle opened while this cut is listed skips its BGM and option-button
        // changes.
        OpenScreenCommon(COMDATA.ESCREEN.CUT ,false , false);
        CreatetCutScene(cutSceneManager_In);
    }

    /// <summary>
    /// ギルドカットシーン
    /// </summary>
    public void OpenGuildCutScene(CutSceneManager_in cutSceneManager_In)
    {
        // Pushed onto the cut-scene stack but not onto CURRENT_SCREENs, so this cut scene changes
        // neither BGM nor the option button.
        CreatetCutScene(cutSceneManager_In);
    }

    /// <summary>
    /// お守り選択
    /// </summary>
    public void OpenmuletSelectScreen(AmuletSelectManager_In amuletSelectManager_In)
    {
        // CreateAmuletSelectScreen first closes any open amulet info screen, which removes
        // AMULETINFO from the list and can switch the BGM back.
        OpenScreenCommon(COMDATA.ESCREEN.AMULETSELECT);
        CreateAmuletSelectScreen(amuletSelectManager_In);
    }

    /// <summary>
    /// ロゴ
    /// </summary>
    public void OpenLogoScreen()
    {
        CreateLogoScreen();
        OpenScreenCommon(COMDATA.ESCREEN.LOGO);
    }

    /// <summary>
    /// タイトル
    /// </summary>
    public void OpenTitleScreen()
    {
        CreateTitleScreen();
        OpenScreenCommon(COMDATA.ESCREEN.TITLE);
    }

    /// <summary>
    /// オプション
    /// </summary>
    public void OpenOptionScreen(bool title = false)
    {
        // Only one option screen can be open at a time. CreateOptionScreen runs before OPTION is
        // registered because SubScreenInitialize(true) treats the last entry as the screen being
        // covered.
        if(_screenOption != null) return;
        CreateOptionScreen(title);
        OpenScreenCommon(COMDATA.ESCREEN.OPTION);
    }

    /// <summary>
    ///  キャラ選択
    /// </summary>
    public void OpenCharaSelectScreen(CharaSelectManager_in charaSelectManager_In)
    {
        CreateCharaSelecScreen(charaSelectManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.CHARASELECT);
    }

    /// <summary>
    ///  ランクボーナス
    /// </summary>
    public void OpenRankBonusScreen(RankBonusManager_In rankBonusBonus_In)
    {
        OpenScreenCommon(COMDATA.ESCREEN.RANKBONUS);
        CreateRankBonusScreen(rankBonusBonus_In);
    }

    public  void OpenSelectGuildScreen(SelectGuildManager_In selectGuildManager_In)
    {
        CreateSelectGuildScreen(selectGuildManager_In);

        OpenScreenCommon(COMDATA.ESCREEN.SELECTGUILD);
    }

    public void OpenCharaInfoScreen(CHARAINFO.CharaInfoManager_in charaInfoManager_In)
    {
        CreateCharaInfoScreen(charaInfoManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.CHARAINFO);
    }

    public void OpenAchieveScreen(ACH.AchieveManager_in AchieveManager_In)
    {
        CreateAchieveScreen(AchieveManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.ARCHIV);
    }

    public void OpenTutorialScreen(TUT.TutorialManager_in tutorialManager_In)
    {
        CreateTutorialScreen(tutorialManager_In);
        // TUTORIAL is registered, but closing it never changes the BGM.
        OpenScreenCommon(COMDATA.ESCREEN.TUTORIAL);
    }

    public void OpenAmuletInfoScreen(AMULET.AmuletInfoManager_In amuletInfoManager_In)
    {
        OpenScreenCommon(COMDATA.ESCREEN.AMULETINFO);
        CreateAmuletInfoScreen(amuletInfoManager_In);
    }

    public void OpenInfomationScreen(INFO.InfomationManager_In infomationManager_In)
    {
        CreateInfomationScreen(infomationManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.INFO);        
    }

    /// <summary>
    /// Shares _screenInfomation and the INFO entry with OpenInfomationScreen, but initializes the
    /// screen through CutInitialized.
    /// </summary>
    public void OpenInfomationScreenCut(INFO.InfomationManager_In infomationManager_In)
    {
        CreateInfomationScreenCut(infomationManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.INFO);        
    }    

    public void OpenLibraryScreen(LIB.LibraryManager_in libraryManager_In)
    {
        CreateLibraryScreen(libraryManager_In);
        OpenScreenCommon(COMDATA.ESCREEN.LIBRARY);   
    }

    public void OpenLanguageSelectScreen()
    {
        CreateLanguageSelectScreen();
        OpenScreenCommon(COMDATA.ESCREEN.SELECT_LANG);   
    }

    public void CloseAmuletInfoScreen()
    {
        // A close without an instance returns before CURRENT_SCREENs is touched, so a stray call
        // leaves the list and the music as they were. The achievement, tutorial, info,
        // guild-select and guild closes behave the same way.
        if(_screenAmuletInfo == null) return;

        CloseScreenCommon(COMDATA.ESCREEN.AMULETINFO);
        Destroy(_screenAmuletInfo);
        _screenAmuletInfo = null;
    }

    public void CloseAchieveScreen()
    {
        if(_screenAchieve == null) return;

        CloseScreenCommon(COMDATA.ESCREEN.ARCHIV);
        Destroy(_screenAchieve);
        _screenAchieve = null;
    }

    public void CloseTutorialScreen()
    {
        if(_screenTutorial == null) return;

        CloseScreenCommon(COMDATA.ESCREEN.TUTORIAL);
        Destroy(_screenTutorial);
        _screenTutorial = null;
    }

    public void CloseInfomationScreen()
    {
        if(_screenInfomation == null) return;

        CloseScreenCommon(COMDATA.ESCREEN.INFO);
        Destroy(_screenInfomation);
        _screenInfomation = null;
    }

    public void CloseResultScreen(ResultManager_in resultManager_In)
    {
        CloseScreenCommon(COMDATA.ESCREEN.RESULT);
        Destroy(_screenResult);
        _screenResult = null;
        // EndEvent runs only after the screen is destroyed and the list and BGM have been updated.
        resultManager_In.EndEvent.Invoke();
    }

    public void CloseRanBonusScreen()
    {
        // No null check here: the entry is removed and Destroy is called even when no instance
        // exists.
        CloseScreenCommon(COMDATA.ESCREEN.RANKBONUS);
        Destroy(_screenRankBonus);
        _screenRankBonus = null;
    }

    public void CloseSelectGuildScreen()
    {
        if(_screenSelectGuild == null) return;


        CloseScreenCommon(COMDATA.ESCREEN.SELECTGUILD);
        Destroy(_screenSelectGuild);
        _screenSelectGuild = null;
    }

    public void CloseBookShelfScreen(BookShelfManager_in bookShelfManager_In)
    {
        // The entry is removed before the null check. With no instance the method still
        // unregisters BOOKSHELF, but endEvent is not invoked.
        CloseScreenCommon(COMDATA.ESCREEN.BOOKSHELF);

        if(_screenBookShelf == null) return;

        Destroy(_screenBookShelf);
        _screenBookShelf = null;
        bookShelfManager_In.endEvent.Invoke();

    }

    public void CloseCharaSelectScreen()
    {
        // The character-select, amulet-select, save/load, library and language closes also
        // unregister before checking for an instance.
        CloseScreenCommon(COMDATA.ESCREEN.CHARASELECT);

        if(_screenCharaSelect == null) return;

        Destroy(_screenCharaSelect);
        _screenCharaSelect = null;
    }

    public void CloseAmuletSelectScreen()
    {
        CloseScreenCommon(COMDATA.ESCREEN.AMULETSELECT);

        if(_screenAmuletSelect == null) return;

        Destroy(_screenAmuletSelect);
        _screenAmuletSelect = null;
    }

    public void CloseOptionScreen()
    {
        // Unregisters OPTION and destroys the screen. Restoring input to the covered screen is
        // done by the EndEvent listener added in CreateOptionScreen, which calls
        // SubScreenInitialize(false).
        CloseScreenCommon(COMDATA.ESCREEN.OPTION);

        Destroy(_screenOption);
        _screenOption = null;
    }

    public void CloseLogoScreen()
    {
        CloseScreenCommon(COMDATA.ESCREEN.LOGO);
        Destroy(_screenLogo);
        _screenLogo = null;
    }

    public void CloseTitleScreen()
    {
        CloseScreenCommon(COMDATA.ESCREEN.TITLE);
        Destroy(_screenTitle);
        _screenTitle = null;
    }

    public void CloseGuildScreen()
    {
        if(_screenGuild != null)
        {
            CloseScreenCommon(COMDATA.ESCREEN.GUILD);
            Destroy(_screenGuild);
            _screenGuild = null;
        }
    }

    public void CloseRestScreen()
    {
        CloseScreenCommon(COMDATA.ESCREEN.REST);
        Destroy(_screenRest);
        _screenRest = null;
    }

    public void CloseCharaInfoScreen()
    {
        CloseScreenCommon(COMDATA.ESCREEN.CHARAINFO);
        Destroy(_screenCharaInfo);
        _screenCharaInfo = null;
    }

    //  2025/01/13 修正
    public void CloseDungeonScreen()
    {
        // Utility state is reset before DUGEON is removed from the list.
        SingletonMonoBehaviour<UtilityManager>.Ins.UtilityInit();

        CloseScreenCommon(COMDATA.ESCREEN.DUGEON);
        // The dungeon and BDUI instances are destroyed together, and both fields are cleared.
        Destroy(_screenBDUI);
        Destroy(_screenDungeon);
        _screenDungeon = null;
        _screenBDUI = null;
    }

    public void CloseCutTitleScreen()
    {
        // No CloseScreenCommon call is needed because the title cut scene is never registered.
        // PreScreenClose runs on its CutSceneManager before the object is destroyed.
        if(_screenCutTitleScene == null ) return;
        _screenCutTitleScene.GetComponent<CutSceneManager>().PreScreenClose();
        Destroy(_screenCutTitleScene);
        _screenCutTitleScene = null;
    }


    /// <summary>Cutシーンスクリーンを閉じる</summary>
    public void CloseCutScreen(UnityEvent unity = null , bool background = false , AUDIO.EBGM backupbgm = AUDIO.EBGM.NONE)
    {
        // With background set to true, the list and the music are left alone and only the cut
        // scene object is torn down.
        if(!background)
        {
            CloseScreenCommon(COMDATA.ESCREEN.CUT , backupbgm);
        }

        // When no cut scene is current, the method returns before the callback, so `unity` is not
        // invoked.
        if(_screenCutScene == null ) return;
        _screenCutScene.GetComponent<CutSceneManager>().PreScreenClose();
        Destroy(_screenCutScene);
        _screenCutScene = null;

        // Pops the closed cut scene off the stack, and the new top becomes current. Example: with
        // a stack of two cut scenes named with suffixes 0 and 1, closing destroys the one suffixed
        // 1 and makes the one suffixed 0 current and active again.
        if(_screenCutScenes.Count != 0 )
        {
            _screenCutScenes.RemoveAt(_screenCutScenes.Count - 1);

            if(_screenCutScenes.Count != 0)
            {
                _screenCutScene = _screenCutScenes[_screenCutScenes.Count - 1].ScreenObject;

                // While the tutorial is being skipped, the uncovered cut scene stays inactive.
                if(!this.TutorialSkipFlg)
                {
                    _screenCutScene.SetActive(true);
                }
            }
        }

        if(unity != null)
        {
            unity.Invoke();
        }
    }

    public void CloseSaveLoad()
    {
        CloseScreenCommon(COMDATA.ESCREEN.SAVELOAD);

        if(_screenSaveLoad== null) return;
        Destroy(_screenSaveLoad);
        _screenSaveLoad = null;
    }

    public void CloseLibrary()
    {
        CloseScreenCommon(COMDATA.ESCREEN.LIBRARY);

        if(_screenLibrary == null) return;
        Destroy(_screenLibrary);
        _screenLibrary = null;
    }

    public void CloseLanguageSelect( Action action = null )
    {
        CloseScreenCommon(COMDATA.ESCREEN.SELECT_LANG);

        if(_screenLanguageSelect == null) return;
        Destroy(_screenLanguageSelect);
        _screenLanguageSelect = null;

        // The callback runs only after an existing language screen has been destroyed.
        if(action != null ) action();
    }

    /// <summary>
    /// Does nothing unless a battle instance exists. ForceCloseBattleScreen, by contrast, always
    /// unregisters BATTLE.
    /// </summary>
    public void CloseBattleScreenForce()
    {
        if(_screenBattle != null)
        {
            CloseScreenCommon(COMDATA.ESCREEN.BATTLE);
            Destroy(_screenBattle);
            _screenBattle = null;
        }
    }


    /// <summary>バトルスクリーンを閉じる</summary>
    public void CloseBattleScreen( BattleManager_In battleManager_In , EBUTTLE_RESULT eBUTTLE_RESULT)
    {
        //  メニューに戻す

        CloseScreenCommon(COMDATA.ESCREEN.BATTLE , battleManager_In.BackUpBGM , eBUTTLE_RESULT);
        // The dungeon screen is reactivated, detached and then put back under _canvasMain.
        // SetParent's default keeps its world position while doing so.
        _screenDungeon.SetActive(true);
        _screenDungeon.transform.parent = null;
        _screenDungeon.transform.SetParent(_canvasMain.transform);
        Destroy(_screenBattle);
        _screenBattle = null;
        // The object named by the battle input is reactivated before the result event fires.
        battleManager_In.WakeUpObject.SetActive(true);

        //  戦闘の勝敗で処理を変えたいので、そこで変更する
        switch(eBUTTLE_RESULT)
        {
            case EBUTTLE_RESULT.WIN:
                battleManager_In.WinEvent.Invoke();
                break;
            case EBUTTLE_RESULT.LOSE:
            // When a tutorial battle is lost, control goes to the guild through DungeonManager
            // instead of LoseEvent.
            if(UtilityManager.Ins.IsTutorial() != true)
            {
                battleManager_In.LoseEvent.Invoke();
            }
            else
            {
                DUNGEON.DungeonManager.Ins.OpenGuildScreen();
            }
                break;
            case EBUTTLE_RESULT.ESCAPE:
                battleManager_In.EscapeEvent.Invoke();
                break;
        }
    }

    /// <summary>バトルスクリーンを閉じる</summary>
    public void ForceCloseBattleScreen()
    {
        CloseScreenCommon(COMDATA.ESCREEN.BATTLE);

        if(_screenBattle != null)
        {
            Destroy(_screenBattle);
            _screenBattle = null;
        }
    }


    /// <summary>報酬スクリーンを閉じる</summary>
    public void CloseRewardScreen(UnityEvent endevent)
    {
        // Also reattaches the dungeon screen to _canvasMain. endevent is invoked once and then
        // cleared, so reusing the same UnityEvent later does not re-run old listeners.
        CloseScreenCommon(COMDATA.ESCREEN.REWARD);

        //  メニューに戻す
        _screenDungeon.transform.SetParent(_canvasMain.transform);
        Destroy(_screenReward);
        _screenReward = null;
        endevent.Invoke();
        endevent.RemoveAllListeners();
    }

    /// <summary>魔強化スクリーンを閉じる</summary>
    public void CloseSelectMagicScreen(UnityEvent unityEvent , UnityEvent unityEventUI)
    {
        // Both events fire after the screen is destroyed, unityEvent first and unityEventUI
        // second.
        CloseScreenCommon(COMDATA.ESCREEN.SELECTMAGIC);

        //  メニューに戻す
        Destroy(_screenSelectMagic);
        _screenSelectMagic = null;
        unityEvent.Invoke();
        unityEvent.RemoveAllListeners();
        unityEventUI.Invoke();
        unityEvent.RemoveAllListeners();
    }


    //----------------------------------------------

    private void CreateSaveLoadScreen(SAVELOAD.SaveLoadManager_in saveLoadManager_In)
    {
        // An existing save/load screen is kept as it is, without a new Init. A new screen keeps
        // its world position when parented and is then placed at local z -1.
        if(_screenSaveLoad != null) return;

        _screenSaveLoad = Instantiate(_screenSaveLoadPrefab);
        _screenSaveLoad.transform.SetParent(_canvasSub.transform ,true);
        _screenSaveLoad.transform.localPosition = new Vector3(0, 0,-1);
        _screenSaveLoad.transform.localScale    = new Vector3(1, 1, 1);


        //  Bugfix_2022/01/01
        saveLoadManager_In.eS3AutoSaveMgr = easySaveObject.GetComponent<ES3AutoSaveMgr>();

        _screenSaveLoad.GetComponent<SAVELOAD.SaveLoadManager>().Init(saveLoadManager_In);
    }

    private void CreateLogoScreen()
    {
        if(_screenLogo != null) return;

        _screenLogo = Instantiate(_screenLogoPrefab);
        _screenLogo.transform.SetParent(_canvasSub.transform);
        _screenLogo.transform.localPosition = new Vector3(0, 0, 0);
        _screenLogo.transform.localScale    = new Vector3(1, 1, 1);
    }

    private void CreateTitleScreen()
    {
        if(_screenTitle != null) return;

        _screenTitle = Instantiate(_screenTitlePrefab);
        _screenTitle.transform.SetParent(_canvasSub.transform);
        _screenTitle.transform.localPosition = new Vector3(0, 0,0);
        _screenTitle.transform.localScale    = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// SubScreenInitialize(true) runs before the option screen exists and before OPTION is
    /// registered. The EndEvent listener re-enables input on the covered screen when the option
    /// screen ends.
    /// </summary>
    private void CreateOptionScreen(bool title = false)
    {
        SubScreenInitialize(true);

        _screenOption = Instantiate(_screenOptionPrefab);

        CALBETEC.OptionSceneController_In optionSceneController_In = new CALBETEC.OptionSceneController_In();
        optionSceneController_In.TITLEOP = title;

        optionSceneController_In.EndEvent.AddListener(() => { SubScreenInitialize(false); });
        _screenOption.GetComponent<CALBETEC.OptionSceneController>().Initialize(optionSceneController_In);

        _screenOption.transform.SetParent(_canvasSub.transform);
        _screenOption.transform.localPosition = new Vector3(0, 0,0);
        _screenOption.transform.localScale    = new Vector3(1, 1, 1);
    }

    // オプションを開くときに、前の画面にタッチ制御をかける
    public void SubScreenInitialize(bool flg)
    {
        // Saves the current UI selection and disables interaction on the front screen. Battle also
        // deletes its command prefab. The CUT case acts on the battle and BDUI screens, so those
        // screens must exist whenever an option screen opens over a cut scene.
        if(flg)
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            _prevSelectedObj = EventSystem.current.currentSelectedGameObject;

            switch (CURRENT_SCREENs[CURRENT_SCREENs.Count - 1])
            {
                case COMDATA.ESCREEN.REWARD:
                case COMDATA.ESCREEN.SELECTMAGIC:
                case COMDATA.ESCREEN.REST:
                    // do Nothing
                    break;
                case COMDATA.ESCREEN.GUILD:
                    _screenGuild.GetComponent<CanvasGroup>().interactable = false;
                    break;
                case COMDATA.ESCREEN.DUGEON:
                    _screenDungeon.GetComponent<CanvasGroup>().interactable = false;
                    _screenBDUI.GetComponent<CanvasGroup>().interactable = false;
                    break;
                case COMDATA.ESCREEN.BATTLE:
                    BattleManager.Ins.DelCommandPrefab();
                    _screenBattle.GetComponent<CanvasGroup>().interactable = false;
                    _screenBDUI.GetComponent<CanvasGroup>().interactable = false;
                    break;
                case COMDATA.ESCREEN.CUT:
                    _screenBattle.GetComponent<CanvasGroup>().interactable = false;
                    _screenBDUI.GetComponent<CanvasGroup>().interactable = false;
                    break;
                case COMDATA.ESCREEN.TITLE:
                    _screenTitle.GetComponent<CanvasGroup>().interactable = false;
                    break;

            }

        }
        else
        {
            // Reads the second-to-last entry, assuming OPTION is still last in the list. This
            // therefore needs at least two entries. The battle case calls UpdateCommand to match
            // the DelCommandPrefab call made on open.
            switch (CURRENT_SCREENs[CURRENT_SCREENs.Count - 2])
            {
                case COMDATA.ESCREEN.GUILD:
                    _screenGuild.GetComponent<CanvasGroup>().interactable = true;
                    break;
                case COMDATA.ESCREEN.DUGEON:
                    _screenDungeon.GetComponent<CanvasGroup>().interactable = true;
                    _screenBDUI.GetComponent<CanvasGroup>().interactable = true;
                    break;
                case COMDATA.ESCREEN.BATTLE:
                    BattleManager.Ins.UpdateCommand(false , true);
                    _screenBattle.GetComponent<CanvasGroup>().interactable = true;
                    _screenBDUI.GetComponent<CanvasGroup>().interactable = true;

                    break;
                case COMDATA.ESCREEN.CUT:
                    _screenBattle.GetComponent<CanvasGroup>().interactable = true;
                    _screenBDUI.GetComponent<CanvasGroup>().interactable = true;
                    break;
                case COMDATA.ESCREEN.TITLE:
                    _screenTitle.GetComponent<CanvasGroup>().interactable = true;
                    break;
                case COMDATA.ESCREEN.REWARD:
                case COMDATA.ESCREEN.SELECTMAGIC:
                case COMDATA.ESCREEN.REST:
                    // do Nothing
                    break;
            }

            // The saved selection must carry a Button, because its focus is restored through
            // Button.Select.
            if(_prevSelectedObj != null)
            {
                AudioManager.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                // フォーカス忘れずに
                _prevSelectedObj.GetComponent<Button>().Select();
            }
            else
            {
                Debug.Log("Option Close _prevSelectedObj = null");
            }
        }
    }

    /// <summary>
    /// There is no null check here; OpenGuildScrean calls this only when no guild instance exists.
    /// </summary>
    private void CreateGuildScreen()
    {
        _screenGuild = Instantiate(_screenGuildPrefab);
        _screenGuild.transform.SetParent(_canvasSub.transform);
        _screenGuild.transform.localPosition = new Vector3(0, 0,0);
        _screenGuild.transform.localScale    = new Vector3(1, 1, 1);
        _screenGuild.GetComponent<GuildManager>().Init();
    }

    private void CreateQuestBoardScreen()
    {
        _screenQuestBoard = Instantiate(_screenQuestBoardPrefab);
        _screenQuestBoard.transform.SetParent(_canvasSub.transform);
        _screenQuestBoard.transform.localPosition = new Vector3(0, 0,0);
        _screenQuestBoard.transform.localScale    = new Vector3(1, 1, 1);
        // QuestBoardManager receives this GameManager before it creates its posters.
        _screenQuestBoard.GetComponent<QuestBoardManager>().Init(_gameManager);
        _screenQuestBoard.GetComponent<QuestBoardManager>().CreateQuestPoster();
    }

    private void CreateClearDataScreen()
    {
        _screenClearData = Instantiate(_screenClearDataPrefab);
        _screenClearData.transform.SetParent(_canvasMain.transform);
        _screenClearData.transform.localPosition = new Vector3(0, 0,0);
        _screenClearData.transform.localScale    = new Vector3(1, 1, 1);
        // Renaming to the prefab name removes the "(Clone)" suffix that Instantiate adds.
        _screenClearData.name                    = _screenClearDataPrefab.name;
    }

    private void CreateClearQuestOrder(QUEST.EQUESTID eQUESTID)
    {
        _screenQuestOrder = Instantiate(_screenQuestOrderPrefab);
        _screenQuestOrder.transform.SetParent(_canvasMain.transform);
        _screenQuestOrder.transform.localPosition = new Vector3(0, 0,0);
        _screenQuestOrder.transform.localScale    = new Vector3(1, 1, 1);
        _screenQuestOrder.name                    = _screenQuestOrderPrefab.name;
        _screenQuestOrder.GetComponent<QuestOrderManager>().Init(eQUESTID);
    }

    private void CreateDungeonScreen(DUNGEON.DungeonManager_In dungeonManager_In)
    {
        _screenDungeon = Instantiate(_screenDungeonPrefab);
        _screenDungeon.transform.SetParent(_canvasMain.transform);
        _screenDungeon.transform.localPosition = new Vector3(0, 0,0);
        _screenDungeon.transform.localScale    = new Vector3(1, 1, 1);
        _screenDungeon.name                    = _screenDungeonPrefab.name;
        _screenDungeon.GetComponent<DUNGEON.DungeonManager>().Init(dungeonManager_In);
    }

    private void CreateBattleScreen(BattleManager_In battleManager_In)
    {
        _screenBattle = Instantiate(_screenBattlePrefab);
        _screenBattle.transform.SetParent(_canvasMain.transform);
        _screenBattle.transform.localPosition = new Vector3(0, 0,0);
        _screenBattle.transform.localScale    = new Vector3(1, 1, 1);
        _screenBattle.name                    = _screenBattlePrefab.name;
        _screenBattle.GetComponent<BattleManager>().Init(battleManager_In);
    }

    private void CreateBDUIScreen()
    {
        _screenBDUI         = Instantiate(_screenBDUIPrefab);
        _screenBDUI.transform.SetParent(_canvasSub.transform);
        _screenBDUI.transform.localPosition = new Vector3(0, 0,0);
        _screenBDUI.transform.localScale    = new Vector3(1, 1, 1);
        _screenBDUI.name                    = _screenBDUIPrefab.name;
    }

    private void CreateReward(RewardManager_In rewardManager_In)
    {
        _screenReward = Instantiate(_screenRewardPrefab);
        _screenReward.transform.SetParent(_canvasSub.transform);
        _screenReward.transform.localPosition = new Vector3(0, 0,0);
        _screenReward.transform.localScale    = new Vector3(1, 1, 1);
        _screenReward.GetComponent<RewardManager>().Initialize(rewardManager_In);
        _screenReward.name                    = _screenRewardPrefab.name;
    }

    private void CreatetSelectMagicScreen(MAGICSELECT.MagicSelectManager_In magicSelectManager_In)
    {
        _screenSelectMagic = Instantiate(_screenSelectMagicPrefab);
        _screenSelectMagic.transform.SetParent(_canvasSub.transform);
        _screenSelectMagic.transform.localPosition = new Vector3(0, 0,0);
        // On mobile, the screen is enlarged to 1.1 scale in x and y, while z stays 1.
        if(IsMobile())
        {
            _screenSelectMagic.transform.localScale    = new Vector3(1.1f, 1.1f, 1);
        }
        else
        {
            _screenSelectMagic.transform.localScale    = new Vector3(1, 1, 1);
        }
        _screenSelectMagic.GetComponent<MAGICSELECT.MagicSelectManager>().Initialize(magicSelectManager_In);
        _screenSelectMagic.name                    = _screenSelectMagicPrefab.name;
    }

    private void CreatetRestScreen(RestManager.RestViewData restViewData)
    {
        _screenRest = Instantiate(_screenRestPrefab);
        _screenRest.transform.SetParent(_canvasSub.transform);
        _screenRest.transform.localPosition = new Vector3(0, 0,0);
        if(IsMobile())
        {
            _screenRest.transform.localScale    = new Vector3(1.1f, 1.1f, 1);
        }
        else
        {
            _screenRest.transform.localScale    = new Vector3(1, 1, 1);
        }

        // The RestViewData passes straight through to RestManager.Initialized after scaling.
        _screenRest.GetComponent<RestManager>().Initialized(restViewData);
        _screenRest.name                    = _screenRestPrefab.name;
    }

    private void CreateResultScreen(ResultManager_in resultManager_In)
    {
        _screenResult = Instantiate(_screenResultPrefab);
        _screenResult.transform.SetParent(_canvasSub.transform);
        _screenResult.transform.localPosition = new Vector3(0, 0,0);
        _screenResult.transform.localScale    = new Vector3(1, 1, 1);
        _screenResult.GetComponent<ResultManager>().Initialized(resultManager_In);
        _screenResult.name                    = _screenResultPrefab.name;
    }

    private void CreateBookShelfScreen(BookShelfManager_in bookShelfManager_In)
    {
        _screenBookShelf = Instantiate(_screenBookShelfPrefab);
        _screenBookShelf.transform.SetParent(_canvasSub.transform);
        _screenBookShelf.transform.localPosition = new Vector3(0, 0,0);
        _screenBookShelf.transform.localScale    = new Vector3(1, 1, 1);
        _screenBookShelf.GetComponent<BookShelfManager>().Initialized(bookShelfManager_In);
        _screenBookShelf.name                    = _screenBookShelfPrefab.name;
    }

    private void CreatetTitleCutScene(CutSceneManager_in cutSceneManager_In)
    {
        _screenCutTitleScene = Instantiate(_screenCutScenePrefab);
        _screenCutTitleScene.transform.SetParent(_canvasMain.transform);
        _screenCutTitleScene.transform.localPosition = new Vector3(0, 0,0);
        _screenCutTitleScene.transform.localScale    = new Vector3(1, 1, 1);
        _screenCutTitleScene.GetComponent<CutSceneManager>().Initialized(cutSceneManager_In);
        _screenCutTitleScene.name                    = _screenCutScenePrefab.name;
    }

    private void CreatetCutScene(CutSceneManager_in cutSceneManager_In)
    {
        // The index is the stack size before the add. It goes into both the object name and
        // Screencontrol.No, so the first stacked cut scene gets the suffix 0 and the second gets
        // 1.
        string saveindex = _screenCutScenes.Count.ToString();
        Screencontrol screencontrol = new Screencontrol();
        _screenCutScene = Instantiate(_screenCutScenePrefab);

        _screenCutScene.transform.SetParent(_canvasMain.transform);
        _screenCutScene.transform.localPosition = new Vector3(0, 0,0);
        _screenCutScene.transform.localScale    = new Vector3(1, 1, 1);
        _screenCutScene.GetComponent<CutSceneManager>().Initialized(cutSceneManager_In);

        if(cutSceneManager_In.GUILDCUT_FLG)
        {
            // Cut scenes flagged as guild cuts start non-interactable.
            _screenCutScene.GetComponent<CanvasGroup>().interactable = false;
        }

        _screenCutScene.name                    = _screenCutScenePrefab.name + saveindex;

        screencontrol.No = _screenCutScenes.Count;
        screencontrol.ScreenObject = _screenCutScene;
        _screenCutScenes.Add(screencontrol);
    }

    private void CreateCharaSelecScreen(CharaSelectManager_in charaSelectManager_In)
    {
        _screenCharaSelect = Instantiate(_screenCharaSelectPrefab);
        _screenCharaSelect.transform.SetParent(_canvasSub.transform);
        _screenCharaSelect.transform.localPosition = new Vector3(0, 0, 0);
        _screenCharaSelect.transform.localScale    = new Vector3(1, 1, 1);
        _screenCharaSelect.GetComponent<CharaSelectManager>().Initialized(charaSelectManager_In);
        _screenCharaSelect.name                    = _screenCharaSelectPrefab.name;
    }

    private void CreateAmuletSelectScreen(AmuletSelectManager_In amuletSelectManager_In)
    {
        // Opening amulet selection first closes amulet info, which unregisters it and destroys its
        // instance.
        CloseAmuletInfoScreen();
        _screenAmuletSelect = Instantiate(_screenAmuletSelectPrefab);
        _screenAmuletSelect.transform.SetParent(_canvasSub.transform);
        _screenAmuletSelect.transform.localPosition = new Vector3(0, 0, 0);
        _screenAmuletSelect.transform.localScale    = new Vector3(1, 1, 1);
        _screenAmuletSelect.GetComponent<AmuletSelectManager>().Initialized(amuletSelectManager_In);
        _screenAmuletSelect.name                    = _screenAmuletSelectPrefab.name;
    }

    private void CreateRankBonusScreen(RankBonusManager_In rankBonusBonus_In)
    {
        _screenRankBonus = Instantiate(_screenRankBonusPrefab);
        _screenRankBonus.transform.SetParent(_canvasSub.transform);
        _screenRankBonus.transform.localPosition = new Vector3(0, 0, 0);
        _screenRankBonus.transform.localScale    = new Vector3(1, 1, 1);
        _screenRankBonus.GetComponent<RankBonusManager>().Initialized(rankBonusBonus_In);
        _screenRankBonus.name                    = _screenRankBonusPrefab.name;
    }

    private void CreateSelectGuildScreen(SelectGuildManager_In selectGuildManager_In)
    {
        _screenSelectGuild = Instantiate(_screenSelectGuildPrefab);
        _screenSelectGuild.transform.SetParent(_canvasSub.transform);
        _screenSelectGuild.transform.localPosition = new Vector3(0, 0, 0);
        _screenSelectGuild.transform.localScale    = new Vector3(1, 1, 1);
        _screenSelectGuild.GetComponent<SelectGuildManager>().Initialized(selectGuildManager_In);
        _screenSelectGuild.name                    = _screenSelectGuildPrefab.name;
    }

    private void CreateCharaInfoScreen(CHARAINFO.CharaInfoManager_in charaInfoManager_In)
    {
        _screenCharaInfo = Instantiate(_screenCharaInfoPrefab);
        _screenCharaInfo.transform.SetParent(_canvasSub.transform);
        _screenCharaInfo.transform.localPosition = new Vector3(0, 0, 0);
        _screenCharaInfo.transform.localScale    = new Vector3(1, 1, 1);
        _screenCharaInfo.GetComponent<CHARAINFO.CharaInfoManager>().Initialized(charaInfoManager_In);
        _screenCharaInfo.name                    = _screenCharaInfoPrefab.name;
    }

    private void CreateAmuletInfoScreen(AMULET.AmuletInfoManager_In amuletInfoManager_In)
    {
        _screenAmuletInfo = Instantiate(_screenAmuletInfoPrefab);
        _screenAmuletInfo.transform.SetParent(_canvasSub.transform);
        _screenAmuletInfo.transform.localPosition = new Vector3(0, 0, 0);
        _screenAmuletInfo.transform.localScale    = new Vector3(1, 1, 1);
        _screenAmuletInfo.GetComponent<AMULET.AmuletInfoManager>().Initialized(amuletInfoManager_In);
        _screenAmuletInfo.name                    = _screenAmuletInfoPrefab.name;
    }

    private void CreateAchieveScreen(ACH.AchieveManager_in AchieveManager_In)
    {
        _screenAchieve = Instantiate(_screenAchievePrefab);
        _screenAchieve.transform.SetParent(_canvasSub.transform);
        _screenAchieve.transform.localPosition = new Vector3(0, 0, 0);
        _screenAchieve.transform.localScale    = new Vector3(1, 1, 1);
        _screenAchieve.GetComponent<ACH.AchieveManager>().Initialized(AchieveManager_In);
        _screenAchieve.name                    = _screenAchievePrefab.name;
    }

    private void CreateTutorialScreen(TUT.TutorialManager_in tutorialManager_In)
    {
        _screenTutorial = Instantiate(_screenTutorialPrefab);
        _screenTutorial.transform.SetParent(_canvasSub.transform);
        _screenTutorial.transform.localPosition = new Vector3(0, 0, 0);
        if(IsMobile())
        {
            _screenTutorial.transform.localScale    = new Vector3(1.1f, 1.1f, 1);
        }
        else
        {
            _screenTutorial.transform.localScale    = new Vector3(1, 1, 1);
        }

        _screenTutorial.GetComponent<TUT.TutorialManager>().Initialized(tutorialManager_In);
        _screenTutorial.name                    = _screenTutorialPrefab.name;
    }

    private void CreateInfomationScreen(INFO.InfomationManager_In infomationManager_In)
    {
        _screenInfomation = Instantiate(_screenInfomationPrefab);
        _screenInfomation.transform.SetParent(_canvasSub.transform);
        _screenInfomation.transform.localPosition = new Vector3(0, 0, 0);
        _screenInfomation.transform.localScale    = new Vector3(1, 1, 1);
        _screenInfomation.GetComponent<INFO.InfomationManager>().Initialized(infomationManager_In);
        _screenInfomation.name                    = _screenInfomationPrefab.name;
    }

    private void CreateInfomationScreenCut(INFO.InfomationManager_In infomationManager_In)
    {
        _screenInfomation = Instantiate(_screenInfomationPrefab);
        _screenInfomation.transform.SetParent(_canvasSub.transform);
        _screenInfomation.transform.localPosition = new Vector3(0, 0, 0);
        _screenInfomation.transform.localScale    = new Vector3(1, 1, 1);
        _screenInfomation.GetComponent<INFO.InfomationManager>().CutInitialized(infomationManager_In);
        _screenInfomation.name                    = _screenInfomationPrefab.name;
    }

    private void CreateLibraryScreen(LIB.LibraryManager_in libraryManager_In)
    {
        _screenLibrary = Instantiate(_screenlibraryPrefab);
        _screenLibrary.transform.SetParent(_canvasSub.transform);
        _screenLibrary.transform.localPosition = new Vector3(0, 0, 0);
        _screenLibrary.transform.localScale    = new Vector3(1, 1, 1);
        _screenLibrary.GetComponent<LIB.LibraryManager>().Initialized(libraryManager_In);
        _screenLibrary.name                    = _screenlibraryPrefab.name;
    }

    private void CreateLanguageSelectScreen()
    {
        _screenLanguageSelect = Instantiate(_screenLanguageSelectPrefab);
        _screenLanguageSelect.transform.SetParent(_canvasSub.transform);
        _screenLanguageSelect.transform.localPosition = new Vector3(0, 0, 0);
        _screenLanguageSelect.transform.localScale    = new Vector3(1, 1, 1);
        _screenLanguageSelect.GetComponent<CALBETEC.LanguageSelectManager>().Initialize();
        _screenLanguageSelect.name                    = _screenLanguageSelectPrefab.name;
    }

    //----------------------------------------------

    /// <summary>
    /// 該当のスクリーンオブジェクトを返す
    /// </summary>
    public GameObject GetScreenObject(COMDATA.ESCREEN eSCREEN)
    {
        // Kinds without a case, such as INFO, TUTORIAL and SELECT_LANG, return null. CUT returns
        // the top of the cut-scene stack.
        GameObject screen = null;

        switch(eSCREEN)
        {
            case COMDATA.ESCREEN.DUGEON:        screen = _screenDungeon;        break;
            case COMDATA.ESCREEN.SAVELOAD:      screen = _screenSaveLoad;       break;
            case COMDATA.ESCREEN.SELECTGUILD:   screen = _screenSelectGuild;    break;
            case COMDATA.ESCREEN.SELECTMAGIC:   screen = _screenSelectMagic;    break;
            case COMDATA.ESCREEN.AMULETSELECT:  screen = _screenAmuletSelect;   break;
            case COMDATA.ESCREEN.BOOKSHELF:     screen = _screenBookShelf;      break;
            case COMDATA.ESCREEN.CHARASELECT:   screen = _screenCharaSelect;    break;
            case COMDATA.ESCREEN.CHARAINFO:     screen = _screenCharaInfo;      break;
            case COMDATA.ESCREEN.RANKBONUS:     screen = _screenRankBonus;      break;
            case COMDATA.ESCREEN.REST:          screen = _screenRest;           break;
            case COMDATA.ESCREEN.RESULT:        screen = _screenResult;         break;
            case COMDATA.ESCREEN.AMULETINFO:    screen = _screenAmuletInfo;     break;
            case COMDATA.ESCREEN.ARCHIV:        screen = _screenAchieve;        break;
            case COMDATA.ESCREEN.BATTLE:        screen = _screenBattle;         break;
            case COMDATA.ESCREEN.REWARD:        screen = _screenReward;         break;
            case COMDATA.ESCREEN.CUT:           screen = _screenCutScene;       break;
            case COMDATA.ESCREEN.OPTION:        screen = _screenOption;         break;
            case COMDATA.ESCREEN.TITLE:         screen = _screenTitle;          break;
            case COMDATA.ESCREEN.GUILD:         screen = _screenGuild;          break;
            case COMDATA.ESCREEN.LIBRARY:       screen = _screenLibrary;        break;
            case COMDATA.ESCREEN.LOGO:          screen = _screenLogo;           break;
        }
        return screen;
    }

    public GameObject GetCutScreen() { return _screenCutScene; }

    // ダンジョン画面
    public GameObject GetScreenDungeon() { return _screenDungeon; }

    // リザルトスクリーン
    public GameObject GetResultScreen() { return _screenResult; }

    // 報酬スクリーン
    public GameObject GetRewardScreen() { return _screenReward; }

    // UI list
    public GameObject GetScreenBDUI() { return _screenBDUI; }

    // バトルスクリーン
    public GameObject GetScreenBattle() { return _screenBattle; }

    // 本棚
    public GameObject GetBookShelfManager() { return _screenBookShelf; }

    // セーブデータ
    public SaveData GetSaveData() { return _saveData;}

    // システムデータ
    public CALBETEC.SystemSaveData GetSystemSaveData() { return _systemSaveData;}

    // 報酬スクリーン
    public GameObject GetScreenReward() { return _screenReward; }

    /// <summary>
    /// 指定したスロットのセーブデータを削除する
    /// </summary>
    public  void DeleteSaveData(int slot)
    {
        // Example: slot 2 deletes the file "FTD2.es3", which is the same file Save and Load use
        // for that slot.
        ES3.DeleteFile("FTD" + slot.ToString() + ".es3");
    }

    public void SwitchAutoSaveStop(bool flg)
    {
        // Both branches assign flg, so the flag always ends equal to the argument. While it is
        // true, AutoSave returns without writing.
        if(_AutoSaveStopFlg && !flg)
        {
            _AutoSaveStopFlg = flg;
        }
        else
        {
            _AutoSaveStopFlg = flg;
        }
    }

    /// <summary>
    /// オートセーブ
    /// </summary>
    public void AutoSave(bool message = true)
    {
        Debug.Log("AutoSave() : " + _saveData.SLOT + " at " + DateTime.Now.ToString("HH:mm:ss.fff"));

        if(_AutoSaveStopFlg)
        {
            Debug.Log("==> Call AutoSave() Stop");
            return;
        }

        // The save runs unless the system key cut sits at position 0 of the cleared-cut list.
        // FindIndex returns -1 when that cut is absent, and -1 also lets the save run.
        if(_saveData.archiverecord.eCLREARCUTIDs.FindIndex( ec => ec == systemVariableMaster.SystemPrm.AutoSaveKeyCut) != 0)
        {
            SingletonMonoBehaviour<TimerManager>.Ins.SavePlayTime();

            if(_saveData.tmpQuestData != null)
            {
                // Stores how many random values have been generated so far, so the count is
                // written with the quest data.
                _saveData.tmpQuestData.RandomCount = FTDRandom.GetRandomGenerationCount();
            }
            Save(_saveData.SLOT);
        }

        Debug.Log("AutoSave() End　: " + _saveData.SLOT + " at " + DateTime.Now.ToString("HH:mm:ss.fff"));
    }

    /// <summary>
    /// セーブデータの書き込み
    /// </summary>
    public  void Save(int slot)
    {
        // The key is the slot number as text, and the file is named after it. Example: slot 3
        // writes key "3" into "FTD3.es3".
        ES3.Save(slot.ToString(), _saveData, "FTD" + slot.ToString() +".es3");
    }

    /// <summary>
    /// セーブデータの読み込み
    /// </summary>
    public  void Load(int slot)
    {
        // Loads only when both the slot file and the slot key exist. After a successful load,
        // InitializedExSaveData runs on the result.
        if (ES3.FileExists("FTD" + slot.ToString() + ".es3") && ES3.KeyExists(slot.ToString(),"FTD" + slot.ToString() +".es3"))
        {

            _saveData = ES3.Load<SaveData>(slot.ToString(), "FTD" + slot.ToString() +".es3");
            if(_saveData != null)
            {
                _saveData.InitializedExSaveData();
            }
        }
        else
        {
            // With no saved slot, the SaveData component on this GameObject is reused, given the
            // slot number and initialized.
            SaveData sav = this.gameObject.GetComponent<SaveData>();
            sav.SLOT = slot;
            _saveData = sav;
            _saveData.Initialized();
        }

        // Play-time timing starts in both branches, whether the slot was loaded or created.
        _timerManager.StartTime();
    }

    /// <summary>システムデータのセーブデータの書き込み</summary>
    public void SystemDataSave()
    {
        Debug.Log("=> Call SaveSystemData");
        // The path is set on the auto-save manager before saving. ES3.Save is then called with key
        // "SystemData" and no file argument, so Easy Save's default settings pick the file.
        easySaveObject.GetComponent<ES3AutoSaveMgr>().settings.path = "FTD.es3";
        ES3.Save<CALBETEC.SystemSaveData>("SystemData", _systemSaveData);
    }

    /// <summary>システムデータのありチェック</summary>
    public bool IsSystemData()
    {
        // The key check also uses Easy Save's default file, because no file name is passed to
        // KeyExists.
        return (ES3.FileExists("FTD.es3") && ES3.KeyExists("SystemData"));
    }

    /// <summary>システムデータの読み込み</summary>
    public CALBETEC.SystemSaveData SystemDataLoad()
    {
         // Loads the stored system data when it exists. Otherwise it creates a new SystemSaveData
         // and calls its OnAfterDeserialize hook directly, so the fresh object goes through the
         // same post-load step.
         ES3AutoSaveMgr eS3 = easySaveObject.GetComponent<ES3AutoSaveMgr>() ;
        if (ES3.FileExists("FTD.es3")&& ES3.KeyExists("SystemData"))
        {
            eS3.settings.path = "FTD.es3";
            _systemSaveData = ES3.Load<CALBETEC.SystemSaveData>("SystemData");
        }
        else
        {
            _systemSaveData = new CALBETEC.SystemSaveData();
            _systemSaveData.OnAfterDeserialize();
        }
        return _systemSaveData;
    }

    public float GetVolume(float vol = 1.0f)
    {
        // Returns the argument unchanged; with no argument it returns 1.0.
        return vol;
    }

    // メインキャンバスオブジェクトを返す
    public GameObject GetMainCanvas()
    {
        return _canvasMain;
    }

    // サブキャンバスオブジェクトを返す
    public GameObject GetSubCanvas()
    {
        return _canvasSub;
    }

    // チュートリアルキャンバスオブジェクトを返す
    public GameObject GetTutorialCanvas()
    {
        return _canvasTutorial;
    }

    /// <summary>
    /// 現在の解像度が、ゲーム開始時指定の解像度リストに指定がなければ一番近い解像度に変更する
    /// </summary>
    private void InitializeResolution()
    {
        // Uses the same selection as SetScreenSize, but takes the target list from
        // SystemSaveDataManager, because Awake calls this first, before post-processing is set up.
        var currentReso = new Vector2(Screen.width, Screen.height);
        var targetResos = CALBETEC.SystemSaveDataManager.Ins.targetResolutions;

        if ( targetResos.Any(r => r.x == currentReso.x && r.y == currentReso.y) ) return;

        var selectReso = Screen.resolutions
            .Select(x => new Vector2Int(x.width, x.height))
            .OrderByDescending(r => r.x * r.y)
            .FirstOrDefault(r => targetResos.Any(x => x == r));

        if (selectReso == default)
        {
            selectReso = new Vector2Int(1920, 1080);
        }

        Screen.SetResolution(selectReso.x, selectReso.y, Screen.fullScreen);
    }
//--------------------------------------------------
    private CanvasGroup GetCanvasGroup(GameObject obj)
    {
        // Returns null when obj is a null reference; the callers assign properties on the result
        // directly.
        return obj?.GetComponent<CanvasGroup>();
    }

    // メインスクリーンのタッチ制御（二重ロック防止）
    public void CoFoceScreenControlWait()
    {
        // Skips the lock when a handle from an earlier call is still held, so two timed locks
        // started through this method do not overlap.
        if(screenControlCoroutine != null)
        {
            Debug.Log("FoceScreenControlWait 既にLock済み");
            return;
        }

        screenControlCoroutine = StartCoroutine(FoceScreenControlWait());
    }

    // 2024/04/13 メインスクリーンのタッチ制御
    private IEnumerator FoceScreenControlWait()
    {
        Debug.Log( "Screen Lock FoceScreenControlWait");
        // Blocks raycasts and interaction on _mastarCanvas for the master's ScreenChangeWait
        // seconds, then unblocks it and clears the stored handle.
        GetCanvasGroup(_mastarCanvas).blocksRaycasts = false;
        GetCanvasGroup(_mastarCanvas).interactable   = false;

        yield return new WaitForSeconds(systemVariableMaster.SystemPrm.ScreenChangeWait);
        Debug.Log( "Screen UnLock FoceScreenControlWait");

        GetCanvasGroup(_mastarCanvas).blocksRaycasts = true;
        GetCanvasGroup(_mastarCanvas).interactable   = true;
        screenControlCoroutine = null;
    }


    // 2024/04/13 メインスクリーンのタッチ制御
    public void FoceScreenControl_All(bool Flg)
    {
        Debug.Log( "Screen Lock FoceScreenControl_All Flg" + Flg);

        // Any pending timed lock is stopped first, so it cannot later override the state set here.
        if(screenControlCoroutine != null)
        {
            StopCoroutine(screenControlCoroutine);
            screenControlCoroutine = null;
        }

        // Applies Flg to the main, sub and sub-dialog canvases at once.
        GetCanvasGroup(_canvasMain).blocksRaycasts = Flg;
        GetCanvasGroup(_canvasMain).interactable   = Flg;
        GetCanvasGroup(_canvasSub).blocksRaycasts  = Flg;
        GetCanvasGroup(_canvasSub).interactable    = Flg;

        // 2024/04/17 カットシーン対策
        GetCanvasGroup(_canvasSubDialog).blocksRaycasts  = Flg;
        GetCanvasGroup(_canvasSubDialog).interactable    = Flg;
    }

    // 2024/04/13 メインスクリーンのタッチ制御
    public void FoceScreenControl_Main_Sub(bool Flg)
    {
        // Same as FoceScreenControl_All, but the sub-dialog canvas is left unchanged.
        if(screenControlCoroutine != null)
        {
            StopCoroutine(screenControlCoroutine);
            screenControlCoroutine = null;
        }

        Debug.Log( "Screen Lock FoceScreenControl_Main_Sub Flg" + Flg);
        GetCanvasGroup(_canvasMain).blocksRaycasts = Flg;
        GetCanvasGroup(_canvasMain).interactable   = Flg;
        GetCanvasGroup(_canvasSub).blocksRaycasts  = Flg;
        GetCanvasGroup(_canvasSub).interactable    = Flg;
    }

    // 2024/04/13 メインスクリーンのタッチ制御
    public  void FoceScreenControl_Sub(bool Flg)
    {
        // Stops the pending timed lock, then changes only the sub canvas.
        if(screenControlCoroutine != null)
        {
            StopCoroutine(screenControlCoroutine);
            screenControlCoroutine = null;
        }

        Debug.Log( "Screen Lock FoceScreenControl_Sub Flg" + Flg);
        GetCanvasGroup(_canvasSub).blocksRaycasts  = Flg;
        GetCanvasGroup(_canvasSub).interactable    = Flg;
    }

    // チュートリアルシーンを呼び出す
    public void OpenTutorialCutScreen(ECUTID eCUTID)
    {
        Debug.Log("==> OpenTutorialCutScreen");
        // Unless the tutorial is being skipped, the current cut scene is closed first. That
        // removes CUT from the list and lets the scene beneath take over before the tutorial cut
        // opens.
        if(!this.TutorialSkipFlg)
        {
            SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen(null);
        }

        CutSceneManager_in tutocutsceneManager_In;
        tutocutsceneManager_In = new CutSceneManager_in();
        tutocutsceneManager_In.eCUTID1 = eCUTID;
        // The tutorial cut scene is read from the tutorial cut-scene master, and its EndEvent is
        // an empty UnityEvent with no listeners.
        tutocutsceneManager_In.cUT_MASTER_TYPE = CUT_MASTER_TYPE.TUTORIAL;
        UnityEvent unityEvent1 = new UnityEvent();
        tutocutsceneManager_In.EndEvent = unityEvent1;
        SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(tutocutsceneManager_In);
    }

    /// <summary>
    /// Stack of open cut scenes, with the current one last. CreatetCutScene pushes onto it and
    /// CloseCutScreen pops from it.
    /// </summary>
    private List<Screencontrol> _screenCutScenes = new List<Screencontrol>();

    //---------------------------------------
    public List<COMDATA.ESCREEN> CURRENT_SCREENs = new List<COMDATA.ESCREEN>();

    // 2025/01/01 メインタイトルへ戻る（途中のシーン破棄）
    public void ReturnTitle()
    {
        // Reloads the active scene by name, which discards every screen and all state held in that
        // scene. Awake then runs again and reopens the title.
        string GameManagerScene = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(GameManagerScene);
    }
}
