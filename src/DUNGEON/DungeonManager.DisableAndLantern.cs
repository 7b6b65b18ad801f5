/*
 * Updates the dungeon map after the party moves, then starts the cut scene that closes a floor.
 * The DisableRoomEvent variants read eDIRECTION, the saved position and start direction in
 * _saveData.currentDungeon, and the room list _DungeonRoomDatas. They switch room glow effects,
 * click listeners and CanvasGroup input so only the intended next rooms respond.
 * SelectRoomInteractable then moves UI focus to a sensible next room. LantanEvent clears any open
 * reward screen and dispatches by quest type to a SOLO, MULTI or MUGEN routine, which builds a
 * CutSceneManager_in whose end event runs the follow-up step.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using QUEST;
using EV;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// Free-movement team variant: clears the event of the room just crossed, then moves input
        /// and glow from the moved-from room's neighbours to the crossed room's neighbours. Does
        /// nothing when eDIRECTION is NONE.
        /// </summary>
        void DisableRoomEventTeamFree()
        {
            if (eDIRECTION == EROOMCONNECT.NONE)
            {
                return;
            }
            RoomData MovedRoom = ReverseRoomData(eDIRECTION);//今いる部屋
            RoomData StartDirRoom = ReverseRoomData(_saveData.currentDungeon.eROOMCONNECT);;
            //　すでに移動済みの部屋データを取得
            RoomData CrossedRoom = _DungeonRoomDatas.Find(rd => rd.Id == _saveData.currentDungeon.CurrentPos);
            CrossedRoom.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();
            // The crossed room's data type is set to NONE here, while the moved room's visual is
            // updated through its manager below; the two rooms are updated by different means.
            CrossedRoom.eROOMTYPE = EROOMTYPE.NONE;
            // すでに移動済みの部屋のイベントを更新
            MovedRoom.RoomObj.GetComponent<DungeonRoomManager>().UpdateRoomEvent(EROOMTYPE.NONE);
            // The room at CurrentPos is skipped so it keeps its input while the other neighbours
            // of the moved room are shut off.
            foreach (var connect in MovedRoom.connectRooms)
            {
                if (_saveData.currentDungeon.CurrentPos != connect.ConnectRoomid)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    cRoomData.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().interactable = false;
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = false;               
                }
            }
            // 通過中部屋
            foreach (var connect in CrossedRoom.connectRooms)
            {
                RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                cRoomData.RoomObj.GetComponent<DungeonRoomManager>().OpenRoomFx();
                cRoomData.RoomObj.GetComponent<CanvasGroup>().interactable = true;
                cRoomData.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }

            var EBeforeDirCon = eDIRECTION;
            var EStartDirCon = _saveData.currentDungeon.eROOMCONNECT;
        }

        /// <summary>
        /// Team variant: closes the room moved through and its other neighbours, highlights the
        /// crossed room's exits, and, if one exit holds an event room, closes every other exit.
        /// Every connected id is expected to be present in _DungeonRoomDatas, because each Find
        /// result is used directly.
        /// </summary>
        void DisableRoomEventTeam()
        {
            if (eDIRECTION == EROOMCONNECT.NONE)
            {
                return;
            }
            RoomData MovedRoom = ReverseRoomData(eDIRECTION);//今いる部屋
            MovedRoom.RoomObj.GetComponent<CanvasGroup>().interactable = false;
            MovedRoom.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            RoomData StartDirRoom = ReverseRoomData(_saveData.currentDungeon.eROOMCONNECT);
            // PreCloseRoom marks the room as about to close rather than closing it;
            // DisableRoomEventSolo later looks for the PRECLOSE condition on neighbours.
            MovedRoom.RoomObj.GetComponent<DungeonRoomManager>().PreCloseRoom();

            foreach (var connect in MovedRoom.connectRooms)
            {
                if (_saveData.currentDungeon.CurrentPos != connect.ConnectRoomid)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    cRoomData.RoomObj.GetComponent<DungeonRoomManager>().CloseRoom();
                    SingletonMonoBehaviour<UtilityManager>.Ins.DisableEventListener(cRoomData.RoomObj);
                    // RemoveAllListeners removes only listeners added at runtime; the
                    // UtilityManager call handles the room object's other event listeners.
                    cRoomData.RoomObj.GetComponent<Button>().onClick.RemoveAllListeners();
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().interactable = false;
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
                }

                // This block does not use the loop variable, so it repeats the same closing of
                // StartDirRoom on every pass. It runs only when the party did not move in the
                // saved start direction.
                if (eDIRECTION != _saveData.currentDungeon.eROOMCONNECT && StartDirRoom != null)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == StartDirRoom.Id);
                    cRoomData.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();
                    cRoomData.RoomObj.GetComponent<DungeonRoomManager>().PreCloseRoom();
                    SingletonMonoBehaviour<UtilityManager>.Ins.DisableEventListener(cRoomData.RoomObj);
                    cRoomData.RoomObj.GetComponent<Button>().onClick.RemoveAllListeners();
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().interactable = false;
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
                }
            }

            RoomData crossRoomData = _DungeonRoomDatas.Find(rd => rd.Id == _saveData.currentDungeon.CurrentPos);
            crossRoomData.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();

            // Neighbours of the crossed room glow unless they are the room just left or the room
            // in the saved start direction.
            foreach (var connect in crossRoomData.connectRooms)
            {
                if (MovedRoom.Id != connect.ConnectRoomid)
                {
                    if (StartDirRoom == null || StartDirRoom.Id != connect.ConnectRoomid)
                    {
                        RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                        cRoomData.RoomObj.GetComponent<DungeonRoomManager>().OpenRoomFx();
                    }
                }
            }

            // When the move follows the saved start direction, DisableRootDirection receives that
            // direction and the moved room's drawing position.
            if (eDIRECTION == _saveData.currentDungeon.eROOMCONNECT)
            {
                DisableRootDirection(eDIRECTION, MovedRoom.DrawPos);
            }

            RoomData currentRoom = _DungeonRoomDatas.Find(rd => rd.Id == _saveData.currentDungeon.CurrentPos);
            Vector2 SelectROOMID = Vector2.zero;

            foreach (var connect in currentRoom.connectRooms)
            {
                RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                // Event rooms are those whose enum value lies between TREASOUR and BOSS_BATTLE
                // inclusive. If several neighbours qualify, the last one in connectRooms order
                // wins because the loop does not break. For example, with neighbours typed NONE,
                // TREASOUR and BOSS_BATTLE, the BOSS_BATTLE room is kept.
                if ((int)EROOMTYPE.TREASOUR <= (int)cRoomData.eROOMTYPE && (int)cRoomData.eROOMTYPE <= (int)EROOMTYPE.BOSS_BATTLE)
                {
                    SelectROOMID = cRoomData.Id;
                }
            }
            // Vector2.zero stands for "no event room found", so a matching room whose Id is the
            // zero vector also leaves all exits open.
            if (SelectROOMID != Vector2.zero)
            {
                foreach (var connect in currentRoom.connectRooms)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    if (cRoomData.Id != SelectROOMID)
                    {
                        cRoomData.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();
                        cRoomData.RoomObj.GetComponent<DungeonRoomManager>().PreCloseRoom();
                        SingletonMonoBehaviour<UtilityManager>.Ins.DisableEventListener(cRoomData.RoomObj);
                        cRoomData.RoomObj.GetComponent<Button>().onClick.RemoveAllListeners();
                        cRoomData.RoomObj.GetComponent<CanvasGroup>().interactable = false;
                        cRoomData.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
                    }
                }
            }
        }

        /// <summary>
        /// Solo variant: re-rolls pending neighbour events, then moves input and glow from the
        /// moved-from room's neighbours to the crossed room's neighbours. Returns early when
        /// eDIRECTION is NONE.
        /// </summary>
        void DisableRoomEventSolo()
        {
            if (eDIRECTION == EROOMCONNECT.NONE)
            {
                return;
            }
            RoomData MovedRoom = ReverseRoomData(eDIRECTION);//今いる部屋
            MovedRoom.RoomObj.GetComponent<CanvasGroup>().interactable = false;
            MovedRoom.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            RoomData StartDirRoom = ReverseRoomData(_saveData.currentDungeon.eROOMCONNECT);
            MovedRoom.RoomObj.GetComponent<DungeonRoomManager>().PreCloseRoom();
            RoomData crossRoomData = _DungeonRoomDatas.Find(rd => rd.Id == _saveData.currentDungeon.CurrentPos);
            crossRoomData.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();

            // Neighbours still in the PRECLOSE state get a fresh random event from ReRoomUpdate
            // before the pre-close is stopped. Rooms without an object are skipped.
            foreach (var connect in MovedRoom.connectRooms)
            {
                if (connect.ConnectRoomid != MovedRoom.Id)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    if (cRoomData.RoomObj != null)
                    {
                        if (cRoomData.RoomObj.GetComponent<DungeonRoomManager>().GetRoomCondition() == EROOM_CONDITION.PRECLOSE)
                        {
                            ReRoomUpdate(cRoomData);
                            cRoomData.RoomObj.GetComponent<DungeonRoomManager>().StopPreCloseRoom();
                        }

                    }
                }
            }

            // Neighbours of the moved room other than the current position lose input. The next
            // loop runs afterwards, so a room shared with the crossed room's neighbours ends up
            // enabled again.
            foreach (var connect in MovedRoom.connectRooms)
            {
                if (_saveData.currentDungeon.CurrentPos != connect.ConnectRoomid)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    cRoomData.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().interactable = false;
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
                }
            }

            // Every exit of the crossed room except the one leading back is made glowing and
            // clickable.
            foreach (var connect in crossRoomData.connectRooms)
            {
                if (MovedRoom.Id != connect.ConnectRoomid)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    cRoomData.RoomObj.GetComponent<DungeonRoomManager>().OpenRoomFx();
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().interactable = true;
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
                }
            }

            var EBeforeDirCon = eDIRECTION;
            var EStartDirCon = _saveData.currentDungeon.eROOMCONNECT;
        }

        /// <summary>
        /// Replaces a room's event with a random one from the first FLOOR_CNVs entry whose
        /// eROOMTYPE equals the room's current type. With no such entry, or an entry with an empty
        /// roomEvents list, the room is left unchanged.
        /// </summary>
        private void ReRoomUpdate(RoomData UpdateRoom)
        {
            var CurrentMassterFloorData = _quest.FLOOR_CNVs.Find(fc => fc.eROOMTYPE == UpdateRoom.eROOMTYPE);

            if (CurrentMassterFloorData == null || CurrentMassterFloorData.roomEvents.Count == 0)
            {
                return;
            }
            // The index comes from FTDRandom.Range(0, Count) and is used to read roomEvents
            // directly, so it must fall inside the list. For example, with three events, index 1
            // would assign roomEvents[1].
            int check = FTDRandom.Range(0, CurrentMassterFloorData.roomEvents.Count);
            Debug.Log("ReRoomUpdate Random.Range  rnd" + check.ToString());
            // The data is updated even when no room object exists; the visual follows only when
            // RoomObj is present.
            UpdateRoom.eROOMTYPE = CurrentMassterFloorData.roomEvents[check];
            if (UpdateRoom.RoomObj != null)
            {
                UpdateRoom.RoomObj.GetComponent<DungeonRoomManager>().UpdateRoomEvent(CurrentMassterFloorData.roomEvents[check]);
            }

        }

        /// <summary>
        /// Older variant that takes the crossed position as a parameter instead of reading
        /// CurrentPos. It closes the moved room and its other neighbours and clears their click
        /// listeners, but changes only interactable, leaving blocksRaycasts as it was.
        /// </summary>
        void DisableRoomEvent(Vector2 currentPos)
        {
            if (eDIRECTION == EROOMCONNECT.NONE)
            {
                return;
            }
            RoomData MovedRoom = ReverseRoomData(eDIRECTION);
            SingletonMonoBehaviour<UtilityManager>.Ins.DisableEventListener(MovedRoom.RoomObj);
            MovedRoom.RoomObj.GetComponent<Button>().onClick.RemoveAllListeners();
            MovedRoom.RoomObj.GetComponent<CanvasGroup>().interactable = false;
            MovedRoom.RoomObj.GetComponent<DungeonRoomManager>().PreCloseRoom();

            foreach (var connect in MovedRoom.connectRooms)
            {
                if (currentPos != connect.ConnectRoomid)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    cRoomData.RoomObj.GetComponent<DungeonRoomManager>().CloseRoom();
                    cRoomData.RoomObj.GetComponent<Button>().onClick.RemoveAllListeners();
                    cRoomData.RoomObj.GetComponent<CanvasGroup>().interactable = false;
                }
            }

            RoomData crossRoomData = _DungeonRoomDatas.Find(rd => rd.Id == currentPos);
            crossRoomData.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();

            // Exits of the crossed room other than the way back are given the open effect; their
            // input state is not changed here.
            foreach (var connect in crossRoomData.connectRooms)
            {
                if (MovedRoom.Id != connect.ConnectRoomid)
                {
                    RoomData cRoomData = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    cRoomData.RoomObj.GetComponent<DungeonRoomManager>().OpenRoomFx();                    
                }
            }
        }

        /// <summary>
        /// Switches every room with an object to non-interactive, then re-enables only the direct
        /// neighbours of roomPos. For example, if roomPos connects to two rooms, exactly those two
        /// stay clickable. roomPos must exist in _DungeonRoomDatas.
        /// </summary>
        void ConnectRoomInteractable(Vector2 roomPos)
        {
            RoomData cROOMDATA = _DungeonRoomDatas.Find(rd => rd.Id == roomPos);
            foreach (var roomData in _DungeonRoomDatas)
            {
                if (roomData.RoomObj != null)
                {
                    roomData.RoomObj.GetComponent<CanvasGroup>().interactable = false;
                    roomData.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = false;                    
                }
            }
            foreach (var connct in cROOMDATA.connectRooms)
            {
                RoomData ctROOMDATA = _DungeonRoomDatas.Find(rd => rd.Id == connct.ConnectRoomid);
                if (ctROOMDATA.RoomObj != null)
                {
                    ctROOMDATA.RoomObj.GetComponent<CanvasGroup>().interactable = true;
                    ctROOMDATA.RoomObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
                }
            }
        }

        /// <summary>
        /// Chooses which neighbouring room button receives UI focus and then turns the dungeon
        /// pointer on. If RoomData's Id is not in _DungeonRoomDatas, the method returns without
        /// selecting anything.
        /// </summary>
        void SelectRoomInteractable(RoomData RoomData)
        {
            RoomData currentRoomData = _DungeonRoomDatas.Find(rd => rd.Id == RoomData.Id);
            if (currentRoomData == null)
            {
                return;
            }
            // With no movement direction yet, the first connection is focused, and the method
            // returns before the pointer is enabled.
            if (eDIRECTION == EROOMCONNECT.NONE)
            {
                GetButton(_DungeonRoomDatas.Find(rd => rd.Id == currentRoomData.connectRooms[0].ConnectRoomid).RoomObj).Select();
                return;
            }

            ConnectRoom NextRoom = currentRoomData.connectRooms.Find(cr => cr.eROOMCONNECT == eDIRECTION);

            ConnectRoom LastRoom = currentRoomData.connectRooms.Find(cr => cr.eROOMCONNECT == eDIRECTION);
            // No exit continues in the current direction, so another exit has to be chosen.
            if (LastRoom == null)
            {
                if (GetEDungeonCreateType() == EDungeonCreateType.LoadingMapFree)
                {
                    bool isSearch = false;
                    foreach (var connectroom in currentRoomData.connectRooms)
                    {   //トレイルの中に方角が含まれているか。含まれていないならfalse　＝　
                        // In free-map mode, the first exit whose room id never appears in TrailPos
                        // is preferred, so the focus goes to unvisited rooms first.
                        if (_saveData.currentDungeon.TrailPos.Count(tp => tp == connectroom.ConnectRoomid) == 0)
                        {
                            GetButton(_DungeonRoomDatas.Find(rd => rd.Id == connectroom.ConnectRoomid).RoomObj).Select();
                            isSearch = true;
                            break;
                        }
                    }
                    if (!isSearch)
                    {
                        EROOMCONNECT eROOMCONNECT = EROOMCONNECT.NONE;
                        // If every exit has been visited, the first exit that does not point back
                        // along the reverse of eDIRECTION is taken. If no such exit exists, the
                        // way back is used.
                        foreach (var connectroom in currentRoomData.connectRooms)
                        {
                            if (ReverseRoomDirection(eDIRECTION) != connectroom.eROOMCONNECT)
                            {
                                eROOMCONNECT = connectroom.eROOMCONNECT;
                                break;
                            }
                        }
                        if (eROOMCONNECT == EROOMCONNECT.NONE)
                        {
                            eROOMCONNECT = ReverseRoomDirection(eDIRECTION);
                        }
                        Vector2 rData = currentRoomData.connectRooms.Find(cr => cr.eROOMCONNECT == eROOMCONNECT).ConnectRoomid;
                        GetButton(_DungeonRoomDatas.Find(rd => rd.Id == rData).RoomObj).Select();
                    }
                }
                else
                {
                    // Outside free-map mode, the first exit that is not the way back is focused.
                    // If the only exit leads back, nothing is selected.
                    foreach (var connectroom in currentRoomData.connectRooms)
                    {
                        if (ReverseRoomDirection(eDIRECTION) != connectroom.eROOMCONNECT)
                        {
                            GetButton(_DungeonRoomDatas.Find(rd => rd.Id == connectroom.ConnectRoomid).RoomObj).Select();
                            break;
                        }
                    }
                }
            }
            else
            {
                // An exit in the same direction exists, so the focus keeps going straight.
                GetButton(_DungeonRoomDatas.Find(rd => rd.Id == currentRoomData.connectRooms.Find(cr => cr.eROOMCONNECT == eDIRECTION).ConnectRoomid).RoomObj).Select();
            }
            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(true);
            return;
        }

        /// <summary>
        /// Entry point for the lantern event. It closes a leftover reward screen, then runs the
        /// cut-scene routine that matches the quest type and the dungeon create type.
        /// </summary>
        void LantanEvent()
        {

            // A pending reward screen is hidden and closed with an empty end event, and its resume
            // data is cleared, so the cut scene does not open on top of it.
            if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenReward() != null)
            {
                SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(false);//CLOSE漏れの可能性<要注意>
                UnityEvent TempEvent = new UnityEvent();
                SingletonMonoBehaviour<GameManager>.Ins.CloseRewardScreen(TempEvent);
                _saveData.currentDungeon.rewardSaveResume = null;
            }

            // NONE quests stop here. MULTI quests use the MULTI routine for most create types and
            // the SOLO routine for LoadingMapTeamNeeded. Create type NONE, and enum values not
            // listed, do nothing.
            switch (_quest.eQUESTTYPE)
            {
                case EQUESTTYPE.NONE:
                    return;
                case EQUESTTYPE.SOLO:
                    LantanEvent_SOLO();
                    break;
                case EQUESTTYPE.MULTI:
                    switch (GetEDungeonCreateType())
                    {
                        case EDungeonCreateType.NONE:
                            break;
                        case EDungeonCreateType.CreateRandamall:
                        case EDungeonCreateType.CreateNeeded:
                        case EDungeonCreateType.LoadingMap:
                        case EDungeonCreateType.LoadingMapSolo:
                        case EDungeonCreateType.LoadingMapFree:
                        case EDungeonCreateType.LoadingMapFreeNeeded:
                            LantanEvent_MULTI();
                            break;
                        case EDungeonCreateType.LoadingMapTeamNeeded:
                            LantanEvent_SOLO();
                            break;
                    }
                    break;
                case EQUESTTYPE.MUGEN:
                    LantanEvent_MUGEN();
                    break;
            }
        }
        #region MULTIのスタート処理は特殊なので

        /// <summary>
        /// Multi quests show a cut scene only when the current entry's first-time cut exists and
        /// has not been cleared. Otherwise LantanEvent_End runs immediately with no cut scene.
        /// </summary>
        void LantanEvent_MULTI()
        {
            CutSceneManager_in TempCutScene = new CutSceneManager_in();
            UnityEvent TempEvent = new UnityEvent();

            if (CurrentQuestDetails.NEXTEVENTs.Count == 0)
            {
                Debug.Log("Quest Maseter NEXTEVENTsの設定して下さい");
                return;
            }
            // On the last floor (FloorNumber equal to MaxFloor), the cut-in text uses the boss
            // timing; on other floors it uses the floor-master timing.
            if (CurrentQuestDetails.FloorNumber == _quest.MaxFloor)
            {
                TempCutScene.eCUTINTEXTTIMING = SYS.ECUTINTEXTTIMING.ENCOUNT_BOSS;
            }
            else
            {
                TempCutScene.eCUTINTEXTTIMING = SYS.ECUTINTEXTTIMING.ENCOUNT_FLOORMASTER;
            }
            // _eventNum indexes NEXTEVENTs, so it must be below its Count. The Count check above
            // only rules out an empty list.
            if (CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST == CUT.ECUTID.NONE)
            {
                LantanEvent_End();
                return;
            }
            if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST))
            {
                if (CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST_SUB == CUT.ECUTID.NONE)
                {
                    // The lambda reads _eventNum when the cut scene ends, not when it is added, so
                    // a change to _eventNum in between changes which entry is used.
                    TempEvent.AddListener(() => { SetFirstEndEvent(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST); });
                }
                else
                {
                    TempEvent.AddListener(() => { SetFirstEndEventSub(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST, CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST_SUB); });
                }
                TempCutScene.EndEvent = TempEvent;
                TempCutScene.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.SET_FIRSTEND_EVENT;
                SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(TempCutScene);
                // The manager's own CanvasGroup is made non-interactive while the cut scene plays,
                // so map rooms cannot be clicked meanwhile.
                GetComponent<CanvasGroup>().interactable = false;
            }
            else
            {
                LantanEvent_End();
                return;
            }
        }
        #endregion

        /// <summary>
        /// Endless-mode routine: it always opens a cut scene against a random floor master and adds
        /// a party event when the cut scene ends. Both NEXTEVENTs and FLOORMASTARs must be
        /// non-empty, or it logs an error and stops.
        /// </summary>
        void LantanEvent_MUGEN()
        {
            CutSceneManager_in TempCutScene = new CutSceneManager_in();
            UnityEvent TempEvent = new UnityEvent();

            if (CurrentQuestDetails.NEXTEVENTs.Count == 0)
            {
                Debug.LogError("Quest Maseter NEXTEVENTsの設定して下さい");
                return;
            }

            TempCutScene.eCUTID1 = CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID;

            if (CurrentQuestDetails.FLOORMASTARs.Count == 0)
            {
                Debug.LogError("Quest Maseter:FLOORMASTARsを設定してね");
                return;
            }

            TempCutScene.enemyGroupData = GetRandomFloorMaster(CurrentQuestDetails.FLOORMASTARs);
            // The enemy shown in the cut scene is the first enemy of the first group of the chosen
            // floor master, so that group must contain at least one enemy.
            TempCutScene.CUT_ENEMYID = TempCutScene.enemyGroupData.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;

            TempCutScene.cUT_MASTER_TYPE = CUT_MASTER_TYPE.CUTID_Var1_1;

            TempEvent.AddListener(() =>
            {
                SetPTAddEvent();
            });
            TempCutScene.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.DUNGEON_MUGEN_EVENT;
            TempCutScene.EndEvent = TempEvent;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(TempCutScene);
            GetComponent<CanvasGroup>().interactable = false;
        }

        /// <summary>
        /// Solo routine: it picks the floor master and cut, then decides which follow-up runs when
        /// the cut scene ends. NEXTEVENTs and FLOORMASTARs must be non-empty.
        /// </summary>
        void LantanEvent_SOLO()
        {
            CutSceneManager_in TempCutScene = new CutSceneManager_in();
            UnityEvent TempEvent = new UnityEvent();

            if (CurrentQuestDetails.NEXTEVENTs.Count == 0)
            {
                Debug.Log("Quest Maseter NEXTEVENTsの設定して下さい");
                return;
            }

            TempCutScene.eCUTID1 = CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID;

            if (CurrentQuestDetails.FLOORMASTARs.Count == 0)
            {
                Debug.Log("Quest Maseter:FLOORMASTARsを設定してね");
                return;
            }

            if (CurrentQuestDetails.FloorNumber == _quest.MaxFloor)
            {
                TempCutScene.eCUTINTEXTTIMING = SYS.ECUTINTEXTTIMING.ENCOUNT_BOSS;
            }
            else
            {
                TempCutScene.eCUTINTEXTTIMING = SYS.ECUTINTEXTTIMING.ENCOUNT_FLOORMASTER;
            }
            // After CHAPTER_1_1_FM has been cleared, or during the tutorial, floor masters are
            // chosen at random. Before that, the fixed entry at _eventNum is used.
            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(CUT.ECUTID.CHAPTER_1_1_FM) || IsTutorial())
            {
                // For CHAPTER_4_2, no floor master is assigned here; the cut switches to
                // CHAPTER_4_3 when the key amulet check passes.
                if (TempCutScene.eCUTID1 != CUT.ECUTID.CHAPTER_4_2)
                {
                    TempCutScene.enemyGroupData = GetRandomFloorMaster(CurrentQuestDetails.FLOORMASTARs);
                    TempCutScene.CUT_ENEMYID = TempCutScene.enemyGroupData.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;
                }
                else
                {
                    if (SingletonMonoBehaviour<UtilityManager>.Ins.IsKeyAmulet())
                    {
                        TempCutScene.eCUTID1 = CUT.ECUTID.CHAPTER_4_3;
                    }
                }

            }
            else
            {
                // The fixed path indexes FLOORMASTARs by _eventNum, so that list needs at least
                // _eventNum + 1 entries. The boss id is saved before the battle starts.
                TempCutScene.enemyGroupData = CurrentQuestDetails.FLOORMASTARs[_eventNum];
                TempCutScene.CUT_ENEMYID = CurrentQuestDetails.FLOORMASTARs[_eventNum].eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;
                SaveEntryBossId(_eventNum);//ボスを戦う前に保存しておく
            }

            // With no first-time cut, a pending character event takes priority and sets
            // _dungeonCenarioFlg. Otherwise the lantern event simply ends after the cut scene.
            if (CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST == CUT.ECUTID.NONE)
            {
                if (CheckFirstCharaEvent(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_CHARA_FIRSTs))
                {
                    _dungeonCenarioFlg = true;
                    TempEvent.AddListener(() => { SetFirstEndEvent(GetFirstCharaEvent()); });
                    TempCutScene.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.SET_FIRSTEND_EVENT_CHARA;
                }
                else
                {
                    TempEvent.AddListener(() => { LantanEvent_End(); });
                    TempCutScene.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.LANTAN_END_EVENT;
                }
            }
            else if (IsTutorial())
            {
                TempEvent.AddListener(() => { SetTutorialEndEvent(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST); });
            }
            else
            {

                // An uncleared first-time cut runs either alone or together with its sub cut. An
                // already cleared one falls through to ending the lantern event.
                if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST))
                {
                    if (CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST_SUB == CUT.ECUTID.NONE)
                    {
                        TempEvent.AddListener(() => { SetFirstEndEvent(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST); });
                        TempCutScene.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.SET_FIRSTEND_EVENT;
                    }
                    else
                    {
                        TempEvent.AddListener(() => { SetFirstEndEventSub(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST, CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST_SUB); });
                        TempCutScene.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.SET_FIRSTEND_EVENT_SUB;
                    }
                }
                else
                {
                    TempCutScene.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.LANTAN_END_EVENT;
                    TempEvent.AddListener(() =>
                    {
                        LantanEvent_End();
                    });
                }
            }
            TempCutScene.EndEvent = TempEvent;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(TempCutScene);
            GetComponent<CanvasGroup>().interactable = false;
        }

        /// <summary>
        /// Returns true only when the current quest type appears in
        /// DUNGEON_SELECT_ENABLE_QUEST_TYPE; an empty list always gives false.
        /// </summary>
        bool IsEnableModeDungeonSelect()
        {
            if (_dungeonVariable.DUNGEON_SELECT_ENABLE_QUEST_TYPE.FindIndex(ds => ds == _quest.eQUESTTYPE) == -1)
            {
                return false;
            }
            return true;
        }
    }
}
