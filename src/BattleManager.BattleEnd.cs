/*
 * Ends a battle, by escape or victory, and handles some steps taken during a battle. EscapeBattle
 * and Win both tear down the battle UI, play the end sound and fade. They then reset every battle
 * character's block, guard, MP, debuffs and hand, restore the dungeon screen and finish in
 * CloseBattleScreen. CloseBattleScreen disposes subscriptions, nulls tmpBattleData and passes the
 * result to GameManager. UseLantanAbility and UseItem route an effect to a target and may reset
 * the turn counters when TempBattleData.RestartFLG is set. DeckShuffle builds a draw pile from
 * TmpDeck, and HandSlotReload deals from that pile into empty hand slots, reshuffling when the
 * pile runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UniRx;
using ACH;
using QUEST;
using AUDIO;
using UnityEngine.SceneManagement;
using DUNGEON;
using CUT;
using DG.Tweening;
using LANTAN;
using CHAR;
using Cysharp.Threading.Tasks;
using MAGIC;
using DUN;
using AM;
using NAVI;
using ITEM;
using Common;

// バトルの主な管理はここで行う

public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    IEnumerator EffectNextWave()
    {
        // Shows the wave cut-in using text from GetNextWaveText(1), then waits WaveDelayTime.
        // Unlike StartWaveCount it starts no further coroutine, so the caller chooses what runs
        // next.
        var waveText = GetNextWaveText(1);
        Cutin(SYS.ECUTINTEXTTIMING.WAVECOUT, waveText);
        yield return new WaitForSeconds(_battleManagerVariable.WaveDelayTime);
    }

    // WAVEテキストの情報を取得するメソッド
    IEnumerator StartWaveCount()
    {
        // ウェーブ更新　更新後の数字をセットする
        var waveText = GetNextWaveText(0);
        Cutin(SYS.ECUTINTEXTTIMING.WAVECOUT, waveText);

        // The wait lets the cut-in play before SelectAction starts; SelectAction runs as its own
        // coroutine, so this one ends right after starting it.
        yield return new WaitForSeconds(_battleManagerVariable.WaveCounterDelayTime);

        // アクションを選択するIEnumerator
        StartCoroutine(SelectAction());
    }


    // GameManagerで管理する背景系
    void BGClear()
    {
        // Entries whose OBJ is already null are skipped. A second call finds the list empty and
        // only clears the parallax panel again.
        _scrollBackPanel.GetComponent<ParallaxBackgroundManager>().ClaerBG();

        //スクロールBGのオブジェクトを削除
        foreach (var GOL in _bGOBJLISTs)
        {
            if(GOL.OBJ != null)
            {
                Destroy(GOL.OBJ);
                GOL.OBJ = null;
            }
        }
        _bGOBJLISTs.Clear();

    }

    IEnumerator BGChange(EDUNGEONID eDUNGEONID)
    {
        // 黒画面　この処理中にダンジョンの入り口から背景などをクリアしておく
        StartFade(FadeManager.EFADETYPE.BATTLEIN,false,0.2f);
        // eDUNGEONID must exist in the dungeon master, because Find returns null when nothing
        // matches and dg.BattleBGs is read without a check.
        var dg = _dungeonMaster.DGs.Find(_ => _.ID == eDUNGEONID);

        // Old backgrounds are removed before each cut in BattleBGs is played, so they do not
        // stack, and this happens under the fade started above.
        BGClear();

        foreach (var cut in dg.BattleBGs)
        {
            // 背景表示
            PlayCut(cut);
        }

        yield return new WaitForSeconds(_battleManagerVariable.BGDelayTime);
    }






    /// <summary>
    /// Escape path. It sets WINFLG, tears down the battle UI, shows the escape cut-in, fades,
    /// resets every battle character and closes with result ESCAPE. Unlike Win it records no
    /// achievement count and does not call RecoverItem.
    /// </summary>
    public IEnumerator EscapeBattle()
    {
        WINFLG = true;

        SingletonMonoBehaviour<EventSystemCheckerManager>.Ins.SetInhibit(false);
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false);

        Debug.Log("戦闘から逃げました");
        _bDUiItem.SetActive(false);
        _bDUAmulet.SetActive(false);

        // The resume type is switched to DUNGEON at the very start, before any of the waits below.
        _saveData.eRESUME_TYPE = ERESUME_TYPE.DUNGEON;

        if(_bUiBattleCommand != null)
        {
            Destroy(_bUiBattleCommand);
        }


        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();

        // ブラックアウト箇所の機能
        SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.BLACKOUT).SetActive(false);

        if (SingletonMonoBehaviour<UtilityManager>.Ins.CheckLanternAbility())
            SingletonMonoBehaviour<BDUILantanManager>.Ins.LantanAbilityEnable(false);


        // The wave counter, hit counter and action order list are reset here, before the first
        // wait.
        _waveCounter.GetComponent<BUIWaveCountManager>().InitCounter();
        _hitCounter.GetComponent<BUIHitCounterManager>().InitCounter();
        _bUIActionOrderList.GetComponent<BUIActionOrderList>().TerminateOrder();



        SingletonMonoBehaviour<UtilityManager>.Ins.SetCutinEscapeText(COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ESCAPE.ToString(), true);

        yield return new WaitForSeconds(0.5f);

        // Takes the character whose turn it is, found by LiveOrderSEQs at TurnEndCharCount. This
        // reads tmpBattleData, so it must run before CloseBattleScreen sets tmpBattleData to null.
        LastHit = BCHARs[_saveData.tmpBattleData.LiveOrderSEQs[TempBattleData.TurnEndCharCount].Seq];

        // 勝利のセリフを言う時間があれば数秒掃引して次の処理を行う
        yield return new WaitForSeconds(1f);

        // 逃げ効果音

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.BATTLE_END);


        // The fade starts after the end sound, and the 0.5 second wait below lets it cover the
        // screen before the UI is torn down.
        StartFade(FadeManager.EFADETYPE.BATTLEIN, false, 0.2f);

        yield return new WaitForSeconds(0.5f);


        // アイテムバック削除
        SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM).GetComponent<BDUIItemManager>().CloseItemBag();

        // カーソルの削除
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();

// キャラクターの情報を初期化し
        BCHARs.ForEach(C =>
        {
            // BM and CD come from the same GetBattleActionManager lookup; CD is its charaData.
            var BM = GetBattleActionManager(C);
            var CD = GetBattleActionManager(C).charaData;

            // The block value is zeroed first, and UpdateBlockIcon then redraws the status icon
            // from it.
            CD.blockPrm.BlockValue = 0;
            BM.BCUIStatus.GetComponent<BDUIStatusManager>().UpdateBlockIcon();


            CD.GuardMagic.initializeGuardMagic();
            CD.GuardFlg = false;

            // currentMp is set back to the Mp value read from the character's BattleActionManager,
            // so every character leaves the battle with that value.
            CD.currentMp = C.GetComponent<BattleActionManager>().charaData.Mp;

            BM.ClearDBDeath();
            BM.BCUIStatus.GetComponent<BDUIStatusManager>().ShowBUFFDEBUFF(false);

            // 手札のデータをクリアする

            CD.PlayerData.HandCard.Clear();
            // HandCard has just been emptied, so all four command directions are given the same
            // empty hand.
            CD.PlayerData.setMagic(COMDATA.COMMANDID.TOP, CD.PlayerData.HandCard);
            CD.PlayerData.setMagic(COMDATA.COMMANDID.RIGHT, CD.PlayerData.HandCard);
            CD.PlayerData.setMagic(COMDATA.COMMANDID.BOTTOM, CD.PlayerData.HandCard);
            CD.PlayerData.setMagic(COMDATA.COMMANDID.LEFT, CD.PlayerData.HandCard);

        });


        // ボス戦フラグでガーベラさんのランタンの能力を止める
                if (_battleManager_In.BossBattleFlg && SingletonMonoBehaviour<UtilityManager>.Ins.CheckLanternAbility())
            SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.LANTERN).GetComponent<BDUILantanManager>().EndBossLantan();

        // 勝った時も逃げた時も行う処理
        CommonBattleEnd();

        // 回復系の持ち出しクリア
        _saveData.tmpBattleData.RecoverTakeAway();

        // カメラの初期化
        // 戦闘が終わったらカメラの初期化
        _battleCamera.ReSetCamera();


        // ダンジョンドロップと同じセーブデータの取得
        // ここでセーブデータを取得しなおして　ダンジョンに戻す ドロップと同じ処理
        SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        // Unlike Win, which uses _saveData, this fetches the save data again from GameManager and
        // takes the quest ID from its currentDungeon.
        SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(saveData.currentDungeon.qUESTID);


        // ボタン連携を消して
        GetObjButton(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject()).onClick.RemoveAllListeners();

        // Must stay last: CloseBattleScreen nulls tmpBattleData, and the steps above, such as
        // RecoverTakeAway, still read it.
        CloseBattleScreen(_battleManager_In, GameManager.EBUTTLE_RESULT.ESCAPE);
    }

    // 戦闘終了計算や戻る場所での処理
    public IEnumerator Win()
    {



        SingletonMonoBehaviour<EventSystemCheckerManager>.Ins.SetInhibit(false);

        Debug.Log("=> Call Win() 戦闘に勝利しました");

        _saveData.eRESUME_TYPE = ERESUME_TYPE.DUNGEON;

        RashGugeDestrosy();


        if (_bUiBattleCommand != null)
        {
            Destroy(_bUiBattleCommand);
        }


        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();




        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false);

        if (SingletonMonoBehaviour<UtilityManager>.Ins.CheckLanternAbility())
            SingletonMonoBehaviour<BDUILantanManager>.Ins.LantanAbilityEnable(false);


        // 勝利時に取得する実績カウント
        UpdateArchiveRecordData_in uPDateArchiveRecordData_In = new UpdateArchiveRecordData_in();

        // The achievement counter ENEMY_DEFEAT is increased by TotalEnemyCount once per won
        // battle.
        uPDateArchiveRecordData_In.eCONDITION = ECONDITION.ENEMY_DEFEAT;
        uPDateArchiveRecordData_In.Value = TempBattleData.TotalEnemyCount;
        _saveData.archiverecord.UpdateArchiveRecordData(uPDateArchiveRecordData_In);


        // WAVEのパネルを削除
        _waveCounter.GetComponent<BUIWaveCountManager>().InitCounter();

        // ACTIONのカウントを削除
        _hitCounter.GetComponent<BUIHitCounterManager>().InitCounter();

        _bUIActionOrderList.GetComponent<BUIActionOrderList>().TerminateOrder();


        yield return new WaitForSeconds(0.5f);

        // With no LastHit, the victory cut-in, camera move and pose are skipped, and the WIN music
        // plays straight away.
        if (LastHit != null)
        {
            if (LastHit.GetComponent<AM.BattleActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                // If the last hit came from an enemy, the first living party member in
                // LivePartySEQs takes the victory pose instead, so at least one must be alive.
                LastHit = BCHARs[LivePartySEQs[0].SEQ];
            }

            List<string> winTriggers = new List<string>();
            string trig = "win";

            // A random entry of the character's WinTriggers becomes the Animator trigger. If the
            // list is null or empty, "win" is used. Find must match the character ID, or reading
            // WinTriggers throws.
            winTriggers = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == LastHit.GetComponent<BattleActionManager>().charaData.PlayerData.eCHARAID).WinTriggers;
            if (winTriggers != null && winTriggers.Count > 0)
                    trig = winTriggers[FTDRandom.Range(0, winTriggers.Count)];

            // Two character IDs get an extra win routine on their BattleActionManager, on top of
            // the Animator trigger set below.
            if (LastHit.GetComponent<BattleActionManager>().charaData.PlayerData.eCHARAID == CHAR.ECHARAID.CH_Lucy)
            {
                LastHit.GetComponent<BattleActionManager>().PlayLucyWin();
            }

            if (LastHit.GetComponent<BattleActionManager>().charaData.PlayerData.eCHARAID == CHAR.ECHARAID.CH_Wendy)
            {
                LastHit.GetComponent<BattleActionManager>().PlayWendyWin();
            }

                // Both battle camera components are switched off before the main camera is tweened
                // directly below.
                _battleCamera.GetComponent<BattleCameraManager>().DisabledProCamera2D();
                _battleCamera.GetComponent<BattleCameraManager>().DisabledCameraZoomToFitTargets();

            if (_battleManager_In.CutSceneFlg)
            {
                // In cut-scene battles the current BGM is stopped and its clip cleared; the WIN
                // music below still plays.
                SingletonMonoBehaviour<AudioManager>.Ins.StopBGM();
                SingletonMonoBehaviour<AudioManager>.Ins.ClearBGMClip();

            }

            SingletonMonoBehaviour<UtilityManager>.Ins.SetCutinVictory();

            // Moves the camera to LastHit's x, y plus 40, and z of -80 over 0.6 seconds. A
            // character at (10, 5) puts the camera at (10, 45, -80).
            SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject.transform.DOMove(new Vector3(LastHit.transform.position.x, LastHit.transform.position.y + 40, -80), 0.6f
                       ).SetEase(Ease.InCubic);
            yield return new WaitForSeconds(0.31f);
            // About halfway through the move, the orthographic size shrinks by 10 over 1.4
            // seconds, for example from 60 to 50, which zooms in.
            SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject.GetComponent<Camera>().DOOrthoSize(SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize - 10, 1.4f);
           
            // The trigger is set last so the pose starts while the camera closes in.
            LastHit.GetComponent<Animator>().SetTrigger(trig);
        }


        SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(EBGM.WIN, true);

        // Two seconds of victory music play before the end sound and the fade.
        yield return new WaitForSeconds(2f);

        // 戦闘終了効果音
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.BATTLE_END);

        StartFade(FadeManager.EFADETYPE.BATTLEIN, false, 0.2f);

        yield return new WaitForSeconds(0.5f);


        // アイテムバック削除
        SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM).GetComponent<BDUIItemManager>().CloseItemBag();

        // キャラクターの情報を初期化し

        BCHARs.ForEach(C =>
        {
            var BM = GetBattleActionManager(C);
            var CD = GetBattleActionManager(C).charaData;

            CD.blockPrm.BlockValue = 0;
            BM.BCUIStatus.GetComponent<BDUIStatusManager>().UpdateBlockIcon();

            CD.GuardMagic.initializeGuardMagic();
            CD.GuardFlg = false;

            CD.currentMp = C.GetComponent<BattleActionManager>().charaData.Mp;

            BM.ClearDBDeath();
            BM.BCUIStatus.GetComponent<BDUIStatusManager>().ShowBUFFDEBUFF(false);

            // 手札のデータをクリアする

            CD.PlayerData.HandCard.Clear();
            CD.PlayerData.setMagic(COMDATA.COMMANDID.TOP, CD.PlayerData.HandCard);
            CD.PlayerData.setMagic(COMDATA.COMMANDID.RIGHT, CD.PlayerData.HandCard);
            CD.PlayerData.setMagic(COMDATA.COMMANDID.BOTTOM, CD.PlayerData.HandCard);
            CD.PlayerData.setMagic(COMDATA.COMMANDID.LEFT, CD.PlayerData.HandCard);

        });



        // ボス戦フラグでガーベラさんのランタンの能力を止める
        if (_battleManager_In.BossBattleFlg && SingletonMonoBehaviour<UtilityManager>.Ins.CheckLanternAbility())
            SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.LANTERN).GetComponent<BDUILantanManager>().EndBossLantan();

        // 勝った時も逃げた時も行う処理
        CommonBattleEnd();

        // アイテムを使った分は普通に減っているので　戻さない
        _saveData.tmpBattleData.RecoverItem();

        // 回復系の持ち出しクリア
        _saveData.tmpBattleData.RecoverTakeAway();

        // カメラの初期化
        // 戦闘が終わったらカメラの初期化
        _battleCamera.ReSetCamera();

        // The dungeon screen is rebuilt for the quest in _saveData.currentDungeon.
        SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_saveData.currentDungeon.qUESTID);


        // Only in MUGEN quests are fallen members removed from the party after a win.
        if(_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
        {
            DelPtMember();
        }


        // ボタン連携を消して
        GetObjButton(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject()).onClick.RemoveAllListeners();

        CloseBattleScreen(_battleManager_In, GameManager.EBUTTLE_RESULT.WIN); ;

    }

    /// <summary>
    /// Removes party members at 0 HP from the save data and rebuilds the party's status UI from the
    /// members who remain.
    /// </summary>
    private void DelPtMember()
    {
        // The count is taken before RemoveAll below, and the loop reads the list while it is still
        // whole.
        var charaCount = _saveData.charaDatas.Count; // 元が３とか４の数

        var uis = SingletonMonoBehaviour<BDUIManager>.Ins.GetBDUIStatusPrefabs();
        foreach (var ui in uis)
        {
            Destroy(ui);
        }
        // The status UI objects are destroyed first and then removed from the returned list, so
        // the remaining members can be given new ones.
        uis.Clear();

        for (var i = 0; i < charaCount; i++)
        {
            CharaData charaData = _saveData.charaDatas[i];
            // Only a currentHp of exactly 0 counts as fallen. The cut screen is told of each
            // fallen member, and when GetCutScreen returns null this step is skipped.
            if (charaData.currentHp == 0)
            {
                var cutScreen = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen();
                if (cutScreen != null)
                    cutScreen.GetComponent<CutSceneManager>().PTMemberDestroy(charaData.PlayerData.eCHARAID);
            }

        }

        // Uses the same test as the loop. For example, four members with one at 0 HP leaves three.
        _saveData.charaDatas.RemoveAll(cd => cd.currentHp == 0);
        
        // CharaInit runs on the shortened list, and then each remaining member's status canvas is
        // built from its SEQ.
        SingletonMonoBehaviour<UtilityManager>.Ins.CharaInit(_saveData.charaDatas);
        foreach(var charaData in _saveData.charaDatas)
        {
            SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.InitBcUICharaStatusCanvas(charaData.SEQ);
        }

        // PiceUpdate runs once, after every canvas has been rebuilt.
        SingletonMonoBehaviour<DungeonManager>.Ins.PiceUpdate();
    }


    // 勝利時、敗北時と逃走時の処理
    void CommonBattleEnd()
    {
    }

    void CloseBattleScreen(BattleManager_In battleManager_In, GameManager.EBUTTLE_RESULT eBUTTLE_RESULT)
    {
        // Each subscription in _disposables is disposed before the screen closes.
        foreach (var dispose in _disposables)
        {
            dispose.Dispose();
        }

        DelCharacterChangePanel();

        SwitchCharaStatus(true);

        FaceColorResetFoce();


        // From here on _saveData.tmpBattleData is null, so anything that reads it has to run
        // before this method.
        _saveData.tmpBattleData = null;

        // Passes the result, WIN or ESCAPE, on to GameManager.
        SingletonMonoBehaviour<GameManager>.Ins.CloseBattleScreen(battleManager_In, eBUTTLE_RESULT);
    }



    public void AddCameraTargetObjs()
    {
        var AddObjs = new List<UnityEngine.GameObject>();
        // The first target is always the entry in _actionList at TurnEndCharCount, even during an
        // enemy turn.
        AddObjs.Add(_actionList[TempBattleData.TurnEndCharCount]); // 敵のターンの時もPL側をズームすることにした
        BCHARENEMYs.ForEach(C=>{
            if(!C.GetComponent<BattleActionManager>().charaData.DeathFlg)
            {
                // In the last battle, only living enemies with the two listed IDs are framed;
                // otherwise every living enemy is added.
                if(_lastbattle == true)
                {
                    switch (C.GetComponent<BattleActionManager>().charaData.enemyData.eENEMYID)
                    {
                        case ENEMY.EENEMYID.LITELROWSA_3:
                        case ENEMY.EENEMYID.ANELLE_2:
                            AddObjs.Add(C);
                            break;
                        default:
                            break;
                    }
                }
                else
                    AddObjs.Add(C);
            }
        });

        _battleCamera.AddZoomCameraTarget(AddObjs);
    }

    /// <summary>
    /// Resets the camera, then targets the acting entry plus every living member of BCHARs, through
    /// AddCameraTargetObjsEnemy.
    /// </summary>
    public void ResetEnemyCamera()
    {
        _battleCamera.ReSetCamera();
        AddCameraTargetObjsEnemy();
    }

    public void ResetCamera()
    {
        _battleCamera.ReSetCamera();
    }


    public void ZoomCameraSelf(UnityEngine.GameObject gameObject, CUT.ProCameraData pcd,ENEMY.ESIZE eSIZE = ENEMY.ESIZE.M)
    {
        // When pcd is null nothing happens. Otherwise a new ProCameraData is filled from pcd, so
        // pcd itself is left unchanged.
        if (pcd != null)
        {
            var ptcd = new ProCameraData();
            switch(eSIZE)
            {
                // LAV lowers ZoomRate by 80 and raises ZoomOffsetY by 0.4. A ZoomRate of 100
                // becomes 20.
                case ENEMY.ESIZE.LAV:
                    {
                        // 縦横長でだいぶ大きいので、ズームを世の技よりほんのちょっぴり遠くから狙うように
                        ptcd.ZoomRate = pcd.ZoomRate - 80;
                        ptcd.ZoomDuration = pcd.ZoomDuration;
                        ptcd.MaxZoomInAmountOne = pcd.ZoomInSmoothnessOne;
                        ptcd.MaxZoomOutAmountOne = pcd.MaxZoomOutAmountOne;
                        ptcd.ZoomInSmoothnessOne = pcd.ZoomInSmoothnessOne;
                        ptcd.ZoomOutSmoothnessOne = pcd.ZoomOutSmoothnessOne;
                        ptcd.ZoomOffsetX = pcd.ZoomOffsetX;
                        ptcd.ZoomOffsetY = pcd.ZoomOffsetY + 0.4f;
                        ptcd.ZoomEase = pcd.ZoomEase;
                    }
                    break;
                // LL raises ZoomRate by 20 and ZoomOffsetY by 0.125. A ZoomRate of 100 becomes
                // 120; XLL gets the same values.
                case ENEMY.ESIZE.LL:
                    {
                        // 縦横長でだいぶ大きいので、ズームを世の技よりほんのちょっぴり遠くから狙うように
                        ptcd.ZoomRate = pcd.ZoomRate + 20;
                        ptcd.ZoomDuration = pcd.ZoomDuration;
                        ptcd.MaxZoomInAmountOne = pcd.ZoomInSmoothnessOne;
                        ptcd.MaxZoomOutAmountOne = pcd.MaxZoomOutAmountOne;
                        ptcd.ZoomInSmoothnessOne = pcd.ZoomInSmoothnessOne;
                        ptcd.ZoomOutSmoothnessOne = pcd.ZoomOutSmoothnessOne;
                        ptcd.ZoomOffsetX = pcd.ZoomOffsetX;
                        ptcd.ZoomOffsetY = pcd.ZoomOffsetY + 0.125f;
                        ptcd.ZoomEase = pcd.ZoomEase;
                    }
                    break;

                case ENEMY.ESIZE.XLL:
                    {
                        // 縦横長でだいぶ大きいので、ズームを世の技よりほんのちょっぴり遠くから狙うように
                        ptcd.ZoomRate = pcd.ZoomRate + 20;
                        ptcd.ZoomDuration = pcd.ZoomDuration;
                        ptcd.MaxZoomInAmountOne = pcd.ZoomInSmoothnessOne;
                        ptcd.MaxZoomOutAmountOne = pcd.MaxZoomOutAmountOne;
                        ptcd.ZoomInSmoothnessOne = pcd.ZoomInSmoothnessOne;
                        ptcd.ZoomOutSmoothnessOne = pcd.ZoomOutSmoothnessOne;
                        ptcd.ZoomOffsetX = pcd.ZoomOffsetX;
                        ptcd.ZoomOffsetY = pcd.ZoomOffsetY + 0.125f;
                        ptcd.ZoomEase = pcd.ZoomEase;
                    }
                    break;

                // Every other size, including the default M, copies pcd's values unchanged.
                default:
                    {
                        ptcd.ZoomRate = pcd.ZoomRate;
                        ptcd.ZoomDuration = pcd.ZoomDuration;
                        ptcd.MaxZoomInAmountOne = pcd.ZoomInSmoothnessOne;
                        ptcd.MaxZoomOutAmountOne = pcd.MaxZoomOutAmountOne;
                        ptcd.ZoomInSmoothnessOne = pcd.ZoomInSmoothnessOne;
                        ptcd.ZoomOutSmoothnessOne = pcd.ZoomOutSmoothnessOne;
                        ptcd.ZoomOffsetX = pcd.ZoomOffsetX;
                        ptcd.ZoomOffsetY = pcd.ZoomOffsetY;
                        ptcd.ZoomEase = pcd.ZoomEase;
                    }
                    break;
            }
            _battleCamera.AddZoomCameraTargetOne(gameObject, ptcd);
        }
    }

    void AddCameraTargetObjsEnemy()
    {
        var AddObjs = new List<UnityEngine.GameObject>();
        AddObjs.Add(_actionList[TempBattleData.TurnEndCharCount]); // 敵のターンの時もPL側をズームすることにした
        BCHARs.ForEach(C =>
        {
            // Dead characters are left out; the list always starts with the acting entry from
            // _actionList.
            if (!C.GetComponent<BattleActionManager>().charaData.DeathFlg)
            {
                AddObjs.Add(C);
            }

        });

        _battleCamera.AddZoomCameraTarget(AddObjs);
    }

    public IEnumerator UseLantanAbility(LANTAN.LantanAbility lantanAbility)
    {
        if (_bUiBattleCommand != null)
        {
            // The field is set to null after Destroy, so checks elsewhere see that the command UI
            // is gone.
            Destroy(_bUiBattleCommand);
            _bUiBattleCommand = null;
        }

        // 一回限りの能力でバトルの後にリセットしてあげるのだ
        if (_systemVariableMaster.DBGPrm.DBGLantanAbility == false)
            _saveData.currentDungeon.BattleLantanUseFlg = true;

        // SE
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(lantanAbility.AbilityMagic.SE, 1f);

        // ズーム機能
        SingletonMonoBehaviour<GameManager>.Ins.SetProcessing(lantanAbility.AbilityMagic.VOLUMEPARM.VOLUMEPARMS);

        //演出ガチャで入ってくる情報をここで使う
        COMDATA.ECHARATYPE eCHARATYPE = lantanAbility.TARGET;
        // PLAYER targets the first living party member, and ENEMY targets BCHARENEMYs at
        // CTEnemySEQ. Any other TARGET applies the ability to nobody, but the sound, processing
        // effect, wait and turn step still run.
        switch (eCHARATYPE)
        {
            case COMDATA.ECHARATYPE.PLAYER:
                // 子キャラクター最前目敵限定
                BCHARs[LivePartySEQs[0].SEQ].GetComponent<BattleActionManager>().UseLantanAbility(lantanAbility);
                break;
            case COMDATA.ECHARATYPE.ENEMY:
                BCHARENEMYs[TempBattleData.CTEnemySEQ].GetComponent<BattleActionManager>().UseLantanAbility(lantanAbility);
                break;
            default:
                break;
        }


        // タイミングによってはギャー！してしまうので、微調整をして再起動処理を起こす
        // 決め撃ちの範囲方と、ランタンで回復した敵の処理と範囲上外れるPTの処理がごっちゃになったので
        // 再起動処理を噛ますことに

        if (TempBattleData.RestartFLG == true)
        {
            // The flag is cleared before ReStart, so the reset runs only once. AllCharCount
            // becomes party plus enemies, for example 3 plus 4 gives 7. The turn and cost counters
            // go back to 0.
            TempBattleData.RestartFLG = false;
            ReStart();

            TempBattleData.AllCharCount = BCHARs.Count + BCHARENEMYs.Count;
            TempBattleData.TurnEndCharCount = 0;
            TempBattleData.CosCount = 0;

            StartActionFlg = false;
        }
        
        // 待機
        yield return new WaitForSeconds(lantanAbility.EffectWait);

        // ターン進行
        UpdateCommand(false,true,false);



    }
    public void UseItem(ITEM.Item item, int seq)
    {

        // An eTARGET other than ENEMY, PALYER or OTHER applies no effect, but the restart check
        // below still runs.
        switch (item.eTARGET)
        {
            case ETARGET.ENEMY:

                int TargetBTLCharaIdx = TempBattleData.CTEnemySEQ;
                // If the current enemy target is dead, the live lists are refreshed and the first
                // living enemy is used. If none are alive, the item still goes to the dead target.
                if (BCHARENEMYs[TargetBTLCharaIdx].GetComponent<BattleActionManager>().charaData.DeathFlg)
                {
                    SingletonMonoBehaviour<BattleManager>.Ins.UPDLiveSEQ();
                    if (SingletonMonoBehaviour<BattleManager>.Ins.LiveEnemySEQs.Count > 0)
                    {
                        TargetBTLCharaIdx = LiveEnemySEQs[0].SEQ;
                    }
                }

                BCHARENEMYs[TargetBTLCharaIdx].GetComponent<BattleActionManager>().UseItem(item);

                break;
            case ETARGET.PALYER:
                // seq indexes BCHARs directly and is not checked against the live list.
                BCHARs[seq].GetComponent<BattleActionManager>().UseItem(item);
                break;
            case ETARGET.OTHER:

                ItemEffect(item);
                break;
        }

        // This is the same restart reset as in UseLantanAbility; an item effect can set
        // RestartFLG.
        if (TempBattleData.RestartFLG == true)
        {
            TempBattleData.RestartFLG = false;
            ReStart();

            TempBattleData.AllCharCount = BCHARs.Count + BCHARENEMYs.Count;
            TempBattleData.TurnEndCharCount = 0;
            TempBattleData.CosCount = 0;

            StartActionFlg = false;
        }


    }

    void ItemEffect(ITEM.Item item)
    {
        // Only the ESCAPE category is handled here; it starts EscapeBattle as a coroutine. Any
        // other OTHER-target item only logs an error.
        if(item.ITEMVALUE.EITEM_CATEGORY == EITEM_CATEGORY.ESCAPE)
        {
            StartCoroutine(EscapeBattle());
        }
        else
            Debug.LogError("マスターの設定ミスか実装不足の可能性があります");
    }
    // Animatorで設定してるトリガー系のリセット
    void ResetTriggers(Animator self)
    {
        // Animator のパラメータ情報を全て取得する
        foreach (var p in self.parameters)
        {
            // Only Trigger parameters are reset; bool, int and float parameters keep their values.
            if (p.type == AnimatorControllerParameterType.Trigger)
                self.ResetTrigger(p.name);
        }
    }

    public void Reinforcements(ENEMY.EENEMYGROUPID eENEMYGROUPID)
    {
        // The group is looked up by ID. If no group matches, Find returns null and that null is
        // passed on.
        var enemyGroup = SingletonMonoBehaviour<GameManager>.Ins.enemyGroupMaster.EnemyGroupSets.Find(_ => _.ID == eENEMYGROUPID);
        CharaInitEnemyReinforcements(enemyGroup);
    }


    /// <summary>
    /// Returns true when a living enemy stands at ePOS. A dead enemy at that spot counts the
    /// position as free.
    /// </summary>
    bool CheckEnemyPos(COMDATA.EPOS ePOS)
    {
        foreach (var obj in BCHARENEMYs)
        {
            if (GetBattleActionManager(obj).charaData.ePOS == ePOS)
            {
                if (!GetBattleActionManager(obj).charaData.DeathFlg)
                {
                    return true;
                }
            }

        }
        return false;
    }


    /// <summary>
    /// Counts the group entries whose position holds no living enemy. For entries at A, B and C
    /// with a living enemy at B, the result is 2. Duplicate positions are each counted.
    /// </summary>
    int ReinfoNum(EnemyGroup group)
    {

        int num = 0;

        foreach (var enem in group.eNEMYDATAs)
        {
            if (!CheckEnemyPos(enem.ePOS))
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// シャッフルデッキの生成
    /// </summary>
    public List<MagicSlotData> DeckShuffle(CharaData charaData,bool noshuffle = false)
    {
        // 仮でいいからテンポラリにつっこむ
        var tmpalldeck = new List<MagicSlotData>();
        // Each card is copied into a new MagicSlotData with Seq and Count set to 0, so the
        // returned pile shares no slot objects with TmpDeck.
        charaData.PlayerData.TmpDeck.ForEach(ml => {
            var ms = new MagicSlotData();
            ms.UID = ml.UID;
            ms.EMAGICID = ml.EMAGICID;
            ms.Seq = 0;
            ms.Count = 0;
            ms.Value = ml.Value;
            ms.ExMagic = ml.ExMagic;
            tmpalldeck.Add(ms);
        });

        foreach (var card in tmpalldeck)
        {
            Debug.Log("カードチェック" + card.EMAGICID);
            // INSTANT cards are removed from TmpDeck but stay in tmpalldeck. They are dealt in
            // this pile and missing from later shuffles. Every EMAGICID must exist in the magic
            // master.
            if (_magicMaster.MAGICs.Find(mm => mm.ID == card.EMAGICID).CloneMagic(card.ExMagic).INSTANT == true)
            {
                // テンポラリからのぞく
                charaData.PlayerData.TmpDeck.RemoveAll(td => td.UID == card.UID);
            }
        }

        var decks = new List<MagicSlotData>();

        // The size is fixed before the loops because tmpalldeck shrinks by one card on each pass.
        int TMPDeck = tmpalldeck.Count; // 残りの山札の全要素数

        // The non-short-circuit | is a plain bool OR here. The debug flag or noshuffle keeps
        // TmpDeck's order.
        if (_systemVariableMaster.DBGPrm.DbgFlg | noshuffle)
        {
            for (int i = 0; i < TMPDeck; i++)
            {
                decks.Add(tmpalldeck[0]);
                tmpalldeck.RemoveAt(0);
            }
        }
        else
        {
            for (int i = 0; i < TMPDeck; i++)
            {
                // Draws without replacement. With 5 cards the indices come from 0 to 4, then 0 to
                // 3, and so on, so the index must stay below tmpalldeck.Count.
                int rnd = FTDRandom.Range(0, tmpalldeck.Count);

                decks.Add(tmpalldeck[rnd]);
                tmpalldeck.RemoveAt(rnd); // ダブリ無しに詰める 残りカード数を配って減らす
            }
        }

        // The one-time card goes on top of the pile with UID -1 and is also added to TmpDeck, so
        // later shuffles include it too.
        if(_battleManager_In.TMP_ADD_CARD != MAGIC.EMAGICID.NONE)
        {
            var ms = new MagicSlotData();
            ms.UID = -1;
            ms.EMAGICID = _battleManager_In.TMP_ADD_CARD;
            ms.Seq = 0;
            ms.Count = 0;
            ms.Value = 0;
            ms.ExMagic = new MAGIC.ExMagic();
            decks.Insert(0,ms);
            charaData.PlayerData.TmpDeck.Add(ms);

            StringConv sc = new StringConv();
            sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TRY_CARD);
            sc.CARD = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _battleManager_In.TMP_ADD_CARD.ToString());
            var MSGTMP = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc);

            SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(MSGTMP, COMDATA.ETEXTTYPE.WARNING, 2f, _systemVariableMaster.ScreenRest.restVariable.MSG_ADJUST, true);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_twinkl, true);

            // It is reset to NONE so the card and its message are added only once.
            _battleManager_In.TMP_ADD_CARD = MAGIC.EMAGICID.NONE;
        }

        return decks;
    }

    /// <summary>
    /// Deals into every empty slot from the front of deck. Returns true if the deck had to be
    /// refilled by DeckShuffle at least once.
    /// </summary>
    bool HandSlotReload(List<MagicSlotData> handslot, List<MagicSlotData> deck, int seq)
    {
        bool Grazed = false;


        // Loops until no slot is empty. An empty deck only triggers a reshuffle on that pass, and
        // the outer loop comes back to fill the slot. If DeckShuffle returns an empty list, for
        // example when TmpDeck is empty, the remaining slots stay empty and it returns.
        while (handslot.Any(hs => hs.EmptyFlg))
        {
            // Slots are filled in list order. A slot passed over while the deck was refilled is
            // dealt on the next pass of the outer loop.
            foreach (var EMPTYSLOT in handslot.Where(hs => hs.EmptyFlg))
            {
                // デッキに残りが有る場合は残りから配る
                if (deck.Count != 0)
                {
                    EMPTYSLOT.EMAGICID = deck[0].EMAGICID;
                    EMPTYSLOT.Value = deck[0].Value;
                    EMPTYSLOT.Count = 0;
                    EMPTYSLOT.Turn = 0;
                    EMPTYSLOT.ExMagic = deck[0].ExMagic;
                    EMPTYSLOT.EmptyFlg = false;
                    EMPTYSLOT.AnimationFlg = true;
                    // The slot's Seq comes from CharaDeckSeq at seq, the same index used for
                    // _playerDatas when the deck is refilled.
                    EMPTYSLOT.Seq = CharaDeckSeq[seq];
                    EMPTYSLOT.UID = deck[0].UID;
                    deck.RemoveAt(0);
                }
                else
                {
                    // 切れてたら新しく山札を充填してやる
                    deck.AddRange(DeckShuffle(_playerDatas[seq]));
                    // Grazed stays true even if DeckShuffle returned no cards and the method
                    // returns with slots still empty.
                    Grazed = true;
                    if (deck.Count == 0)
                        return Grazed;
                }
            }
        }
        return Grazed;
    }
}
