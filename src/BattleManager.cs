/*
 * Runs the rush (burst) mode, the burst cool-down, the command and target touch wiring, and the
 * screen-touch pan camera toggle for the battle. onBurstSkill hands a RUSH_MODE ability to
 * BurstRashMode, which sets the rush flags, creates the timeout gauge and opens the rush command
 * selection. BursRashTouchAction queues the player's picks and starts the action phase.
 * BursRashEnd then runs after each rush action: it restarts the battle, ends the rush on timeout,
 * or reopens selection for the same character. _rashMode, _rashEnd, _rashAbility and
 * _bUiBattleCommand carry the rush state across these calls, and PANCameraFlg and semaphoreFlg
 * carry the camera state.
 */
#pragma warning disable CS4014
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ABILITY;
using AM;
using CAM;
using CHAR;
using Common;
using COMDATA;
using DamageNumbersPro;
using DG.Tweening;
using DUN;
using ENEMY;
using CALBETEC.UI;
using MAGIC;
using QUEST;
using SYS;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    //ラッシュをするかしないか
    private bool _rashMode = false;

    //ラッシュ終了か否か
    private bool _rashEnd = false;

    //ラッシュゲージ
    private GameObject _bDUIRashGuge;

    [SerializeField] private GameObject _bUiRashgGugePrefab;

    /// <summary>
    /// The ability that started the rush. RashCreateBattleCommand passes it to InitRash, and
    /// BursRashEnd sets it back to null on restart or timeout.
    /// </summary>
    private Ability _rashAbility;


    /// <summary>
    /// True while the screen is in pan camera mode. OnBattleScreen sets it, and OnBattleScreenReset
    /// clears it. While it is true, the next screen touch resets the camera instead of starting
    /// another pan.
    /// </summary>
    public bool PANCameraFlg;
    /// <summary>
    /// Guards OnBattleScreenReset, so touches during its 0.3 second wait can't start a second
    /// reset.
    /// </summary>
    private bool semaphoreFlg = false;
    public GameObject prevmw;


    //デバッグ

    private int assistMessageCount = 0;
    private bool waitslow = false;


    //スクリーン画面
    private GameObject _screenBDUI;
    private GameObject _bDUIMessageBattleInfoCanvas;

    private GameObject _bDUIMessageLeftCanvas;

    //バトルナビゲート
    private GameObject _bDUINavigate;

    //シネマ風カメラ用UI
    private GameObject _bDUICameraControl;

    //バトル　background
    [SerializeField] private GameObject _imgeBackGround;

    //キャラ　ステータス
    private GameObject _bDUiCharaStatus;
    [SerializeField] private GameObject _bDUIStatusPrefab;

    //敵バトル　ステータス
    [Obsolete("廃止予定")] private GameObject _canvasBDUiEnemyStatus;
    [Obsolete("廃止予定")] [SerializeField] private GameObject _bUiEnemyStatusPrefab;

    //バトルコマンド
    [SerializeField] private GameObject _bUiBattleCommandPrefab;
    private GameObject _bUiBattleCommand;

    //アイテム
    private GameObject _bDUiItem;

    //アミュレット
    private GameObject _bDUAmulet;

    //ランタン

    private GameObject _bDUILantan;

    //メニューUI
    public  GameObject FadePrefab;

    private GameObject _bUienemyStausDetail; //敵詳細画面

    private GameObject _bDUIMenu;
    //アクションオーダーリスト

    private GameObject _bUIActionOrderList;

    //バトルカメラ
    private BattleCameraManager _battleCamera;
    [SerializeField] private GameObject BcharPrefab;

    private SaveData _saveData;

    //ゲームマネージャー
    private GameManager _gameManager;

    private AbilityMaster _abilityMaster;

    private MagicMaster _magicMaster;

    private QuestMaster _questMaster;
    private DungeonMaster _dungeonMaster;

    private CharaMaster _charaMaster;
    private EnemyMaster _enemyMaster;
    private SystemVariableMaster _systemVariableMaster;
    private BattleManagerVariable _battleManagerVariable;

    //ダンジョンマップのセットアップ
    private List<CharaData> _playerDatas;
    private Dungeon _dungeon;

    private Quest _quest;
    private OptionData _optionData;

    //バトル背景の設定
    [SerializeField] private GameObject _backGroundWall;
    [SerializeField] private GameObject _backGroundFloor;

    //必殺技用エフェクト
    [SerializeField] private GameObject _specialNormalfxPrefab;
    [SerializeField] private GameObject _specialFadefxPrefab;
    [SerializeField] private GameObject _specialFadefxPrefab_FIRE;
    [SerializeField] private GameObject _specialFadefxPrefab_ICE;
    [SerializeField] private GameObject _specialFadefxPrefab_STAR;
    [SerializeField] private GameObject _specialFadefxPrefab_WATER;
    [SerializeField] private GameObject _specialFadefxPrefab_THUNDER;
    [SerializeField] private GameObject _specialFadefxPrefab_SOWRD;
    [SerializeField] private GameObject _specialFadefxPrefab_WIND;
    [SerializeField] private GameObject _specialFadefxPrefab_LIGHT;
    [SerializeField] private GameObject _specialFadefxPrefab_ENEMY;
    [SerializeField] private GameObject _specialFadefxPrefab_ENEMY_D;
    [SerializeField] private GameObject _specialFadefxPrefab_ENEMY_Lav;

    //カメラ関係の設定(BattleCameraManagerに移動)
    public GameObject ShadowPrefab;

    [SerializeField] private GameObject _resetCameraObject;
    [SerializeField] private GameObject _panCameraTargetR;
    [SerializeField] private GameObject _panCameraTargetL;


    //バトルメッセージウィンドウ
    private GameObject _messageWindow;
    [SerializeField] private GameObject _messageBattleinfoPrefab;

    private GameObject _messageBattleinfo;


    [SerializeField] private GameObject _messageBattleActionPrefab;

    [SerializeField] private GameObject _messageAssistActionPrefab;

    //バトルアクションメッセージウィンドウ


    public DamageNumber numberPrefab;
    public DamageNumber numberInjuryPrefab;

    public DamageNumber       TextPrefab;
    public DamageNumber       TextPrefabUI;
    public GameObject         AbilityActivateFXPrefab;

    //エネミーのバトルアクションメッセージウィンドウ
    [SerializeField] private GameObject _messageBattleActionEnemyPrefab;

    private GameObject _messageBattleActionEnemy;

    //エネミーステータスプレハブ(SCROLLERマネージャーに移動)
    [SerializeField] private GameObject _bUIEnemyStatusPanelPrefab;

    //バトルマネージャイン

    private BattleManager_In _battleManager_In;

    private GameObject _buttonOption;
    private List<GameObject> EnemyNavigateList;

    /*変更箇所20230930 - エネミー選択新規起案画面用、他キャラアクセス可能リスト*/
    [SerializeField] private List<EUIOBJ> AccseceUIOBJs;

    /*変更箇所20231009 - エネミー詳細画面用、他キャラアクセス可能リスト*/
    [SerializeField] private List<EUIOBJ> _accseceDetailScreenUIOBJs;

    [SerializeField] private GameObject _scrollBackPanel;
    [SerializeField] private GameObject _scrollObject;
    private Vector3            _scrollDirectionAndSpeed;
    private Vector3            _scrollendMarker;
    private float              _scrollStartTime;
    private float              _scrollJourneyLength;
    private ESCROLLDIRECTION _eSCROLLDIRECTION;



    [SerializeField] private GameObject _fieldObjects;

    [SerializeField] private GameObject _abilityIconPrefab;

    //ショートカット用ダミーボタン
    [SerializeField] private GameObject _DummyButtonShoutCutCharaChange;
    [SerializeField] private GameObject _DummyButtonShoutCutHelp;

    //敵選択用ダミーボタン
    [SerializeField] private GameObject _dummyButtonEnemySelect;

    //敵選択
    [SerializeField] private GameObject _buttonEnemySelectLeft;
    [SerializeField] private GameObject _buttonEnemySelectRight;

    //ブラックアウトパネル
    [SerializeField] private GameObject _panelBlackOut;

    public TempBattleData TempBattleData;

    //再戦チェック
    private bool _hiddenReloadFlg = false;

    //ポーズメニューチェック
    private bool _hiddenMenuFlg = false;

    //地形効果画像
    [SerializeField] private       GameObject _terrainEffectPanel;
    private bool         _lastbattle;

    public bool AbilityMessageWait = false;

    //操作画面表示用
    private GameObject _prevSelectedObj;
    private Action _tutorialAction;
    private Action _tutorialOpenNavigate;
    private Action _tutorialCloseNavigate;
    private Action _tutorialReload;
    
    private GameObject _tutrialUI_prevSelectedObj;

    /// <summary>
    /// Only RUSH_MODE is acted on; any other ability type passes through with no effect.
    /// </summary>
    public void onBurstSkill(CharaData charaData, Ability ability)
    {
        Debug.Log("=> Call onBurstSkill()");
        switch (ability.eVALUTYPE)
        {
            case (EABILITYTYPE.RUSH_MODE):
                BurstRashMode(charaData, ability);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// _rashEnd is cleared before the gauge exists, so a timeout left over from an earlier rush
    /// can't end this one at once. _rashAbility must be set before BursRashSelectAction, because
    /// the command it builds reads that field.
    /// </summary>
    private void BurstRashMode(CharaData charaData, Ability ability)
    {
        Debug.Log("=> Call onBurstSkill()");
        _rashEnd = false;
        _rashMode = true;
        _rashAbility = ability;
        CreRashGauge(ability.BURST_SKILL_PRM.RASH_TIMEOUT_VALUE);
        BursRashSelectAction(charaData.SEQ);
    }

    #region ラッシュ System

    /// <summary>
    /// Anchors the gauge to the first ally's screen position plus a configured offset and size.
    /// Value is the rush timeout taken from the ability's burst parameters.
    /// </summary>
    private void CreRashGauge(float Value)
    {
        var IconPOS = PositionManager.GetPOS(GetBattleActionManager(BCHARs[0]).charaData.ePOS);

        _bDUIRashGuge = Instantiate(_bUiRashgGugePrefab);
        _bDUIRashGuge.gameObject.transform.SetParent(BDUIManager.Ins.transform, true);
        _bDUIRashGuge.gameObject.transform.localPosition =
            IconPOS + _systemVariableMaster.ScreenBattle.BUIRashGaugePrefab.AdjustPOS;

        _bDUIRashGuge.GetComponent<RectTransform>().sizeDelta =
            _systemVariableMaster.ScreenBattle.BUIRashGaugePrefab.AdjustSIZE;

        // Time.time is the start time and RashTimeOut is the callback. In this code the callback
        // is the only place that sets _rashEnd to true, which is what BursRashEnd checks.
        _bDUIRashGuge.GetComponent<BDUIRashGaugeManager>().Init(Time.time, Value, () => { RashTimeOut(); });
    }

    private void RashTimeOut()
    {
        Debug.Log("=> Call RashTimeOut()");
        _rashEnd = true;
    }

    /// <summary>
    /// Rebuilds the whole selection UI for the rushing character on each round. It drops the old
    /// command, moves the camera from the first ally toward this character, re-enables enemy
    /// targeting, builds the rush command, clears shortcuts and hides the side UI.
    /// </summary>
    private void BursRashSelectAction(int RashSEQ)
    {
        Debug.Log("=> Call onBurstSkill()");

        DelCommandPrefab();

        var BA = GetBattleActionManager(BCHARs[RashSEQ]);

        // A character whose SEQ is 2 gets the adjusted enemy status layout (true); every other SEQ
        // gets false.
        if (BA.charaData.SEQ == 2)
            AdjustEnemyStatusPos(true);
        else
            AdjustEnemyStatusPos(false);

        createBattleInfoMessage();
        _battleCamera.MoveCameraPos(BCHARs[0].GetComponent<BattleActionManager>().charaData.ePOS,
            BA.charaData.ePOS);

        OptionButtonManager.Ins.ForceSwitchOptionButton(true);
        DisplayBDUI(true); //ターゲットアイコン表示

        EventSystemCheckerManager.Ins.SetInhibit(false);

        if (BCHARENEMYs.Count != 0)
        {
            UPDLiveSEQ(); //２体の敵が生きている場合は一体目に固定
            
            BattleNaviGateEnemy(true);

            // If the remembered target enemy is dead, focus falls back to the first entry of
            // LiveEnemySEQs, which UPDLiveSEQ refreshed just above. This relies on at least one
            // enemy still being alive.
            if (GetBattleActionManager(BCHARENEMYs[TempBattleData.CTEnemySEQ]).charaData.DeathFlg == false)
            {
                GetObjButton(BCHARENEMYs[TempBattleData.CTEnemySEQ]).Select();
            }
            else
            {
                GetObjButton(BCHARENEMYs[LiveEnemySEQs[0].SEQ]).Select();
            }
        }

        RashCreateBattleCommand(RashSEQ);
        BursRashShortCut();
        // Hides the amulet, item and menu panels during the rush. The timeout branch of
        // BursRashEnd shows them again.
        ShowRashModeBDUI(false);
    }

    private void ShowRashModeBDUI(bool EnableFlg)
    {
        _bDUAmulet.SetActive(EnableFlg);
        _bDUiItem.SetActive(EnableFlg);
        _bDUIMenu.SetActive(EnableFlg);
    }

    /// <summary>
    /// Uses the same first-ally anchor as the gauge. It registers the new command with BDUIManager
    /// so other code can reach it through BUiBattleCommand.
    /// </summary>
    private void RashCreateBattleCommand(int SEQ)
    {
        Debug.Log("=> Call onBurstSkill()");
        var IconPOS = PositionManager.GetPOS(GetBattleActionManager(BCHARs[0]).charaData.ePOS);

        _bUiBattleCommand = Instantiate(_bUiBattleCommandPrefab);
        _bUiBattleCommand.gameObject.transform.SetParent(BDUIManager.Ins.transform, true);
        _bUiBattleCommand.gameObject.transform.localPosition =
            IconPOS + _systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustPOS;

        _bUiBattleCommand.GetComponent<RectTransform>().sizeDelta =
            _systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustSIZE;

        _bUiBattleCommand.GetComponent<BUICommandManager>().InitRash(_playerDatas[SEQ], _rashAbility);
        BDUIManager.Ins.BUiBattleCommand = _bUiBattleCommand;
    }

    /// <summary>
    /// The option button is forced off after BattleScreenControl(true), so it stays off during rush
    /// selection.
    /// </summary>
    private void BursRashShortCut()
    {
        Debug.Log("=> Call onBurstSkill()");

        ShortCutUIManager.Ins.ClearShortCut();
        BattleScreenControl(true);
        OptionButtonManager.Ins.ForceSwitchOptionButton(false);
    }

    /// <summary>
    /// Called with the player's chosen magic. It tears down the selection UI, destroys the command,
    /// queues one player action entry and starts the action phase.
    /// </summary>
    public void BursRashTouchAction(List<COMDATA.SelectMagic> selectMagics, int ptseq)
    {
        Debug.Log("=> Call BursRashTouchAction()");
        // === カメラを移動します ===
        BattleNaviGateEnemy(false);
        BattleScreenControl(false);
        AudioManager.Ins.PlaySE(AUDIO.ESE.ACTION, true);
        Destroy(_bUiBattleCommand);
        terminateActionMessege();
        terminateBattleInfo();
        var COSEQ = new COMDATA.CoSEQ
        {
            eCHARATYPE = COMDATA.ECHARATYPE.PLAYER,
            ASEQ = selectMagics,
            SPD = _playerDatas[ptseq].Spd,
        };

        DisplayBDUI(false); //ターゲットマーカー削除
        DelCharacterChangePanel();
        // === 選択情報を登録し、敵味方のアクション順を計算します ===
        COSEQ.SEQ = ptseq;
        COSEQ.StandByTime = DateTime.Parse("2998/12/31");
        // This entry is appended last. BursRashEnd removes the last TOTALSEQs entry, so that
        // pairing holds only if nothing else is added after it before the action ends.
        TempBattleData.TOTALSEQs.Add(COSEQ);

        UtilityManager.Ins.AwayPointer();
        UtilityManager.Ins.DelDescriptionBoard();
        ShortCutUIManager.Ins.ClearShortCut();
        ActionStart();
    }

    /// <summary>
    /// Resets RashCards to four empty slots in the order TOP, RIGHT, BOTTOM, LEFT. It then fills
    /// each slot with a random copy of a TmpDeck card whose magic element equals eELEMENT. Picks
    /// are with replacement. For example, with two matching cards, each of the four slots
    /// independently takes either one, so duplicates are possible.
    /// </summary>
    public void RashDeckReload(List<MagicSlotData> RashCards, CharaData charaData, COMDATA.EELEMENT eELEMENT)
    {
        void SetMagicSlot(COMDATA.COMMANDID cOMMANDID, List<MagicSlotData> slotDatas)
        {
            var mData = new MagicSlotData();
            mData.cOMMANDID = cOMMANDID;
            slotDatas.Add(mData);
        }

        //4スロット クリア
        RashCards.Clear();
        SetMagicSlot(COMDATA.COMMANDID.TOP, RashCards);
        SetMagicSlot(COMDATA.COMMANDID.RIGHT, RashCards);
        SetMagicSlot(COMDATA.COMMANDID.BOTTOM, RashCards);
        SetMagicSlot(COMDATA.COMMANDID.LEFT, RashCards);

        //一時的な4ファンMAGICリスト数確定
        var tmpScratch = new List<MagicSlotData>();

        // Every EMAGICID in TmpDeck must exist in the magic master; for a missing ID, Find returns
        // null and reading ELEMENT throws.
        foreach (var slotData in charaData.PlayerData.TmpDeck)
        {
            //指定の属性が入っているやつを、一時的に4マジックリストにIN
            //ここでバリューがひっくり返ってしまう恐れあり
            //カードステータス　カード名を差し替えただけです。
            //メイン攻撃カードしか、ここでは作らないはずなので問題無し

            if (SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(mg => mg.ID == slotData.EMAGICID)
                    .ELEMENT != eELEMENT) continue;

            // The copy keeps UID, magic ID, Value and ExMagic but sets Seq and Count to 0,
            // whatever the deck card held.
            var mgData = new MagicSlotData
            {
                UID = slotData.UID,
                EMAGICID = slotData.EMAGICID,
                Seq = 0,
                Count = 0,
                Value = slotData.Value,
                ExMagic = slotData.ExMagic
            };
            tmpScratch.Add(mgData);
        }

        //権利取得
        var rnd = new System.Random();

        //指定の属性がひとつでも見つかったとき
        //指定の属性から、デッキからランダムにMagicSlotをもってくる
        for (var i = 0; i < RashCards.Count; i++)
        {
            // With no matching card the method throws InvalidOperationException. By then RashCards
            // has already been cleared and refilled with four empty slots.
            if (tmpScratch.Count > 0)
            {
                // rnd.Next(n) returns 0 to n-1, so every matching card can be chosen. For example,
                // n = 3 gives index 0, 1 or 2.
                var randIndex = rnd.Next(tmpScratch.Count);
                var tmp = tmpScratch[randIndex];
                RashCards[i].UID = tmp.UID;
                RashCards[i].EMAGICID = tmp.EMAGICID;
                RashCards[i].Seq = tmp.Seq;
                RashCards[i].Count = tmp.Count;
                RashCards[i].Value = tmp.Value;
                RashCards[i].ExMagic = tmp.ExMagic;
            }
            else
            {
                throw new InvalidOperationException("magicSlotDatas is empty.");
            }
        }
    }

    /// <summary>
    /// A coroutine run after each rush action. It restores the order list and hit counter, resets
    /// the camera and messages, and removes the action entry that BursRashTouchAction queued before
    /// choosing how to continue.
    /// </summary>
    public IEnumerator BursRashEnd(GameObject game)
    {
        Debug.Log("=> Call onBurstSkill()");
        var BA = GetBattleActionManager(game);
        _bUIActionOrderList.GetComponent<CanvasGroup>().alpha = 1f;
        _hitCounter.GetComponent<BUIHitCounterManager>().InitCounter();
        assistMessageCount = 0;
        _battleCamera.ReSetCamera();
        terminateActionMessege();
        terminateBattleInfo();
        UPDLiveSEQ();
        // Removes the rush entry added to TOTALSEQs, along with the matching last entry of
        // _actionList.
        TempBattleData.TOTALSEQs.RemoveAt(TempBattleData.TOTALSEQs.Count - 1);
        _actionList.RemoveAt(_actionList.Count - 1);

        // The restart branch resets the turn counters and stops. For example, 3 allies and 2
        // enemies give AllCharCount 5, with TurnEndCharCount and CosCount back at 0.
        if (TempBattleData.RestartFLG)
        {
            TempBattleData.RestartFLG = false;
            ReStart();
            TempBattleData.AllCharCount = BCHARs.Count + BCHARENEMYs.Count;
            TempBattleData.TurnEndCharCount = 0;
            TempBattleData.CosCount = 0;
            StartActionFlg = false;
            LastHit = game;
            Debug.Log("BurstSkill() 全滅 End");
            _rashAbility = null;
            yield break;
        }

        // The gauge callback has fired, so the rush ends. The flags and ability are cleared, the
        // command and gauge are destroyed, the side panels return and normal SelectAction resumes.
        if (_rashEnd == true)
        {
            Debug.Log("BurstSkill() TimeOut End");
            _rashAbility = null;
            _rashMode = false;

            DelCommandPrefab();
            RashGugeDestrosy();
            ShowRashModeBDUI(true);
            StartCoroutine(SelectAction());
        }
        else
        {
            // The time has not run out yet, so selection reopens for the same character and the
            // rush continues.
            Debug.Log("BurstSkill() Next");
            BursRashSelectAction(BA.charaData.SEQ);
        }

        yield return null;
    }

    public bool Is_RushMode()
    {
        return _rashMode;
    }

    /// <summary>
    /// The null check and the reset to null let this run more than once without error.
    /// </summary>
    private void RashGugeDestrosy()
    {
        if (_bDUIRashGuge != null)
        {
            Destroy(_bDUIRashGuge);
            _bDUIRashGuge = null;
        }
    }

    #endregion

    #region バーストスキル

    /// <summary>
    /// Lowers a living character's burst CoolTime by one per call and stops at 0. For example, 2
    /// goes to 1, then 0, then stays 0. Dead characters and characters with no burst data are
    /// skipped.
    /// </summary>
    public void BurstSkillCoolDown(CharaData C)
    {
        Debug.Log("=> Call ClearBurstClear");
        if (C.DeathFlg)
        {
            Debug.Log($"=> Call ClearBurstClear  Death : {C.PlayerData.eCHARAID}");
            return;
        }

        var burstSkillData = TempBattleData.BurstSkillDatas.Find(bs => bs.cHARAID == C.PlayerData.eCHARAID);

        if (burstSkillData == null)
        {
            Debug.Log("=> Call ClearBurstClear  burstSkillData No Use");
            return;
        }

        if (0 < burstSkillData.CoolTime) burstSkillData.CoolTime--;
    }

    #endregion

    #region マジックカード生成

    /// <summary>
    /// Any existing EventTrigger is destroyed first, so the new listener replaces earlier ones
    /// instead of adding to them.
    /// </summary>
    public void AddEventListenerOnButton(GameObject game, Action<PointerEventData> action)
    {
        if (game.GetComponent<EventTrigger>() != null) Destroy(game.GetComponent<EventTrigger>());

        game.AddComponent<EventTrigger>().AddPointerClickListener(action);
    }

    public void onDeckReload(CharaData C, bool redraw = false)
    {
        Debug.Log("==> Call onDeckReload");
        DeckReload(C, redraw);
    }

    /// <summary>
    /// +「マージやめました」ボタン保障
    /// </summary>
    public void AddEventListenerCommand(GameObject game, MagicSlotData magicSlot)
    {
        // Unlike AddEventListenerOnButton, this adds an EventTrigger without removing an existing
        // one, so repeated calls on the same object stack listeners.
        game.AddComponent<EventTrigger>().AddPointerClickListener(_ => { OnMagicCommand(magicSlot); });
    }

    public void AddEventListenerCommand_Enter(GameObject game, MagicSlotData magicSlot)
    {
        // A pointer entering the object fires the same command as a click does.
        game.AddComponent<EventTrigger>().AddPointerEnterListener(_ => { OnMagicCommand(magicSlot); });
    }

    public void AddEventListenerTargetCharacter(GameObject game)
    {
        game.AddComponent<EventTrigger>().AddPointerClickListener(_ => { OnTargetCharacter(game); });
    }

    #endregion

    #region コマンドタッチ

    /// <summary>
    /// Forwards the slot to the current battle command, so _bUiBattleCommand must exist when this
    /// is called.
    /// </summary>
    public void OnMagicCommand(MagicSlotData magicSlot)
    {
        BDUIManager.Ins.onCallCommonEventCall();
        Debug.Log("==> Call OnMagicCommand" + magicSlot.cOMMANDID);
        _bUiBattleCommand.GetComponent<BUICommandManager>().TouchMagicCommand(magicSlot, false, null);
    }

    #endregion

    #region キャラクタータッチ

    /// <summary>
    /// Marks the touched object as a target through its BattleTargetManager, then updates the
    /// target board.
    /// </summary>
    public void OnTargetCharacter(GameObject game)
    {
        BDUIManager.Ins.onCallCommonEventCall();
        Debug.Log("==> Call OnTargetCharacter");
        game.GetComponent<BattleTargetManager>().SetTarget(false);
        SetTargetBoard(game);
    }

    public void BattleScreenBlocksRaycasts(bool Flg)
    {
        // Turns raycast blocking on or off for the whole battle screen through the CanvasGroup on
        // this object.
        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = Flg; //戦闘スクリーン　レイキャストブロック
    }

    #endregion

    #region スクリーン

    /// <summary>
    /// スクリーンタッチ
    /// </summary>
    public void OnBattleScreen()
    {
        // Leaves without acting while the common event call reports pending events, or while
        // actions are running. A touch during pan mode starts the reset coroutine instead.
        var cnt = BDUIManager.Ins.onCallCommonEventCall();
        if (cnt)
        {
            Debug.Log("Event Count = " + cnt);
            return;
        } //カメラ関係が放置されてる時、リターン

        if (StartActionFlg == true)
        {
            Debug.Log("==> Call OnBattleScreen & startActionFlg true ;return");
            return;
        }

        if (PANCameraFlg == true)
        {
            Debug.Log("==> Call OnBattleScreen & OnBattleScreenFlg true ;return");
            StartCoroutine(OnBattleScreenReset());
            return;
        }

        Debug.Log("==> Call OnBattleScreen");
        // Changes the enemies' raycast padding for pan mode; OnBattleScreenReset sets it back to
        // zero.
        BCHARENEMYs.ForEach(bc => { bc.GetComponent<Image>().raycastPadding = new Vector4(20, 20, -20, -20); });

        DelCommandPrefab();
        // Replaces the screen's click handler, so the next screen click closes the pan event
        // instead of starting the normal pan control.
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(gameObject,
            (_) => { CAM.BDUICameraControlManager.Ins.ClosePanEvent(); });

        _battleCamera.AddPanCameraTarget();
        PANCameraFlg = true;
    }

    private IEnumerator OnBattleScreenReset()
    {
        // A second reset started during the wait exits here, because PANCameraFlg stays true until
        // the end of this coroutine.
        if (semaphoreFlg) yield break;
        semaphoreFlg = true;
        BDUIManager.Ins.onCallCommonEventCall();

        Debug.Log("==> Call OnBattleScreenReset");
        _battleCamera.AddResetCameraTarget();

        // Gives the camera 0.3 seconds to move to the reset target before the camera is reset.
        yield return new WaitForSeconds(0.3f);
        _battleCamera.ReSetCamera();
        // Focuses the camera on the character whose turn it is:
        // LiveOrderSEQs[TurnEndCharCount].Seq indexes BCHARs. For example, TurnEndCharCount 1 uses
        // the second order entry's Seq.
        _battleCamera.MoveCameraPos(
            BCHARs[0].GetComponent<BattleActionManager>().charaData.ePOS,
            BCHARs[_saveData.tmpBattleData.LiveOrderSEQs[TempBattleData.TurnEndCharCount].Seq]
                .GetComponent<BattleActionManager>().charaData.ePOS);

        // The command is rebuilt only when BugStatusFlg on the item manager is false.
        if (_bDUiItem.GetComponent<BDUIItemManager>().BugStatusFlg == false)
        {
            UpdateCommand(false, true, false);
        }

        BCHARENEMYs.ForEach(bc => { bc.GetComponent<Image>().raycastPadding = new Vector4(0, 0, 0, 0); });
        // Both flags are cleared only after the camera and command work, so touches during the
        // reset are still handled as part of the pan-mode state.
        semaphoreFlg = false;
        PANCameraFlg = false;
        // Restores StartPanCameraControl as the screen's click handler, replacing the close-pan
        // handler set in OnBattleScreen.
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(gameObject,
            (_) => { StartPanCameraControl(); });
    }

    #endregion
}
