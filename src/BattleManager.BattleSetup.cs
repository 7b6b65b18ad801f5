/*
 * Sets up and opens a battle on the BattleManager singleton. Init caches the battle UI objects and
 * master data, resets the camera, and either resumes a saved battle or creates fresh
 * TempBattleData in the save data and starts the StartBattle → AwakeBattle coroutine chain.
 * AwakeBattle builds the enemies and party, rebuilds the live-target and action-order lists,
 * applies the start-of-battle buffs, terrain effects and turn-start effects one character at a
 * time, picks each enemy's next action, and then hands off to the wave count or action selection.
 * Update drives the background scroll and starts IGO once every ordered action has reported its
 * turn end.
 */
using AM;
using System.Collections;
using System.Collections.Generic;
using CHAR;
using System.Linq;
using UniRx;
using System;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using AUDIO;
using ENEMY;
using CUT;
using BU;
using static BDUIManager;
using static CALBETEC.SelectableUtility;
using static SYS.SystemPrm;
using COMDATA;
using DUN;
using ABILITY;
using static DG.Tweening.DOTweenModuleUI;


public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    /// <summary>
    /// Must run before any other battle method here, because it fills the cached UI objects,
    /// masters and _battleManager_In that AwakeBattle, Update and the list builders read.
    /// </summary>
    public void Init(BattleManager_In battleManager_In)
    {
        // Screen input is switched off here and switched back on only at the end of AwakeBattle
        // when no tutorial cut is set.
        GameManager.Ins.FoceScreenControl_All(false);
        GameManager.Ins.SwithcDepth(false);
        UtilityManager.Ins.DungeonScreenControl(false, EUIOBJ.NONE);
        SwitchBlackOutPanel(false);

        if (GameManager.Ins.systemVariableMaster.SystemPrm.BattleCameraFlg)
            UtilityManager.Ins.AddEventListenerOnButton(this.gameObject, _ => StartPanCameraControl());
        BattleCameraManager.Ins.InitFocasCameraObject(_resetCameraObject, _panCameraTargetR, _panCameraTargetL);

        _battleManager_In = battleManager_In;
        BDUIManager.Ins.SetBDUIBattleScreen();
        _bDUiCharaStatus = BDUIManager.Ins.GetUIObject(EUIOBJ.CHARASTATUS);
        _waveCounter = BDUIManager.Ins.GetUIObject(EUIOBJ.WAVECOUNTER);
        _hitCounter = BDUIManager.Ins.GetUIObject(EUIOBJ.HITCOUNTER);
        _bDUiItem = BDUIManager.Ins.GetUIObject(EUIOBJ.ITEM);
        _bDUILantan = BDUIManager.Ins.GetUIObject(EUIOBJ.LANTERN);
        _bDUIMessageLeftCanvas = BDUIManager.Ins.GetUIObject(EUIOBJ.LEFT_MESSAGE);
        _bDUIMessageBattleInfoCanvas = BDUIManager.Ins.GetUIObject(EUIOBJ.RIGHT_MESSAGE);
        _bDUIMenu = BDUIManager.Ins.GetUIObject(EUIOBJ.MENU);
        _bDUAmulet = BDUIManager.Ins.GetUIObject(EUIOBJ.AMULET);
        _bDUINavigate = BDUIManager.Ins.GetUIObject(EUIOBJ.NAVI);
        GetObjButton(_bDUINavigate.GetComponent<NAVI.BDUINavigateManager>().GetOpenNaviButtonObject()).RemoveAllAndAddListener(() => OpenBDUINavigate(null));
        GetObjButton(_buttonEnemySelectRight).RemoveAllAndAddListener(() => SelectEnemyTarget(true));
        GetObjButton(_buttonEnemySelectLeft).RemoveAllAndAddListener(() => SelectEnemyTarget(false));

        BDUIManager.Ins.GetUIObject(EUIOBJ.ITEM).GetComponent<BDUIItemManager>().CloseItemBag();

        if (GameManager.Ins.systemVariableMaster.SystemPrm.BattleCameraFlg)
        {
            UtilityManager.Ins.AddEventListenerOnButton(this.gameObject, _ => StartPanCameraControl());
            _bDUICameraControl = BDUIManager.Ins.GetUIObject(EUIOBJ.CAMERA);
            GetObjButton(_bDUICameraControl.GetComponent<CAM.BDUICameraControlManager>().GetPanButtonObject()).RemoveAllAndAddListener(() => StartPanCameraControl());
        }

        _magicMaster = GameManager.Ins.magicMaster;
        _abilityMaster = GameManager.Ins.abilityMaster;
        _questMaster = GameManager.Ins.questMaster;
        _charaMaster = GameManager.Ins.charaMaster;
        _dungeonMaster = GameManager.Ins.dungeonMaster;
        _enemyMaster = GameManager.Ins.enemyMaster;
        _systemVariableMaster = GameManager.Ins.systemVariableMaster;
        _battleManagerVariable = GameManager.Ins.systemVariableMaster.ScreenBattle.battleManagerVariable;
        _battleCamera = BattleCameraManager.Ins;

        _bDUiCharaStatus.transform.parent.gameObject.transform.localScale = new Vector3(1f, 1f);
        GameManager.Ins.DialogContainer.transform.localScale = new Vector3(1f, 1f);



        _battleCamera.CameraInit();
        _battleCamera.ReSetCamera();
        ReadSaveData();
        // A cutscene battle is marked as one the player cannot escape from.
        if (_battleManager_In.CutSceneFlg)
        {
            NotEscapeBattleFlg = true;
        }
        // A resumed battle skips StartBattle entirely; a new battle gets a fresh TempBattleData,
        // stored in the save data and shared through the TempBattleData property so both point at
        // the same object.
        if (battleManager_In.ResumeFlg)
        {
            ResumuInit(battleManager_In);
        }
        else
        {
            _saveData.tmpBattleData = new TempBattleData();
            TempBattleData = _saveData.tmpBattleData;
            TempBattleData.battleManager_In = _battleManager_In;
            StartCoroutine(StartBattle());
        }
    }

    /// <summary>
    /// The battle start sound, fade and cut-in all begin at once; after 0.5 s AwakeBattle starts
    /// and waits another 0.5 s before the turn-start effects.
    /// </summary>
    IEnumerator StartBattle()
    {
        AudioManager.Ins.PlaySE(ESE.BATTLE_START);
        StartFade(// wait 0.2s
            FadeManager.EFADETYPE.BATTLEIN);

        Cutin();
        yield return new WaitForSeconds(0.5f);// wait 0.5s
        StartCoroutine(AwakeBattle(0.5f));
    }
    /// <summary>
    /// Shows the cut-in text set up for this battle's timing, or nothing when CutinPrms has no
    /// entry for that timing.
    /// </summary>
    void Cutin()
    {
        var item = GameManager.Ins.systemVariableMaster.SystemPrm.CutinPrms.Find(c => c.eCUTINTEXTTIMING == _battleManager_In.eCUTINTEXTTIMING);
        if (item == null) return;
        var prm = item.cutInText;
        var obj = Instantiate(GameManager.Ins.systemVariableMaster.generalPrefab.CutinText);
        obj.transform.SetParent(GameManager.Ins.GetSubCanvas().transform);
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<CutInTextManager>().SetStart(prm);
    }
    /// <summary>
    /// Same as the parameterless Cutin, but with a timing chosen by the caller and an extra message
    /// passed to the cut-in.
    /// </summary>
    void Cutin(SYS.ECUTINTEXTTIMING eCUTINTEXTTIMING, string msg)
    {
        var item = GameManager.Ins.systemVariableMaster.SystemPrm.CutinPrms.Find(c => c.eCUTINTEXTTIMING == eCUTINTEXTTIMING);
        if (item == null) return;
        var prm = item.cutInText;
        var obj = Instantiate(GameManager.Ins.systemVariableMaster.generalPrefab.CutinText);
        obj.transform.SetParent(GameManager.Ins.GetSubCanvas().transform);
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<CutInTextManager>().SetStart(prm, msg);
    }
    IEnumerator AwakeBattle(float wait = 0)
    {
        _battleCamera.SwitchVolume(true);
        _battleCamera.SetVolume(_systemVariableMaster.ScreenBattle.BattleProfile);

        // 行動順リストを有効化
        _bUIActionOrderList = BDUIManager.Ins.GetUIObject(EUIOBJ.OUDERLIST);
        _bUIActionOrderList.SetActive(true);
        _bUIActionOrderList.GetComponent<BUIActionOrderList>().Init();




        // In a boss battle the boss lantern starts only when the lantern ability check passes, and
        // only then is the cinematic UI turned off; a normal battle turns the cinematic UI on.
        if (_battleManager_In.BossBattleFlg)
        {
            if (UtilityManager.Ins.CheckLanternAbility())
            {
                CINEMA.CinematicUiManager.Ins.SetChinematic(false);
                BDUIManager.Ins.GetUIObject(EUIOBJ.LANTERN).GetComponent<LANTAN.BDUILantanManager>().StartBossLantan();
            }
        }

        else
        {
            CINEMA.CinematicUiManager.Ins.SetChinematic(true);
        }

        // An OVERIDE_DUNGEONID of 0 means the backgrounds come from the current _dungeon; any
        // other value looks up that dungeon in the master instead.
        if (_battleManager_In.OVERIDE_DUNGEONID == 0)
        {
            // 背景初期化
            // 戦闘背景初期化
            foreach (var BG in _dungeon.BattleBGs)
            {
                // Fx呼び出し
                PlayCut(BG);
            }
        }
        else
        {
            foreach (var BG in _dungeonMaster.DGs.Find(dg => dg.ID == _battleManager_In.OVERIDE_DUNGEONID).BattleBGs)
            {
                // Fx呼び出し
                PlayCut(BG);
            }
        }
        BDUIManager.Ins.GetUIObject(EUIOBJ.ITEM).GetComponent<BDUIItemManager>().CloseItemBag();
        // The lantern-used flag is reset for every new battle.
        _saveData.currentDungeon.BattleLantanUseFlg = false;

        // Shadows and enemy status panels left over from an earlier battle are destroyed before
        // the enemies are created again, so no old panel stays on screen.
        B_SHADOWs.ForEach(s => Destroy(s));
        B_SHADOWs.Clear();

        foreach (var item in TempBattleData.EnemyDatas)
        {
            if (item.B_STATUS != null)
            {
                Destroy(item.B_STATUS);
                item.B_STATUS = null;
            }
        }

        TempBattleData.EnemyDatas.Clear();

        // Enemies are created first, then the enemy target selection is set up, then the party;
        // the counts below read the lists these calls fill, and TotalEnemyCount keeps adding
        // across calls.
        CharaInitEnemy();
        OnSelectEnemyTarget();
        CharaInit();
        TempBattleData.PartyCount = BCHARs.Count;
        TempBattleData.EnemyCount = BCHARENEMYs.Count;
        TempBattleData.TotalEnemyCount += TempBattleData.EnemyCount;


        //行動順リスト生成
        // リスト等を更新
        UPDLiveSEQ();

        //攻撃・行動対象のターゲット設定
        TempBattleData.CurrentTargetSEQ = 0;
        TempBattleData.CurrentTarget = ECHARATYPE.ENEMY;
        TempBattleData.CTEnemySEQ = LiveEnemySEQs[0].SEQ;
        // currentTarget更新時にcalcダメージ値再計算
        this.ObserveEveryValueChanged(_ => TempBattleData.CTEnemySEQ)
                .DistinctUntilChanged()
                .Subscribe(_ => UpdateMagicCalcDamage())
                .AddTo(_disposables);

        // InitTarget runs alongside this coroutine and is not awaited, so the target marker
        // appears 0.3 s later while setup goes on.
        StartCoroutine(InitTarget());
        // ウェーブ関係

        _saveData.tmpBattleData.WaveCount = 1;
        _saveData.tmpBattleData.TurnCount = 1;
        // ウェーブ表示タグON
        if (_battleManager_In.BattleWaveCountFlg)
            _waveCounter.GetComponent<CanvasGroup>().alpha = 1;
        else _waveCounter.GetComponent<CanvasGroup>().alpha = 0;
        _waveCounter.GetComponent<BUIWaveCountManager>().UpdateWavecounter(TempBattleData.WaveAll, TempBattleData.WaveCount, TempBattleData.TurnCount);

        // With the end-of-turn and action counters at zero and StartActionFlg cleared, Update
        // cannot start IGO until actions are queued again.
        TempBattleData.TurnEndCharCount = 0;
        TempBattleData.CosCount = 0;
        TempBattleData.ReloadCount = 0;
        StartActionFlg = false;

        _actionList.Clear();
        UPDActionSEQ();

        // BUFFDEBUFF初期設定を行う。
        foreach (var BCHAR in BCHARENEMYs)
        {
            var BA = BCHAR.GetComponent<BattleActionManager>();
            var enemy = GameManager.Ins.enemyMaster.ENEMYs.Find(e => e.ID == BA.charaData.enemyData.eENEMYID);
            foreach (var bd in enemy.START_BUFFDEBUFF)
            {
                var BD = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bd.EBUFFDEBUFFID);
                BA.SetBuffDebuff(bd, BCHAR, 0);
                UtilityManager.Ins.PlayFx(BD.EFFECT, BCHAR.transform);
                AudioManager.Ins.PlaySE(BD.SE, 1);
            }
        }

        if (UtilityManager.Ins.CheckLanternAbility())
            LANTAN.BDUILantanManager.Ins.LantanAbilityEnable(true);

        yield return new WaitForSeconds(wait);// wait X s

        // Each party member's effects run one at a time because every BuffDebuffEffect is awaited:
        // terrain, wave-start and all-turn-start abilities, then the ALLTURNSTART buffs and then
        // the TURNSTART buffs, each followed by its progress step.
        foreach (var BCHAR in BCHARs)
        {
            var BA = BCHAR.GetComponent<BattleActionManager>();
            ApplyTerrainEffect(BA);

            // Every character's StandByTime is set to the same fixed far-future date.
            BA.StandByTime = DateTime.Parse("2998/12/31");
            BA.charaData.Hate += 0;

            AbilityEffectManager.Ins.AbilityEffect(BA, EBATTLE_TIMING.WAVE_START, BCHAR);
            AbilityEffectManager.Ins.AbilityEffect(BA, EBATTLE_TIMING.ALL_TURN_START, BCHAR);

            BA.charaData.TurnEndFlg = false;

            yield return StartCoroutine(BA.BuffDebuffEffect(EENDTYPE.ALLTURNSTART));
            BA.ProgressBuffDebuff(EENDTYPE.ALLTURNSTART);
            yield return StartCoroutine(BA.BuffDebuffEffect(EENDTYPE.TURNSTART));
            BA.ProgressBuffDebuff(EENDTYPE.TURNSTART);

            // ステータスデバフアイコンを生む
            GetBattleActionManager(BCHAR).BCUIStatus.GetComponent<BDUIStatusManager>().ShowBUFFDEBUFF();
        }

        // Enemies follow the same order as the party, except that no abilities are fired and their
        // guard magic and guard action are reset between the two buff phases.
        foreach (var BCHAR in BCHARENEMYs)
        {
            var BA = GetBattleActionManager(BCHAR);
            ApplyTerrainEffect(BA);

            BA.StandByTime = DateTime.Parse("2998/12/31");
            yield return StartCoroutine(BA.BuffDebuffEffect(EENDTYPE.ALLTURNSTART));
            BA.ProgressBuffDebuff(EENDTYPE.ALLTURNSTART);

            BA.charaData.GuardMagic.initializeGuardMagic();
            BA.CancelGuardAction();


            // START時の陽華花陣を解消するためにTURNSTART-CLEARを増やす
            BA.ProgressBuffDebuff(EENDTYPE.TURNSTARTCLEAR);

            yield return StartCoroutine(BA.BuffDebuffEffect(EENDTYPE.TURNSTART));
            BA.ProgressBuffDebuff(EENDTYPE.TURNSTART);
            BA.charaData.TurnEndFlg = false;

        }

        //エネミー行動予定算出
        EnemyActionSelect();
        _bUIActionOrderList.GetComponent<BUIActionOrderList>().NewOrderList(_saveData.tmpBattleData.LiveOrderSEQs);
        FaceColorReset();
        BattleNaviGateEnemy(false);

        // Screenshot mode only sets up the scene; it skips the terrain setup, the autosave and the
        // start of the turn flow.
        if (_battleManager_In.DebugScreenShotMode)
        {
            StartCoroutine(DebgScreenShot(_battleManager_In.screenShot));
        }
        else
        {
            SetTerrainEffect();
            GameManager.Ins.AutoSave(true);

            // The tutorial setup runs before the turn flow starts, and the tutorial cut screen
            // opens after it.
            if (_battleManager_In.eCUTID != CUT.ECUTID.NONE)
                Battle_Tutorial_Awake();
            if (_battleManager_In.BattleWaveCountFlg)
            {
                StartCoroutine(StartWaveCount());
            }
            else
            {
                StartCoroutine(SelectAction());
            }
            if (_battleManager_In.eCUTID != CUT.ECUTID.NONE)
            {
                GameManager.Ins.OpenTutorialCutScreen(_battleManager_In.eCUTID);
                TutorialAccessControl();
            }
            else
            {
                GameManager.Ins.FoceScreenControl_All(true);
            }
        }
    }
    /// <summary>
    /// Does nothing when the battle has no terrain; otherwise it adds each of the terrain's buffs
    /// to the character, with the character itself as the source and 0 as the last argument, and
    /// plays the matching effect and sound.
    /// </summary>
    public void ApplyTerrainEffect(BattleActionManager Ba)
    {
        Debug.Log("==> Call ApplyTerrainEffect ");
        if (_battleManager_In.E_TERRAIN_ID == TE.E_TERRAIN_ID.NONE)
            return;
        var terrain = GameManager.Ins.terrainEffectMaster.TEs.Find(te => te.ID == _battleManager_In.E_TERRAIN_ID);
        foreach (var bd in terrain.BUFFDEBUFFIDs)
        {
            var BD = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bd.EBUFFDEBUFFID);
            Ba.SetBuffDebuff(bd, Ba.gameObject, 0);
            UtilityManager.Ins.PlayFx(BD.EFFECT, Ba.gameObject.transform);
            AudioManager.Ins.PlaySE(BD.SE, 1);
        }

    }


    /// <summary>
    /// Scroll progress is elapsed time × speed ÷ journey length, e.g. speed 2 and length 10 after
    /// 2.5 s gives 0.5, the midpoint; Vector3.Lerp clamps the rate at 1, so the object stops at the
    /// end marker.
    /// </summary>
    void Update()
    {
        if (_scrollFlg)
        {
            var elapsedTime = Time.time - _scrollStartTime; // 経過時間
            var interpolationRate = elapsedTime * _scrollSpeed / _scrollJourneyLength;  // 移動割合(0～1)

            _scrollObject.transform.position = Vector3.Lerp(_scrollstartMarker, _scrollendMarker, interpolationRate);
            if (_eSCROLLDIRECTION == ESCROLLDIRECTION.HORIZON)
            {
                // The parallax background follows the scrolled object's local position, along x or
                // along y depending on the scroll direction.
                _scrollBackPanel.GetComponent<ParallaxBackgroundManager>().StartScroll(_scrollObject.transform.localPosition);

            }
            else
            {
                _scrollBackPanel.GetComponent<ParallaxBackgroundManager>().StartScrollY(_scrollObject.transform.localPosition);
            }

        }

        // When UPDLiveSEQ has found no living enemy, RestartFLG cancels any pending action start.
        if (StartActionFlg == true && TempBattleData.RestartFLG == true)
            StartActionFlg = false;

        if (StartActionFlg)
        {
            // IGO starts only once the number of characters that ended their turn equals CosCount,
            // and the flag is cleared first so it starts just once.
            if (TempBattleData.CosCount == TempBattleData.TurnEndCharCount)
            {
                StartActionFlg = false;
                StartCoroutine(IGO());
            }
        }
    }

    /// <summary>
    /// Matches by SEQ and returns null when no enemy data has that SEQ.
    /// </summary>
    public EnemyDataGroup GetEnemyDataGroup(CharaData charaData)
    {
        return TempBattleData.EnemyDatas.Find(ed => ed.charaData.SEQ == charaData.SEQ);
    }

    /// <summary>
    /// Leaves out two specific enemy IDs and dead enemies. With adjust, a panel closer than 210 to
    /// x = 0 is moved left by (210 − |x|) ÷ 1.5, e.g. x = 150 becomes 150 − 40 = 110; without it,
    /// the panel goes back to the master's ENEMY_STATUS_POS.
    /// </summary>
    public void AdjustEnemyStatusPos(bool adjust = false)
    {
        if (adjust)
        {
            foreach (var enemy in TempBattleData.EnemyDatas)
            {
                EENEMYID eID = enemy.charaData.enemyData.eENEMYID;
                if (eID != EENEMYID.ENEMY_1146 && eID != EENEMYID.ENEMY_1147 && !enemy.charaData.DeathFlg)
                    if (System.Math.Abs(enemy.B_STATUS.transform.position.x) < 210)
                    {
                        float differ = Mathf.Abs(enemy.B_STATUS.transform.position.x) - 210;
                        enemy.B_STATUS.transform.position = new Vector3(enemy.B_STATUS.transform.position.x + (differ / 1.5f), enemy.B_STATUS.transform.position.y);
                    }
            }
        }
        else
        {
            foreach (var enemy in TempBattleData.EnemyDatas)
            {
                EENEMYID eID = enemy.charaData.enemyData.eENEMYID;
                if (eID != EENEMYID.ENEMY_1146 && eID != EENEMYID.ENEMY_1147 && !enemy.charaData.DeathFlg)
                {
                    var e = GameManager.Ins.enemyMaster.ENEMYs.Find(en => en.ID == enemy.charaData.enemyData.eENEMYID);
                    enemy.B_STATUS.transform.localPosition = e.ENEMY_STATUS_POS;
                }
            }
        }
    }

    /// <summary>
    /// Two passes: the first picks and shows each living enemy's next action, and the second names
    /// enemies that share an ID.
    /// </summary>
    private void EnemyActionSelect()
    {
        foreach (var enemy in TempBattleData.EnemyDatas)
        {
            if (!enemy.charaData.DeathFlg)
            {
                enemy.NextCoSEQ = CreateEnemyActionSeq(enemy.charaData.SEQ);
                enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetStatus(enemy.charaData, enemy.NextCoSEQ.ASEQ);
            }
        }

        foreach (var enemy in TempBattleData.EnemyDatas)
        {
            if (!enemy.charaData.DeathFlg)
            {
                // A prefix that is already set is reused; otherwise a prefix is given only when
                // more than one enemy has this ID.
                if (enemy.PRIFIXED != "")
                {
                    enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetPrifix(enemy.PRIFIXED);
                }
                else if (TempBattleData.EnemyDatas.Count(ed => ed.charaData.enemyData.eENEMYID == enemy.charaData.enemyData.eENEMYID) > 1)
                {
                    // The number is the count of same-ID enemies that already have a prefix, plus
                    // 1. PRIFIXED is written during the loop, so three new enemies with one ID get
                    // 1, 2 and 3 in list order; the number is then folded by 7 and added to the
                    // localisation key.
                    int prifixNum = TempBattleData.EnemyDatas.Count(ed => ed.charaData.enemyData.eENEMYID == enemy.charaData.enemyData.eENEMYID && ed.PRIFIXED != "") + 1;
                    int calcPrifixNum = SubtractMultiple(prifixNum, 7);
                    string prifixed = UtilityManager.Ins.GetString(
                        ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ENEMY_PRIFIX_.ToString() + calcPrifixNum
                        );
                    enemy.PRIFIXED = prifixed;
                    if (enemy.B_STATUS != null)
                    {
                        enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetPrifix(prifixed);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Takes x away as many whole times as fit when count is above x, e.g. (9, 7) gives 2; a count
    /// up to and including x, such as 7, comes back unchanged.
    /// </summary>
    private int SubtractMultiple(int count, int x)
    {
        if (count > x)
        {
            int multiple = count / x;
            return count - (x * multiple);
        }
        else
        {
            return count;
        }
    }
    /// <summary>
    /// Refreshes each living enemy's prediction from the NextCoSEQ it already has, without choosing
    /// a new action.
    /// </summary>
    public void EnemyActionUpdate()
    {
        foreach (var enemy in TempBattleData.EnemyDatas)
        {
            if (!enemy.charaData.DeathFlg)
            {
                enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().UpdateBehaviorPrediction(enemy.charaData, enemy.NextCoSEQ.ASEQ);
            }
        }
    }

    /// <summary>
    ///     行動順をリストしたビュー更新を行う。
    /// </summary>
    public void UPDActionSEQ()
    {
        // Rebuilt from scratch each call, with living players first and then living enemies; dead
        // characters are left out.
        _saveData.tmpBattleData.LiveOrderSEQs.Clear();
        _playerDatas.ForEach(p =>
        {
            OrderList list = new OrderList();
            if (!p.DeathFlg)
            {
                list.eCHARATYPE = ECHARATYPE.PLAYER;
                list.Seq = p.SEQ;
                // Speed is the base Spd plus the SPD buff/debuff total; with fluctuation on, a
                // random value between Spd × Min and Spd × Max, cut to an int, is added, e.g. Spd
                // 100 with −0.1..0.1 adds −10..10.
                list.Spd = p.Spd + UtilityManager.Ins.CalcBuffDebuff(p, BU.EVALUTYPE_BUFFDEBUFF.SPD);

                if (_battleManagerVariable.ActionOrderFluctuationFlg)
                {
                    var rand = (int)FTDRandom.Range(p.Spd * _battleManagerVariable.ActionOrderFluctuationMin, p.Spd * _battleManagerVariable.ActionOrderFluctuationMax);
                    list.Spd += rand;
                }

                list.PID = p.PlayerData.eCHARAID;
                list.TurnEndFlg = false;
                _saveData.tmpBattleData.LiveOrderSEQs.Add(list);
            }
        });
        TempBattleData.EnemyDatas.ForEach(e =>
        {
            OrderList list = new OrderList();
            if (!e.charaData.DeathFlg)
            {
                list.eCHARATYPE = ECHARATYPE.ENEMY;
                list.Seq = e.charaData.SEQ;
                list.Spd = e.charaData.Spd + UtilityManager.Ins.CalcBuffDebuff(e.charaData, BU.EVALUTYPE_BUFFDEBUFF.SPD);

                if (_battleManagerVariable.ActionOrderFluctuationFlg)
                {
                    var rand = (int)FTDRandom.Range(e.charaData.Spd * _battleManagerVariable.ActionOrderFluctuationMin, e.charaData.Spd * _battleManagerVariable.ActionOrderFluctuationMax);
                    list.Spd += rand;
                }

                list.EID = e.charaData.enemyData.eENEMYID;
                list.TurnEndFlg = false;
                _saveData.tmpBattleData.LiveOrderSEQs.Add(list);
            }
        });
    }

    /// <summary>
    ///     生存対象リストの更新を行うメソッド。
    /// </summary>
    public void UPDLiveSEQ()
    {
        // Rebuilds the lists of living targets that targeting reads; HPper is current over max,
        // e.g. 30 of 120 gives 0.25.
        LivePartySEQs.Clear();
        LiveEnemySEQs.Clear();
        _playerDatas.ForEach(p =>
        {
            TARGETLIST targetList = new TARGETLIST();
            if (!p.DeathFlg)
            {
                targetList.SEQ = p.SEQ;
                targetList.HP = p.currentHp;
                targetList.HPper = (float)p.currentHp / (float)p.Hp;

                // A player Hate below 3 is replaced with a random value from 0 to 3, and the
                // stored HATE is then scaled by a random 0.8–1.2, so Hate 5 gives 4 to 6.
                if (p.Hate < 3)
                {
                    p.Hate = FTDRandom.Range(0.0f, 3.0f);
                }
                targetList.HATE = FTDRandom.Range(0.8f, 1.2f) * p.Hate;
                LivePartySEQs.Add(targetList);
            }
        });
        TempBattleData.EnemyDatas.ForEach(e =>
        {
            TARGETLIST targetList = new TARGETLIST();
            if (!e.charaData.DeathFlg)
            {
                targetList.SEQ = e.charaData.SEQ;
                targetList.HP = e.charaData.currentHp;
                targetList.HPper = (float)e.charaData.currentHp / (float)e.charaData.Hp;
                targetList.HATE = FTDRandom.Range(0.8f, 1.2f) * e.charaData.Hate;
                targetList.POSX = e.charaData.Pos.x;
                LiveEnemySEQs.Add(targetList);
            }
        });

        // 座標が右に近い対象ほどターゲット対象に入れやすいように並び替え
        var sortedEnemySEQs = LiveEnemySEQs.OrderByDescending(ls => ls.POSX).ToList();
        LiveEnemySEQs.Clear();
        sortedEnemySEQs.ForEach(LiveEnemySEQs.Add);

        // With no living enemy, RestartFLG is raised and the method returns before the enemy
        // button navigation is rebuilt.
        if (LiveEnemySEQs.Count == 0)
        {
            TempBattleData.RestartFLG = true;
            return;
        }
        TempBattleData.RestartFLG = false;

        EnemyButtonNavi();
    }

    /// <summary>
    /// Clears navigation on the buttons of all enemies, including dead ones, and then keeps only
    /// the living enemies in EnemyNavigateList.
    /// </summary>
    private void EnemyButtonNavi()
    {
        var gameObjects = new List<GameObject>();
        TempBattleData.EnemyDatas.ForEach(e => gameObjects.Add(e.BCHARENEMY));
        CALBETEC.SelectableUtility.SetCleanNavigation(gameObjects.Select(GetObjButton));
        gameObjects.Clear();
        TempBattleData.EnemyDatas.ForEach(e =>
        {
            if (!e.charaData.DeathFlg)
                gameObjects.Add(e.BCHARENEMY);
        });
        EnemyNavigateList = gameObjects;
    }

    /// <summary>
    /// Picks the living enemy with the greatest local x, uses that enemy's SEQ as the index into
    /// BCHARENEMYs, marks it as the target and shows the target board for it.
    /// </summary>
    public IEnumerator InitTarget()
    {
        // Hpバーのアニメーション表示まで時間差して、見えなくなるのを防ぐ
        yield return new WaitForSeconds(0.3f);

        float Aposmax = 0;
        var TSEQ = 0;
        var CC = 0;
        foreach (var BCHARENEMY in BCHARENEMYs)
        {
            var BA = GetBattleActionManager(BCHARENEMY);
            var p = BA.charaData;
            if (p.DeathFlg) continue;
            if (Aposmax == 0)
            {
                Aposmax = BCHARENEMY.transform.localPosition.x;
                TSEQ = p.SEQ;
            }
            else if (BCHARENEMY.transform.localPosition.x > Aposmax)
            {
                Aposmax = BCHARENEMY.transform.localPosition.x;
                TSEQ = p.SEQ;
            }
            CC += 1;
        }
        BCHARENEMYs[TSEQ].GetComponent<BattleTargetManager>().SetTarget(false);
        SetTargetBoard(BCHARENEMYs[TSEQ]);
    }

    /// <summary>
    /// Moves every living party member back to its stored Pos over 0.1 s.
    /// </summary>
    public void Aligment()
    {
        BCHARs.ForEach(c =>
        {
            if (!c.GetComponent<BattleActionManager>().charaData.DeathFlg)
            {
                c.transform.DOLocalMove(c.GetComponent<BattleActionManager>().charaData.Pos, 0.1f);
            }
        });
    }
}
