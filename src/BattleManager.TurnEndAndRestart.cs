/*
 * Handles what happens when a battle unit finishes acting, when a wave is cleared, and how
 * next-wave enemies are spawned. TurnEndProgressNomal runs after each action. It resets UI and
 * camera, applies turn-end buffs and debuffs, and ages or empties player hand cards. If no enemies
 * are left it calls ReStart; otherwise it marks the turn ended and hands off to
 * BattleGimmickCheck, which runs enemy gimmicks and then NextCharaAction. ReStart either starts
 * Win on the final wave or rebuilds the enemies, resets counters and player state, and restarts
 * AllTurnProgress. TempBattleData counters, BCHARENEMYs and the live lists refreshed by UPDLiveSEQ
 * are shared across all of these.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DUN;
using ENEMY;
using GIMMICK;
using TE;
using UnityEngine;
using UnityEngine.UI;
using MAGIC;
using CHAR;
using Cysharp.Threading.Tasks;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;

using UniRx;
using ABILITY;
using AM;
using BU;
using COMDATA;

public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    /// <summary>
    /// 敵出現時のエフェクト
    /// </summary>
    private enum EWAKEANIMATION : int
    {
        start_1 = 0,
        start_2,
        start_3
    }
    /// <summary>
    /// ターン経過処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator TurnEndProgressNomal(GameObject game)
    {
        Debug.Log("=> Call TurnEndProgressNomal()");

        //コスト消費終了カウント加算
        TempBattleData.TurnEndCharCount++;
        // Both counters go back to 0 below when the wave is cleared.
        TempBattleData.CosCount++;

        //キャラステータス設定
        _bUIActionOrderList.GetComponent<CanvasGroup>().alpha = 1;

        //カウンター初期化記述
        _hitCounter.GetComponent<BUIHitCounterManager>().InitCounter();

        //メッセージカウント
        assistMessageCount = 0;

        // The camera is kept only when the final wave (WaveCount equals WaveAll) has no live
        // enemies; every other case resets it.
        if( LiveEnemySEQs.Count == 0 && TempBattleData.WaveCount == TempBattleData.WaveAll) 
        {
            //最終ウェーブ完了時にはカメラを初期に戻さない
            //これにより最終ウェーブの攻撃演出がスタートする
            if(_lastbattle == false)
            {
                // Zooms on the character that just acted unless _lastbattle is set.
                SingletonMonoBehaviour<BattleCameraManager>.Ins.AddZoomCameraTargetOne(game);
            }
        }
        else
        {
            _battleCamera.ReSetCamera();
        }

        //戦闘情報更新
        terminateActionMessege();
        terminateBattleInfo();
        //コスト消費していないキャラを数える
        UPDLiveSEQ();

        //行動したキャラの管理類修正
        var bam = game.GetComponent<BattleActionManager>();

        //キャラが生存していて、ウェーブが最後で無い場合
        if( LiveEnemySEQs.Count != 0 || TempBattleData.WaveAll != TempBattleData.WaveCount ) 
        {
            //ターンエンドのバステとバフの効果
            yield return StartCoroutine(bam.BuffDebuffEffect(EENDTYPE.TURNEND));
            // The effect coroutine finishes before durations advance, so the effects use the state
            // from before this turn's countdown; both are skipped once the final wave is cleared.
            bam.ProgressBuffDebuff(EENDTYPE.TURNEND);
        }
        //準備をする
        if(bam.charaData.eCHARATYPE == ECHARATYPE.PLAYER)//プレイヤーなら
        {
            //エンドのを搾りこみ
            foreach (var hc in bam.charaData.PlayerData.HandCard)
            {
                //行動したカードは常にEmptyFlg == trueにしておく
                if (SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == hc.EMAGICID).AUTO_DROP)
                {
                    hc.EmptyFlg = true;
                }
                //Emptyなら置き去りにしておく
                if (!hc.EmptyFlg)
                {
                    // Only cards still not empty after the AUTO_DROP check age; e.g. a kept card
                    // with Turn 2 becomes 3, while an AUTO_DROP card is flagged empty first and
                    // keeps its Turn.
                    hc.Turn++;
                }
            }
            var UIS = bam.BCUIStatus.GetComponent<BDUIStatusManager>();
            UIS.ShowBUFFDEBUFF(false);
            // Hides buff and debuff icons and tints the status face with the cost-done color.
            UIS.FaceColorChange(_systemVariableMaster.SystemColor.SystemColorCostDone);
            //毎ターンドローON ならここで空いてるカードを最下部に寄せる
            if (SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemPrm.DrawEveryTurn)
            {
                // Runs after the Turn increments above, so cards still age this turn before every
                // card is flagged empty.
                foreach (var hc in bam.charaData.PlayerData.HandCard)
                {
                    //行動したカードは常にEmptyFlg == trueにしておく
                    hc.EmptyFlg = true;
                }
            }

        }
        else//生きているなら
        {
            if (!bam.charaData.DeathFlg)
            {
                // The enemy's entry is found by matching its GameObject in EnemyDatas; its status
                // panel is shown again and its behavior prediction removed.
                TempBattleData.EnemyDatas.Find(ed => ed.BCHARENEMY == bam.gameObject).B_STATUS.SetActive(true);
                TempBattleData.EnemyDatas.Find(ed => ed.BCHARENEMY == bam.gameObject).B_STATUS.GetComponent<BUIEnemyStatusPanelManager>().DestoryBehaviorPrediction();
            }
        }
        // Refreshed again after the turn-end effects so the wave-cleared check below sees the
        // current live enemies.
        UPDLiveSEQ();

        //エネミーが全滅したならリスタートする
        if (LiveEnemySEQs.Count == 0)//敵が生きてないなら
        {
            // ReStart is async void, so control comes back here at its first await. The counter
            // resets and flags below run before the next wave is built, and this coroutine ends
            // without setting TurnEndFlg or running gimmicks.
            TempBattleData.RestartFLG = false;
            ReStart();

            TempBattleData.AllCharCount = BCHARs.Count + BCHARENEMYs.Count;

            //コスト再設定
            TempBattleData.TurnEndCharCount = 0;
            TempBattleData.CosCount = 0;

            StartActionFlg = false;

            // Remembers the unit whose action cleared the wave.
            LastHit = game;
            yield break;
        }

        EnemyActionUpdate();
        
        //ターン終了に書き換え
        bam.charaData.TurnEndFlg = true;
        // BattleGimmickCheck is not awaited and runs synchronously until its first await, so if no
        // gimmick fires, NextCharaAction is started before the player check below.
        BattleGimmickCheck(bam);

        // Pcount counts live player entries in the order list, while TurnEndCount counts every
        // saved character with TurnEndFlg. When a player ends the turn and they match (e.g. 3 and
        // 3), each enemy gets BlockAttenuation and its action effect stopped.
        int Pcount = _saveData.tmpBattleData.LiveOrderSEQs.Count(a => a.eCHARATYPE == ECHARATYPE.PLAYER);
        int TurnEndCount = _saveData.charaDatas.Count(c => c.TurnEndFlg == true);
        if (bam.charaData.eCHARATYPE == ECHARATYPE.PLAYER && Pcount == TurnEndCount)
        {

            foreach (var enemyObject in BCHARENEMYs)
            {
                var enemyBam = enemyObject.GetComponent<BattleActionManager>();
                BlockAttenuation(enemyBam.charaData);

                (enemyObject.GetComponent<BattleActionManager>()).StopEnemyActionFX();
            }
        }

        yield return null;
    }

    /// <summary>
    /// そのカードに対して、ギミックが反応するかチェック
    /// </summary>
    /// <param name="bam"></param>
    async void BattleGimmickCheck(BattleActionManager bam)
    {
        // Enemies are checked in list order. A successful gimmick runs its coroutine and then
        // waits on its completion source, so gimmicks play one at a time.
        foreach(var enemyObject in SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs)
        {
            if (BattleGimmickManager.Ins.CheckBattleGimmickSuccess(GetBattleActionManager(enemyObject).charaData))
            {
                UniTaskCompletionSource uts = new UniTaskCompletionSource();
                await StartCoroutine(BattleGimmickManager.Ins.BattleGimmickAction(GetBattleActionManager(enemyObject).charaData, uts));
                await uts.Task;
            }
        }
        // Reached only after every triggered gimmick has completed.
        StartCoroutine(NextCharaAction(bam));
    }

    /// <summary>
    /// 全滅してリスタートする処理
    /// </summary>
    public async void ReStart()
    {
        Debug.Log("=> Call ReStart() 敵全滅");

        // The battle command UI is removed if one exists, before either victory or the next wave.
        if (_bUiBattleCommand != null)
        {
            Destroy(_bUiBattleCommand);
        }

        //顔色変え
        FaceColorReset();

        // The final wave (WaveCount equals WaveAll) leads to victory; any earlier wave builds the
        // next one.
        if (TempBattleData.WaveAll == TempBattleData.WaveCount)
        {
            //戦闘終了
            StartCoroutine(Win());
        }
        else
        {
            //NewWave生成
            Debug.Log("次のWave準備");

            // Old enemy objects and their data are discarded before the new wave's enemies are
            // created.
            BCHARENEMYs.ForEach(EP => Destroy(EP));
            BCHARENEMYs.Clear();
            TempBattleData.EnemyDatas.Clear();

            // WaveCount is read before the increment below, so it indexes the group for the
            // upcoming wave.
            var bgDungeonId = _battleManager_In.enemyGroup.eNEMYGROUPs[TempBattleData.WaveCount].eBG_DUNGEON_ID;
            if (bgDungeonId != EDUNGEONID.NOTHING)
            {
                // The dungeon override and background change apply only when the group names a
                // background.
                _battleManager_In.OVERIDE_DUNGEONID = bgDungeonId;
                await StartCoroutine(BGChange(bgDungeonId));
            }
            await StartCoroutine(EffectNextWave());

            // Enemies are created only after the background and wave transition effects have
            // finished.
            CharaInitEnemy();
            OnSelectEnemyTarget();

            TempBattleData.WaveCount++;
            TempBattleData.EnemyCount = BCHARENEMYs.Count;
            // TotalEnemyCount accumulates across waves, while EnemyCount holds only this wave's
            // enemies.
            TempBattleData.TotalEnemyCount += TempBattleData.EnemyCount;

            TempBattleData.AllCharCount = 0;
            TempBattleData.AllCharCount = BCHARs.Count + BCHARENEMYs.Count;

            //生存しているキャラクター数更新
            UPDLiveSEQ();


            // Targeting restarts at the first enemy.
            TempBattleData.CurrentTargetSEQ = 0;
            TempBattleData.CurrentTarget = ECHARATYPE.ENEMY;

            TempBattleData.CTEnemySEQ = 0;


            // Target setup finishes before players are reset for the new wave.
            await StartCoroutine(InitTarget());

            foreach (var BC in BCHARs)
            {
                var bam = BC.GetComponent<BattleActionManager>();
                bam.BackFlg = true;
                bam.blnCancelFlg = false;
                // The same far-future date is given to spawned enemies in CreateEnemySprites.
                bam.StandByTime = DateTime.Parse("2998/12/31");
                bam.charaData.Hate += 0f;
                bam.charaData.actionData.WaveStartInit();

                AbilityMessageWait = false;
                // Each player fires its WAVE_START ability effects, with AbilityMessageWait
                // cleared first.
                AbilityEffectManager.Ins.AbilityEffect(bam, EBATTLE_TIMING.WAVE_START, BC, false);
                // Cleared so every player can act again in the new wave.
                bam.charaData.TurnEndFlg = false;
            }


            TempBattleData.TurnCount = 0;

            // The turn loop restarts from TurnCount 0.
            StartCoroutine(AllTurnProgress());
        }
    }

    /// <summary>
    /// NextWave時のエネミー生成
    /// </summary>
    /// <param name="enemyGroup"></param>
    private async void CreateEnemySprites(EnemyGroupSet enemyGroup)
    {
        // New enemies are appended after any existing ones; enemyposcount serves as both the list
        // index and the placement counter.
        int enemyposcount = BCHARENEMYs.Count;

        //エネミーグループの取得
        EnemyGroup TempEnemyGroup = enemyGroup.ENEMYGROUPDATA.eNEMYGROUPs[0];

        UniTaskCompletionSource uts = new UniTaskCompletionSource();

        // Only the enemy whose spawn ordinal equals ReinfoNum's result is given uts. For example,
        // with a result of 2, the second spawned enemy's wake completes the task awaited at the
        // end.
        int reinfoNum = ReinfoNum(TempEnemyGroup);
        int resultCount = 0;

        //敵の数だけループ
        foreach (EnemyDatas ed in TempEnemyGroup.eNEMYDATAs)
        {
            // Entries for which CheckEnemyPos returns true are skipped and are not counted in
            // resultCount.
            if (!CheckEnemyPos(ed.ePOS))
            {

                resultCount++;

                CHAR.CharaData cd = new CHAR.CharaData();

                var enemy = _enemyMaster.ENEMYs.Find(en => en.ID == ed.eNEMYID).Clone();
                DifficultyBattle(enemy);

                _saveData.SetEnemyRecode(enemy.ID);

                cd.InitEnemyStatus(enemy, ed.ePOS, enemyposcount,ed.Enemy_Link_Death_Flg);

                // The list count equals enemyposcount here, so the new object lands at that index.
                BCHARENEMYs.Add(Instantiate(BcharPrefab));

                BCHARENEMYs[enemyposcount].GetComponent<Transform>().SetParent(GetComponent<Transform>(), false);
                BCHARENEMYs[enemyposcount].GetComponent<BattleActionManager>().Init(DateTime.Parse("2998/12/31"), SingletonMonoBehaviour<GameManager>.Ins, cd, _optionData);

                //エネミーのImg表示
                BCHARENEMYs[enemyposcount].GetComponent<SpriteRenderer>().enabled = true;
                BCHARENEMYs[enemyposcount].GetComponent<Image>().enabled = true;

                //エネミーのマテリアル変更
                BCHARENEMYs[enemyposcount].GetComponent<BattleEnemyManager>().SetEnemyMaterial();

                //エネミーの拡大比率
                if (enemy.SCALE != Vector3.zero)
                {
                    BCHARENEMYs[enemyposcount].GetComponent<RectTransform>().localScale = enemy.SCALE;
                }

                // Local X is shifted left by 80 (800 / 10 in integer math) from the position held
                // in cd.
                BCHARENEMYs[enemyposcount].transform.localPosition = new Vector3(cd.Pos.x - 800 / 10, cd.Pos.y, cd.Pos.z);

                BCHARENEMYs[enemyposcount].GetComponent<BattleActionManager>().battlePOS = cd.Pos;
                BCHARENEMYs[enemyposcount].GetComponent<BattleActionManager>().rect = BCHARENEMYs[enemyposcount].GetComponent<RectTransform>();

                //エネミー画像
                BCHARENEMYs[enemyposcount].GetComponent<SpriteRenderer>().sprite = cd.enemyData.ImgEnemy;
                if (cd.enemyData.Ac_Enemy != null)
                {
                    BCHARENEMYs[enemyposcount].GetComponent<Animator>().runtimeAnimatorController = cd.enemyData.Ac_Enemy;
                }

                // Both renderers start fully transparent, so WakeEnemy controls when each enemy
                // appears.
                BCHARENEMYs[enemyposcount].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                BCHARENEMYs[enemyposcount].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);

                switch (enemy.eSIZE)
                {
                    case ESIZE.SMALL:
                    case ESIZE.MIDDLE:
                        // Small and middle enemies draw at sorting order 9; other sizes keep the
                        // prefab's order.
                        BCHARENEMYs[enemyposcount].GetComponent<SpriteRenderer>().sortingOrder = 9;
                        break;
                    default:
                        break;
                }

                EnemyDataGroup edg = new EnemyDataGroup();

                edg.charaData = cd;

                edg.BCHARENEMY = BCHARENEMYs[enemyposcount];

                TempBattleData.EnemyDatas.Add(edg);

                //ウェイク
                UniTaskCompletionSource task = null;
                if (resultCount == reinfoNum)
                {
                    task = uts;
                }
                
                // Each wake is awaited before the next enemy spawns, so enemies appear one after
                // another.
                await StartCoroutine(WakeEnemy(BCHARENEMYs[enemyposcount], enemyposcount,task,true));

                if (cd.enemyData.eNEMYTYPE == EENEMYTYPE.BOSS)
                {
                    BCHARENEMYs[enemyposcount].GetComponent<BattleActionManager>().PlayBOSSFX();
                }

                //エネミー全てデスタッチ用のフラグ
                if (_systemVariableMaster.DBGPrm.EnemyHpMax)
                {
                    // Applied after the wake, so HP shows 9999 from the first action.
                    cd.Hp = 9999;
                    cd.currentHp = 9999;
                }

                edg.NextCoSEQ = new CoSEQ();
                //対象選択機能追加
                CustomButton charaMaskImage = GetObjButton(edg.BCHARENEMY).GetComponent<CustomButton>();
                // Replaces any earlier select listener so clicking this enemy targets it.
                charaMaskImage.RemoveAllAndAddListenerOnSelect(()=> OnTargetCharacter(edg.BCHARENEMY));
                
                //エネミーの始動位置から、人数を配置するのに使うよ
                enemyposcount++;
                TempBattleData.AllCharCount++;
            }

        }

        // TotalEnemyCount adds the whole EnemyCount (existing plus new), not just resultCount.
        TempBattleData.EnemyCount += resultCount;
        TempBattleData.TotalEnemyCount += TempBattleData.EnemyCount;

        //生存しているキャラクター数更新
        UPDLiveSEQ();

        BattleNaviGateEnemy(false);

        // Completes when the enemy chosen by ReinfoNum finishes its wake.
        await uts.Task;
    }
}
