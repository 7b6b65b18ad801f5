/*
 * Handles what happens inside a dungeon room and the return to the dungeon map afterwards, as part
 * of DungeonManager. Room handlers start a battle, play a weighted-random cut scene, grant lacrima
 * or open a treasure chest. Most of them end by starting Event_End, either directly or from a
 * cut-scene or chest callback; the battle branch hands control to battle callbacks instead.
 * Event_End moves the party one room and rebuilds or reconnects rooms according to the dungeon
 * create type. It then applies turn-end amulet effects and saves, and finally either runs the
 * lantern-out event or restores the dungeon UI and controller navigation. Small helpers store
 * per-room-type event indices in the save data and the chosen floor-master index per floor in the
 * quest entry data, so the next floor-master pick can avoid repeating the last one.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DUNGEON
{
    /// <summary>
    /// ダンジョン管理クラス
    /// BDUI管理も行っている
    /// </summary>
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        #region エントリー

        /// <summary>
        /// Upserts one entry per room type in the current dungeon's SaveRoomEvents. Find returns
        /// the first entry with the same eROOMTYPE, so repeated saves overwrite its PreIndex
        /// instead of adding duplicates. LoadRoomEventIndex reads the same list.
        /// </summary>
        void SaveRoomEventIndex(EV.EROOMTYPE eROOMTYPE, int index)
        {
            Debug.Log(string.Format("SaveRoomEventIndex Saving Room Event Index: Room Type = {0}, Index = {1}", eROOMTYPE, index));

            var existingEvent = _saveData.currentDungeon.SaveRoomEvents.Find(cs => cs.eROOMTYPE == eROOMTYPE);

            if (existingEvent == null)
            {
                var newEvent = new SaveRoomEvent
                {
                    eROOMTYPE = eROOMTYPE,
                    PreIndex = index
                };
                _saveData.currentDungeon.SaveRoomEvents.Add(newEvent);
            }
            else
            {
                existingEvent.PreIndex = index;
            }

            Debug.Log("SaveRoomEventIndex Room Event Index saved successfully.");
        }

        /// <summary>
        /// Returns the PreIndex last stored by SaveRoomEventIndex for this room type, or -1 when
        /// none has been saved, so callers must treat -1 as "no previous choice".
        /// </summary>
        int LoadRoomEventIndex(EV.EROOMTYPE eROOMTYPE)
        {
            Debug.Log(string.Format("=> Call LoadRoomEventIndex ()  Room Type: {0}", eROOMTYPE));

            var existingEvent = _saveData.currentDungeon.SaveRoomEvents.Find(se => se.eROOMTYPE == eROOMTYPE);

            if (existingEvent == null)
            {
                Debug.Log("LoadRoomEventIndex No saved room event found for this room type.");
                return -1;
            }
            else
            {
                Debug.Log(string.Format("LoadRoomEventIndex Loaded Room Event Index: {0}", existingEvent.PreIndex));
                return existingEvent.PreIndex;
            }
        }
        #endregion

        #region ボス
        /// <summary>
        /// Writes the chosen floor-master index into the quest entry data for the current quest and
        /// _currentFloor. LoadEntryBossId reads it back through the same quest ID and floor-number
        /// lookup.
        /// </summary>
        void SaveEntryBossId(int index)
        {
            Debug.Log(string.Format("SaveEntryMapId Index = {0}", index));
            SingletonMonoBehaviour<QuestEntryDataManager>.Ins.GetQuestEntryData(_quest.ID).floorDatas.Find(FD => FD.FloorNum == _currentFloor).BossIndex = index;

        }

        int LoadEntryMapId(int count)
        {
            Debug.Log(string.Format("=> Call LoadEntryMapId {0}", count));
            // With fewer than two candidates there is nothing to vary between, so -1 is returned
            // without reading the entry data; e.g. count 1 gives -1 even when a mapindex was
            // stored.
            if (count < 2)
            {
                Debug.Log("LoadEntryMapId MAPデータが１つ以上存在しない");
                return -1;
            }

            var questEntryData = SingletonMonoBehaviour<QuestEntryDataManager>.Ins.GetQuestEntryData(_quest.ID);
            if (questEntryData == null)
            {
                Debug.Log("LoadEntryMapId No questEntryData.");
                return -1;
            }

            var enTryFloorData = questEntryData.floorDatas.Find(FD => FD.FloorNum == _currentFloor);
            if (enTryFloorData == null)
            {
                Debug.Log("LoadEntryMapId No floorData.");
                return -1;
            }
            Debug.Log(string.Format("LoadEntryMapId {0}", enTryFloorData.mapindex));
            return enTryFloorData.mapindex;
        }

        /// <summary>
        /// Same lookup as LoadEntryMapId but returns BossIndex. GetRandomFloorMaster passes the
        /// floor-master list size as count, so a list with one master yields -1 and nothing is
        /// excluded.
        /// </summary>
        int LoadEntryBossId(int count)
        {
            Debug.Log(string.Format("=> Call LoadEntryBossId {0}", count));
            if (count < 2)
            {
                Debug.Log("LoadEntryBossId .");
                return -1;
            }

            var questEntryData = SingletonMonoBehaviour<QuestEntryDataManager>.Ins.GetQuestEntryData(_quest.ID);
            if (questEntryData == null)
            {
                Debug.Log("LoadEntryBossId No questEntryData.");
                return -1;
            }

            var enTryFloorData = questEntryData.floorDatas.Find(FD => FD.FloorNum == _currentFloor);

            if (enTryFloorData == null)
            {
                Debug.Log("LoadEntryBossId No floorData.");
                return -1;
            }
            Debug.Log(string.Format("LoadEntryBossId {0}", enTryFloorData.BossIndex));
            return enTryFloorData.BossIndex;
        }
        #endregion

        /// <summary>
        /// Records spawn restrictions for the room event just chosen, as NgRoomType entries
        /// appended to _ngRoomEvent. It also keeps _prohibitConsecutive as a running type and count
        /// for the current streak of the same event type. A non-zero REGENERATIVETURN adds an entry
        /// with steps one less than its value, e.g. 3 gives steps 2. An event with
        /// PROHIBIT_CONSECUTIVE 0 breaks the streak and resets the tracker to NONE and 0.
        /// </summary>
        void SaveRandomRoomCondition(EV.RoomEvent roomEvent)
        {
            Debug.Log("=> Call SaveRandomRoomCondition");
            if (roomEvent.REGENERATIVETURN != 0)
            {
                NgRoomType ngRoom = new NgRoomType();
                ngRoom.eROOMTYPE = roomEvent.ID;
                ngRoom.steps = roomEvent.REGENERATIVETURN - 1;
                _ngRoomEvent.Add(ngRoom);
            }

            if (roomEvent.PROHIBIT_CONSECUTIVE != 0)
            {
                // Same type as the current streak. Worked through for PROHIBIT_CONSECUTIVE 2: the
                // first occurrence sets steps to 1. The second finds 2 <= 1 false and raises steps
                // to 2. The third finds 2 <= 2 true and adds a one-step entry, leaving steps at 2,
                // so every further repeat adds another entry.
                if (_prohibitConsecutive.eROOMTYPE == roomEvent.ID)
                {
                    if (roomEvent.PROHIBIT_CONSECUTIVE <= _prohibitConsecutive.steps)
                    {
                        NgRoomType ngRoom = new NgRoomType();
                        ngRoom.eROOMTYPE = roomEvent.ID;
                        ngRoom.steps = 1;
                        _ngRoomEvent.Add(ngRoom);
                    }
                    else
                    {
                        _prohibitConsecutive.steps++;
                    }
                }
                else
                {
                    // A new type starts a streak of 1. With a limit of 1 that streak is already
                    // full, so the one-step entry is added at once.
                    if (roomEvent.PROHIBIT_CONSECUTIVE == 1)
                    {
                        //同じIDで失効なら再生成
                        NgRoomType ngRoom = new NgRoomType();
                        ngRoom.eROOMTYPE = roomEvent.ID;
                        ngRoom.steps = 1;
                        _ngRoomEvent.Add(ngRoom);
                    }
                    _prohibitConsecutive.eROOMTYPE = roomEvent.ID;
                    _prohibitConsecutive.steps = 1;
                }
            }
            else
            {
                _prohibitConsecutive.eROOMTYPE = EV.EROOMTYPE.NONE;
                _prohibitConsecutive.steps = 0;
            }
        }

        #region ルーム系のイベント


        /// <summary>
        /// Draws ran from FTDRandom.Range(0, 10). A draw above 4 starts a battle with a random
        /// enemy group of this room type, but only while the cooldown _prevRandomBattle is 0.
        /// Starting a battle sets the cooldown to FTDRandom.Range(2, 5). The decrement at the end
        /// of this same call already counts it down once, e.g. 3 becomes 2 before the next room.
        /// Every other outcome, including a battle draw blocked by the cooldown, ends the room
        /// through Event_End.
        /// </summary>
        void RoomEvent_RANDOM(QUEST.QuestRoomTypeDetails questRoomType)
        {
            //戦闘かそれ以外の確率くじ
            int ran = FTDRandom.Range(0, 10);

            if (ran > 4 && _prevRandomBattle == 0)
            {
                // _randomBattleDefeat stays true through a win or a loss; only the escape listener
                // clears it.
                _randomBattleDefeat = true;
                _prevRandomBattle = FTDRandom.Range(2, 5);
                int index = FTDRandom.Range(0, questRoomType.ENEMYGROUPDATAs.Count);
                BattleManager_In brgs = new BattleManager_In();
                brgs.WinEvent.AddListener(() =>
                {
                    BattleWin(_currenteROOMTYPE);
                });
                brgs.EscapeEvent.AddListener(() =>
                {
                    _randomBattleDefeat = false;
                    BattleEscape();
                });
                brgs.LoseEvent.AddListener(() =>
                {
                    FinishDungeon(false);
                });

                // The battle gets this dungeon object as WakeUpObject, and the resume type becomes
                // BATTLE before the battle screen opens and the dungeon object is deactivated.
                // This branch does not start Event_End; the flow continues only through the three
                // listeners above.
                brgs.WakeUpObject = gameObject;
                brgs.enemyGroup = questRoomType.ENEMYGROUPDATAs[index];
                brgs.BackUpBGM = _backUpBGM;
                _saveData.eRESUME_TYPE = ERESUME_TYPE.BATTLE;
                SingletonMonoBehaviour<GameManager>.Ins.OpenBattleScreen(brgs);
                gameObject.SetActive(false);
            }
            else if (ran < 1)
            {
                StartCoroutine(Event_End());
            }
            else
            {
                StartCoroutine(Event_End());
            }
            if (_prevRandomBattle > 0)
            {
                _prevRandomBattle--;
            }
        }

        /// <summary>
        /// Picks a floor master at random while trying not to repeat the one saved for this floor,
        /// then saves the new pick's index. The last pick comes from LoadEntryBossId, which returns
        /// -1 for lists shorter than two or when no entry data exists; in that case every group is
        /// a candidate.
        /// </summary>
        EnemyGroupData GetRandomFloorMaster(List<EnemyGroupData> enemyGroupDatas)
        {
            Debug.Log("=> Call GetRandomFloorMaster ");
            int lastSelectedIndex = LoadEntryBossId(enemyGroupDatas.Count);

            List<EnemyGroupData> availableIndexes;
            if(lastSelectedIndex != -1) {
                // Excludes every group whose eNEMYGROUPs sequence equals that of the last pick, so
                // any duplicated composition is excluded as well. If that empties the list, all
                // groups are allowed again.
                availableIndexes = enemyGroupDatas.Where(index => !index.eNEMYGROUPs.SequenceEqual(enemyGroupDatas[lastSelectedIndex].eNEMYGROUPs)).ToList();
            }
            else
            {
                availableIndexes = new List<EnemyGroupData>(enemyGroupDatas);
            }
            if (availableIndexes.Count == 0)
            {
                availableIndexes = new List<EnemyGroupData>(enemyGroupDatas);
            }

            // ランダムにインデックスを選択
            int rnd = FTDRandom.Range(0, availableIndexes.Count);
            Debug.Log(string.Format("GetRandomFloorMaster rnd: {0} Count :{1}", rnd, availableIndexes.Count));
            // The pick is mapped back to its position in the full list through the first
            // sequence-equal group, and that index is what SaveEntryBossId stores. E.g. groups A,
            // B, C with last pick 1 leave A and C; rnd 1 chooses C, and 2 is saved.
            int id = enemyGroupDatas.FindIndex(index => index.eNEMYGROUPs.SequenceEqual(availableIndexes[rnd].eNEMYGROUPs));

            SaveEntryBossId(id);

            return availableIndexes[rnd];
        }

        /// <summary>
        /// Plays this room type's first EventCut as the end-of-dungeon scene. When floor masters
        /// are defined, it attaches one as the scene's enemy group and uses its first enemy's ID as
        /// CUT_ENEMYID. Until CHAPTER_3_1_FM is cleared the first master is used and index 0 is
        /// saved. Afterwards GetRandomFloorMaster picks one that differs from the last saved pick
        /// when possible.
        /// </summary>
        void RoomEvent_GOLE_EVENT_RESULT(QUEST.QuestRoomTypeDetails questRoomType, RoomData roomData)
        {
            //ダンジョン終了時の固定シーン。
            //敵がマスターの場合、固定の敵で戦闘
            CutSceneManager_in csmi;
            UnityEngine.Events.UnityEvent uE = new UnityEngine.Events.UnityEvent();
            csmi = new CutSceneManager_in();
            csmi.eCUTID1 = questRoomType.EventCuts[0].eCUTID;
            csmi.ShopData = roomData.ShopData;
            uE.AddListener(() =>
            {
                StartCoroutine(Event_End());
                //シーン終了時に次のルームへ。
            });

            csmi.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.EVENT_END;
            csmi.EndEvent = uE;
            csmi.enemyGroupData = null;
            if (CurrentQuestDetails.FLOORMASTARs != null && CurrentQuestDetails.FLOORMASTARs.Count > 0)
            {
                if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(CUT.ECUTID.CHAPTER_3_1_FM))
                {
                    //CHAPTER_3_1_FMクリアでランダム
                    int rnd = FTDRandom.Range(0, CurrentQuestDetails.FLOORMASTARs.Count);
                    Debug.Log("RoomEvent_GOLE_EVENT_RESULT Random.Range  rnd" + rnd.ToString());
                    csmi.enemyGroupData = GetRandomFloorMaster(CurrentQuestDetails.FLOORMASTARs);
                    csmi.CUT_ENEMYID = csmi.enemyGroupData.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;
                }
                else
                {
                    csmi.enemyGroupData = CurrentQuestDetails.FLOORMASTARs[0];
                    csmi.CUT_ENEMYID = CurrentQuestDetails.FLOORMASTARs[0].eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;
                    SaveEntryBossId(0);
                }

            }
            // With CurrentLantan at 0, the Event_End started when this cut scene ends takes the
            // lantern branch instead of restoring room navigation.
            _saveData.currentDungeon.CurrentLantan = 0;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(csmi);
        }

        /// <summary>
        /// Plays one cut scene picked by weight. In a MUGEN quest the candidates come from the
        /// quest's MugenEventCuts; otherwise they are this room type's EventCuts. Either source is
        /// used only when the room type itself has event cuts. Rooms without event cuts end
        /// immediately through Event_End.
        /// </summary>
        void RoomEvent_Default(QUEST.QuestRoomTypeDetails questRoomType, RoomData roomData)
        {
            //配下のシーンの場所からランダムにシーンを再生
            CutSceneManager_in csmi;
            UnityEngine.Events.UnityEvent uE = new UnityEngine.Events.UnityEvent();
            if (questRoomType != null && questRoomType.EventCuts != null && questRoomType.EventCuts.Count > 0)
            {
                List<float> probs = new List<float>();
                int rnd = 0;
                List<QUEST.EventCut> enventCuts = new List<QUEST.EventCut>();
                List<QUEST.EventCut> enventCuts2 = new List<QUEST.EventCut>();
                // Each cut is copied, including a fresh CONDITIONs list, because the filter below
                // raises prob on these objects. Working on copies keeps the quest's own EventCut
                // data unchanged between rooms.
                if (_saveData.currentDungeon.eQUESTTYPE == QUEST.EQUESTTYPE.MUGEN)
                {
                    foreach (QUEST.EventCut ec in _quest.MugenEventCuts)
                    {
                        QUEST.EventCut t = new QUEST.EventCut();
                        t.CLEARCUT = ec.CLEARCUT;
                        t.CONDITIONs = new List<CUT.ECUTID>();
                        foreach (CUT.ECUTID ci in ec.CONDITIONs)
                        {
                            t.CONDITIONs.Add(ci);
                        }
                        t.eCUTID = ec.eCUTID;
                        t.prob = ec.prob;
                        enventCuts.Add(t);
                    }
                }
                else
                {
                    foreach (QUEST.EventCut ec in questRoomType.EventCuts)
                    {
                        QUEST.EventCut t = new QUEST.EventCut();
                        t.CLEARCUT = ec.CLEARCUT;
                        t.CONDITIONs = new List<CUT.ECUTID>();
                        foreach (CUT.ECUTID ci in ec.CONDITIONs)
                        {
                            t.CONDITIONs.Add(ci);
                        }
                        t.eCUTID = ec.eCUTID;
                        t.prob = ec.prob;
                        enventCuts.Add(t);
                    }
                }
                foreach (QUEST.EventCut room in enventCuts)
                {
                    //実施したことのある場所は対象としない
                    //ギルドクエストCLEARCUT値チェック
                    bool OK = true;

                    // A cut stays a candidate only if its CLEARCUT is NONE or already cleared, and
                    // it is not caught by the guild event check. It must also be either repeatable
                    // or not yet in this quest's TEMP_CLEAR_CUTIDs.
                    if (room.CLEARCUT == CUT.ECUTID.NONE || SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(room.CLEARCUT))
                    {
                        // 解放済みのイベントカットID(このゲーム起動時の攻略状況ベース)が含まれてればスルー
                        // ※テンポラリイベントカットIDは起動時の最新状態に更新されていない為、MasterSaveDataのVisitRes_CutIdで参照すること

                        // ギルドイベントはスルーで十分
                        // ギルドクエストCLEARCUT
                        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsRankBonusGuildEventCheck(room.eCUTID))
                        {
                            Debug.Log("ギルドクエスト未解放な為対象外" + room.eCUTID.ToString());
                        }
                        else if (!SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == room.eCUTID).ONCE
                          || _saveData.tmpQuestData.TEMP_CLEAR_CUTIDs.Count(c => c == room.eCUTID) <= 0)
                        {
                            // Every condition cut must already be in TEMP_CLEAR_CUTIDs. Each
                            // satisfied condition adds 5 plus 10 times IsLinkAmulet() to the
                            // weight; e.g. two met conditions with IsLinkAmulet() returning 1 add
                            // 30. The first unmet condition rejects the cut, so any weight already
                            // added to the copy has no effect.
                            if (room.CONDITIONs != null && room.CONDITIONs.Count > 0)
                            {
                                foreach (var con in room.CONDITIONs)
                                {
                                    if (_saveData.tmpQuestData.TEMP_CLEAR_CUTIDs.Count(tc => tc == con) == 0)
                                    {
                                        OK = false;
                                        break;
                                    }
                                    room.prob += 5;
                                    room.prob += SingletonMonoBehaviour<UtilityManager>.Ins.IsLinkAmulet() * 10;
                                }
                            }
                            if (OK)
                            {
                                // Cuts whose enum name contains INCOMING gain 10 weight while
                                // IsMageAmulet() is positive.
                                if (room.eCUTID.ToString().Contains("INCOMING"))
                                {
                                    if (SingletonMonoBehaviour<UtilityManager>.Ins.IsMageAmulet() > 0)
                                    {
                                        room.prob += 10;
                                    }
                                }
                            }
                            //出演キャラ不在スルー
                            if (OK)
                            {
                                // The cut needs its ONLY_CHARID in the party and its OUT_CHARID
                                // absent from it. CH_None turns either check off.
                                CHAR.ECHARAID charain = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(cs => cs.ID == room.eCUTID).ONLY_CHARID;
                                if (charain != CHAR.ECHARAID.CH_None && _saveData.charaDatas.FindIndex(cd => cd.PlayerData.eCHARAID == charain) == -1) OK = false;
                            }
                            //退出キャラ不在スルー
                            if (OK)
                            {
                                CHAR.ECHARAID charaout = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(cs => cs.ID == room.eCUTID).OUT_CHARID;
                                if (charaout != CHAR.ECHARAID.CH_None && _saveData.charaDatas.FindIndex(cd => cd.PlayerData.eCHARAID == charaout) != -1) OK = false;

                            }
                            if (OK)
                            {
                                if (SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(cs => cs.ID == room.eCUTID).ITEM_CHECK)
                                {
                                    //アイテム未所持スルー
                                    if (_saveData.itemDatas.Count() == 0) OK = false;
                                }
                                if (SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(cs => cs.ID == room.eCUTID).LACRIMA_CHECK)
                                {
                                    //ラクリマ未所持スルー
                                    if (_saveData.lacrimaDatas.Count == 0)
                                    {
                                        OK = false;
                                        Debug.Log("ラクリマ未所持スルー:" + room.eCUTID.ToString());
                                    }
                                    else if (_saveData.lacrimaDatas[0].Number == 0)
                                    {
                                        OK = false;
                                        Debug.Log("ラクリマ未所持スルー:" + room.eCUTID.ToString());
                                    }
                                }
                                
                            }
                            if (OK)
                            {
                                enventCuts2.Add(room);
                            }
                        }
                    }

                }
                // The amulet manager may change the candidate list. probs is built from the result
                // in the same order, so the index returned by Choose addresses enventCuts2
                // directly.
                enventCuts2 = SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.AmuletEffectSelectEventCut(enventCuts2);
                foreach (QUEST.EventCut ec in enventCuts2)
                {
                    probs.Add(ec.prob);
                }
                rnd = SingletonMonoBehaviour<UtilityManager>.Ins.Choose(probs);
                csmi = new CutSceneManager_in();

                csmi.eCUTID1 = enventCuts2[rnd].eCUTID;
                csmi.ShopData = roomData.ShopData;
                uE.AddListener(() =>
                {
                    StartCoroutine(Event_End());
                    //シーン終了時に次のルームへ。
                });

                csmi.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.EVENT_END;
                csmi.EndEvent = uE;
                SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(csmi);
            }
            else
            {
                //ルームイベントが登録されていない場所はスルー
                StartCoroutine(Event_End());
            }

        }

        /// <summary>
        /// Grants lacrima of the given type. The tutorial gives exactly value; otherwise the amount
        /// is FTDRandom.Range(value * lvl / 2, value * lvl) with integer division, e.g. value 10
        /// and lvl 3 give Range(15, 30). The amount then passes through CheckGetLaclimaNum and the
        /// DUNGEON_LACRIMA_GET amulet effect, each result replacing the previous one. It is shown
        /// on the lacrima panel, and after WaitLacrimaPanelEvent seconds Event_End starts as its
        /// own coroutine.
        /// </summary>
        IEnumerator RoomEventGetLacrima(LA.ELACRIMAID eLACRIMAID, int value, int lvl = 1)
        {
            LacrimaData ld = new LacrimaData();
            ld.eLACRIMAID = eLACRIMAID;
            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
            {
                ld.Number = value;
            }
            else
            {
                ld.Number = FTDRandom.Range(value * lvl / 2, value * lvl);
            }
            Debug.Log("RoomEventGetLacrima Random.Range  rnd" + ld.Number.ToString());

            ld.Number = SingletonMonoBehaviour<UtilityManager>.Ins.CheckGetLaclimaNum(ld);

            AMULET.AmuletEffect_return aMULET_Dungeon_RETURN = new AMULET.AmuletEffect_return();
            aMULET_Dungeon_RETURN.eFFECTTIMING = AMULET.EEFFECT_TIMING.DUNGEON_LACRIMA_GET;
            aMULET_Dungeon_RETURN.GetNum = ld.Number;
            ld.Number = SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.AmuletEffect_return_Get(aMULET_Dungeon_RETURN);

            _bDUILacrima.GetComponent<BDUILacrimaManager>().GetLacrima(ld, EFFECTTYPE.INCREMENT);
            yield return new WaitForSeconds(_dungeonVariable.WaitLacrimaPanelEvent);
            StartCoroutine(Event_End());
        }

        /// <summary>
        /// Opens the treasure chest defined by the current dungeon's details for this room type.
        /// The amulet ID passed is AM_NONE. When the chest finishes, its end event calls
        /// CoEndEvent, so the room ends through Event_End like the others.
        /// </summary>
        void OpenTreasureChest(EV.EROOMTYPE eROOMTYPE, CUT.ECUTID TUTORIAL_CUTID = CUT.ECUTID.NONE)
        {
            QUEST.QuestRoomTypeDetails questRoomType;
            AMULET.EAMULETID eamuletid = AMULET.EAMULETID.AM_NONE; 

            questRoomType = _saveData.currentDungeon.QuestDetails.eROOMTYPEs.Find(qrt => qrt.eROOMTYPE == eROOMTYPE);
            UnityEngine.Events.UnityEvent eventEnd = new UnityEngine.Events.UnityEvent();

            eventEnd.AddListener(() =>
            {
                CoEndEvent();
            });

            SingletonMonoBehaviour<UtilityManager>.Ins.OpenTreasureChest(questRoomType.DROPREWARD, eventEnd, questRoomType.DROPREWARD.eRewardType, false, TUTORIAL_CUTID,null,eamuletid);
        }
        #endregion ルーム系のイベント

        #region 他クラスへのコールバック
        /// <summary>
        /// Public entry for callbacks from other classes. It starts Event_End on this component, so
        /// the coroutine runs on the DungeonManager rather than on the caller.
        /// </summary>
        public void CoEndEvent()
        {
            StartCoroutine(Event_End());
        }
        #endregion

        /// ダンジョンイベントの終了
        /// ココを通らずダンジョン画面に戻ることはない
        public IEnumerator Event_End()
        {
            // utcs is created only by the cases that rebuild room views. Those creation methods
            // receive it and the coroutine waits on its task, so connecting rooms and disabling
            // room events happen only after the views exist.
            Cysharp.Threading.Tasks.UniTaskCompletionSource utcs = null;
            Debug.Log("=> Call Event_End");

            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

            SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);

            CameraInit();
            _screenBDUI.SetActive(true);
            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);

            //アニメ終了をチェックしてない
            if (_tmpRoomObject != null)
            {
                var drm = _tmpRoomObject.GetComponent<DungeonRoomManager>();
                StartCoroutine(drm.ActionPanelAnimeFade(_dungeonVariable.WaitFadeAnimation));
            }

            // The step count rises before the move, so the turn-end save below already includes
            // this step.
            _currentPlayerSteps++;

            // MoveRoom is framed by two waits of _moveRoomSpeed, the same value it gets as its
            // duration, so rebuilding starts only after a full move duration has passed.
            yield return new WaitForSeconds(_moveRoomSpeed);
            MoveRoom(eDIRECTION, _moveRoomSpeed);
            yield return new WaitForSeconds(_moveRoomSpeed);
            var free = false;

        // The create type decides how much of the map is rebuilt. The Needed variants create room
        // views and wait on utcs; the LoadingMap variants only reconnect rooms and disable events
        // for team, solo or free play. The Free variants set free, which lets SetRoomNavigation
        // link the room returned by ReverseRoomData(eDIRECTION).
        switch (GetEDungeonCreateType()) {
                case QUEST.EDungeonCreateType.CreateNeeded:
                    //最初から作成する
                    utcs = new UniTaskCompletionSource();
                    CreateDungeonfloorNeeded();
                    CreateRoomEventNext();
                    CreateViewRoomData(_saveData.currentDungeon.CurrentPos, utcs);
                    yield return utcs.Task.ToCoroutine();
                    ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                    DisableRoomEvent(_saveData.currentDungeon.CurrentPos);
                    break;

                case QUEST.EDungeonCreateType.CreateRandamall:
                    //最初から作成する
                    utcs = new UniTaskCompletionSource();
                    CreateViewRoomData(_saveData.currentDungeon.CurrentPos, utcs);
                    yield return utcs.Task.ToCoroutine();
                    break;

                case QUEST.EDungeonCreateType.LoadingMapFree:
                    //保存したファイルを読み込む リザル

                    ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                    DisableRoomEventTeamFree();
                    free = true;
                    break;

                case QUEST.EDungeonCreateType.LoadingMap:
                    //保存したファイルを読み込む リザル

                    ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                    DisableRoomEventTeam();
                    break;

                case QUEST.EDungeonCreateType.LoadingMapSolo:
                    //保存したファイルを読み込む タイトル復帰
                    ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                    DisableRoomEventSolo();
                    break;
                case QUEST.EDungeonCreateType.LoadingMapTeamNeeded:
                    //マスター以外作成
                    utcs = new UniTaskCompletionSource();
                    CreateViewRoomData_RoomNoDestory(_saveData.currentDungeon.CurrentPos, utcs);
                    yield return utcs.Task.ToCoroutine();
                    ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                    DisableRoomEventSolo();
                    break;
                case QUEST.EDungeonCreateType.LoadingMapFreeNeeded:
                    //マスター以外作成 Free
                    utcs = new UniTaskCompletionSource();
                    CreateViewRoomData_RoomNoDestory(_saveData.currentDungeon.CurrentPos, utcs);
                    yield return utcs.Task.ToCoroutine();
                    ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                    DisableRoomEventTeamFree();
                    free = true;
                    break;
            }
            // Turn-end amulet effects run before UpdateSaveData, and the resume type is set to
            // DUNGEON before the autosave, so the saved state reflects the finished turn in the
            // dungeon.
            SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.AmuletEffect(AMULET.EEFFECT_TIMING.DUNGEON_TRUNEND);
            UpdateSaveData(ESAVETYPE.TURNEND);
            _saveData.eRESUME_TYPE = ERESUME_TYPE.DUNGEON;
            SingletonMonoBehaviour<GameManager>.Ins.AutoSave(true);

            #region ラスタンの処理
            if (_saveData.currentDungeon.CurrentLantan <= 0)
            {
                //ダンジョン終了
                LantanEvent();
            }
            else
            {
                // Otherwise the dungeon screen is restored. The reward UI is reactivated if a
                // reward screen exists, navigation is rebuilt around the room held in
                // _tmpRoomObject, and the pan button's listeners are replaced.
                if (SingletonMonoBehaviour<GameManager>.Ins.GetRewardScreen() != null)
                {
                    SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(true);
                }
                RoomData roomData = _tmpRoomObject.GetComponent<DungeonRoomManager>().RoomData;
                SetRoomNavigation(roomData, free);
                SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(true, EUIOBJ.NONE);
                DungeonScreenControl(true);
                EnableEventListerner(true);
                _bDUICameraControl = _screenBDUI.GetComponent<BDUIManager>().GetUIObject(EUIOBJ.CAMERA);


                GetButton(_bDUICameraControl.GetComponent<CAM.BDUICameraControlManager>().GetPanButtonObject()).RemoveAllAndAddListener(() => StartPanCameraControl());
                _semFlg = false; ;
                DungeonShortCut();
                CheckTutorialSub();
            }
            #endregion
            // Invoked on both lantern branches, after the save.
            _tutorialEndEvent?.Invoke();
        }

        /// <summary>
        /// Returns the first room whose Id equals the given grid position, or null if none does.
        /// Unity's Vector2 equality is approximate, so float grid coordinates still match.
        /// </summary>
        public RoomData GetRoomData(Vector2 ID)
        {
            return _DungeonRoomDatas.Find(vd => vd.Id == ID);
        }
        /// <summary>
        /// Gives every neighbour of the current room explicit controller navigation toward the
        /// current room's other neighbours, then calls SelectRoomInteractable for the current room.
        /// </summary>
        void SetRoomNavigation(RoomData CurrentRoomData, bool free = false)
        {
            foreach (ConnectRoom connect in CurrentRoomData.connectRooms)
            {
                var connectRoomData = _DungeonRoomDatas.Find(drd => drd.Id == connect.ConnectRoomid);
                SetRoomNavigation(CurrentRoomData, connectRoomData, free);
            }

            SelectRoomInteractable(CurrentRoomData);
        }

        /// <summary>
        /// Only calls SelectRoomInteractable for the room at CurrentPos and leaves existing
        /// navigation links as they are.
        /// </summary>
        public void SetCurrentRoomNavigate() {
            var CurrentRoomData = _DungeonRoomDatas.Find(drd => drd.Id == _saveData.currentDungeon.CurrentPos);
            SelectRoomInteractable(CurrentRoomData);
        }

        //個別設定のセット
        void SetRoomNavigation(RoomData CurrentRoomData, RoomData connectRoomData,bool free = false)
        {
            // Navigation is a struct, so it is copied from the neighbour's button, edited, and
            // assigned back at the end. Directions not set below keep the values the button
            // already had.
            var currentButton = GetButton(connectRoomData.RoomObj);
            Navigation navigation = currentButton.navigation;
            navigation.mode = Navigation.Mode.Explicit;
            foreach (var connect in CurrentRoomData.connectRooms)
            {
                var tmpConnectRoomData = _DungeonRoomDatas.Find(drd => drd.Id == connect.ConnectRoomid);
                var button = GetButton(tmpConnectRoomData.RoomObj);

                //現在の部屋じゃない方を登録する。
                if (connect.ConnectRoomid != connectRoomData.Id)
                {
                    if (eDIRECTION != EROOMCONNECT.NONE)
                    {
                        RoomData tmprRoomData = ReverseRoomData(eDIRECTION);
                        if (connect.ConnectRoomid == tmprRoomData.Id && free == false)
                        {
                            continue;
                        }
                    }
                    switch (connect.eROOMCONNECT)
                    {
                        case EROOMCONNECT.N:
                            navigation.selectOnUp = button;
                            break;
                        case EROOMCONNECT.E:
                            navigation.selectOnRight = button;
                            break;
                        case EROOMCONNECT.W:
                            navigation.selectOnLeft = button;
                            break;
                        case EROOMCONNECT.S:
                            navigation.selectOnDown = button;
                            break;
                    }
                }
            }
            currentButton.navigation = navigation;
        }
    }
}
