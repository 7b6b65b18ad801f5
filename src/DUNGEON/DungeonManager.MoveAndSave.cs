/*
 * Moves the player piece and the drawn rooms between grid cells, starts dungeon story cut scenes,
 * and writes the run's progress into the shared save data. Rooms are looked up in
 * _DungeonRoomDatas by Id, which is a grid position compared with Vector2 equality against
 * _saveData.currentDungeon.CurrentPos plus an offset. When the player steps, the piece is moved by
 * a fixed offset, while MoveRoom shifts the drawn rooms and the piece the opposite way so the view
 * scrolls. UpdateSaveData is the single save path, branching on ESAVETYPE for run start, floor
 * start, turn end, floor clear and game over. _saveData must be loaded by ReadSaveData before any
 * of these methods run.
 */
using COMDATA;
using CHAR;
using CUT;
using Cysharp.Threading.Tasks;
using DIFF;
using DUN;
using DUNRANK;
using EV;
using CALBETEC;
using GIMMICK;
using NAVI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Text;
using System.Linq;
using System.Linq.Expressions;
using UniRx;
using CAM;
using QUEST;
using System.Collections.Generic;
using Cysharp.Threading.Tasks.Triggers;
using Cysharp.Threading.Tasks.CompilerServices;
using System.ComponentModel.DataAnnotations;
using CALBETEC.UI;
using SHOP;
using ITEM;

namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// Maps a connection direction to a fixed screen offset and passes it to the piece manager;
        /// NONE or any other value does nothing.
        /// </summary>
        private void MoveCharaPiece(EROOMCONNECT eROOMCONNECT, bool wait = false)
        {
            // N and S are exact opposites, as are E and W, so a step followed by its reverse
            // returns the piece: (60,30) + (-60,-30) = (0,0).
            Vector2 N = new Vector2 { x = 60, y = 30 };
            Vector2 E = new Vector2 { x = 60, y = -30 };
            Vector2 W = new Vector2 { x = -60, y = 30 };
            Vector2 S = new Vector2 { x = -60, y = -30 };
            switch (eROOMCONNECT)
            {
                case EROOMCONNECT.N:
                    _dungeonCharaPieceManager.MovePiece(N, eROOMCONNECT, wait);
                    break;
                case EROOMCONNECT.E:
                    _dungeonCharaPieceManager.MovePiece(E, eROOMCONNECT, wait);
                    break;
                case EROOMCONNECT.W:
                    _dungeonCharaPieceManager.MovePiece(W, eROOMCONNECT, wait);
                    break;
                case EROOMCONNECT.S:
                    _dungeonCharaPieceManager.MovePiece(S, eROOMCONNECT, wait);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Finds the room on the opposite side of the current cell. For example, N looks up
        /// CurrentPos + RoomDataPos_S. It returns null when no room has that Id or when the
        /// direction is not one of the four.
        /// </summary>
        private RoomData ReverseRoomData(EROOMCONNECT eROOMCONNECT)
        {
            RoomData roomData = null;

            switch (eROOMCONNECT)
            {
                case EROOMCONNECT.N:
                    roomData = _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.CurrentPos + COMDATA.CommonData.RoomDataPos_S);
                    break;
                case EROOMCONNECT.E:
                    roomData = _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.CurrentPos + COMDATA.CommonData.RoomDataPos_W);
                    break;
                case EROOMCONNECT.W:
                    roomData = _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.CurrentPos + COMDATA.CommonData.RoomDataPos_E);
                    break;
                case EROOMCONNECT.S:
                    roomData = _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.CurrentPos + COMDATA.CommonData.RoomDataPos_N);
                    break;
            }
            return roomData;
        }

        /// <summary>
        /// Gives the opposite direction; any value other than N, E, W or S yields NONE.
        /// </summary>
        private EROOMCONNECT ReverseRoomDirection(EROOMCONNECT eROOMCONNECT)
        {
            EROOMCONNECT eROOM = EROOMCONNECT.NONE;

            switch (eROOMCONNECT)
            {
                case EROOMCONNECT.N:
                    eROOM = EROOMCONNECT.S;
                    break;
                case EROOMCONNECT.E:
                    eROOM = EROOMCONNECT.W;
                    break;
                case EROOMCONNECT.W:
                    eROOM = EROOMCONNECT.E;
                    break;
                case EROOMCONNECT.S:
                    eROOM = EROOMCONNECT.N;
                    break;
            }
            return eROOM;
        }
        /// <summary>
        /// Uses the negated MoveCharaPiece offsets, so a step north shifts the world by (-60,-30)
        /// while the piece moved by (60,30).
        /// </summary>
        private void MoveRoom(EROOMCONNECT eROOMCONNECT, float movespeed)
        {
            Vector2 N = new Vector2 { x = -60, y = -30 };
            Vector2 E = new Vector2 { x = -60, y = 30 };
            Vector2 W = new Vector2 { x = 60, y = -30 };
            Vector2 S = new Vector2 { x = 60, y = 30 };


            foreach (RoomData roomData in _DungeonRoomDatas)
            {
                // Only rooms flagged for drawing are shifted; undrawn rooms keep their old screen
                // position.
                if (roomData.DrawFlag)
                {
                    switch (eROOMCONNECT)
                    {
                        case EROOMCONNECT.N:
                            roomData.RoomObj.gameObject.GetComponent<DungeonRoomManager>().MoveRoom(N, movespeed);
                            break;
                        case EROOMCONNECT.E:
                            roomData.RoomObj.gameObject.GetComponent<DungeonRoomManager>().MoveRoom(E, movespeed);
                            break;
                        case EROOMCONNECT.W:
                            roomData.RoomObj.gameObject.GetComponent<DungeonRoomManager>().MoveRoom(W, movespeed);
                            break;
                        case EROOMCONNECT.S:
                            roomData.RoomObj.gameObject.GetComponent<DungeonRoomManager>().MoveRoom(S, movespeed);
                            break;
                    }
                }
            }
            // The piece gets the same offset as the rooms, so it keeps its place relative to them.
            switch (eROOMCONNECT)
            {
                case EROOMCONNECT.N:
                    _dungeonCharaPieceManager.MovePieceRoom(N, movespeed);
                    break;
                case EROOMCONNECT.E:
                    _dungeonCharaPieceManager.MovePieceRoom(E, movespeed);
                    break;
                case EROOMCONNECT.W:
                    _dungeonCharaPieceManager.MovePieceRoom(W, movespeed);
                    break;
                case EROOMCONNECT.S:
                    _dungeonCharaPieceManager.MovePieceRoom(S, movespeed);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Walks the story sequences in master order and opens the first one that qualifies,
        /// returning true; it returns false when none do. A sequence qualifies when its address is
        /// Dungeon, its quest is QS_NONE or the current quest, its cut is not yet in eCLREARCUTIDs,
        /// and every condition passes.
        /// </summary>
        private bool EventScence()
        {
            foreach (SSEQ.StorySeq ss in SingletonMonoBehaviour<GameManager>.Ins.storySeqMaster.STORYSEQS)
            {
                if (ss.eADDRES == CUT.EADDRES.Dungeon)
                {
                    //イベント発生条件
                    if (ss.QUESTID == EQUESTID.QS_NONE || _quest.ID == ss.QUESTID)
                    {
                        //シーンをみていない
                        if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(ec => ec == ss.eCUTID) == -1)
                        {
                            // fCON starts true and any failing condition sets it false. The loop
                            // does not stop early, so later conditions are still checked but
                            // cannot restore true. A null CONDITIONs list counts as no conditions.
                            bool fCON = true;
                            if (ss.CONDITIONs != null)
                            {
                                foreach (SSEQ.StoryCondition condition in ss.CONDITIONs)
                                {
                                    switch (condition.eCONDITION)
                                    {
                                        // Fails unless condition.eCUTID was already seen. When a
                                        // character is named, it also fails if IsCLEARCUT reports
                                        // the sequence's own cut, or if the main character differs
                                        // from the named one.
                                        case SSEQ.ECONDITION_TYPE.CUTID:
                                            //シーンを見たかどうか
                                            if (_saveData.archiverecord.eCLREARCUTIDs.Count(ec => ec == condition.eCUTID) == 0)
                                            {
                                                fCON = false;
                                            }
                                            //シーンキャラの条件
                                            if (condition.eCHARAID != CHAR.ECHARAID.CH_None)
                                            {
                                                if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(ss.eCUTID)) { fCON = false; }

                                                //保存データからprefabを取得する
                                                if (condition.eCHARAID != _saveData.GetMainCharaData().PlayerData.eCHARAID)
                                                {
                                                    fCON = false;
                                                }
                                            }
                                            break;
                                        // Fails if any playable character has no memoryLacrymas;
                                        // an empty PlayableCharacters list passes.
                                        case SSEQ.ECONDITION_TYPE.ALLBOOK:
                                            foreach (CHAR.CharaData chara in _saveData.PlayableCharacters)
                                            {
                                                if (chara.PlayerData.memoryLacrymas.Count == 0) { fCON = false; }
                                            }
                                            break;
                                        case SSEQ.ECONDITION_TYPE.QUEST:

                                            // Without a character, any clear record for the quest
                                            // suffices. With one, the record must match both the
                                            // quest and that character.
                                            if (condition.eCHARAID == ECHARAID.CH_None)
                                            {
                                                if (_saveData.archiverecord.clearInfoDatas.Count(cq => cq.eQUESTID == condition.eQUEST) == 0)
                                                {
                                                    fCON = false;
                                                }
                                            }
                                            else
                                            {
                                                //指定キャラでの指定のクエスト
                                                if (_saveData.archiverecord.clearInfoDatas.Count(cq => cq.eQUESTID == condition.eQUEST && cq.eCHARAID == condition.eCHARAID) == 0)
                                                {
                                                    fCON = false;
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                            // The end event runs its listeners in the order added: first the
                            // cameras are reset, then ReCheckStoryCut is called, which lets
                            // further scenes chain after this one.
                            if (fCON)
                            {
                                CutSceneManager_in c1 = new CutSceneManager_in();
                                c1.eCUTID1 = ss.eCUTID;
                                c1.eADDRES = EADDRES.Dungeon;
                                UnityEvent endEvent = new UnityEvent();
                                endEvent.AddListener(() =>
                                {
                                    CameraInit();
                                });
                                endEvent.AddListener(() =>
                                {
                                    ReCheckStoryCut();
                                });
                                c1.EndEvent = endEvent;
                                SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(c1);

                                //シーン見たことを記録する
                                ACH.UpdateArchiveRecordData_in archiveRecordData_In = new ACH.UpdateArchiveRecordData_in();
                                archiveRecordData_In.eCONDITION = ACH.ECONDITION.STORY_RECODE;
                                archiveRecordData_In.sTORYID = ss.ID;
                                _saveData.archiverecord.UpdateArchiveRecordData(archiveRecordData_In);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks thirteen offsets around the current cell and logs each one that has no room; it
        /// draws nothing and changes no state.
        /// </summary>
        private void CreateRoom2block()
        {
            //表示範囲
            List<Vector2> VIEWS = new List<Vector2>();
            VIEWS.Add(new Vector2 { x = 0, y = 0 });
            VIEWS.Add(new Vector2 { x = 60, y = 30 });
            VIEWS.Add(new Vector2 { x = 120, y = 60 });
            VIEWS.Add(new Vector2 { x = 120, y = 0 });
            VIEWS.Add(new Vector2 { x = 60, y = -30 });
            VIEWS.Add(new Vector2 { x = 120, y = -60 });
            VIEWS.Add(new Vector2 { x = 0, y = -60 });
            VIEWS.Add(new Vector2 { x = -60, y = -30 });
            VIEWS.Add(new Vector2 { x = -120, y = -30 });
            VIEWS.Add(new Vector2 { x = -120, y = 0 });
            VIEWS.Add(new Vector2 { x = -60, y = 30 });
            VIEWS.Add(new Vector2 { x = -120, y = 60 });
            VIEWS.Add(new Vector2 { x = 0, y = 60 });

            //現在いるところからの距離を取得
            VIEWS.ForEach(rp =>
            {
                Vector2 cpos = new Vector2();
                // Example: CurrentPos (60,30) plus offset (60,-30) looks up the room with Id
                // (120,0).
                cpos = _saveData.currentDungeon.CurrentPos + rp;

                RoomData roomcheckData = _DungeonRoomDatas.Find(drd => drd.Id == cpos);
                //データの部屋があるか
                if (roomcheckData == null)
                {
                    Debug.Log("部屋が存在しないので描画しない");
                }
            });
        }

        /// <summary>
        /// 状況に応じたセーブデータの更新
        /// </summary>
        public void UpdateSaveData(ESAVETYPE eSAVETYPE, Vector2? StartPos = null)
        {
            // data is used only by the FLOORCLER and GAMEOVER branches.
            DungeonData data = null;
            switch (eSAVETYPE)
            {
                // Run start: sets the resume type, drops earlier per-floor snapshots and creates
                // fresh temp quest data. The difficulty is found in the master by
                // _dungeonManager_In.eDEFFID and becomes null if no entry matches.
                case ESAVETYPE.DUNGEONSTART:
                    _saveData.eRESUME_TYPE = ERESUME_TYPE.DUNGEON;
                    _saveData.CleraDungeonDatas.Clear();
                    _saveData.tmpQuestData = new TempQuestData();
                    _saveData.tmpQuestData.Initialize();
                    _saveData.tmpQuestData.Difficulty = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == _dungeonManager_In.eDEFFID);
                    _saveData.tmpQuestData.eDEFFID = _dungeonManager_In.eDEFFID;

                    Debug.Log(" UpdateSaveData => 難易度:" + _dungeonManager_In.eDEFFID.ToString());

                    // The seed is the current millisecond, so it lies between 0 and 999. It is
                    // stored in tmpQuestData and passed to FTDRandom.SetSeed.
                    _saveData.tmpQuestData.RandomSeed = (int)System.DateTime.Now.Millisecond;
                    Debug.Log("GetRanDomPlayerPos Random.Range  Seed値" + _saveData.tmpQuestData.RandomSeed.ToString());
                    FTDRandom.SetSeed(_saveData.tmpQuestData.RandomSeed);

                    // Clears the scene object reference held by each equipped amulet.
                    foreach (AmuletData amulet in _saveData.currentAmulet)
                    {
                        amulet.AmuletObject = null;
                    }
                    // Every party character's ID is recorded in MUGEN_CHARA_LISTs, whatever the
                    // quest type.
                    foreach (CharaData chara in _saveData.charaDatas)
                    {
                        _saveData.tmpQuestData.MUGEN_CHARA_LISTs.Add(chara.PlayerData.eCHARAID);
                    }
                    // Snapshots the cumulative play time. SaveEntryData runs last, after the temp
                    // quest data is filled in.
                    _saveData.tmpQuestData.PlayStartTime = _saveData.archiverecord.PlyaTime;
                    SaveEntryData();
                    break;
                // Resume cases rebuild nothing here; RESUME_FLOORSTART only logs the difficulty.
                case ESAVETYPE.RESUME_DUNGEONSTART:
                    break;
                case ESAVETYPE.RESUME_FLOORSTART:
                    Debug.Log(" UpdateSaveData => 難易度:" + _dungeonManager_In.eDEFFID.ToString());
                    break;
                case ESAVETYPE.FLOORSTART:
                    // Replaces currentDungeon with a new object; InitDungeonPint has to come after
                    // this so it fills the new object's points.
                    _saveData.currentDungeon = new DungeonData();
                    InitDungeonPint();
                    _saveData.currentDungeon.QuestDetails = this.CurrentQuestDetails;
                    _saveData.currentDungeon.eDUNGEONID = eDUNGEONID;
                    _saveData.DungeonFlg = true;
                    // Assigns the _DungeonRoomDatas list itself rather than a copy, so later room
                    // changes show in the save.
                    _saveData.currentDungeon.RoomDatas = _DungeonRoomDatas;
                    _saveData.currentDungeon.CurrentFloor = _currentFloor;
                    _saveData.currentDungeon.StepCount = 0;
                    _saveData.currentDungeon.qUESTID = eQUESTID;
                    _saveData.currentDungeon.eQUESTTYPE = _quest.eQUESTTYPE;
                    // A null StartPos puts the player at the origin (0,0).
                    if (StartPos == null)
                    {
                        _saveData.currentDungeon.CurrentPos = new Vector2(0, 0);
                    }
                    else
                    {
                        _saveData.currentDungeon.CurrentPos = StartPos.Value;
                    }
                    _saveData.currentDungeon.HistoryPos.Clear();
                    _saveData.currentDungeon.TrailPos.Clear();
                    _saveData.currentDungeon.eROOMTYPEs.Clear();
                    // History starts with the start cell, so after n TURNEND calls it holds n+1
                    // entries.
                    _saveData.currentDungeon.HistoryPos.Add(_saveData.currentDungeon.CurrentPos);
                    _saveData.currentDungeon.eROOMCONNECT = EROOMCONNECT.NONE;
                    _saveData.currentDungeon.eDEFFID = _dungeonManager_In.eDEFFID;
                    //遷移したフロアのデータを追加する。
                    QuestEntryData qed = new QuestEntryData();
                    qed.ID = _quest.ID;
                    qed.eDEFFID = _dungeonManager_In.eDEFFID;
                    qed.TalkSkip = _dungeonManager_In.talkSkipFlg;
                    FloorData fd = new FloorData();
                    fd.FloorNum = _currentFloor;
                    fd.mapindex = _mapIndex;
                    qed.floorDatas.Add(fd);

                    SingletonMonoBehaviour<QuestEntryDataManager>.Ins.SetQuestEntryData(qed);
                    break;
                case ESAVETYPE.FLOOR_START_NEXT_FLOOR:
                    // Same reset as FLOORSTART, except that no QuestEntryData is registered.
                    _saveData.currentDungeon = new DungeonData();
                    InitDungeonPint();
                    _saveData.currentDungeon.QuestDetails = this.CurrentQuestDetails;
                    _saveData.currentDungeon.eDUNGEONID = eDUNGEONID;
                    _saveData.DungeonFlg = true;
                    _saveData.currentDungeon.RoomDatas = _DungeonRoomDatas;
                    _saveData.currentDungeon.CurrentFloor = _currentFloor;
                    _saveData.currentDungeon.StepCount = 0;
                    _saveData.currentDungeon.qUESTID = eQUESTID;
                    _saveData.currentDungeon.eQUESTTYPE = _quest.eQUESTTYPE;
                    if (StartPos == null)
                    {
                        _saveData.currentDungeon.CurrentPos = new Vector2(0, 0);
                    }
                    else
                    {
                        _saveData.currentDungeon.CurrentPos = StartPos.Value;
                    }
                    _saveData.currentDungeon.HistoryPos.Clear();
                    _saveData.currentDungeon.TrailPos.Clear();
                    _saveData.currentDungeon.eROOMTYPEs.Clear();
                    _saveData.currentDungeon.HistoryPos.Add(_saveData.currentDungeon.CurrentPos);
                    _saveData.currentDungeon.eROOMCONNECT = EROOMCONNECT.NONE;
                    _saveData.currentDungeon.eDEFFID = _dungeonManager_In.eDEFFID;
                    break;
                case ESAVETYPE.TURNEND:
                    // Turn end: applies the new position if one is given, then copies floor, step
                    // count and rooms, and appends the room type, direction and position.
                    Debug.Log("TURNEND CurrentPos : " + _saveData.currentDungeon.CurrentPos.ToString());
                    if (StartPos != null)
                    {
                        _saveData.currentDungeon.CurrentPos = StartPos.Value;
                    }
                    _saveData.currentDungeon.CurrentFloor = _currentFloor;
                    _saveData.currentDungeon.StepCount = _currentPlayerSteps;
                    _saveData.currentDungeon.RoomDatas = _DungeonRoomDatas;
                    _saveData.currentDungeon.eROOMTYPEs.Add(_currenteROOMTYPE);
                    _saveData.currentDungeon.eDIRECTION = eDIRECTION;
                    _saveData.currentDungeon.HistoryPos.Add(_saveData.currentDungeon.CurrentPos);
                    //通過ログにいなかったら
                    if (_saveData.currentDungeon.TrailPos.Count(tpos => tpos == _saveData.currentDungeon.CurrentPos) == 0)
                    {
                        _saveData.currentDungeon.TrailPos.Add(_saveData.currentDungeon.CurrentPos);
                    }
                    // Each turn adds one step point before the room-event points.
                    _saveData.DPCountAdd(EGUNGEONPOINTID.DR_STEP_DUNGEON, 1);
                    RoomEventDPcount();
                    _saveData.currentDungeon.ProhibitConsecutive = _prohibitConsecutive;
                    break;

                case ESAVETYPE.FLOORCLER:
                    // The traverse point is added before the snapshot, so the snapshot includes
                    // it.
                    _saveData.DPCountAdd(EGUNGEONPOINTID.DR_TRAVERSE_LEVEL, 1);

                    data = new DungeonData();
                    // The snapshot is a new list holding the same elements as the current points.
                    data.dPoints = new List<DPointCountr>(_saveData.currentDungeon.dPoints);
                    _saveData.CleraDungeonDatas.Add(data);
                    break;
                case ESAVETYPE.GAMEOVER:
                    // A game over takes the same snapshot but adds no traverse point.
                    data = new DungeonData();
                    data.dPoints = new List<DPointCountr>(_saveData.currentDungeon.dPoints);
                    _saveData.CleraDungeonDatas.Add(data);
                    break;
            }
        }
        

        /// <summary>
        /// 難易度　探索値の記録
        /// </summary>
        private void SaveEntryData()
        {
            // Builds an entry record for the current quest and difficulty, then puts it in place
            // of any existing record with the same quest and character.
            EntryDungeonData entryDungeonData = new EntryDungeonData();

            entryDungeonData.qUESTID = _quest.ID;
            entryDungeonData.eDEFFID = _dungeonManager_In.eDEFFID;

            switch (_quest.eQUESTTYPE)
            {
                // For SOLO and MUGEN, eCHARAID is overwritten on each pass, so the last character
                // in charaDatas is kept. Each character gets a book entry without a book UID, and
                // the equipped amulet IDs are listed.
                case QUEST.EQUESTTYPE.SOLO:
                case QUEST.EQUESTTYPE.MUGEN:
                    //プレイヤー情報
                    foreach (CharaData chara in _saveData.charaDatas)
                    {
                        entryDungeonData.eCHARAID = chara.PlayerData.eCHARAID;
                        BookSelectData bookSelectData = new BookSelectData();
                        bookSelectData.eCHARAID = chara.PlayerData.eCHARAID;
                        entryDungeonData.bookSelectDatas.Add(bookSelectData);
                    }
                    //編成アミュレット
                    foreach (AmuletData amuletData in _saveData.currentAmulet)
                    {
                        entryDungeonData.eAMULETIDs.Add(amuletData.eAMULETID);
                    }
                    break;
                case QUEST.EQUESTTYPE.MULTI:
                    // MULTI records no character, and each book entry carries the UID of that
                    // character's current lacryma.
                    entryDungeonData.eCHARAID = ECHARAID.CH_None;
                    foreach (CharaData chara in _saveData.charaDatas)
                    {
                        BookSelectData bookSelectData = new BookSelectData();
                        bookSelectData.eCHARAID = chara.PlayerData.eCHARAID;
                        bookSelectData.BookUID = chara.PlayerData.currentLacryma.UID;
                        entryDungeonData.bookSelectDatas.Add(bookSelectData);

                    }
                    break;
            }
            // The key is quest ID plus eCHARAID. Because MULTI uses CH_None, there is one MULTI
            // record per quest. Other quest types leave eCHARAID at EntryDungeonData's default.
            int i = _saveData.EntryDungeonDatas.FindIndex(
                (ed) => ed.qUESTID == _quest.ID && ed.eCHARAID == entryDungeonData.eCHARAID
            );
            if (i == -1)
            {
                _saveData.EntryDungeonDatas.Add(entryDungeonData);
            }
            else
            {
                // A replaced record moves to the end of the list.
                _saveData.EntryDungeonDatas.RemoveAt(i);
                _saveData.EntryDungeonDatas.Add(entryDungeonData);
            }
        }

        /// <summary>
        /// 難易度　探索値の記録
        /// </summary>
        private void RoomEventDPcount()
        {
            // Adds kill points for the room just finished; room types other than the three listed
            // add nothing.
            switch (_currenteROOMTYPE)
            {
                case EV.EROOMTYPE.ENEMY:
                    _saveData.DPCountAdd(EGUNGEONPOINTID.DR_KILL_ENEMY, 1);
                    break;
                case EV.EROOMTYPE.ENEMY_ELITE:  //__1【ボスシナリオ】
                    _saveData.DPCountAdd(EGUNGEONPOINTID.DR_KILL_ELITE_ENEMY, 1);
                    break;
                case EV.EROOMTYPE.RANDOM:
                    // A random room counts as an elite kill only when its battle was won, and
                    // clearing the flag stops the same win from counting again next turn.
                    if (_randomBattleDefeat)
                    {
                        _saveData.DPCountAdd(EGUNGEONPOINTID.DR_KILL_ELITE_ENEMY, 1);
                        _randomBattleDefeat = false;
                    }
                    break;
            }
        }


        /// <summary>
        /// Turns off the ProCamera2D follow and zoom-to-fit components on both cameras and applies
        /// the fixed dungeon sizes. Only the main camera is moved, to the configured offset. It
        /// runs as the end event of story cut scenes.
        /// </summary>
        private void CameraInit()
        {
            _mainCameraObject.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DZoomToFitTargets>().enabled = false;
            _mainCameraObject.transform.position = _systemVariableMaster.MainCameraPrm.CameraPosOffset;
            _mainCameraObject.gameObject.GetComponent<Camera>().orthographicSize = _systemVariableMaster.MainCameraPrm.DungeonCameraSize;
            _mainCameraObject.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().enabled = false;

            _uiCameraObject.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DZoomToFitTargets>().enabled = false;
            _uiCameraObject.gameObject.GetComponent<Camera>().orthographicSize = _systemVariableMaster.UICameraPrm.DungeonCameraSize;
            _uiCameraObject.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().enabled = false;
        }


        /// <summary>
        /// Caches the save data, its character list and its options; every method reading _saveData
        /// depends on this having run.
        /// </summary>
        private void ReadSaveData()
        {
            _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            _playerDatas = _saveData.charaDatas;
            _optionData = _saveData.optionData;
        }

        public ShopData DummyShopItemCreate()
        {
            // Expects a room at CurrentPos that carries a DungeonRoomManager, and asks that room
            // to build its shop data.
            return _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.CurrentPos).RoomObj.GetComponent<DungeonRoomManager>().CreateShop();
        }

        /// <summary>
        /// Rebuilds the point counters: one per rank table, in master order.
        /// </summary>
        private void InitDungeonPint()
        {
            _saveData.currentDungeon.dPoints.Clear();
            foreach (DPointTable dPointTable in SingletonMonoBehaviour<GameManager>.Ins.dungeonRankTableMaster.dPointTables)
            {
                _saveData.currentDungeon.dPoints.Add(dPointTable.DCounterInit(dPointTable));
            }
        }

        /// <summary>
        /// Returns one button per connection, in the order of connectRooms; each connected Id must
        /// have a room in _DungeonRoomDatas.
        /// </summary>
        private List<Button> GetRoombuttonList(List<ConnectRoom> connectRooms)
        {
            List<Button> _buttons = new List<Button>();
            foreach (ConnectRoom conne in connectRooms)
            {
                Button button = _DungeonRoomDatas.Find(
                        drd =>
                        drd.Id == conne.ConnectRoomid)
                    .RoomObj.GetComponent<DungeonRoomManager>().GetButton();

                _buttons.Add(button);
            }
            return _buttons;
        }

        private List<GameObject> GetRoomObjes(List<ConnectRoom> connectRooms)
        {
            List<GameObject> objes = new List<GameObject>();
            // The way back is the reverse of the last move. For example, eDIRECTION N gives S, and
            // S is then left out.
            EROOMCONNECT preeROOMCONNECT = ReverseRoomDirection(eDIRECTION);
            // Results come in the fixed order W, N, S, E, skipping directions with no connection.
            GameObject goroom = GetroomObj(connectRooms, EROOMCONNECT.W, preeROOMCONNECT);
            if (goroom != null) { objes.Add(goroom); }

            goroom = GetroomObj(connectRooms, EROOMCONNECT.N, preeROOMCONNECT);
            if (goroom != null) { objes.Add(goroom); }
            goroom = GetroomObj(connectRooms, EROOMCONNECT.S, preeROOMCONNECT);
            if (goroom != null) { objes.Add(goroom); }
            goroom = GetroomObj(connectRooms, EROOMCONNECT.E, preeROOMCONNECT);
            if (goroom != null) { objes.Add(goroom); }
            return objes;
        }


        /// <summary>
        /// Returns the room object for the connection in the given direction, or null when there is
        /// no such connection or it leads back to the previous room.
        /// </summary>
        private GameObject GetroomObj(List<ConnectRoom> connectRooms, EROOMCONNECT eROOMCONNECT, EROOMCONNECT PreeROOMCONNECT)
        {
            GameObject go = null;
            if (connectRooms.FindIndex(cr => cr.eROOMCONNECT == eROOMCONNECT) != -1)
            {
                //前の部屋の方向じゃないはず
                if (connectRooms.Find(cr => cr.eROOMCONNECT == eROOMCONNECT).eROOMCONNECT != PreeROOMCONNECT)
                {
                    go = _DungeonRoomDatas.Find(
                            drd =>
                            drd.Id == connectRooms.Find(cr => cr.eROOMCONNECT == eROOMCONNECT).ConnectRoomid
                            ).RoomObj;
                }
            }
            return go;
        }

        private void PreRootDirection(EROOMCONNECT eROOMCONNECT)
        {
            // Every branch is empty, so calling this changes nothing.
            switch (eROOMCONNECT)
            {
                case EROOMCONNECT.N:
                    break;
                case EROOMCONNECT.E:
                    break;
                case EROOMCONNECT.W:
                    break;
                case EROOMCONNECT.S:
                    break;
            }
        }

        private Button GetButton(GameObject obj)
        {
            // Prefers a Button on the object itself and otherwise falls back to the first Button
            // found in its children, which can be null.
            if (obj.GetComponent<Button>() != null)
            {
                return obj.GetComponent<Button>();
            }
            else
            {
                return obj.GetComponentInChildren<Button>();
            }
        }

        private Button GetObjButton(RoomData roomData)
        {
            // Returns the first Button in the room object or its children.
            return roomData.RoomObj.GetComponentInChildren<Button>();
        }

        /// <summary>
        /// ダンジョンショートカットの設定
        /// </summary>
        public void DungeonShortCut()
        {
            // Rebuilds the shortcut console. It clears it, adds help, puts camera pan at bottom
            // left and, only when an amulet is equipped, the navigation shortcut at top left. It
            // then rebinds the navigation button and forces the option button on.
            Debug.Log("---DungeonShortCut通過");
            // Fetches the save data again from GameManager instead of using the cached _saveData.
            SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            // Clearing first drops shortcuts left from a previous screen layout.
            ShortCutUIManager.Ins.ClearShortCut();

            //ヘルプ
            SingletonMonoBehaviour<BDUIManager>.Ins.CreateHelpShortCut();


            /*カメラPan*/
            ShortCutUIManager.Ins.SetConsole(
                _bDUICameraControl.GetComponent<BDUICameraControlManager>().GetPanButtonObject(),
                ESHORTCUTLAYOUT.BOTTOM_L,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_CAMERAPAN.ToString()),
                false,
                false,
                "",
                false,
                false,
                false,
                1f,
            new UnityAction(() =>
            {
                StartPanCameraControl();
            }),
            false,
            false);

            /*ナビメニュー開*/
            if (saveData.currentAmulet.Count != 0)
            {
                // The navigation shortcut is registered only when at least one amulet is equipped.
                ShortCutUIManager.Ins.SetConsole(
                _bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject(),
                ESHORTCUTLAYOUT.TOP_L,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DETAIL.ToString()),
                false,
                false,
                "",
                false,
                false,
                false,
                1f,
                new UnityAction(() =>
                {
                    OpenBDUINavigate(-1);
                }),
                false,
                false);
            }

            // The button's click handling is replaced by the open-navigation action even when no
            // shortcut was registered above, so a click still works without amulets.
            GetButton(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject()).RemoveAllAndAddListener(new UnityAction(() =>
            {
                OpenBDUINavigate(-1);
            }));
            // Forces the option button into its on state after the shortcut layout is built.
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
        }
    }
}
