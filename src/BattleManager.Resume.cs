/*
 * Rebuilds a battle from a saved mid-battle state and holds several in-battle helpers. ResumuInit
 * takes the stored battle state, ResumuStartBattle plays the opening fade, and ResumuBattle then
 * rebuilds the background, the enemies, the player characters, their shadows and status panels,
 * the order list and the terrain effects before starting SelectAction. These steps share
 * TempBattleData, BCHARs, BCHARENEMYs and B_SHADOWs, so the order of their calls matters. The file
 * also rotates the players waiting to act, opens and closes the in-battle menu as a matched pair,
 * and sets up the tutorial deck and controls.
 */
#region using宣言
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using UnityEngine.InputSystem;

using COMDATA;

using AM;
using AUDIO;
using LANTAN;
using CINEMA;
using ABILITY;
using ITEM;
using GIMMICK;
using static RestManager;
using Cysharp.Threading.Tasks;
using UniRx;
using ICON;
using TE;
using CUTFX;
using CUTOBJ;
#endregion

public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    public void ActionCharaChange(E_S_DIRECTION eDIRECTION)
    {
        // The scan starts at TurnEndCharCount, the first order slot that has not yet acted this
        // turn.
        int tmpCount = this.TempBattleData.TurnEndCharCount;

        // ナビゲートモード中は操作を制限
        if (OpenNavigateMode)
        {
            // 何もしない
            return;
        }

        // The two lists run in parallel: targetChars holds the eligible entries and targetSlots
        // holds the order index each one came from.
        List<COMDATA.OrderList> targetChars = new List<COMDATA.OrderList>();
        List<int> targetSlots = new List<int>();
        // Only the run of PLAYER entries that starts at TurnEndCharCount is scanned, so an enemy
        // ends the block. Example: slots 1 to 4 hold A, dead B, C and an enemy, so targetChars is
        // [A, C] and targetSlots is [1, 3].
        for (; tmpCount < _saveData.tmpBattleData.LiveOrderSEQs.Count; tmpCount++)
        {
            if (_saveData.tmpBattleData.LiveOrderSEQs[tmpCount].eCHARATYPE != COMDATA.ECHARATYPE.PLAYER)
            {
                break;
            }

            AM.BattleActionManager bam = this.BCHARs[_saveData.tmpBattleData.LiveOrderSEQs[tmpCount].Seq].GetComponent<AM.BattleActionManager>();
            // Dead or turn-skipped players keep their slots and are never moved by the rotation.
            if (bam.charaData.DeathFlg == false && bam.charaData.TurnSkipFlg == false)
            {
                targetChars.Add(_saveData.tmpBattleData.LiveOrderSEQs[tmpCount]);
                targetSlots.Add(tmpCount);
            }
        }

        // A rotation needs at least two eligible players. With zero or one, the method returns
        // before any sound or UI change.
        if (targetChars.Count <= 1)
        {
            Debug.Log("ActionCharaChange: 入れ替え先なし");
            return;
        }

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_back);

        this.SINGLE_BDUIManager.GetBDUIStatusPrefabs().ForEach(bc =>
        {
            // Every status panel is reset to the default colour, which drops the highlight on the
            // outgoing character.
            bc.GetComponent<BDUIStatusManager>().SwitchSelected(this._systemVariableMaster.SystemColor.SystemColorCharaStatus_Default);
        });
        DelCommandPrefab();
        // The slot is read before the rotation rewrites it, so this clears the planned MP of the
        // character that is losing its turn to act first.
        GetBattleActionManager(this.BCHARs[this._saveData.tmpBattleData.LiveOrderSEQs[this.TempBattleData.TurnEndCharCount].Seq]).BCUIStatus.GetComponent<BDUIStatusManager>().ClearPlannedMp();

        // Right rotation moves the first eligible player to the end of the block. For example,
        // with A, B, C the order becomes B, C, A. The rotated players are written back into their
        // own slots, so the first eligible slot always holds the next character to act.
        if (eDIRECTION == E_S_DIRECTION.Right)
        {
            OrderList tmp = targetChars[0];
            targetChars.RemoveAt(0);
            targetChars.Add(tmp);

            tmpCount = this.TempBattleData.TurnEndCharCount;
            for (var i = 0; i < targetChars.Count; i++)
            {
                // Only targetChars.Count slots are overwritten, namely the slots the collected
                // players came from.
                _saveData.tmpBattleData.LiveOrderSEQs[targetSlots[i]] = targetChars[i];
            }
        }
        else
        {
            // Left rotation moves the last eligible player to the front, so A, B, C becomes C, A,
            // B. In the example above, slot 1 would get C and slot 3 would get A.
            OrderList tmp = targetChars[targetChars.Count - 1];
            targetChars.RemoveAt(targetChars.Count - 1);
            targetChars.Insert(0, tmp);

            tmpCount = this.TempBattleData.TurnEndCharCount;
            for (var i = 0; i < targetChars.Count; i++)
            {
                _saveData.tmpBattleData.LiveOrderSEQs[targetSlots[i]] = targetChars[i];
            }
        }

        // The selection coroutine is started again once the order has been rewritten.
        StartCoroutine(SelectAction());
    }

    public List<EnemyDataGroup> GetEnemyDatas()
    {
        return this.TempBattleData.EnemyDatas;
    }

    /// <summary>
    /// 敵データを取得
    /// </summary>
    /// <param name="Seq"></param>
    /// <returns></returns>
    public GameObject GetBCHARENEMY(int Seq)
    {
        GameObject returnObj = null;
        // When Seq is equal to or beyond the number of spawned enemies, the method returns null
        // instead of throwing.
        if (Seq < this.BCHARENEMYs.Count)
        {
            returnObj = this.BCHARENEMYs[Seq];
        }

        return returnObj;
    }

    public void SwitchBlackOutPanel(bool flg = true)
    {
        this._panelBlackOut.SetActive(flg);
    }

    // 最後にダメージを与えたオブジェクトを取得
    public GameObject LastHit { get; set; }

    public GameObject GetLastHitObj()
    {
        // Returns the same object as the LastHit property.
        return LastHit;
    }

    private void SetTerrainEffect()
    {
        Debug.Log("==> Call SetTerrainEffect");
        // With terrain NONE, no effect is spawned and no popup appears.
        if (this._battleManager_In.E_TERRAIN_ID != TE.E_TERRAIN_ID.NONE)
        {
            // If the terrain ID has no entry in the master, the method logs and stops, so no
            // effects and no popup are shown.
            TE.TerrainEffect terrainEffect = this.SINGLE_GameManager.terrainEffectMaster.TEs.Find(te => te.ID == this._battleManager_In.E_TERRAIN_ID);

            if (terrainEffect == null)
            {
                Debug.Log("SetTerrainEffect null");
                return;
            }

            // エフェクトを見た目だけおく
            foreach (TerrainViewFx dungeonViewEffect in terrainEffect.BattleTerrainFxs)
            {
                // Each visual entry is matched by ID in the cut-effect master. Missing IDs are
                // logged and skipped, so the remaining effects still spawn.
                CUTFX.CutFx fx = this.SINGLE_GameManager.cutFxMaster.CFXs.Find(fx => fx.ID == dungeonViewEffect.EFXID);

                if (fx == null)
                {
                    Debug.Log("SetTerrainEffect cutFx null");
                    continue;
                }

                TE.TerrainEffectData effectData = new TE.TerrainEffectData
                {
                    Obj = this.SINGLE_UtilityManager.PlayFx(
                        fx.FXOBJ,
                        this._terrainEffectPanel.transform,
                        dungeonViewEffect.POS
                    )
                };

                // Spawned objects are collected in _terrainEffects so they can be found later.
                this._terrainEffects.Add(effectData);
                continue;
            }

            foreach (TerrainViewObj terrainViewObj in terrainEffect.BattleTerrainObjs)
            {
                // Static objects follow the same pattern as the effects above. Each one is looked
                // up in the cut-object master, created under the terrain panel at its POS, and
                // recorded.
                CUTOBJ.CutObj obj = this.SINGLE_GameManager.cutObjMaster.CFOBJ.Find(co => co.ID == terrainViewObj.EOBJID);

                if (obj == null) { Debug.Log("SetTerrainEffect cutFx null"); continue; }

                TE.TerrainEffectData effectData = new TerrainEffectData
                {
                    Obj = this.SINGLE_UtilityManager.CreObj(
                        obj.OBJ,
                        this._terrainEffectPanel.transform,
                        terrainViewObj.POS
                    )
                };

                this._terrainEffects.Add(effectData);
                continue;
            }

            // The name and description keys are built from the prefix key followed by the terrain
            // ID's enum name.
            if (CheckTutorial_Terrain() == false)
            {
                this.SINGLE_BattleGimmickManager.GimmickTextPop(
                    this.SINGLE_UtilityManager.GetString(
                        ESTRINGTABLE.INPUT,
                        $"{ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TERRAIN_NAME_}{this._battleManager_In.E_TERRAIN_ID}"
                    ),
                    this.SINGLE_UtilityManager.GetString(
                        ESTRINGTABLE.INPUT,
                        $"{ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TERRAIN_DESC_}{this._battleManager_In.E_TERRAIN_ID}"
                    )
                );
            }
        }
    }

    public void UpdateEnemyBuffDebuff(int SEQ)
    {
        Debug.Log($"=> Call UpdateEnemyBuffDebuff SEQ {SEQ}");

        // The enemy is matched by its SEQ. An unknown SEQ is ignored.
        EnemyDataGroup enemyData = this.TempBattleData.EnemyDatas.Find(en => en.charaData.SEQ == SEQ);

        if (enemyData == null)
        {
            return;
        }

        enemyData.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().ShowBUFFDEBUFF(false);
    }

    private IEnumerator DebgScreenShot(ScreenShotData screenShotData)
    {
        // Unity writes the capture at the end of the frame, so the half-second wait lets it finish
        // before the screen is changed and the battle is closed as a win.
        ScreenCapture.CaptureScreenshot(screenShotData.FileName);

        yield return new WaitForSeconds(0.5f);

        this._battleManager_In.WakeUpObject.SetActive(true);

        // The callback runs before the battle screen is closed with a WIN result.
        screenShotData.Action();
        this.SINGLE_GameManager.CloseBattleScreen(this._battleManager_In, GameManager.EBUTTLE_RESULT.WIN);
    }

    private GameObject _waveCounter { get; set; }
    private GameObject _hitCounter { get; set; }

    public bool StartActionFlg { get; set; }
    public bool ShakeFLG { get; set; }
    public bool WINFLG { get; set; }
    private bool _loseFlg { get; set; }
    public GameObject CurrentTargetEffect { get; set; }
    private bool _scrollFlg { get; set; }
    public float _scrollSpeed { get; set; }

    /// <summary>
    /// While this is true, ActionCharaChange and OpenMenu return at once.
    /// </summary>
    public bool OpenNavigateMode { get; set; }

    #region TutorialFlg
    public bool TutorialFirstMagicChainSignFlg { get; set; }
    public bool TutorialFirstBossFlg { get; set; }
    #endregion

    #region BattleSystemFlg
    public bool NotEscapeBattleFlg { get; set; }
    #endregion

    /// <summary>
    /// 戦闘中メニュー画面の処理はメニューを開くOpenMenu
    /// 面倒なのでメニューを閉めるcloseMenu()を一緒に記述している
    /// </summary>
    public void OpenMenu()
    {
        // ナビゲートモード中は操作を制限
        if (OpenNavigateMode)
        {
            // 何もしない
            return;
        }

        // サウンドを鳴らす
        this.SINGLE_AudioManager.PlaySE(ESE.BOOK_OPEN);

        // 操作系のものを削除
        DelCommandPrefab();  //モンスターアイコンの削除
        // Every interactive battle element is removed first, so no input reaches the battle while
        // the rest screen is open.
        DelCharacterChangePanel();
        this.CleanOnSelectEnemyTarget();  // 攻撃対象選択を非表示にする
        this.SINGLE_UtilityManager.AwayPointerMain();  // ポインターを消す

        // 画面の一時的に非表示にする
        BattleScreenControl(false);

        // Common_UiContoleItem の非表示
        // キャンバス全体を非表示にするとUnityEventが機能しない可能性確認したので回避
        _bDUiItem.SetActive(false);
        _bDUiCharaStatus.SetActive(false);

        // イベントシステムを退避
        _prevSelectedObj = EventSystem.current.currentSelectedGameObject;

        this.SINGLE_AudioManager.PlaySE(ESE.BOOK_OPEN, true);

        RestViewData restViewData = new RestViewData();
        QUEST.Quest quest = this.SINGLE_GameManager.questMaster.Quests.Find(qa => qa.ID == _saveData.currentDungeon.qUESTID);

        restViewData.CharaDatas = _saveData.charaDatas;
        // The menu opens on the character in the current order slot, using its Seq as the index.
        restViewData.CharaIndex = _saveData.tmpBattleData.LiveOrderSEQs[this.TempBattleData.TurnEndCharCount].Seq;
        restViewData.ViewMode = RestManager.EVIEW_MODE.VIEWMODE;  // 表示モードを積んでおく
        restViewData.PARENTSCREEN = ESCREEN.BATTLE;  // メニューがどこから開かい気たか
        restViewData.Battle = true;

        // Only restViewEndEvent gets a listener here, and it is what calls CloseMenu. restEndEvent
        // is passed on with no listener attached.
        UnityEvent restEndEvent = new UnityEvent();
        UnityEvent restViewEndEvent = new UnityEvent();

        restViewEndEvent.AddListener(() =>
        {
            this.CloseMenu();
        });

        restViewData.EndEvent = restEndEvent;
        restViewData.EndEvent_UI = restViewEndEvent;

        this.SINGLE_GameManager.OpenRestScreen(restViewData);
    }
    private void CloseMenu()
    {
        // CloseMenu undoes OpenMenu in the reverse order: it restores the screen and the hidden
        // item and status objects, then rebuilds enemy targeting and the commands.
        this.SINGLE_AudioManager.PlaySE(ESE.BOOK_CLOSE);

        // 画面の一時的に非表示にする
        BattleShortCut();

        _bDUiItem.SetActive(true);
        _bDUiCharaStatus.SetActive(true);

        OnSelectEnemyTarget();  // 攻撃対象選択を表示にする
        EnemyButtonNavi();  // 敵の選択画面のナビゲート設定を変更する

        UpdateCommand(false, true);  // 固有スキル・魔法・逃げるボタンに変化をもたらす

        this.SINGLE_UtilityManager.AwayPointer();  // ポインターを消す

        this.SINGLE_UtilityManager.DelDescriptionBoard();

        // The selection saved by OpenMenu is restored. A null selection leaves nothing selected.
        EventSystem.current.SetSelectedGameObject(_prevSelectedObj); // 以前使っていたイベントトリガーに戻す
    }

    /// <summary>
    /// バトル準備処理
    /// </summary>
    /// <param name="battleManager_In"></param>
    private void ResumuInit(BattleManager_In battleManager_In)
    {
        // Both TempBattleData and the battle input are taken from the saved battle state, not from
        // the battleManager_In argument.
        this.TempBattleData = _saveData.tmpBattleData;
        this._battleManager_In = this.TempBattleData.battleManager_In;

        StartCoroutine(ResumuStartBattle());
    }

    /// <summary>
    /// バトル開始処理(演出等)
    /// </summary>
    /// <returns></returns>
    private IEnumerator ResumuStartBattle()
    {
        // サウンドを鳴らす
        this.SINGLE_AudioManager.PlaySE(ESE.BATTLE_START);

        // 画面開始エフェクト
        StartFade(FadeManager.EFADETYPE.BATTLEIN, false);

        // フェードが終わるのを待つ
        yield return new WaitForSeconds(0.5f);

        //バトル開始
        ResumuBattle();
    }

    /// <summary>
    /// バトルメイン
    /// </summary>
    private void ResumuBattle()
    {
        // 白飛びエフェクトを有効にする
        this._battleCamera.SwitchVolume(true);
        // The battle volume profile is applied after the volume has been switched on.
        this._battleCamera.SetVolume(this._systemVariableMaster.ScreenBattle.BattleProfile);

        // ランタンUIのシネマシーンオフと、演出を行う
        this._bUIActionOrderList = this.SINGLE_BDUIManager.GetUIObject(EUIOBJ.OUDERLIST);
        this._bUIActionOrderList.SetActive(true);  // 行動順一覧の表示は固定

        this._bUIActionOrderList.GetComponent<BUIActionOrderList>().Init();  // 行動順一覧の初期化

        // ランタン関連とボス画面の表示
        if (this._battleManager_In.BossBattleFlg == true)
        {
            // In a boss battle, the cinematic setting changes only when the lantern ability is
            // available. Otherwise it stays as it was. Non-boss battles always switch it on.
            if (this.SINGLE_UtilityManager.CheckLanternAbility() == true)
            {
                this.SINGLE_CinematicUiManager.SetChinematic(false);  // シネマシーンを設定

                // ボスなランタン演出を行う
                this.SINGLE_BDUIManager.GetUIObject(EUIOBJ.LANTERN).GetComponent<BDUILantanManager>().StartBossLantan();
            }
        }
        else
        {
            this.SINGLE_CinematicUiManager.SetChinematic(true);  // シネマシーンを設定
        }

        // 背景出力
        if (this._battleManager_In.OVERIDE_DUNGEONID == DUN.EDUNGEONID.NOTHING)
        {
            // NOTHING means no override, so the current dungeon's backgrounds are played.
            // Otherwise the override dungeon's backgrounds are looked up by ID and played.
            foreach (CUT.Behavior behavior in this._dungeon.BattleBGs)
            {
                PlayCut(behavior); // カットを演出を再生する
            }
        }
        else
        {
            foreach (CUT.Behavior behavior in this._dungeonMaster.DGs.Find(dg => dg.ID == this._battleManager_In.OVERIDE_DUNGEONID).BattleBGs)
            {
                PlayCut(behavior); // カットを演出を再生する
            }
        }

        // 初期化
        this._saveData.currentDungeon.BattleLantanUseFlg = false;

        // 既存のプレハブを除去する
        // イベントや再生のばあいはもとのデータが入っているので、壊してID判定しなおす必要がある
        this.B_SHADOWs.ForEach(s => Destroy(s));
        // The list is cleared after the objects are destroyed, so the shadows recreated below are
        // the only entries left in it.
        this.B_SHADOWs.Clear();

        foreach (EnemyDataGroup enemy in this.TempBattleData.EnemyDatas)
        {
            if (enemy.B_STATUS != null)
            {
                // Old status panels are destroyed and set to null. ResumeWakeEnameyFadeIn creates
                // fresh ones during enemy setup.
                Destroy(enemy.B_STATUS);
                enemy.B_STATUS = null;
            }
        }


        // 敵データを取得する
        ResumeCharaInitEnemy();

        OnSelectEnemyTarget();  // 攻撃対象選択を表示にする

        // キャラデータ
        ResumeCharaInit();

        // ライブチェック
        UPDLiveSEQ();

        // 定期更新 イベント追加
        _disposables.Add(
            this
            .ObserveEveryValueChanged(_ => this.TempBattleData.CTEnemySEQ)
            .DistinctUntilChanged()
            .Subscribe(_ =>
            {
                UpdateMagicCalcDamage();
            })
        );

        //selectActionへ
        if (_saveData.tmpBattleData.LiveOrderSEQs[this.TempBattleData.TurnEndCharCount].eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
        {
            // プレイヤーが先の場合はInit()で情報を入れる
            StartCoroutine(InitTarget());
        }

        // ウエーブ初期化
        if (this._battleManager_In.BattleWaveCountFlg == true)
        {
            // The wave counter is shown or hidden through its alpha, so it stays active and is
            // updated either way.
            _waveCounter.GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            _waveCounter.GetComponent<CanvasGroup>().alpha = 0;
        }

        _waveCounter.GetComponent<BUIWaveCountManager>().UpdateWavecounter(this.TempBattleData.WaveAll, this.TempBattleData.WaveCount, this.TempBattleData.TurnCount);

        StartActionFlg = false;

        // This step depends on the B_STATUS panels created in ResumeCharaInitEnemy. It only sets
        // up the planned actions and the name prefixes of living enemies.
        ResumeEnemyActionSelect();

        this.SINGLE_GIMMICK.SetBattleGimmickEffect(); // ギミック発動の効果設定

        // 行動順一覧初期化
        _bUIActionOrderList.GetComponent<BUIActionOrderList>().NewOrderList(_saveData.tmpBattleData.LiveOrderSEQs);

        // ランタン能力が使用可能がチェック
        if (this.SINGLE_UtilityManager.CheckLanternAbility())
        {
            // ランタン能力の通常UIを表示
            SingletonMonoBehaviour<BDUILantanManager>.Ins.LantanAbilityEnable(true);
        }

        // Leftover actions are cleared so that nothing from before the resume runs again.
        _actionList.Clear();//　消されていないオブジェクトを削除

        foreach (GameObject bchara in BCHARs)
        {
            GetBattleActionManager(bchara).BCUIStatus.GetComponent<BDUIStatusManager>().ShowBUFFDEBUFF(false);
        }

        foreach (EnemyDataGroup enemy in this.TempBattleData.EnemyDatas)
        {
            if (!enemy.charaData.DeathFlg)
            {
                // Dead enemies are skipped.
                enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().ShowBUFFDEBUFF(false);
            }
        }

        FaceColorReset();  // 顔のカラーセレクトを初期化
        // Face colours are reset first, and then characters that are dead or have already acted
        // get the done colour.
        ResumeFaceColorSet();


        BattleNaviGateEnemy(false);  // 送を選択する初期地点を設定

        SetTerrainEffect();//ターンのエフェクト設定

        // Player control starts here, after all rebuilding is finished.
        StartCoroutine(SelectAction());

        this.SINGLE_GameManager.FoceScreenControl_All(true);
    }

    // 戦闘中に中断を行っていた場合の戦闘中のキャラに対して色を処理
    private void ResumeFaceColorSet()
    {
        foreach (var bchara in BCHARs)
        {
            var bam = bchara.GetComponent<BattleActionManager>();
            var cha = bam.charaData;

            // A character is marked done if it is dead or has already ended its turn.
            if (cha.DeathFlg || cha.TurnEndFlg)
            {
                bam.BCUIStatus.GetComponent<BDUIStatusManager>().FaceColorChange(this._systemVariableMaster.SystemColor.SystemColorCostDone);
            }
        }
    }

    private void ResumeCharaInit()
    {
        // i indexes BCHARs from zero, so BCHARs must be empty on entry for each new object to line
        // up with its character.
        int i = 0;
        foreach (CHAR.CharaData cha in _playerDatas)
        {
            // プレハブをだして
            BCHARs.Add(Instantiate(BcharPrefab));
            // Each player gets a new instance of the shared prefab. ResumeSetChara then turns off
            // its enemy-only parts.
            BCHARs[i].GetComponent<BattleActionManager>().Init(DateTime.Parse("2998/12/31"), this.SINGLE_GameManager, cha, this._optionData);
            ResumeSetChara(BCHARs[i], cha, i);
            i++;
        }
    }

    /// <summary>
    /// キャラの顔の初期化と位置の設定
    /// </summary>
    public void ResumeSetChara(GameObject BChara, CHAR.CharaData charaData, int i)
    {
        // Enumerating the Transform visits the direct children of the status container. A child is
        // bound to this character when its BDUIStatusManager CharaSEQ equals the character's SEQ.
        BattleActionManager bam = BChara.GetComponent<BattleActionManager>();

        // 顔の設定
        foreach (Transform buiStatusProfab in this._bDUiCharaStatus.GetComponentInChildren<Transform>())
        {
            // 空の場合対象外
            if (buiStatusProfab.gameObject.GetComponent<BDUIStatusManager>() == null) { continue; }

            // Each match is also added to _bDUIStatusPrefabs, so the list grows by one per matched
            // character.
            if (bam.charaData.SEQ == buiStatusProfab.gameObject.GetComponent<BDUIStatusManager>().CharaSEQ)
            {
                bam.SetBCUI(buiStatusProfab.gameObject);
                this._bDUIStatusPrefabs.Add(buiStatusProfab.gameObject);
            }
        }

        // The character object is made non-interactable so it never becomes a selection target.
        BChara.GetComponent<CanvasGroup>().interactable = false;  // 選択オブジェクトにならないように変更

        bam.BUIHitCounter = this.SINGLE_BDUIManager.GetUIObject(EUIOBJ.HITCOUNTER);

        BChara.GetComponent<Image>().enabled = false;
        // The player object comes from the same prefab as the enemies, so the enemy image and
        // enemy manager are switched off here.
        BChara.GetComponent<BattleEnemyManager>().enabled = false;

        // scaleをリセットする
        BChara.GetComponent<Transform>().SetParent(gameObject.transform, false);
        bam.battlePOS = charaData.Pos;
        bam.rect = BChara.GetComponent<RectTransform>();

        // 死んでいるときはデスモーションに入る
        setAnimation(BChara, charaData);

        // ないと見えん(爆)
        BCHARs[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 255);

        ResumeWakeParty(BChara);

        if (this._systemVariableMaster.DBGPrm.PlayerHpMax)
        {
            // This debug switch overwrites the saved HP and MP values.
            charaData.Hp = 9999;
            charaData.currentHp = 9999;
            charaData.Mp = 20;
            charaData.currentMp = 20;
            charaData.MpGain = 20;
        }

        // The count rises by one per player here and by one per enemy in ResumeCharaInitEnemy.
        this.TempBattleData.AllCharCount += 1;
    }

    // 復帰処理用
    private void ResumeWakeParty(GameObject obj)
    {
        // Each character gets a shadow that follows it through ShadowManager.BChara. The shadow is
        // listed in B_SHADOWs so the next resume can destroy it.
        GameObject shadow = Instantiate(ShadowPrefab);
        shadow.transform.SetParent(gameObject.transform);
        B_SHADOWs.Add(shadow);
        obj.GetComponent<BattleActionManager>().ShadowObject = shadow;
        obj.GetComponent<BattleActionManager>().cY = obj.GetComponent<BattleActionManager>().charaData.Pos.y;
        obj.GetComponent<BattleActionManager>().ActionFlg = true;
        shadow.GetComponent<ShadowManager>().BChara = obj;
        shadow.GetComponent<ShadowManager>().Init(false, false);
        // Dead characters go straight to the death_stay pose and keep ActionFlg true. Living ones
        // get ActionFlg false and the ready trigger. Both are placed at the saved Pos.
        if (obj.GetComponent<BattleActionManager>().charaData.DeathFlg)
        {
            obj.transform.localPosition = obj.GetComponent<BattleActionManager>().charaData.Pos;

            // ResetTriggers is called on the animator before the new trigger is set.
            ResetTriggers(obj.GetComponent<Animator>());

            obj.GetComponent<Animator>().SetTrigger("death_stay");
        }
        else
        {
            obj.transform.localPosition = obj.GetComponent<BattleActionManager>().charaData.Pos;
            Debug.Log("Call Ready");
            obj.GetComponent<BattleActionManager>().ActionFlg = false;

            ResetTriggers(obj.GetComponent<Animator>());


            obj.GetComponent<Animator>().SetTrigger("ready");
        }
    }

    /// <summary>
    /// 敵を指定したIDで出力
    /// </summary>
    private void ResumeCharaInitEnemy()
    {
        int i = 0;

        // WaveCount is used from one, so wave 1 reads entry 0.
        EnemyGroup enemyGroupData = this._battleManager_In.enemyGroup.eNEMYGROUPs[this.TempBattleData.WaveCount - 1];

        foreach (EnemyDataGroup enemy in this.TempBattleData.EnemyDatas)
        {
            CHAR.CharaData enecharaData = enemy.charaData;

            // A clone of the master enemy is taken so its values can be read without sharing the
            // master entry.
            ENEMY.Enemy enemyClone = this._enemyMaster.ENEMYs.Find(en => en.ID == enecharaData.enemyData.eENEMYID).Clone();

            // プレハブをだして
            this.BCHARENEMYs.Add(Instantiate(BcharPrefab));

            this.BCHARENEMYs[i].GetComponent<Transform>().SetParent(gameObject.GetComponent<Transform>(), false);

            BattleActionManager bam = this.BCHARENEMYs[i].GetComponent<AM.BattleActionManager>();
            bam.Init(DateTime.Parse("2998/12/31"), this.SINGLE_GameManager, enecharaData, this._optionData);
            // The saved status is rebuilt against the clone and the saved extended action list.
            enemy.charaData.InitEnemyStatusResume(enemyClone, enemy.charaData.enemyData.ActionListEXs);

            this.BCHARENEMYs[i].GetComponent<SpriteRenderer>().enabled = true;  // 画像オブジェクトを表示
            this.BCHARENEMYs[i].GetComponent<Image>().enabled = true;  // 画像オブジェクトを表示

            this.BCHARENEMYs[i].GetComponent<BattleEnemyManager>().SetEnemyMaterial();  // 材質設定

            // 大きな敵とか向けにscale設定
            if (enemyClone.SCALE != Vector3.zero)
            {
                this.BCHARENEMYs[i].GetComponent<RectTransform>().localScale = enemyClone.SCALE;
            }

            // ResumeWakeEnemy, called below, sets localPosition again to charaData.Pos.
            this.BCHARENEMYs[i].transform.localPosition = new Vector3(
                enecharaData.Pos.x - 80f,
                enecharaData.Pos.y,
                enecharaData.Pos.z
            );

            bam.battlePOS = enecharaData.Pos;
            bam.rect = this.BCHARENEMYs[i].GetComponent<RectTransform>();

            this.BCHARENEMYs[i].GetComponent<SpriteRenderer>().sprite = enecharaData.enemyData.ImgEnemy;  // 敵の画像を読み込む

            if (enecharaData.enemyData.Ac_Enemy != null)  // データ上にあれば差し替える
            {
                this.BCHARENEMYs[i].GetComponent<Animator>().runtimeAnimatorController = enecharaData.enemyData.Ac_Enemy;
            }

            // Image and sprite start fully transparent. ResumeWakeEnameyFadeIn fades only the
            // sprite up to 1 over 0.1 seconds.
            this.BCHARENEMYs[i].GetComponent<Image>().color = new Color(1, 1, 1, 0);

            this.BCHARENEMYs[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);  // ターン制限で即死フラグを立てないと見えない

            // 最終ラストバトル用の演出を行う
            if (enemyClone.eSIZE == ENEMY.ESIZE.BOSSLAST || enemyClone.eSIZE == ENEMY.ESIZE.FUSIONBOSS)
            {
                this.BCHARENEMYs[i].GetComponent<BattleActionManager>().SetIndicatorHeight(800);
                this.BCHARENEMYs[i].GetComponent<SpriteRenderer>().sortingOrder = 9;
                _lastbattle = true;
            }

            enemy.BCHARENEMY = this.BCHARENEMYs[i];

            // The loop index i is passed as seq, and ResumeWakeEnameyFadeIn uses it to find the
            // enemy by SEQ.
            ResumeWakeEnemy(
                this.BCHARENEMYs[i],
                i
            );

            // ボスクラスに登場演出を出力

            if (enecharaData.enemyData.eNEMYTYPE == ENEMY.EENEMYTYPE.BOSS)
            {
                bam.PlayBOSSFX();
            }

            if (this._systemVariableMaster.DBGPrm.EnemyHpMax)
            {
                enecharaData.Hp = 9999;
                enecharaData.currentHp = 9999;
            }

            // 死んでいるときはデスモーションに入る + 死亡時の演出を回避
            if (enecharaData.DeathFlg)
            {
                bam.DeathVisibleoff(this.BCHARENEMYs[i]);
                bam.ShadowObject.SetActive(false);
            }

            // 魔法データを実体化
            foreach (SelectMagic magic in enemy.NextCoSEQ.ASEQ)
            {
                // これがないと魔法がnullを参照するになる
                MAGIC.EMAGICID id = magic.magic.ID;
                magic.magic = this.SINGLE_GameManager.magicMaster.MAGICs.Find(mg => mg.ID == id).Clone();
            }

            i++;
            this.TempBattleData.AllCharCount += 1;
        }
    }

    // ランダムを無視し順番絶対に描画ですが仮調整
    // 画像が読み込まれるまでナルを返せ
    private void ResumeWakeEnemy(GameObject obj, int seq)
    {
        // The enemy is placed at its saved Pos with no offset.
        obj.transform.localPosition = obj.GetComponent<BattleActionManager>().charaData.Pos;

        ResumeWakeEnameyFadeIn(obj, seq);
    }

    private void ResumeWakeEnameyFadeIn(GameObject obj, int seq)
    {
        GameObject shadow = Instantiate(ShadowPrefab);

        shadow.transform.SetParent(gameObject.transform, false);
        B_SHADOWs.Add(shadow);
        obj.GetComponent<BattleActionManager>().ShadowObject = shadow;

        shadow.GetComponent<ShadowManager>().BChara = obj;
        shadow.GetComponent<ShadowManager>().Init(false, false);

        // 敵表示
        obj.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);

        // The enemy is found by SEQ equal to its spawn index, so each enemy's SEQ must match its
        // position in EnemyDatas.
        EnemyDataGroup enemyData = this.TempBattleData.EnemyDatas.Find(ed => ed.charaData.SEQ == seq);
        GameObject enemyStatus = Instantiate(this._bUIEnemyStatusPanelPrefab);
        enemyStatus.transform.SetParent(obj.transform, false);
        Vector3 size = enemyStatus.GetComponent<RectTransform>().localScale;
        // The panel is a child of the enemy, so its scale is divided by the enemy's scale.
        // Example: with a panel scale of 1 and an enemy scale of 2, the panel gets 0.5 and appears
        // at its own size.
        float xScale = size.x / obj.GetComponent<RectTransform>().localScale.x;
        float yScale = size.y / obj.GetComponent<RectTransform>().localScale.y;
        enemyStatus.GetComponent<RectTransform>().localScale = new Vector3(xScale, yScale);
        ENEMY.Enemy enemy = this.SINGLE_GameManager.enemyMaster.ENEMYs.Find(en => en.ID == enemyData.charaData.enemyData.eENEMYID);

        // 敵の設定で影を非表示にする
        if (enemy.SHADOW == false)
        {
            // Enemies flagged with no shadow keep the shadow object but have it hidden.
            shadow.SetActive(false);
        }

        Vector3 posi = enemyStatus.transform.localPosition;
        // The panel is moved by the per-enemy offset from the master.
        posi += enemy.ENEMY_STATUS_POS;
        enemyStatus.transform.localPosition = posi;

        // These references are what the other methods use to reach this enemy's shadow and status
        // panel.
        enemyData.B_SHADOW = shadow;
        enemyData.B_STATUS = enemyStatus;
    }

    private void ResumeEnemyActionSelect()
    {
        // 予約した行動を登録する
        foreach (EnemyDataGroup enemy in this.TempBattleData.EnemyDatas)
        {
            if (!enemy.charaData.DeathFlg)
            {
                // Each living enemy's panel is filled with its status and its planned actions.
                enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetStatus(enemy.charaData, enemy.NextCoSEQ.ASEQ);
            }
        }

        // 同じ敵IDがいた場合は名前の工夫を行うが死んでいるときはしない
        // 死いていたら顔の工夫に+1をして同じ名前になったら接頭語をつけて行く
        foreach (EnemyDataGroup enemy in this.TempBattleData.EnemyDatas)
        {
            // Dead enemies are skipped, so they keep their existing prefix and no new one is given
            // to them.
            if (enemy.charaData.DeathFlg) { continue; }

            // 工夫なし
            if (enemy.PRIFIXED != "")
            {
                // An enemy that already has a prefix keeps it and has it shown again.
                enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetPrifix(enemy.PRIFIXED);
                continue;
            }

            // エネミーの数を確認
            if (this.TempBattleData.EnemyDatas.Count(ed => ed.charaData.enemyData.eENEMYID == enemy.charaData.enemyData.eENEMYID) <= 1) { continue; }

            // 工夫のカウントを行う
            int count = this.TempBattleData.EnemyDatas.Count(ed => ed.charaData.enemyData.eENEMYID == enemy.charaData.enemyData.eENEMYID && ed.PRIFIXED != "") + 1;

            // 実際は繰り返しのための引き算
            int calcPrifixNum = SubtractMultiple(count, 7);

            // ローカライズ
            string prifixedText = this.SINGLE_UtilityManager.GetString(
                ESTRINGTABLE.INPUT,
                $"{ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ENEMY_PRIFIX_}{calcPrifixNum}"
            );

            // The prefix is stored on the data so later resumes reuse it through the branch above.
            enemy.PRIFIXED = prifixedText;

            if (enemy.B_STATUS != null)
            {
                enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().SetPrifix(prifixedText);
            }
        }
    }

    /// <summary>
    /// チュトリアル用の戦闘初期化処理
    /// </summary>
    public void Battle_Tutorial_Awake()
    {
        // The deck becomes a new list copied from the tutorial's first hand, so later changes to
        // the deck leave the master list untouched.
        this._saveData.GetMainCharaData().PlayerData.CurrentDeck = new List<MAGIC.MagicSlotData>(this._systemVariableMaster.tutorialVariable.HandCard_Turn1);

        #region 戦闘システム設定
        // 無限水晶表示
        this._bDUiItem.SetActive(false);

        // 敵選択ボタンをオフにする
        GetCanvasGroup(this._buttonEnemySelectLeft).interactable = false;
        GetCanvasGroup(this._buttonEnemySelectRight).interactable = false;

        // 敵のオブジェクトも反応できなくする
        foreach (EnemyDataGroup enemy in this.TempBattleData.EnemyDatas)
        {
            // Raycasts are blocked on each enemy object, so enemies cannot be clicked during the
            // tutorial.
            GetCanvasGroup(enemy.BCHARENEMY).blocksRaycasts = false;
        }

        // 戦闘終了
        this._hiddenReloadFlg = true;
        this._hiddenMenuFlg = true;
        #endregion
    }

    /// <summary>
    /// 戦闘中のデッキの構成の変更を行う
    /// </summary>
    public void Battle_Tutorial_DeckContorol()
    {
        CHAR.CharaData mainChara = this._saveData.GetMainCharaData();
        // Clear empties the current deck list object before a new copy of the second hand is
        // assigned.
        mainChara.PlayerData.CurrentDeck.Clear();
        mainChara.PlayerData.CurrentDeck = new List<MAGIC.MagicSlotData>(this._systemVariableMaster.tutorialVariable.HandCard_Turn2);
    }

    /// <summary>
    /// チュトリアル戦闘で立ち去るボタンを認識するか
    /// </summary>
    public bool IsHidenReloadFlg()
    {
        // Returns true once Battle_Tutorial_Awake has run.
        return this._hiddenReloadFlg;
    }
}
