/*
 * Runs the battle's turn loop. AllTurnProgress opens each round: it moves the counters on, resets
 * MP, halves hate, and decays block and buffs for both sides. It then hands control to
 * SelectAction, which either opens the command panel for a party member or queues an enemy's
 * planned action. ActionStart copies the queued TOTALSEQs into _actionList, and IGO plays the
 * actor's lead-in before calling Go or GoE. TurnEndProgress hands off to a rush-mode or normal end
 * coroutine, and NextCharaAction either selects the next LiveOrderSEQs entry or starts a new
 * round. TempBattleData.TurnEndCharCount is the shared cursor into LiveOrderSEQs and _actionList,
 * and StartActionFlg and the current _bUiBattleCommand are also shared.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AM;
using ABILITY;
using BU;
using COMDATA;
using CUT;
using CHAR;
using Common;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using ENEMY;
using CALBETEC;
using SYS;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    /// <summary>
    /// 敵キャラの行動順アライメント
    /// </summary>
    public void Aligment_E()
    {

        // Tweens each living enemy back to its stored charaData.Pos over 0.1 seconds; dead enemies
        // are left where they are.
        BCHARENEMYs.ForEach(
            c =>
            {
                if (!c.GetComponent<BattleActionManager>().charaData.DeathFlg)
                {
                    c.transform
                        .DOLocalMove(
                            c.GetComponent<BattleActionManager>().charaData.Pos, 0.1f);
                }
            }
        );

    }
    /// <summary>
    /// ターン経過
    /// </summary>
    /// <returns></returns>
    public IEnumerator AllTurnProgress()
    {
        AbilityMessageWait = false;

        Debug.Log("=> Call AllTurnProgress() " + " at " + System.DateTime.Now.ToString("HH:mm:ss.fff"));
        // TurnCount is raised before the wave counter is redrawn, so the display shows the new
        // turn number.
        TempBattleData.TurnCount++;
        _waveCounter.GetComponent<BUIWaveCountManager>().UpdateWavecounter(
            TempBattleData.WaveAll,
            TempBattleData.WaveCount, TempBattleData.TurnCount
            );

        // TurnEndCharCount is the cursor into LiveOrderSEQs and _actionList, so it must be zero
        // before SelectAction runs at the end of this round. TOTALSEQs is emptied so that
        // ActionStart only sees actions queued in this round.
        TempBattleData.TurnEndCharCount = 0;
        TempBattleData.CosCount = 0;
        StartActionFlg = false;
        _actionList.Clear();
        TempBattleData.TOTALSEQs.Clear();

        UPDLiveSEQ();
        _saveData.tmpBattleData.eRELOADs.Clear();//スタート際発動付与能力を定める

        yield return new WaitForSeconds(.25f);

        //全キャラターン終了時能力演出
        foreach (var C in BCHARs)
        {
            // End-of-round ability effects run for every party object here, with no death check.
            var Ba = C.GetComponent<BattleActionManager>();
            //AE_Gear
            SingletonMonoBehaviour<AbilityEffectManager>.Ins.AbilityEffect(Ba, EBATTLE_TIMING.ALL_TURN_END, C);

        }



        //MP回復
        _playerDatas.ForEach(ch =>
        {
            // MP is replaced rather than added to: a living member gets MpGain plus the MPGAIN
            // buff/debuff value, capped at 20. For example, MpGain 15 with a +8 buff gives 23,
            // which is clamped to 20.
            if (!ch.DeathFlg)
            {
                ch.currentMp = ch.MpGain + SingletonMonoBehaviour<UtilityManager>.Ins.
                CalcBuffDebuff(ch, BU.EVALUTYPE_BUFFDEBUFF.MPGAIN);

                if (ch.currentMp > 20) ch.currentMp = 20;
            }

            // Hate halves every round for every member with positive hate, living or dead; for
            // example, 10 becomes 5.
            if (0 < ch.Hate)
            {
                ch.Hate = ch.Hate / 2;
            }
        });
        UPDLiveSEQ();

        // BackFlg and blnCancelFlg are reset for every party member, even when the start-of-turn
        // block below is skipped.
        foreach (var C in BCHARs)
        {
            var Ba = C.GetComponent<BattleActionManager>();
            Ba.BackFlg = true;
            Ba.blnCancelFlg = false;

            // Start-of-turn processing runs only while enemies remain or more waves are left;
            // after the last enemy of the last wave falls, the end-of-battle branch further down
            // takes over instead.
            if (0 != LiveEnemySEQs.Count || TempBattleData.WaveAll != TempBattleData.WaveCount)
            {
                //次のターン開始
                BlockAttenuation(Ba.charaData);//持続型Block値の減衰

                // Uses the same far-future StandByTime that CharaInit gives new characters.
                Ba.StandByTime = System.DateTime.Parse("2998/12/31");
                BurstSkillCoolDown(Ba.charaData);
                Ba.CheckPoison();

                //AE_Gear
                SingletonMonoBehaviour<AbilityEffectManager>.Ins.
                    AbilityEffect(Ba, EBATTLE_TIMING.ALL_TURN_START, C);

                // For each end type the effect coroutine finishes before ProgressBuffDebuff
                // advances that type. Party members advance TURNSTARTCLEAR after TURNSTART.
                yield return StartCoroutine(Ba.BuffDebuffEffect(BU.EENDTYPE.ALLTURNSTART));
                Ba.ProgressBuffDebuff(BU.EENDTYPE.ALLTURNSTART);

                Ba.CancelGuardAction();
                //MpMagic特殊ガード属性
                Ba.charaData.GuardMagic.initializeGuardMagic();


                yield return StartCoroutine(Ba.BuffDebuffEffect(BU.EENDTYPE.TURNSTART));
                Ba.ProgressBuffDebuff(BU.EENDTYPE.TURNSTART);
                Ba.ProgressBuffDebuff(BU.EENDTYPE.TURNSTARTCLEAR);

                Ba.BCUIStatus.GetComponent<BDUIStatusManager>().ShowBUFFDEBUFF(false);



            }
            // TurnEndFlg is cleared for every party member, whether or not the start-of-turn block
            // ran.
            Ba.charaData.TurnEndFlg = false;
        }


        // Only living enemies are processed; a dead enemy keeps its StandByTime, buffs and
        // TurnEndFlg.
        foreach (var C in BCHARENEMYs)
        {
            var Ba = C.GetComponent<BattleActionManager>();
            Ba.BackFlg = true;
            Ba.blnCancelFlg = false;

            if (!Ba.charaData.DeathFlg)
            {
                Ba.StandByTime = System.DateTime.Parse("2998/12/31");

                yield return StartCoroutine(Ba.BuffDebuffEffect(BU.EENDTYPE.ALLTURNSTART));
                Ba.ProgressBuffDebuff(BU.EENDTYPE.ALLTURNSTART);

                Ba.charaData.GuardMagic.initializeGuardMagic();
                Ba.CancelGuardAction();

                // Enemies clear TURNSTARTCLEAR before the TURNSTART effect and progress, the
                // reverse of the party's order.
                Ba.ProgressBuffDebuff(BU.EENDTYPE.TURNSTARTCLEAR);

                yield return StartCoroutine(Ba.BuffDebuffEffect(BU.EENDTYPE.TURNSTART));
                Ba.ProgressBuffDebuff(BU.EENDTYPE.TURNSTART);
                Ba.charaData.TurnEndFlg = false;
            }
        }
        // The magic chain counter is reset once per round, after both sides have been processed.
        Ins.TempBattleData.magicChainCounter.ClearCounter();

        yield return new WaitForSeconds(.5f);

        ChangeEnemyStatsuView(true);

        Aligment();
        UPDLiveSEQ();
        UPDActionSEQ();

        //戦闘終了...
        if (LiveEnemySEQs.Count == 0)
        {
            // With every enemy gone, LastHit is set to the first living party member before
            // ReStart runs with RestartFLG cleared.
            LastHit = BCHARs[LivePartySEQs[0].SEQ];

            TempBattleData.RestartFLG = false;
            ReStart();

            // Counters are rebuilt here because ReStart follows, and this coroutine ends without
            // selecting an action.
            TempBattleData.AllCharCount = BCHARs.Count + BCHARENEMYs.Count;
            TempBattleData.TurnEndCharCount = 0;
            TempBattleData.CosCount = 0;
            StartActionFlg = false;
            yield break;
        }

        Debug.Log("AllTurnProgress() Finish at " + System.DateTime.Now.ToString("HH:mm:ss.fff"));

        // A new round starts only if a party member is alive. Enemies choose their actions, the
        // game autosaves, and the order list is rebuilt before SelectAction runs.
        if (0 != LivePartySEQs.Count)
        {

            EnemyActionSelect();
            FaceColorReset();

            SingletonMonoBehaviour<GameManager>.Ins.AutoSave(true);

            _bUIActionOrderList.GetComponent<BUIActionOrderList>().TerminateOrder();

            _bUIActionOrderList
                .GetComponent<BUIActionOrderList>()
                .NewOrderList(_saveData.tmpBattleData.LiveOrderSEQs);


            StartCoroutine(SelectAction());
            yield break;
        }

    }
    /// <summary>
    /// ブロック値減衰処理
    /// </summary>
    /// <param name="C"></param>
    private void BlockAttenuation(CharaData C)
    {
        //死亡キャラは何もしない
        if (C.DeathFlg)
            return;

        //未設定orチェック対象外のケース
        if (0 == C.blockPrm.BlockValue)
            return;

        //減衰の結果、残り1のケースをZeroにして開門
        if (1 == C.blockPrm.BlockValue)
        {
            // A block of 1 is zeroed directly, because rounding up 1 × (1 − coefficient) gives 1
            // for any coefficient between 0 and 1, so the value would never fall.
            C.blockPrm.BlockValue = 0;
            return;
        }


        //DBから減衰係数取得
        var attenuationMatrix = _systemVariableMaster.SystemPrm.BlockAttenuation;

        //減衰計算
        C.blockPrm.BlockValue = Mathf.CeilToInt(C.blockPrm.BlockValue * (1 - attenuationMatrix));


    }
    /// <summary>
    /// Ba終了時処理
    /// </summary>
    /// <param name="game"></param>
    public void TurnEndProgress(GameObject game)
    {
        Debug.Log("=> Call TurnEndProgress()");

        // In rush mode the turn end goes through BursRashEnd instead of the normal end coroutine;
        // both run as coroutines on this manager.
        if (Is_RushMode())
        {
            StartCoroutine(BursRashEnd(game));
            return;
        }

        StartCoroutine(TurnEndProgressNomal(game));

    }

    /// <summary>
    /// 次キャラの行動アナウンスと実行指示
    /// </summary>
    /// <param name="bam"></param>
    /// <returns></returns>
    private IEnumerator NextCharaAction(BattleActionManager bam)
    {
        Debug.Log("=> Call NextCharaAction() " + string.Format("LiveOrderSEQs {0}", _saveData.tmpBattleData.LiveOrderSEQs.Count) +
        string.Format("TurnEndCharCount {0}", TempBattleData.TurnEndCharCount));

        // The round is over once TurnEndCharCount has passed the last index. For example, with 4
        // entries a count of 4 starts AllTurnProgress, while a count of 3 selects the fourth
        // actor.
        if (_saveData.tmpBattleData.LiveOrderSEQs.Count - 1 < TempBattleData.TurnEndCharCount)
        {
            StartCoroutine(AllTurnProgress());
        }
        else
        {
            if (_saveData.tmpBattleData.LiveOrderSEQs[TempBattleData.TurnEndCharCount].eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                // Only a party member's turn waits for the camera focus duration before selection.
                yield return new WaitForSeconds(_battleManagerVariable.NextCharaFocusCameraDuration);
            }

            StartCoroutine(SelectAction());
        }
    }

    /// <summary>
    /// キャラの行動アナウンスと実行指示
    /// </summary>
    /// <returns></returns>
    public IEnumerator SelectAction()
    {
        BattleActionManager bam;

        Debug.Log(string.Format("==> Call SelectAction TurnEndCharCount {0}", TempBattleData.TurnEndCharCount));
        // The order list display is refreshed first, even if selection then stops because the
        // battle was lost or no enemies are left.
        _bUIActionOrderList.GetComponent<BUIActionOrderList>().UpdateOrderList(_saveData.tmpBattleData.LiveOrderSEQs);

        if (_loseFlg)
        {
            yield break;
        }

        if (0 == LiveEnemySEQs.Count)
        {
            Debug.Log("=>SelectAction  行動予定キャラ死亡済み");

            // With no enemies left, StartActionFlg is raised without queuing an action.
            StartActionFlg = true;
            yield break;
        }

        var orderList = TempBattleData.LiveOrderSEQs[TempBattleData.TurnEndCharCount];

        if (orderList.eCHARATYPE == ECHARATYPE.PLAYER)
        {
            // A party member's status panel is highlighted only when there is more than one party
            // member.
            if (BCHARs.Count > 1)
            {
                var battleCharaFocusIndex = orderList.Seq;
                Color color = _systemVariableMaster.SystemColor.SystemColorCharaStatus_Selected;

                SingletonMonoBehaviour<BDUIManager>.Ins.GetBDUIStatusPrefabs()[battleCharaFocusIndex]
                    .GetComponent<BDUIStatusManager>()
                    .SwitchSelected(color);
            }

            // 行動順となったキャラの位置に合わせて敵データを移動
            bam = BCHARs[orderList.Seq].GetComponent<BattleActionManager>();

            // The enemy status panels use one position when the acting member's SEQ is 2 and the
            // other position for every other SEQ.
            if (2 == bam.charaData.SEQ)
            {
                AdjustEnemyStatusPos(true);
            }
            else
            {
                AdjustEnemyStatusPos(false);
            }

            // Action data is reset before the death and skip checks, so a skipped member also
            // starts from cleared action data.
            bam.charaData.actionData.ActionStartInit();

            //死亡キャラは何もしない
            if (bam.charaData.DeathFlg)
            {
                // A dead or turn-skipped actor goes through SkipTrun, which marks the order entry
                // as ended and runs the normal turn-end flow.
                SkipTrun(BCHARs[orderList.Seq]);
                yield break;
            }

            if (bam.charaData.TurnSkipFlg)
            {
                SkipTrun(BCHARs[orderList.Seq]);
                yield break;
            }

            createBattleInfoMessage();

            _battleCamera.MoveCameraPos(
                BCHARs[0].GetComponent<BattleActionManager>().charaData.ePOS,
                bam.charaData.ePOS
                );

            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
            DisplayBDUI(true);

            EventSystemCheckerManager.Ins.SetInhibit(false);

            if (0 < BCHARENEMYs.Count)
            {
                // The live lists are refreshed before the target is chosen. The stored target
                // CTEnemySEQ is kept if it is alive; otherwise the first living enemy is selected.
                UPDLiveSEQ();//新たに味方が死んだ場合のアップデートを行う.

                BattleNaviGateEnemy(true);

                //バトルコマンド表示の直前に対象を再評価し、再選択する
                if (!BCHARENEMYs[TempBattleData.CTEnemySEQ].GetComponent<BattleActionManager>().charaData.DeathFlg)
                {
                    GetObjButton(BCHARENEMYs[TempBattleData.CTEnemySEQ]).Select();
                }
                else
                {
                    GetObjButton(BCHARENEMYs[LiveEnemySEQs[0].SEQ]).Select();
                }
            }

            ChangeEnemyStatsuView(true);

            // Either the navigation view opens or the command panel is built for this member,
            // followed by the shortcut handling.
            if (OpenNavigateMode)
            {
                OpenBDUINavigate();
            }
            else
            {
                CreateBattleCommand(orderList.Seq, true);

                BattleShortCut();
            }

            _tutorialAction?.Invoke();
        }

        else
        {
            bam = BCHARENEMYs[orderList.Seq].GetComponent<BattleActionManager>();

            //死亡キャラは何もしない
            if (bam.charaData.DeathFlg)
            {
                SkipTrun(BCHARENEMYs[orderList.Seq]);
                yield break;
            }

            if (bam.charaData.TurnSkipFlg)
            {
                SkipTrun(BCHARENEMYs[orderList.Seq]);
                yield break;
            }

            // An enemy acts at once: any earlier TOTALSEQs entry for it is removed and replaced by
            // its prepared NextCoSEQ. Its status panel is hidden and ActionStart builds the action
            // list.
            TempBattleData.TOTALSEQs.RemoveAll(
                ts =>
                    ts.eCHARATYPE == ECHARATYPE.ENEMY &&
                    ts.SEQ == bam.charaData.SEQ
            );

            TempBattleData.TOTALSEQs
                .Add(TempBattleData.EnemyDatas
                .Find(ed => ed.charaData.SEQ == orderList.Seq).NextCoSEQ);

            TempBattleData.EnemyDatas
                .Find(ed => ed.charaData.SEQ == orderList.Seq)
                .B_STATUS.SetActive(false);

            ActionStart();

        }

        // Tutorial checks run only on party turns in the tutorial cut. The boss check runs only
        // when the first-boss flag is set and the magic chain sign flag is not, and both flags are
        // cleared every time.
        if (_battleManager_In.eCUTID == ECUTID.TUTORIAL
            && orderList.eCHARATYPE == ECHARATYPE.PLAYER)
        {

            //魔法チェインサインがすでに入っている場合は、Bossチュートリアルチェックをしない
            if (this.TutorialFirstBossFlg && !this.TutorialFirstMagicChainSignFlg)
            {
                CheckTutorial_Boss();
            }

            this.TutorialFirstBossFlg = false;
            this.TutorialFirstMagicChainSignFlg = false;
            CheckTutorial();
        }

    }

    private void DisplayBDUI(bool EnableFlg)
    {
        _bDUAmulet.SetActive(EnableFlg);
        _bDUiItem.SetActive(EnableFlg);
        SwitchCharaStatus(EnableFlg);

        // The menu is toggled only when it is not hidden, and the wave counter only when the
        // battle shows wave counts.
        if (false == _hiddenMenuFlg)
        {
            _bDUIMenu.SetActive(EnableFlg);
        }

        if (_battleManager_In.BattleWaveCountFlg)
        {
            _waveCounter.SetActive(EnableFlg);
        }
    }

    /// <summary>
    /// キャラ行動
    /// </summary>
    /// <returns></returns>
    private IEnumerator IGO()
    {
        Debug.Log(string.Format("=> Call IGO _actionList.cout {0} TurnEndCharCount {1}",
        _actionList.Count, TempBattleData.TurnEndCharCount));
        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
        // Ba is the actor at the cursor in _actionList, which ActionStart fills in TOTALSEQs
        // order.
        var Ba = _actionList[TempBattleData.TurnEndCharCount].GetComponent<BattleActionManager>();

        // The first action of a round gets an extra 0.1 second wait.
        if (0 == TempBattleData.TurnEndCharCount)
        {
            yield return new WaitForSeconds(.1f);
        }

        if (_actionList.Count > TempBattleData.TurnEndCharCount
            && 0 != _actionList.Count)
        {
            terminateActionMessege();
            terminateBattleInfo();
            //味方キャラの場合
            if (ECHARATYPE.PLAYER == Ba.charaData.eCHARATYPE)
            {
                var waitback = false;
                // If any party member has BackFlg false, IGO waits 0.2 seconds once; it does not
                // wait until every flag is true.
                BCHARs.ForEach(bc =>
                {
                    if (false == bc.GetComponent<BattleActionManager>().BackFlg)
                    {
                        waitback = true;
                    }
                });

                if (waitback)
                {
                    yield return new WaitForSeconds(.2f);
                }

                // When the acting member is alive but every enemy is already gone, the action is
                // dropped. The cursor is advanced and StartActionFlg is raised instead.
                if (!Ba.charaData.DeathFlg
                    && 0 == LiveEnemySEQs.Count)
                {
                    Debug.Log("IGO TurnEndCharCount 敵が全滅したケース");
                    TempBattleData.TurnEndCharCount += 1;
                    StartActionFlg = true;
                }
                else
                {
                    // The camera moves only when the action has ASEQ entries. With the battle
                    // camera option on it resets and collects targets; otherwise it stays on the
                    // party leader.
                    if (0 != Ba.ActionCoSEQ.ASEQ.Count)
                    {
                        if (SystemSaveDataManager.Ins.optionData.BattleCamera)
                        {
                            _battleCamera.ReSetCamera();
                            AddCameraTargetObjs();
                        }
                        else
                        {
                            _battleCamera.MoveCameraPos(
                                BCHARs[0].GetComponent<BattleActionManager>().charaData.ePOS,
                                BCHARs[0].GetComponent<BattleActionManager>().charaData.ePOS
                            );
                        }
                    }

                    ShowActionMessage(ref Ba.ActionCoSEQ.ASEQ);


                    //行動直前に表示するエフェクト
                    if (null != Ba.StanbyReadFx)
                    {
                        // The ready effect is parented to the actor to take its position, then
                        // reparented to this manager. SetParent keeps the world position by
                        // default, so the effect stays where the actor stood.
                        var attackFx = Instantiate(Ba.StanbyReadFx);

                        attackFx.transform.SetParent(_actionList[TempBattleData.TurnEndCharCount].transform);
                        attackFx.transform.localPosition = new Vector3(0, 0);
                        attackFx.transform.SetParent(gameObject.transform);
                        attackFx.GetComponent<ParticleSystem>().Play();
                    }

                    yield return new WaitForSeconds(.2f);

                    // Enemy status panels are hidden just before the party member's action starts.
                    ChangeEnemyStatsuView(false);
                    Ba.Go();
                }
            }
            //敵の場合
            else
            {
                FaceColorReset();

                if (0 == LiveEnemySEQs.Count)
                {
                    Debug.Log("IGO TurnEndCharCount ");
                    TempBattleData.TurnEndCharCount += 1;
                    StartActionFlg = true;
                }
                else
                {
                    var waitback = false;
                    BCHARs.ForEach(bc =>
                    {
                        if (false == bc.GetComponent<BattleActionManager>().BackFlg)
                        {
                            waitback = true;
                        }
                    });

                    if (waitback)
                    {
                        yield return new WaitForSeconds(.2f);
                    }

                    //スキル選択直後で演出キャンセル
                    if (!Ba.blnCancelFlg && null != Ba.EnemyStandbyReadyFx)
                    {
                        var attackFx = Instantiate(Ba.EnemyStandbyReadyFx);
                        attackFx.transform.SetParent(_actionList[TempBattleData.TurnEndCharCount].transform);
                        attackFx.transform.localPosition = new Vector3(0, 0, 0);
                        attackFx.transform.SetParent(gameObject.transform);
                        attackFx.GetComponent<ParticleSystem>().Play();
                    }


                    yield return new WaitForSeconds(.2f);


                    // GoE starts the enemy's action after the same 0.2 second pause used for party
                    // members.
                    Ba.GoE();
                }

            }
        }
    }


    /// <summary>
    /// 敵ステータス表示
    /// </summary>
    /// <param name="ViewFlg"></param>
    private void ChangeEnemyStatsuView(bool ViewFlg)
    {
        // Only living enemies' status panels are switched; dead enemies' panels are left as they
        // are.
        foreach (var ed in TempBattleData.EnemyDatas)
        {
            if (!ed.charaData.DeathFlg)
            {

                ed.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().ActionView(ViewFlg);
            }

        }
    }

    //現状敵味方キャラ統合できないので個別のTurnSkipに対応中
    private void SkipTrun(GameObject C)
    {
        Debug.Log("=> Call SkipTrun " +
        "");

        // The current order entry is marked as ended, and an empty CoSEQ is added to TOTALSEQs for
        // this turn. The normal turn-end path then continues the loop.
        _saveData.tmpBattleData.LiveOrderSEQs[TempBattleData.TurnEndCharCount].TurnEndFlg = true;
        var CharEnd = new CoSEQ();
        TempBattleData.TOTALSEQs.Add(CharEnd);

        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();

        TurnEndProgress(C);
    }

    /// <summary>
    /// ターゲット技の発射許可
    /// </summary>
    public void ActionStart()
    {
        Debug.Log("=> Call ActionStart()");
        HideTargetBoard();
        // Every party status panel goes back to the default color, and UI input is inhibited while
        // actions play.
        SingletonMonoBehaviour<BDUIManager>.Ins
            .GetBDUIStatusPrefabs()
            .ForEach(bc => bc.GetComponent<BDUIStatusManager>().SwitchSelected(_systemVariableMaster.SystemColor.SystemColorCharaStatus_Default));

        EventSystemCheckerManager.Ins.SetInhibit(true);

        EventSystem.current.SetSelectedGameObject(null);
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();

        // 行動キャラ決定
        EventSystem.current.SetSelectedGameObject(null);

        // _actionList is rebuilt in TOTALSEQs order, and IGO reads it by TurnEndCharCount, so the
        // two lists must stay aligned.
        _actionList.Clear();
        int i = 0;
        foreach (var C in TempBattleData.TOTALSEQs)
        {
            Debug.Log(string.Format("ActionStart() eCHARATYPE  {0}", C.eCHARATYPE));
            if (COMDATA.ECHARATYPE.PLAYER == C.eCHARATYPE)
            {
                BCHARs[C.SEQ].GetComponent<BattleActionManager>().ActionCoSEQ = C;

                _actionList.Add(BCHARs[C.SEQ]);
            }
            else
            {
                //ここ重すぎ！
                BCHARENEMYs[C.SEQ].GetComponent<BattleActionManager>().battlePOS = BCHARENEMYs[C.SEQ].GetComponent<BattleActionManager>().charaData.Pos;

                // Enemy entries also copy their stored position into battlePOS and cache their
                // RectTransform before acting.
                BCHARENEMYs[C.SEQ].GetComponent<BattleActionManager>().rect = BCHARENEMYs[C.SEQ].GetComponent<RectTransform>();
                BCHARENEMYs[C.SEQ].GetComponent<BattleActionManager>().ActionCoSEQ = C;

                _actionList.Add(BCHARENEMYs[C.SEQ]);
            }


            // StartActionFlg is raised inside the loop, so it stays unchanged when TOTALSEQs is
            // empty.
            StartActionFlg = true;
            i++;
        }
    }
    /// <summary>
    /// コマンドを再表示
    /// </summary>
    /// <param name="FastFxFlg"></param>
    /// <param name="ResumeFlg"></param>
    /// <param name="redraw"></param>
    public void UpdateCommand(bool FastFxFlg = false, bool ResumeFlg = true, bool redraw = false)
    {
        // Nothing is redrawn after a win, a loss or a restart, or when no enemies remain.
        if (WINFLG
            || _loseFlg
            || TempBattleData.RestartFLG
            || 0 == LiveEnemySEQs.Count)
        {
            return;
        }

        if (null != _bUiBattleCommand)
        {
            terminateBattleInfo();
            terminateActionMessege();
            // The old panel is destroyed without clearing the field; CreateBattleCommand assigns
            // the new one right after.
            Destroy(_bUiBattleCommand);
        }

        // The option button is enabled when the saved resume command belongs to the current actor
        // and holds no magics, or on a redraw outside the tutorial; otherwise it is disabled.
        if (_saveData.tmpBattleData.resumeCommand.SEQ == _saveData.tmpBattleData.LiveOrderSEQs[TempBattleData.TurnEndCharCount].Seq &&
        0 == _saveData.tmpBattleData.resumeCommand.selectMagics.Count)
        {
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
        }

        else if (redraw && !SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
        {
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
        }
        else
        {
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
        }

        createBattleInfoMessage();
        CreateBattleCommand(
            _saveData.tmpBattleData.LiveOrderSEQs[TempBattleData.TurnEndCharCount].Seq,
            FastFxFlg,
            ResumeFlg
            );
    }
    /// <summary>
    /// BattleActionManager取得
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private BattleActionManager GetBattleActionManager(GameObject obj)
    {
        return obj.GetComponent<BattleActionManager>();
    }
    /// <summary>
    /// 魔法ダメージ計算結果を更新
    /// </summary>
    private void UpdateMagicCalcDamage()
    {
        try
        {
            // Any exception while reading the targeted enemy is logged and stops the update. A
            // dead target also leaves the panel's figures unchanged.
            if (GetBattleActionManager(BCHARENEMYs[TempBattleData.CTEnemySEQ]).charaData.DeathFlg)
            {
                return;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("エラーが発生しました: " + e.Message);
            return;
        }

        if (null != _bUiBattleCommand)
        {
            _bUiBattleCommand.GetComponent<BUICommandManager>().UpdateMagicCalcDamage();
        }
    }

    /// <summary>
    /// バトルコマンドを作成
    /// </summary>
    /// <param name="SEQ"></param>
    /// <param name="FastFxFlg"></param>
    /// <param name="ResumeFlg"></param>
    private void CreateBattleCommand(int SEQ, bool FastFxFlg = false, bool ResumeFlg = false)
    {
        // デッキ入れ替わり演出はコマンド画面表示処理へ移動
        var handSlotExchange = HandSlotReload(
            _playerDatas[SEQ].PlayerData.HandCard,
            _playerDatas[SEQ].PlayerData.CurrentDeck,
            SEQ
            );

        // HandSlotReload runs before the panel exists; its result decides whether the deck reload
        // effect plays after Init.
        _bUiBattleCommand = Instantiate(_bUiBattleCommandPrefab);

        //表示位置を調整
        _bUiBattleCommand.transform.SetParent(SingletonMonoBehaviour<BDUIManager>.Ins.transform, true);
        // The panel is placed at the party leader's screen position plus the configured offset.
        _bUiBattleCommand.transform.localPosition =
            PositionManager.GetPOS(BCHARs[0].GetComponent<BattleActionManager>().charaData.ePOS) + _systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustPOS;

        //サイズ調整
        _bUiBattleCommand.GetComponent<RectTransform>().sizeDelta = _systemVariableMaster.ScreenBattle.BUICommandPrefab.AdjustSIZE;

        //初期化
        _bUiBattleCommand.GetComponent<BUICommandManager>().Init(_playerDatas[SEQ], FastFxFlg, ResumeFlg);

        // The new panel is registered with BDUIManager so that both managers point to the same
        // object.
        SingletonMonoBehaviour<BDUIManager>.Ins.BUiBattleCommand = _bUiBattleCommand;

        if (handSlotExchange)
        {
            _bUiBattleCommand.GetComponent<BUICommandManager>().PlayDeckReloadFX();
        }
    }

    public void DelCommandPrefab()
    {
        if (null != _bUiBattleCommand)
        {
            terminateBattleInfo();
            terminateActionMessege();
            Destroy(_bUiBattleCommand);
            // Unlike UpdateCommand, this clears the field, so later null checks treat the panel as
            // gone.
            _bUiBattleCommand = null;
        }
    }

    public void CommandPrefabSetActive(bool Flg)
    {
        if (null != _bUiBattleCommand)
        {
            _bUiBattleCommand.SetActive(Flg);
        }
    }
    /// <summary>
    /// Charaのスプライトをキャラに適用
    /// </summary>
    private void CharaInit()
    {
        var i = 0;
        foreach (var pd in _playerDatas)
        {
            // BCHARs must be empty on entry, because BCHARs[i] is read right after each Add. This
            // keeps BCHARs[SEQ] and _playerDatas[SEQ] on the same character.
            BCHARs.Add(Instantiate(BcharPrefab));
            BCHARs[i]
                .GetComponent<BattleActionManager>()
                .Init(System.DateTime.Parse("2998/12/31"),
                      SingletonMonoBehaviour<GameManager>.Ins, pd, _optionData);

            SetChara(BCHARs[i], pd, i);
            i++;
        }
    }

    public void SetSize(ESIZE size, GameObject obj)
    {
        // Scales the current sizeDelta, so calling it twice compounds. For example, 100×100 with M
        // becomes 280×120, and sizes not listed here stay unchanged.
        switch (size)
        {
            case ESIZE.S:
                obj.GetComponent<RectTransform>().sizeDelta =
                    new Vector3(
                        obj.GetComponent<RectTransform>().sizeDelta.x,
                        obj.GetComponent<RectTransform>().sizeDelta.y * 1.2f);
                break;

            case ESIZE.M:
                obj.GetComponent<RectTransform>().sizeDelta =
                    new Vector3(
                        obj.GetComponent<RectTransform>().sizeDelta.x * 2.8f,
                        obj.GetComponent<RectTransform>().sizeDelta.y * 1.2f);
                break;

            case ESIZE.L:
            case ESIZE.OBJ:
                obj.GetComponent<RectTransform>().sizeDelta =
                    new Vector3(
                        obj.GetComponent<RectTransform>().sizeDelta.x * 3f,
                        obj.GetComponent<RectTransform>().sizeDelta.y);
                break;

            case ESIZE.LL:
            case ESIZE.LAV:
            case ESIZE.XLL:
                obj.GetComponent<RectTransform>().sizeDelta =
                    new Vector3(
                        obj.GetComponent<RectTransform>().sizeDelta.x * 4.0f,
                        obj.GetComponent<RectTransform>().sizeDelta.y);
                break;
        }
    }

    private IEnumerator PlayADVSE()
    {
        yield return new WaitForSeconds(0.05f);
    }

    /// <summary>
    /// 敵の姿をフェードインで具現化
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="seq"></param>
    private void WakeEnameyFadeIn(GameObject obj, int seq)
    {
        // 影生成
        var sdw = Instantiate(ShadowPrefab);
        // The shadow and the enemy are linked both ways before Init, so each can reach the other.
        sdw.transform.SetParent(gameObject.transform, false);
        B_SHADOWs.Add(sdw);
        sdw.GetComponent<ShadowManager>().BChara = obj;
        obj.GetComponent<BattleActionManager>().ShadowObject = sdw;
        sdw.GetComponent<ShadowManager>().Init(false, false, 100, 25);

        // 実体の具現化
        obj.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);

        var enemyData = TempBattleData.EnemyDatas.Find(ed => ed.charaData.SEQ == seq);
        // 敵ステータス生成
        var stp = Instantiate(_bUIEnemyStatusPanelPrefab);
        // The panel's scale is divided by the enemy's scale so that it keeps its own size on
        // screen. For example, a panel scale of 1 on an enemy scaled 2 becomes 0.5.
        stp.transform.SetParent(obj.transform, false);

        var battleEnemyScreenUIScale = stp.GetComponent<RectTransform>().localScale;


        var scaleX = battleEnemyScreenUIScale.x / obj.GetComponent<RectTransform>().localScale.x;
        var scaleY = battleEnemyScreenUIScale.y / obj.GetComponent<RectTransform>().localScale.y;

        stp.GetComponent<RectTransform>().localScale = new Vector3(scaleX, scaleY);

        var ENEMY_DATA =
            SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs
                .Find(en => en.ID == enemyData.charaData.enemyData.eENEMYID);

        // The enemy master decides whether the shadow is shown, and it also supplies the status
        // panel offset.
        if (false == ENEMY_DATA.SHADOW)
        {
            sdw.SetActive(false);
        }

        var traspos = stp.transform.localPosition;
        traspos += ENEMY_DATA.ENEMY_STATUS_POS;
        stp.transform.localPosition = traspos;

        // The shadow and status panel are stored on the enemy's data, where SelectAction and
        // ChangeEnemyStatsuView later find the panel.
        enemyData.B_SHADOW = sdw;
        enemyData.B_STATUS = stp;
    }

    private IEnumerator WakeEnemy(GameObject obj, int seq, UniTaskCompletionSource completionSource = null, bool reinforcements = false)
    {
        //移動量調整
        float yd = obj.GetComponent<BattleActionManager>().GetTargetYAdjust(
            obj.GetComponent<BattleActionManager>().charaData.enemyData.eSIZE, false);

        // The dash effect is raised by the size-based Y adjustment.
        obj.GetComponent<BattleActionManager>().Event_DashFX
                        (true, EDASHTYPE.S, ECHARATYPE.ENEMY, 250, 40 + yd);

        //出現後のポジション設定用のTween
        obj.transform
                .DOLocalMove(obj.GetComponent<BattleActionManager>().charaData.Pos,
                    0.3f * (1 + obj.GetComponent<BattleActionManager>().charaData.SEQ / 3f));

        //影の配置と本体のFadeIn
        WakeEnameyFadeIn(obj, seq);

        //指定はintだけどfloat計算した方が扱いやすいのでは、少し調整してある
        float targettempo = obj.GetComponent<BattleActionManager>().charaData.SEQ;

        //増援の場合はHPゲージ表示までのタイミングを早くする
        if (reinforcements)
        {
            // The wait is 0.1 × (1 + tempo); for SEQ 2 it is 0.3 seconds normally and 0.15 seconds
            // for reinforcements.
            targettempo *= 0.25f;
        }

        //すこしまつ
        yield return new WaitForSeconds(0.1f * (1 + targettempo));

        //処理結果を返す
        completionSource?.TrySetResult();
    }

}
