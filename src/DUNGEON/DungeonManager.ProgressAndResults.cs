/*
 * Runs the end of each dungeon event and each floor. It decides whether to show an extra
 * floor-select cut scene, whether to add a party member, and whether to play victory cut scenes.
 * It then moves to the next event, rebuilds the next floor, or opens the result screen.
 * LantanEvent_End is the hub: most cut scenes opened here get an end event that calls it again, so
 * control loops back through it until a floor change or the result screen ends the chain. Its
 * counters (_eventNum, _currentFloor, _dungeonSelectFlg) and _saveData.tmpQuestData are shared
 * state, so the order of updates matters. Result handling then records achievements and returns to
 * the guild screen.
 */
using BDUI;
using CUT;
using CINEMA;
using CHAR;
using MAPDATA;
using NAVI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
// ReSharper disable Unity.PreferAddressByIdToGraphicsParams

namespace DUNGEON
{
    // Dungeon内の制御はこちらで実施
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// Returns true only when it has opened the floor-select cut scene; the caller must then
        /// stop, because the cut scene's end event sets _dungeonSelectFlg and re-enters
        /// LantanEvent_End. On that second pass this method returns false at the flag check, so the
        /// same floor cannot trigger the selection twice. Every false return leaves the flow to
        /// continue normally.
        /// </summary>
        private bool DungeonSelect()
        {
            Debug.Log("=> Call DungeonSelect");
            // シナリオ発生時
            if (_dungeonCenarioFlg)
            {
                Debug.Log("DungeonSelect シナリオ発生");
                return false;
            }
            // 発動していたら処理しない
            if (this._dungeonSelectFlg)
            {
                Debug.Log("DungeonSelect 実施済み");
                return false;
            }
            // The feature stays off until the cut named by DungeonSelectReleasID has been cleared.
            if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(this._dungeonVariable.DungeonSelectReleasID))
            {
                Debug.Log("DungeonSelect 未解放");
                return false;
            }
            if (!IsEnableModeDungeonSelect())
            {
                Debug.Log("DungeonSelect 無効なモード");
                return false;
            }
            // 最終階層はexに行かないので処理しない
            if (this.CurrentQuestDetails.FloorNumber == this._quest.MaxFloor)
            {
                Debug.Log("DungeonSelect 最終階層なので無効");
                return false;
            }
            // 次エリアタイプを決める
            DS.E_DUNGEON_FLOOR_TYPE e_DUNGEON_FLOOR_NXT = GetRandomDungeonFloorType(_saveData.tmpQuestData.FLOOR_TYPE);
            if (e_DUNGEON_FLOOR_NXT == DS.E_DUNGEON_FLOOR_TYPE.NORMAL)
            {
                Debug.Log($"DungeonSelect EX_FLOOR なし");
                // A NORMAL result is stored right away, which also re-rolls or clears the change
                // map ID; other results are passed to the cut scene instead.
                SetFloorRoomType(DS.E_DUNGEON_FLOOR_TYPE.NORMAL);
                return false;
            }

            CutSceneManager_in cutSceneManager_In = new CutSceneManager_in();
            cutSceneManager_In.cutInData.DungeonSelectIF.EnableDungeonSelect = true;
            cutSceneManager_In.cutInData.DungeonSelectIF.e_DUNGEON_FLOOR = e_DUNGEON_FLOOR_NXT;
            cutSceneManager_In.cUT_MASTER_TYPE = CUT_MASTER_TYPE.CUTID_Var1_1;
            UnityEvent priseEvent = new UnityEvent();
            priseEvent.AddListener(() =>
            {
                this._dungeonSelectFlg = true;
                LantanEvent_End();
            });
            cutSceneManager_In.EndEvent = priseEvent;
            cutSceneManager_In.eCUTID1 = ECUTID.DUNGEON_SELECT;
            // Input on the dungeon canvas is blocked while the cut scene runs; LantanEvent_End
            // makes it interactable again once DungeonSelect returns false.
            this.GetComponent<CanvasGroup>().interactable = false;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManager_In);
            return true;
        }

        /// <summary>
        /// 階層タイプの切り替え
        /// </summary>
        public void SetFloorRoomType(DS.E_DUNGEON_FLOOR_TYPE e_DUNGEON_FLOOR)
        {
            // Saves the floor type and picks the map that floor should switch to, drawn at random
            // from the DUNGEONSELECTPRMs entry whose CURRENT_FLOOR_TYPE matches.
            Debug.Log($" ==>Call SetFloorRoomType() e_DUNGEON_FLOOR : {e_DUNGEON_FLOOR}");
            _saveData.tmpQuestData.FLOOR_TYPE = e_DUNGEON_FLOOR;
            QUEST.DungeonSelectPrm dungeonSelectPrm = _quest.DUNGEONSELECTPRMs.Find(SD => SD.CURRENT_FLOOR_TYPE == e_DUNGEON_FLOOR);
            // 内部でランダムにマップIDを選択。抽選する候補がなければ、何もしない
            if (dungeonSelectPrm != null && dungeonSelectPrm.CHANGE_MAP_IDs.Count != 0)
            {
                // The integer overload of UnityEngine.Random.Range excludes its maximum, so with 3
                // candidates the index is 0, 1 or 2.
                int trgMapId = UnityEngine.Random.Range(0, dungeonSelectPrm.CHANGE_MAP_IDs.Count);
                _saveData.tmpQuestData.CHANGE_MAPID = dungeonSelectPrm.CHANGE_MAP_IDs[trgMapId];
                return;
            }

            // Reached when no entry matches or its candidate list is empty, so no map change is
            // recorded for this floor type.
            _saveData.tmpQuestData.CHANGE_MAPID = MAPID.NONE;
        }

        /// <summary>
        /// 階層タイプのランダムの抽選
        /// </summary>
        public DS.E_DUNGEON_FLOOR_TYPE GetRandomDungeonFloorType(DS.E_DUNGEON_FLOOR_TYPE CURRENT)
        {
            // Weighted random pick of the next floor type from the NEXT_FLOOR_PROBs of the entry
            // matching CURRENT. If no entry matches, it returns NORMAL without drawing.
            Debug.Log($" ==>Call GetRandomDungeonFloorType() CURRENT : {CURRENT}");

            QUEST.DungeonSelectPrm dungeonSelectPrm = _quest.DUNGEONSELECTPRMs.Find(id => id.CURRENT_FLOOR_TYPE == CURRENT);

            if (dungeonSelectPrm == null)
                return DS.E_DUNGEON_FLOOR_TYPE.NORMAL;

            // 抽選結果
            List<QUEST.NextFloorProb> nextFloorProbsTemp = DeepCopyNextFloorProbs(dungeonSelectPrm.NEXT_FLOOR_PROBs);

            List<QUEST.NextFloorProb> DeepCopyNextFloorProbs(List<QUEST.NextFloorProb> IN_PROB)
            {
                List<QUEST.NextFloorProb> OUT_PROB = new List<QUEST.NextFloorProb>();
                foreach (QUEST.NextFloorProb prob in IN_PROB)
                {
                    // Each entry is rebuilt through the NextFloorProb copy constructor, so the
                    // loops below read from the copies rather than the master list.
                    OUT_PROB.Add(new QUEST.NextFloorProb(prob));
                }
                return OUT_PROB;
            }

            // 合計を計算
            float totalWeight = 0f;
            foreach (QUEST.NextFloorProb weight in nextFloorProbsTemp)
            {
                totalWeight += weight.PROBABILITY;
            }

            // 0から合計値までの乱数を生成
            float random = FTDRandom.Range(0f, totalWeight);
            float cumulativeWeight = 0f;

            // ランダムに選ばれる要素を求める
            foreach (QUEST.NextFloorProb weight in nextFloorProbsTemp)
            {
                cumulativeWeight += weight.PROBABILITY;
                if (random <= cumulativeWeight)
                {
                    return weight.e_DUNGEON_TYPE;
                }
            }
            // Reached when no cumulative sum reaches the roll, for example when the list is empty
            // and the loop never runs.
            throw new InvalidOperationException("Invalid probability configuration in NEXT_FLOOR_PROBs.");
        }

        /// <summary>
        /// ラクリマイベント発生有で勝利時　1P目の勝利シナリオが発生するか確認する
        /// </summary>
        /// <returns>true:発生する場合</returns>
        private bool CheckFirstCharaEvent(List<QUEST.QuestNextEventChara> questNextEventCharas)
        {
            // Returns true only when all four checks pass: the first-victory list exists, it has
            // an entry for the main character, that entry's cut is not NONE, and that cut has not
            // been cleared yet. The entry is looked up in NEXTEVENTs at the current _eventNum.
            bool retFlg = false;
            // 取得時のインスタンス生成対策
            if (CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_CHARA_FIRSTs == null)
            {
                return retFlg;
            }

            // The Count check comes before Find, so the later .FIRSTCUTID access never runs on a
            // missing entry.
            if (CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_CHARA_FIRSTs.Count(f =>
            f.eCHARAID == _saveData.GetMainCharaData().PlayerData.eCHARAID) == 0)
            {
                return retFlg;
            }

            ECUTID eCUT = CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_CHARA_FIRSTs.Find(f =>
            f.eCHARAID == _saveData.GetMainCharaData().PlayerData.eCHARAID).FIRSTCUTID;
            if (eCUT == ECUTID.NONE)
            {
                return retFlg;
            }

            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(eCUT))
            {
                return retFlg;
            }

            retFlg = true;
            return retFlg;
        }

        /// <summary>
        /// 主人公の勝利シナリオをゲット
        /// </summary>
        /// <returns></returns>
        public ECUTID GetFirstCharaEvent()
        {
            // Unlike CheckFirstCharaEvent this does no existence check, so callers rely on that
            // method having returned true for the same _eventNum.
            return CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_CHARA_FIRSTs.Find(f =>
            f.eCHARAID == _saveData.GetMainCharaData().PlayerData.eCHARAID).FIRSTCUTID;
        }

        /// <summary>
        /// PT追加挿入イベント
        /// </summary>
        public void SetPTAddEvent()
        {
            // Opens the party-join cut scene for a drawn character, or goes straight to
            // LantanEvent_End when nobody can join. Both paths end at LantanEvent_End.
            Debug.Log("==> Call SetPTAddEvent");
            ECHARAID ePTAddID = ECHARAID.CH_None;
            ePTAddID = CheckPtAdd();
            if (ePTAddID != ECHARAID.CH_None)
            {
                CutSceneManager_in cutSceneManager_In = new CutSceneManager_in();
                UnityEvent EndEvent = new UnityEvent();
                cutSceneManager_In.eCUTID1 = ECUTID.PT_ADD_CUT;
                cutSceneManager_In.cUT_MASTER_TYPE = CUT_MASTER_TYPE.CUTID_Var1_1;
                EndEvent.AddListener(() =>
                {
                    LantanEvent_End();
                });
                cutSceneManager_In.EndEvent = EndEvent;
                cutSceneManager_In.cutInData.eCHARAID = ePTAddID;
                cutSceneManager_In.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.LANTAN_END_EVENT;
                SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManager_In);
                return;
            }

            LantanEvent_End();
        }

        /// <summary>
        /// Draws a playable character who has not yet joined, records the ID in MUGEN_CHARA_LISTs,
        /// and returns it. It returns CH_None when the party already has 3 members or every
        /// playable character is already on the list.
        /// </summary>
        private ECHARAID CheckPtAdd()
        {
            Debug.Log("==> Call CheckPtAdd");
            ECHARAID eAddID = ECHARAID.CH_None;
            // リストの作成
            List<CHAR.Chara> charaPt = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.FindAll(cs => cs.PLAYABLEFLG);
            int charaPtNum = charaPt.Count;
            // PTメンバーがいっぱいの場合
            if (this._saveData.charaDatas.Count == 3)
            {
                Debug.Log("PTメンバー埋まっています。加入メンバーはいません。");
                return eAddID;
            }
            // 加入済みメンバーの確認
            if (this._saveData.tmpQuestData.MUGEN_CHARA_LISTs.Count == charaPtNum)
            {
                Debug.Log("全メンバー加入済み。");
                return eAddID;
            }
            // Characters already on the joined list are removed from the candidates, so the draw
            // only picks newcomers; the character drawn is added to that list below so later calls
            // skip them.
            foreach (ECHARAID CID in _saveData.tmpQuestData.MUGEN_CHARA_LISTs)
                charaPt.RemoveAll(ch => ch.ID == CID);

            // ランダムの確認
            int rnd = FTDRandom.Range(0, charaPt.Count - 1); ;
            eAddID = charaPt[rnd].ID;
            this._saveData.tmpQuestData.MUGEN_CHARA_LISTs.Add(eAddID);
            Debug.Log("==> Call CheckPtA rnd " + eAddID.ToString() + "rnd :" + rnd.ToString());
            return eAddID;
        }

        /// <summary>
        /// 主人公の勝利演出を実施する
        /// </summary>
        public void SetFirstEndEvent(CUT.ECUTID eCUTID)
        {
            // Plays one victory cut scene and then continues the floor flow through
            // LantanEvent_End.
            CutSceneManager_in cutSceneManager_In = new CutSceneManager_in();
            UnityEvent EndEvent = new UnityEvent();
            cutSceneManager_In.eCUTID1 = eCUTID;
            EndEvent.AddListener(() =>
                            {
                                LantanEvent_End();
                            });
            cutSceneManager_In.EndEvent = EndEvent;
            cutSceneManager_In.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.LANTAN_END_EVENT;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManager_In);
        }

        /// <summary>
        /// 主人公の勝利演出を実施する(サブイベントあり)
        /// </summary>
        public void SetFirstEndEventSub(ECUTID eCUTID, CUT.ECUTID eCUTID_SUB = ECUTID.NONE)
        {
            // Plays eCUTID first; its end event plays eCUTID_SUB through SetFirstEndEvent, and
            // that one returns to LantanEvent_End. This chains two cut scenes before the flow
            // resumes.
            CutSceneManager_in cutSceneManager_In = new CutSceneManager_in();
            UnityEvent EndEvent = new UnityEvent();
            cutSceneManager_In.eCUTID1 = eCUTID;
            EndEvent.AddListener(() =>
            {
                SetFirstEndEvent(eCUTID_SUB);
            });
            cutSceneManager_In.EndEvent = EndEvent;
            cutSceneManager_In.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.LANTAN_END_EVENT;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManager_In);
        }

        /// <summary>
        /// Lv1初期ダンジョン用勝利演出、移動用
        /// </summary>
        public void SetTutorialEndEvent(ECUTID eCUTID)
        {
            // Ends the tutorial dungeon by leaving it instead of moving on to another floor. The
            // end-event listeners run in the order they were added: clear the tutorial flag, open
            // the guild screen, then close the dungeon screen.
            CutSceneManager_in cutSceneManager_In = new CutSceneManager_in();
            UnityEvent EndEvent = new UnityEvent();
            cutSceneManager_In.eCUTID1 = eCUTID;
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
            EndEvent.AddListener(() =>
                            {
                                this._tutorialFlg = false;
                            });
            EndEvent.AddListener(() =>
            {
                SingletonMonoBehaviour<GameManager>.Ins.OpenGuildScrean();
            });
            EndEvent.AddListener(() =>
            {
                SingletonMonoBehaviour<GameManager>.Ins.CloseDungeonScreen();
            });
            cutSceneManager_In.EndEvent = EndEvent;
            cutSceneManager_In.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.LANTAN_END_EVENT;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManager_In);
        }


        /// <summary>
        /// ラクリマ不足エフェクトの実施
        /// </summary>
        private void LantanShortageEffect()
        {
            // Lowers the HP of every living party member by LANTAN_SHORTAGE_VALUE, but only when
            // the quest's shortage effect type is CATCH_FALSE; any other type returns without
            // change.
            QUEST.ELantanShortageEffectType eLANTAN_SHORTAGE_ = _quest.eLANTAN_SHORTAGE_EFFECT_TYPE;
            // EFFECT：進行不能状態にしない
            if (QUEST.ELantanShortageEffectType.CATCH_FALSE != eLANTAN_SHORTAGE_)
            {
                return;
            }
            // HP奪い演出
            foreach (CHAR.CharaData charaData in _saveData.charaDatas)
            {
                if (charaData.DeathFlg) continue;
                // HP never drops below 1 here. Example: 5 HP with a value of 8 becomes 1, while 10
                // HP with a value of 3 becomes 7.
                if (charaData.currentHp - _quest.LANTAN_SHORTAGE_VALUE <= 0)
                {
                    charaData.currentHp = 1;
                    continue;
                }

                charaData.currentHp -= _quest.LANTAN_SHORTAGE_VALUE;
            }
        }

        /// <summary>
        /// 次のフロア向けの処理
        /// </summary>
        private void LantanEvent_End()
        {
            // リワードリザルト非表示にする
            if (GameManager.Ins.GetScreenReward() != null)
            {
                // A pending reward screen is closed and its saved resume data is cleared, so a
                // reload does not bring the reward screen back.
                SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(false);
                UnityEvent LantanEvent_End_evnet = new();

                SingletonMonoBehaviour<GameManager>.Ins.CloseRewardScreen(LantanEvent_End_evnet);
                // 解いたのでデータをクリア
                _saveData.currentDungeon.rewardSaveResume = null;
            }
            // The reward UI is hidden again outside the if, so it is also hidden when no reward
            // screen object was found.
            SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(false);

            //　ダンジョン脱出シナリオ確認
            if (DungeonSelect())
            {
                // The floor-select cut scene is now showing; its end event calls this method
                // again, so the rest of the floor-end steps wait until then.
                return;
            }

            // ダンジョン脱出シナリオを実施したのでもとに近い型も戻す
            this._dungeonSelectFlg = false;
            this.GetComponent<CanvasGroup>().interactable = true;

            // 終了タイミングでダンジョンを前回の情報に戻す
            UpdateSaveData(ESAVETYPE.FLOORCLER);
            UnityEvent endAction = new UnityEvent();
            endAction.AddListener(() =>
            {
                // When the result screen closes, ReturnResultScreen records the clear and leaves
                // the dungeon.
                ReturnResultScreen();
            });
            // ポイントカウント
            _saveData.DPCountAdd(DUNRANK.EGUNGEONPOINTID.DR_KILL_FLOOR_ENEMY, 1);
            // 終了したらResultスクリーンを開く
            if (CurrentQuestDetails.NEXTEVENTs[_eventNum].NEXTFLG)
            {
                QUEST.QuestDetails nextQuestDetails = _quest.QUESTDETAILs.Find(qd => qd.FloorNumber == CurrentQuestDetails.NEXTEVENTs[_eventNum].NEXTFLOOR);
                // Endless quests always go up one floor and rebuild it, without looking at
                // nextQuestDetails.
                if (_quest.eQUESTTYPE == QUEST.EQUESTTYPE.MUGEN)
                {

                    _currentFloor++;
                    // 以下ポイント加算処理を追加する(QUEST.EQUESTTYPE.MUGENのみ）
                    _saveData.DPCountAdd(DUNRANK.EGUNGEONPOINTID.DR_FLOOR, 1);
                    int floortreNum = _quest.QUESTDETAILs.Count;
                    int mugenStart = _quest.MUGENPRM.StartLoopNum;
                    if (_currentFloor - mugenStart <= 0)
                    {
                        _saveData.tmpQuestData.LoopNum = 0;
                    }
                    else
                    {
                        // The right side is integer division, done before the float conversion.
                        // Example: 10 quest details, StartLoopNum 4 and floor 13 give 13 / 6 = 2,
                        // so LoopNum becomes 1.
                        float LOOPFLOOR = _currentFloor / (floortreNum - mugenStart);
                        _saveData.tmpQuestData.LoopNum = Mathf.FloorToInt(LOOPFLOOR) - 1;
                    }

                    Debug.Log(" LantanEvent_End LoopNum : " + _saveData.tmpQuestData.LoopNum.ToString());

                    ReGenerateFloor();
                    return;
                }
                if (nextQuestDetails != null)
                {
                    // Jumps to the floor named by NEXTFLOOR, which need not be the next number up.
                    _currentFloor = nextQuestDetails.FloorNumber;
                    ReGenerateFloor();
                    return;
                }

                // リザルトスクリーンの表示
                CallResultScreem(endAction);
                return;
            }

            // The floor still has events after this one, so play continues on the same floor.
            if (_eventNum + 1 < this.CurrentQuestDetails.NEXTEVENTs.Count)
            {
                // ラクリマのセット
                _saveData.currentDungeon.CurrentLantan = CurrentQuestDetails.NEXTEVENTs[_eventNum].ADD_LANTANN_NUM;
                ContinueDungeon();
                // ラクリマの時の処理を足して_eventNumを増やす
                _eventNum++;
                return;
            }

            // リザルトスクリーンの表示
            CallResultScreem(endAction);
        }

        /// <summary>
        /// ダンジョンクリア時にリザルトスクリーンを開く処理
        /// </summary>
        private void CallResultScreem(UnityEvent EndEvent)
        {
            // SEクリア音再生
            AudioManager.Ins.PlaySE(AUDIO.ESE.DUNGEON_RESULT_SUCCESS, false);
            ResultManager_in resultManager_In = new ResultManager_in();
            resultManager_In.GameResult = true;
            resultManager_In.EndEvent = EndEvent;
            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(false);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
            SingletonMonoBehaviour<GameManager>.Ins.OpenResultScreen(resultManager_In);
        }

        /// <summary>
        /// 途中からのダンジョンインスタンス生成シナリオを実施していない場合、処理を継続する
        /// </summary>
        private void ContinueDungeon()
        {
            // Restores the camera, the dungeon UI and the input listeners so the player can keep
            // exploring the same floor.
            CameraInit();
            _screenBDUI.SetActive(true);

            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);
            EnableEventListerner(true);
            // Clears _semFlg as the last step of giving control back.
            _semFlg = false;
        }

        /// <summary>
        /// Entry point that wraps RestartDungeonEvent in a coroutine, because it waits between
        /// steps.
        /// </summary>
        public void CoRestartDungeonEvent()
        {
            StartCoroutine(RestartDungeonEvent());
        }

        IEnumerator RestartDungeonEvent()
        {
            // Costs one lantan (never going below 0) and one step, moves one room in the current
            // eDIRECTION, then saves and rebuilds the floor.
            DungeonScreenControl(false);
            // uiデータが消えるので呼び出し
            SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(false);
            CameraInit();
            _screenBDUI.SetActive(true);
            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);
            if (0 < _saveData.currentDungeon.CurrentLantan)
            {
                _saveData.currentDungeon.CurrentLantan--;
            }
            _currentPlayerSteps++;
            // The two waits use _moveRoomSpeed, so the move starts after one move duration and the
            // saves run only after the move has finished.
            yield return new WaitForSeconds(_moveRoomSpeed);
            MoveRoom(eDIRECTION, _moveRoomSpeed);
            yield return new WaitForSeconds(_moveRoomSpeed);
            // TURNEND is saved before FLOORCLER, and both are written before ReGenerateFloor
            // resets the floor state.
            UpdateSaveData(ESAVETYPE.TURNEND);
            UpdateSaveData(ESAVETYPE.FLOORCLER);
            ReGenerateFloor();

        }
        /// <summary>
        /// 次のフロアに進む処理
        /// </summary>
        private async void ReGenerateFloor()
        {
            // 今向いている方向をリセットする
            eDIRECTION = EROOMCONNECT.NONE;
            CameraInit();
            _screenBDUI.SetActive(true);
            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);
            SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.NONE);

            // Every room object is destroyed before the lists are cleared, so no room objects from
            // the previous floor are left in the scene.
            _DungeonRoomDatas.ForEach(ro =>
            {
                if (ro.RoomObj != null)
                {
                    // Destroy： オブジェクトの削除
                    Destroy(ro.RoomObj);
                    ro.RoomObj = null;
                }
            });
            _DungeonRoomDatas.Clear();
            _ViewroomDatas.Clear();
            _questRoomEvent.Clear();
            _currentPlayerSteps = 0;
            _saveData.currentDungeon.CurrentPos = Vector3.zero;
            // _eventNum goes back to 0 so the NEXTEVENTs of the new floor are read from the start.
            _eventNum = 0;
            BDUIDungeonInfoManager_in bDUIDungeonInfoManager_In = new BDUIDungeonInfoManager_in();
            bDUIDungeonInfoManager_In.quest = _quest;
            bDUIDungeonInfoManager_In.floor = this._currentFloor;
            // Find throws when no difficulty matches eDEFFID, because .StarNum is read from its
            // result.
            bDUIDungeonInfoManager_In.difficulty = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == _dungeonManager_In.eDEFFID).StarNum;
            _bDUIINFO.GetComponent<BDUIDungeonInfoManager>().SetTitle(bDUIDungeonInfoManager_In);
            // The floor details must be found before GetEDUNGEONID and the branch below, since
            // both dereference CurrentQuestDetails.
            CurrentQuestDetails = _quest.QUESTDETAILs.Find(
                qd => qd.FloorNumber == GetQuestDetaleIndex());
            eDUNGEONID = GetEDUNGEONID(CurrentQuestDetails);

            if (CurrentQuestDetails.BornFierFlg)
            {
                // Bonfire floors skip floor generation, so FLOORSTART is not saved, lantan is not
                // set and no auto save runs on this path.
                BonFireEvent();
            }
            else
            {
                // The position returned by DungeonFloorStart is passed to the FLOORSTART save.
                Vector2 setPos = await DungeonFloorStart();

                UpdateSaveData(ESAVETYPE.FLOORSTART, setPos);
                //　ラクリマ操作
                InitLantan(CurrentQuestDetails.MAXSTEPS);
                SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.AmuletEffect(AMULET.EEFFECT_TIMING.AMULET_GET_AND_FLOOR_START, false);
                // オートセーブ
                SingletonMonoBehaviour<GameManager>.Ins.AutoSave(true);
            }
        }

        /// <summary>
        /// Questのダンジョンの情報を取得する
        /// </summary>
        private DUN.EDUNGEONID GetEDUNGEONID(QUEST.QuestDetails questDetails)
        {
            // Uses the dungeon ID set on the quest details; NOTHING means pick one at random.
            DUN.EDUNGEONID retID = questDetails.GetEDUNGEONID();
            if (retID == DUN.EDUNGEONID.NOTHING)
            {
                // The index is drawn from 0 up to the number of dungeons in dungeonMaster and is
                // then used to index DGs.
                int rnd = FTDRandom.Range(0, SingletonMonoBehaviour<GameManager>.Ins.dungeonMaster.DGs.Count);

                Debug.Log("GetRanDomPlayerPos Random.Range  rnd" + rnd.ToString());

                return SingletonMonoBehaviour<GameManager>.Ins.dungeonMaster.DGs[rnd].ID;
            }
            return retID;
        }

        /// <summary>
        ///  ボスラクリマ化勝利時のマップ更新処理
        /// </summary>
        /// <returns></returns>
        private IEnumerator UpdateRoom()
        {
            // After a short wait, turns the previously visited room into a lacrima room, unless it
            // is one of the excluded types, and replays its panel animation.
            yield return new WaitForSeconds(0.3f);
            // A zero position is treated as having no previous room, and nothing is updated.
            if (_prevRoomPos != Vector2.zero)
            {
                // アクティブ精製処理
                GameObject ROOM = GetRoom(_prevRoomPos);
                ROOM.GetComponent<DungeonRoomManager>().ResetRoomPanelAnimation();

                EV.EROOMTYPE EROOMTYPE = ROOM.GetComponent<DungeonRoomManager>().RoomData.eROOMTYPE;
                //　ラクリマ化ボスかわかる判定を実施する戦闘前のボスのみをラクリマ化
                //　拡張用に２５でコード上の変更なし詳細はマスターで
                // キャンプファイアは含めない
                if (EROOMTYPE != EV.EROOMTYPE.START && EROOMTYPE != EV.EROOMTYPE.BATTLE_BOSS2 &&
                    EROOMTYPE != EV.EROOMTYPE.BATTLE_BOSS3_2
                    && EROOMTYPE != EV.EROOMTYPE.TUTORIAL_LACRIMA)
                {
                    // The panel, the stored room type and the room level are all changed, so the
                    // room draws and behaves as a level 2 lacrima room.
                    ROOM.GetComponent<DungeonRoomManager>().UpdateRoomPanel(EV.EROOMTYPE.LACRIMA);
                    // ボステーブルの変更
                    ROOM.GetComponent<DungeonRoomManager>().RoomData.eROOMTYPE = EV.EROOMTYPE.LACRIMA;
                    // しれレベルを強制的に変更する
                    ROOM.GetComponent<DungeonRoomManager>()._roomLevel = 2;
                }
                // The born animation runs for converted and excluded rooms alike, using
                // WaitLacrimaPanelEvent as its delay.
                StartCoroutine(ROOM.GetComponent<DungeonRoomManager>().ActionPanelAnimeBorn(_dungeonVariable.WaitLacrimaPanelEvent));
            }
        }

        /// <summary>
        /// バトル勝利時のイベント
        /// </summary>
        public void BattleWin(EV.EROOMTYPE eROOMTYPE)
        {
            // Leaves the cinematic view and hands the room type to OpenTreasureChest. Only
            // TUTORIAL_ENEMY adds a cut ID (TUTORIAL_05); every other type passes NONE.
            SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(false);
            CameraInit();
            ECUTID eCUTID = ECUTID.NONE;
            if (eROOMTYPE == EV.EROOMTYPE.TUTORIAL_ENEMY)
            {
                eCUTID = ECUTID.TUTORIAL_05;
            }
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_body_metal);
            AudioManager.Ins.PlaySE(AUDIO.ESE.se_btl_twinkl);

            OpenTreasureChest(eROOMTYPE, eCUTID);
        }

        /// <summary>
        /// 逃げた場合のコマンド選択ウィンドウを閉じる
        /// </summary>
        private void BattleEscape()
        {
            // Leaves the cinematic view and ends the room event through the Event_End coroutine
            // without any reward.
            SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(false);
            CameraInit();
            StartCoroutine(Event_End());
        }


        /// <summary>
        /// リザルトスクリーン開く処理
        /// </summary>
        public void FinishDungeon(bool Flg)
        {
            // Ends the run: it clears the battle resume flag, saves GAMEOVER and opens the result
            // screen with Flg as the outcome.
            this._saveData.BattleResumeFlg = false;
            UpdateSaveData(ESAVETYPE.GAMEOVER);
            ResultManager_in resultManager_In = new ResultManager_in();
            UnityEvent EndEvent = new UnityEvent();
            // The listener reactivates the manager through its singleton reference, because this
            // object is deactivated at the end of this method.
            EndEvent.AddListener(() =>
            {
                SingletonMonoBehaviour<DungeonManager>.Ins.gameObject.SetActive(true);
            });
            // Only endless runs save an endless clear record; it is written before the guild
            // screen opens.
            if (_saveData.currentDungeon.eQUESTTYPE == QUEST.EQUESTTYPE.MUGEN)
            {
                EndEvent.AddListener(() =>
                {
                    SaveMugenRecode();
                });
            }
            EndEvent.AddListener(() =>
            {
                OpenGuildScreen();
            });
            resultManager_In.GameResult = Flg;
            resultManager_In.EndEvent = EndEvent;
            // ダンジョンのピンを取るタイミング
            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(false);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
            SingletonMonoBehaviour<GameManager>.Ins.OpenResultScreen(resultManager_In);

            // Runs after OpenResultScreen, so the dungeon is hidden while the result screen shows
            // and becomes active again through the end event.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Mugen使用用ダンジョンのQUEST.EQUESTTYPE.MUGENの終了時リザルト
        /// </summary>
        private void SaveMugenRecode()
        {
            // Counts one endless clear, then writes the full quest record.
            this._saveData.archiverecord.UpdateArchiveRecordData(new ACH.UpdateArchiveRecordData_in()
            {
                eCONDITION = ACH.ECONDITION.QUEST_SUCCESS_MUGEN,
                Value = 1
            });
            SetResultRecode();
        }

        public void ReturnResultScreen()
        {
            // Records a clear for the current quest type and leaves the dungeon. Solo quests first
            // open the bookshelf in save mode; the multi types go straight to the guild; any other
            // type does nothing.
            Debug.Log("=> Call ReturnResultScreen");
            // リザルトスクリーンを開く
            ACH.UpdateArchiveRecordData_in recordData_In = new ACH.UpdateArchiveRecordData_in();
            switch (_saveData.currentDungeon.eQUESTTYPE)
            {
                case QUEST.EQUESTTYPE.SOLO:
                    recordData_In.eCONDITION = ACH.ECONDITION.QUEST_SUCCESS_SOLO;
                    recordData_In.Value = 1;
                    _saveData.archiverecord.UpdateArchiveRecordData(recordData_In);
                    SetResultRecode();
                    BookShelfManager_in bookShelf_In = new BookShelfManager_in();
                    UnityEvent EndEvent = new UnityEvent();
                    EndEvent.AddListener(() =>
                    {
                        SingletonMonoBehaviour<DungeonManager>.Ins.gameObject.SetActive(true);
                    });
                    EndEvent.AddListener(() =>
                    {
                        OpenGuildScreen();
                    });
                    bookShelf_In.EBook = EBookShelfMode.SAVE;
                    bookShelf_In.GrowCharaData = _saveData.GetMainCharaData();
                    bookShelf_In.endEvent = EndEvent;
                    SingletonMonoBehaviour<GameManager>.Ins.OpenBookShelfScreen(bookShelf_In);
                    // Hidden while the bookshelf is open; the bookshelf's end event reactivates it
                    // and then opens the guild.
                    this.gameObject.SetActive(false);
                    break;
                case QUEST.EQUESTTYPE.MULTI:
                case QUEST.EQUESTTYPE.MULTI_LOCAL_CLEAN:
                case QUEST.EQUESTTYPE.MULTI_LOCAL_INFINITE:
                    recordData_In.eCONDITION = ACH.ECONDITION.QUEST_SUCCESS_MULTI;
                    recordData_In.Value = 1;
                    _saveData.archiverecord.UpdateArchiveRecordData(recordData_In);
                    SetResultRecode();
                    OpenGuildScreen();
                    break;
                default:
                    break;
            }
        }

        //　ダンジョンのリザルトのセーブ
        private void SetResultRecode(bool charaDataSkip = false)
        {
            var Acr = new ACH.UpdateArchiveRecordData_in();
            Acr.eCONDITION = ACH.ECONDITION.QUEST_RECORD;
            Acr.Value = 1;
            Acr.ClearInfoData.EQUESTTYPE = _quest.eQUESTTYPE;
            Acr.ClearInfoData.eQUESTID = _quest.ID;
            Acr.ClearInfoData.eDEFFID = this._saveData.tmpQuestData.eDEFFID;
            Acr.ClearInfoData.FloorCount = this._saveData.currentDungeon.CurrentFloor;

            // The wave count is filled in only when battle data exists.
            if (_saveData.tmpBattleData != null)
            {
                Acr.ClearInfoData.WaveCount = _saveData.tmpBattleData.WaveCount;
            }

            if (!charaDataSkip)
            {
                Acr.ClearInfoData.eCHARAID = this._saveData.GetMainCharaData().PlayerData.eCHARAID;
                Acr.ClearInfoData.ClearTime = this._saveData.tmpQuestData.ClearTime;
                Acr.ClearInfoData.ResultPoint = _saveData.tmpQuestData.ResultPoint;
                foreach (CHAR.CharaData cs in _saveData.charaDatas)
                {
                    // The same returned object is added to both the fastest-clear list and the
                    // max-point list.
                    MemoryLacryma r = cs.CopyCurrentLacrima(cs);
                    Acr.ClearInfoData.FastClearLacrimaData.Add(r);
                    Acr.ClearInfoData.MaxPointLacrimaData.Add(r);
                }
            }

            _saveData.archiverecord.UpdateArchiveRecordData(Acr);

        }

        /// <summary>
        /// ギルドに戻るボタンを実装する
        /// </summary>
        public void OpenGuildScreen()
        {
            // Clears the tutorial flag and the cinematic view, removes the listeners from the
            // navigation button, and closes battle and cut screens before switching to the guild.
            _tutorialFlg = false;
            SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(false);
            this.GetButton(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject()).onClick.RemoveAllListeners();
            SingletonMonoBehaviour<GameManager>.Ins.CloseBattleScreenForce();
            SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen(null, false, AUDIO.EBGM.NONE);
            SingletonMonoBehaviour<GameManager>.Ins.OpenGuildScrean();
            SingletonMonoBehaviour<GameManager>.Ins.CloseDungeonScreen();
        }


        /// <summary>
        /// 部屋が向く方向以外の部屋を削除する
        /// </summary>
        /// <param name="eROOMCONNECT"></param>
        /// <param name="roomid"></param>
        private void DisableRootDirection(EROOMCONNECT eROOMCONNECT, Vector2 roomid)
        {
            // Keeps only the axis the party faces: N or S closes the E and W lines, and E or W
            // closes N and S. NONE matches no case and closes nothing.
            switch (eROOMCONNECT)
            {
                case EROOMCONNECT.N:
                case EROOMCONNECT.S:
                    CloseRoom(EROOMCONNECT.E, roomid);
                    CloseRoom(EROOMCONNECT.W, roomid);
                    break;
                case EROOMCONNECT.E:
                case EROOMCONNECT.W:
                    CloseRoom(EROOMCONNECT.N, roomid);
                    CloseRoom(EROOMCONNECT.S, roomid);
                    break;
            }
        }

        /// <summary>
        /// 不要部屋を削除し、操作をできないようににする
        /// </summary>
        private void CloseRoom(EROOMCONNECT eROOMCONNECT, Vector2 roomid)
        {
            // Steps out from roomid _roomMax times, adding the direction offset each time. Each
            // room found at a position is closed and stops taking input; empty positions are
            // skipped.
            Vector2 checkroomid = roomid;
            for (int i = 0; i < _roomMax; i++)
            {
                checkroomid += GetId(eROOMCONNECT);
                RoomData roomData = this._DungeonRoomDatas.Find(rd => rd.DrawPos == checkroomid);
                if (roomData != null)
                {
                    // 削除
                    roomData.RoomObj.GetComponent<DungeonRoomManager>().CloseRoom();
                    // 操作不能
                    SingletonMonoBehaviour<UtilityManager>.Ins.DisableEventListener(roomData.RoomObj);
                }
            }
        }

        private Vector2 GetId(EROOMCONNECT eROOMCONNECT)
        {
            // Maps a direction to its grid offset from CommonData; any value without a case, such
            // as NONE, returns Vector2.zero.
            Vector2 returnVec = Vector2.zero;

            switch (eROOMCONNECT)
            {
                case EROOMCONNECT.N:
                    returnVec = COMDATA.CommonData.RoomDataPos_N;
                    break;
                case EROOMCONNECT.E:
                    returnVec = COMDATA.CommonData.RoomDataPos_E;
                    break;
                case EROOMCONNECT.W:
                    returnVec = COMDATA.CommonData.RoomDataPos_W;
                    break;
                case EROOMCONNECT.S:
                    returnVec = COMDATA.CommonData.RoomDataPos_S;
                    break;
            }
            return returnVec;
        }

    }
}
