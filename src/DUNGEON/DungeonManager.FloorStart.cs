/*
 * Builds a dungeon floor, moves the player between rooms and starts each room's event.
 * DungeonFloorStart chooses the floor's music and build method, draws a map ID, awaits the build
 * and only then enables room navigation and input. MoveChara checks that the chosen room is
 * adjacent, disables input, records the new position and direction in save data, plays landing
 * effects and spends a lantern. It then calls StartDungeonRoomEvent, which dispatches on room type
 * to battles, cut scenes, chests or generic handlers. A bonfire rest saves, refills lanterns,
 * plays a cut scene and rebuilds the floor through DungeonFloorStart. _saveData, _tmpRoomObject,
 * _currenteROOMTYPE, _backUpBGM and _mapIndex are shared across these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;
using AMULET;
using AUDIO;
using CAM;
using CHAR;
using Controller;
using COMDATA;
using CUT;
using CINEMA;
using CALBETEC;
using CALBETEC.UI;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using EV;
using LANTAN;
using LA;
using MAPDATA;
using QUEST;
using Object = UnityEngine.Object;
using SYS;
using TUT;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// Returns the start room's position. Vector2 is a struct and is passed by value, so the
        /// build calls cannot change StartPos. Only the LoadingMapTeamNeeded branch reassigns it;
        /// every other branch returns (0,0). The build methods complete tcs, and all room lookups
        /// below run only after awaiting it.
        /// </summary>
        async Task<Vector2> DungeonFloorStart()
        {
            var StartPos = new Vector2();
            // A detail BGM of NONE falls back to the quest's BGM. Either way the chosen track is
            // kept in _backUpBGM, which battles and cut scenes later receive as BackUpBGM, and in
            // GameManager's KEEPEBGM.
            if (CurrentQuestDetails.BGM == EBGM.NONE)
            {
                _backUpBGM = _quest.BGM;
                SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(_quest.BGM);
                SingletonMonoBehaviour<GameManager>.Ins.KEEPEBGM = _quest.BGM;
            }
            else
            {
                _backUpBGM = CurrentQuestDetails.BGM;
                SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(CurrentQuestDetails.BGM);
                SingletonMonoBehaviour<GameManager>.Ins.KEEPEBGM = _backUpBGM;
            }

            var tcs = new UniTaskCompletionSource();
            // A non-NONE CHANGE_MAPID overrides the editor setting here, forcing one of the
            // fixed-map load types.
            var CreateRoomType = GetEDungeonCreateType();
            switch (CreateRoomType)
            {
                case EDungeonCreateType.CreateRandamall:
                    //ランダムマップ
                    CreateRandamall(StartPos, tcs);
                    break;
                case EDungeonCreateType.CreateNeeded:
                    //隣接ランダムマップ
                    CreateNeeded(StartPos, tcs);
                    break;
                case EDungeonCreateType.LoadingMap:
                case EDungeonCreateType.LoadingMapSolo:
                case EDungeonCreateType.LoadingMapFree:
                {
                    // GetMAPID()で1回目章目の抽選を実行
                    var mapId = GetMAPID(CurrentQuestDetails.mAPIDs);
                    // LoadingMapData is started as a coroutine and may still be running while the
                    // steps below execute; the await on tcs.Task is the point where the build is
                    // known to be finished.
                    StartCoroutine(LoadingMapData(StartPos, tcs, _quest.eQUESTTYPE, mapId));
                    break;
                }
                case EDungeonCreateType.LoadingMapFreeNeeded:
                {
                    // GetMAPID()で1回目章目の抽選を実行
                    var mapId = GetMAPID(CurrentQuestDetails.mAPIDs);
                    var mapData = SingletonMonoBehaviour<GameManager>.Ins.mapDataMaster.MapDatas.Find(
                        md => md.ID == mapId);
                    LoadingMapDataNeeded(StartPos, tcs, mapId);
                    // StartPos has not been reassigned in this branch, so the START room that
                    // escapes the re-roll is the one whose Id equals the zero vector.
                    SetRanDomRoomStartEventUpdate(StartPos);
                    break;
                }

                case EDungeonCreateType.LoadingMapTeamNeeded:
                {
                    // GetMAPID()で1回目章目の抽選を実行
                    var mapId = GetMAPID(CurrentQuestDetails.mAPIDs);
                    var mapData = SingletonMonoBehaviour<GameManager>.Ins.mapDataMaster.MapDatas.Find(
                        md => md.ID == mapId);
                    // The start room is drawn from the map master data before loading, so
                    // LoadingMapDataNeeded and the re-roll that follows both use the same start.
                    StartPos = GetRanDomPlayerPos(mapData);
                    LoadingMapDataNeeded(StartPos, tcs, mapId);
                    SetRanDomRoomStartEventUpdate(StartPos);
                    break;
                }
            }

            //ドロップ宝箱のボーナスをアイテムへ変更
            ConvertUniqueItemRoom();

            //担当者データを再設定する
            _dungeonCharaPieceManager.ResetCharaPice();
            // The piece manager is reset first, then the player's piece is dropped onto the new
            // floor.
            DropPlayerCharaPiece();


            // The opening cut-in appears only while _currentFloor equals the quest's StartFloor.
            // MUGEN shows none. SOLO shows the tutorial text, or the dungeon-start text once
            // TR_DUNGEON_003 has been got. MULTI shows the dungeon-start text only after
            // TR_QUEST_006.
            if (_currentFloor == _quest.StartFloor)
            {
                switch (_quest.eQUESTTYPE)
                {
                    case EQUESTTYPE.MUGEN:
                        break;
                    case EQUESTTYPE.SOLO:
                        if (IsTutorial())
                        {
                            SingletonMonoBehaviour<UtilityManager>.Ins.SetCutinText(
                                ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_START_TUTORIAL.ToString(), true);
                        }
                        else
                        {
                            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUTORIALID.TR_DUNGEON_003))
                            {
                                SingletonMonoBehaviour<UtilityManager>.Ins.SetCutinText(
                                    ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_START_DUNGEON.ToString(), true);
                            }
                        }

                        break;
                    case EQUESTTYPE.MULTI:
                        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUTORIALID.TR_QUEST_006))
                            SingletonMonoBehaviour<UtilityManager>.Ins.SetCutinText(
                                ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_START_DUNGEON.ToString(), true);

                        break;
                }
            }

            // Everything after this reads _DungeonRoomDatas, so it must wait until the chosen
            // build path completes tcs.
            await tcs.Task;
            OpenRoomFx(StartPos);
            DungeonScreenControl(true);
            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(true);

            // The start room's data drives which neighbouring rooms are switched on and off.
            RoomData rd = _DungeonRoomDatas.Find(drd => drd.Id == StartPos);

            //周辺の部屋のオフ・オン
            SetRoomNavigation(rd);

            // Connected rooms are made interactable before the event listeners are enabled.
            ConnectRoomInteractable(StartPos);
            EnableEventListerner(true);
            // Cleared once the floor is ready; MoveChara clears it the same way when it rejects a
            // non-adjacent room.
            _semFlg = false;
            DungeonShortCut();

            // The current-panel fade plays for CreateNeeded floors of any quest type; otherwise it
            // plays only for MULTI and MUGEN, so SOLO with any other create type gets no fade.
            if (CreateRoomType == EDungeonCreateType.CreateNeeded)
            {
                CurrentPanelFade(StartPos);
            }
            else
            {
                switch (_quest.eQUESTTYPE)
                {
                    case EQUESTTYPE.MULTI:
                    case EQUESTTYPE.MUGEN:
                        CurrentPanelFade(StartPos);
                        break;
                }
            }

            return StartPos;
        }


        /// <summary>
        /// ダンジョン生成時のエディタ設定を取得
        /// </summary>
        /// <returns></returns>
        EDungeonCreateType GetEDungeonCreateType()
        {
            // CreateNeeded is returned unchanged for any quest type not handled below. A set
            // CHANGE_MAPID forces LoadingMapSolo for SOLO and LoadingMapTeamNeeded for MULTI and
            // MUGEN. Otherwise the quest details' EDUNGEON_CREATE_TYPE is used.
            var returnType = EDungeonCreateType.CreateNeeded;
            switch (_quest.eQUESTTYPE)
            {
                case EQUESTTYPE.SOLO:
                    if (_saveData.tmpQuestData.CHANGE_MAPID != MAPID.NONE)
                    {
                        //ID固定して常に同じ部屋を使いたいときは、GetMapIDでQuestMasterから抽選しているので問題ないです。
                        returnType = EDungeonCreateType.LoadingMapSolo;
                    }
                    else
                    {
                        returnType = CurrentQuestDetails.EDUNGEON_CREATE_TYPE;
                    }

                    break;
                case EQUESTTYPE.MULTI:
                case EQUESTTYPE.MUGEN:
                    if (_saveData.tmpQuestData.CHANGE_MAPID != MAPID.NONE)
                    {
                        returnType = EDungeonCreateType.LoadingMapTeamNeeded;
                    }
                    else
                    {
                        returnType = CurrentQuestDetails.EDUNGEON_CREATE_TYPE;
                    }

                    break;
            }

            return returnType;
        }

        /// <summary>
        /// Returns the CHANGE_MAPID override when it is set. Otherwise it draws at random from
        /// mAPIDs, excluding the map at the index LoadEntryMapId returns, so consecutive draws
        /// differ when possible. Example: for [A,B,C] with last index 1, the candidates are [A,C];
        /// rnd 1 picks C and _mapIndex becomes 2.
        /// </summary>
        public MAPID GetMAPID(List<MAPID> mAPIDs)
        {
            if (_saveData.tmpQuestData.CHANGE_MAPID != MAPID.NONE)
            {
                return _saveData.tmpQuestData.CHANGE_MAPID;
            }

            int lastSelectedIndex = LoadEntryMapId(mAPIDs.Count);

            // Exclusion is by value, so every copy of the last map is removed. If that empties the
            // list, as with [A,A], the full list is used again.
            List<MAPID> availableIndexes = lastSelectedIndex == -1
                ? new List<MAPID>(mAPIDs)
                : mAPIDs.Where(mp => mp != mAPIDs[lastSelectedIndex]).ToList();
            // An empty map list is a setup error in the quest master data, which is logged before
            // returning NONE.
            if (mAPIDs.Count == 0)
            {
                Debug.Log("Quest Master :QuestDetails MAPID 設定ミス");
                return MAPID.NONE;
            }
            if (availableIndexes.Count == 0)
            {
                availableIndexes = new List<MAPID>(mAPIDs);
            }
            int rnd = FTDRandom.Range(0, availableIndexes.Count);
            Debug.Log("GetMAPID rnd:" + rnd);

            //循環で使用するので
            _mapIndex = mAPIDs.FindIndex(mp => mp == availableIndexes[rnd]);
            return availableIndexes[rnd];
        }

        /// <summary>
        /// Refreshes the piece for the main character's eCHARAID.
        /// </summary>
        public void PiceUpdate()
        {
            CharaData charaData = _saveData.GetMainCharaData();
            _dungeonCharaPieceManager.UpdatePice(charaData.PlayerData.eCHARAID);
        }

        /// <summary>
        /// ランダムスタート地点
        /// </summary>
        /// <param name="mapData"></param>
        /// <returns></returns>
        Vector2 GetRanDomPlayerPos(MapData mapData)
        {
            // Candidates are the START rooms in the map master data. The result is the chosen
            // room's Id, a Vector2 position. With no START room it logs and returns Vector2.zero.
            List<RoomData> mapDatasTarts = mapData.roomDatas.FindAll(dr => dr.eROOMTYPE == EROOMTYPE.START);

            if (mapDatasTarts == null || mapDatasTarts.Count == 0)
            {
                Debug.Log("スタート地点が見つかりません　EROOMTYPE.STARTを一部屋以上作成してください");
                return Vector2.zero;
            }

            int rnd = FTDRandom.Range(0, mapDatasTarts.Count);
            Debug.Log("GetRanDomPlayerPos Random.Range  rnd" + rnd);
            Debug.Log("スタート地点を決定 :" + rnd + " ID:" + mapDatasTarts[rnd].Id);
            return mapDatasTarts[rnd].Id;
        }

        /// <summary>
        /// スタート地点以外のランダムで設定されたスタート地点を再構築
        /// </summary>
        /// <param name="StartPos"></param>
        void SetRanDomRoomStartEventUpdate(Vector2 StartPos)
        {
            // Works on _DungeonRoomDatas, the built floor, not on master data. Each START room
            // except the one at StartPos is passed to ReRoomUpdate, so only the chosen start keeps
            // its setup.
            List<RoomData> mapDatasTarts =
                _DungeonRoomDatas.FindAll(dr => dr.eROOMTYPE == EROOMTYPE.START);

            if (mapDatasTarts == null || mapDatasTarts.Count == 0)
            {
                Debug.Log("スタート地点が見つかりません　EROOMTYPE.STARTを一部屋以上作成してください");
            }

            int i = 0;
            foreach (RoomData rd in mapDatasTarts)
            {
                //スタート地点以外を再抽選
                if (rd.Id != StartPos)
                {
                    ReRoomUpdate(rd);
                }

                i++;
            }
        }


        /// <summary>
        /// エディタのランダム設定を使って部屋を再構築
        /// </summary>
        /// <param name="pos"></param>
        void SetRanDomRoomUpdate(Vector2 pos)
        {
            // A position with no matching room is ignored.
            RoomData rd = _DungeonRoomDatas.Find(dr => dr.Id == pos);

            if (rd == null)
            {
                return;
            }

            ReRoomUpdate(rd);
        }

        void InitItemBag()
        {
            // Sets the base slot count for the quest type; any other type keeps its current
            // itemSlot. DifficultyItemBag then adds the difficulty offset to the result.
            switch (_quest.eQUESTTYPE)
            {
                case EQUESTTYPE.SOLO:
                    _saveData.itemSlot = _systemVariableMaster.SystemPrm.DefultItemSlot_Solo;
                    break;
                case EQUESTTYPE.MUGEN:
                    _saveData.itemSlot = _systemVariableMaster.SystemPrm.DefultItemSlot_Mugen;
                    break;
                case EQUESTTYPE.MULTI:
                    _saveData.itemSlot = _systemVariableMaster.SystemPrm.DefultItemSlot_Multi;
                    break;
            }

            DifficultyItemBag();
        }

        /// <summary>
        /// The base lantern count is set first, then the difficulty offset is added. Next the
        /// amulet effects for DUNGEON_START_LANTAN fire, and the lantern UI is initialised last.
        /// </summary>
        void InitLantan(int LantanNum)
        {
            _saveData.currentDungeon.CurrentLantan = LantanNum;

            DifficultyLantan();

            _saveData.ELANTANABILITYID = _quest.lANTANABILITYID;

            SingletonMonoBehaviour<AmuletEffectManager>.Ins.AmuletEffect(EEFFECT_TIMING.DUNGEON_START_LANTAN);

            SingletonMonoBehaviour<LANTAN.BDUILantanManager>.Ins.Init();
        }

        void DifficultyItemBag()
        {
            // The difficulty's ItemBag value can be negative, so the total is clamped at 0.
            // Example: 3 slots with ItemBag -5 gives -2, which is stored as 0.
            var pocket = _saveData.itemSlot + _saveData.tmpQuestData.Difficulty.ItemBag;
            _saveData.itemSlot = pocket <= 0 ? 0 : pocket;
        }

        void DifficultyLantan()
        {
            // No clamp is applied here; MoveChara only decrements the count while it is above
            // zero.
            _saveData.currentDungeon.CurrentLantan += _saveData.tmpQuestData.Difficulty.Lantern;
        }

        /// <summary>
        /// Coroutine run when a room is picked. A target not in the current room's connectRooms
        /// clears _semFlg and stops. Otherwise it removes shortcuts and input, records direction
        /// and position, closes any reward screen and moves the piece. It then plays the landing
        /// effects, waits WaitStopAnimation seconds, spends one lantern and starts the room's
        /// event.
        /// </summary>
        public IEnumerator MoveChara(Vector2 newplayerpos, GameObject roomobject)
        {
            Debug.Log("=> Call MoveChara");

            // In the tutorial, spotlight 0 is hidden and every room's navigation icon is cleared
            // before moving.
            if (IsTutorial())
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.HideSpot(0);
                _DungeonRoomDatas.ForEach(s =>
                {
                    s.RoomObj.GetComponent<DungeonRoomManager>().CleaNaviIcon();
                });
            }

            // CurrentPos is read here, before it is overwritten below, so rd is the room being
            // left.
            RoomData rd = _DungeonRoomDatas.Find(drd => drd.Id == _saveData.currentDungeon.CurrentPos);

            ConnectRoom cr = rd.connectRooms.Find(cr => cr.ConnectRoomid == newplayerpos);

            if (cr == null)
            {
                Debug.Log("隣接ルーム以外を選択");
                _semFlg = false;
                yield break;
            }

            // シーンを移動する前に解放する必要があるものは予めここで解放する
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            GetRoombuttonList(rd.connectRooms).SetCleanNavigation();

            SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false);
            EnableEventListerner(false);
            DungeonScreenControl(false);
            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);

            eDIRECTION = cr.eROOMCONNECT;
            // The save's eROOMCONNECT is written only while it is still NONE, so it keeps the
            // first move's direction; eDIRECTION follows every move.
            if (_saveData.currentDungeon.eROOMCONNECT == EROOMCONNECT.NONE)
            {
                _saveData.currentDungeon.eROOMCONNECT = eDIRECTION;
            }

            _saveData.currentDungeon.eDIRECTION = eDIRECTION;

            _saveData.currentDungeon.CurrentPos = newplayerpos;
            _tmpRoomObject = roomobject;
            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(false);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
            // An open reward screen is hidden and closed, and rewardSaveResume is cleared along
            // with it.
            if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenReward())
            {
                SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(false);
                var eEndReward = new UnityEvent();
                SingletonMonoBehaviour<GameManager>.Ins.CloseRewardScreen(eEndReward);
                _saveData.currentDungeon.rewardSaveResume = null;
            }


            MoveCharaPiece(eDIRECTION);

            //エントリー地点のポータルを閉じる
            StartCoroutine(PlayLandingFX(GetRoomObject(new Vector2(0f, 0f))));

            //次の部屋
            if (_tmpRoomObject.GetComponent<DungeonRoomManager>().RoomData.Roomlife <= 0)
            {
                // Rooms with Roomlife at or below zero land after 0.4 s, all others after 0.15 s.
                // Both waits are nonzero, so PlayLandingFX also vibrates. The entry portal call
                // above uses the default wait of 0 and does not vibrate.
                StartCoroutine(PlayLandingFX(_tmpRoomObject, 0.4f));
            }
            else
            {
                StartCoroutine(PlayLandingFX(_tmpRoomObject, 0.15f));
            }

            StartCoroutine(_tmpRoomObject.GetComponent<DungeonRoomManager>()
                .ActionPanelAnimeStop(_dungeonVariable.WaitStopAnimation));

            // Uses the same duration as the panel animation stop started just above, so the room
            // event begins only after it.
            yield return new WaitForSeconds(_dungeonVariable.WaitStopAnimation);

            //ランタン減らす
            if (0 < _saveData.currentDungeon.CurrentLantan)
            {
                // A move never takes the lantern count below zero.
                _saveData.currentDungeon.CurrentLantan--;
            }

            // Snapshot of the rooms with DrawFlag set, taken after the position update.
            _ViewroomDatas = _DungeonRoomDatas.FindAll(drd => drd.DrawFlag == true);

            StartDungeonRoomEvent();
        }

        /// <summary>
        /// Rest at floor start. It disables dungeon input, saves with FLOOR_START_NEXT_FLOOR and
        /// refills lanterns from the quest details' MAXSTEPS plus the difficulty offset. It then
        /// fires the floor-start amulet effects and opens the BORNFIRE cut scene flagged
        /// FLOORSTART_REST. When that scene ends, BonFireEvent_EndEvent builds the floor.
        /// </summary>
        void BonFireEvent()
        {
            Debug.Log("=> Call BonFireEvent");
            SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false);
            EnableEventListerner(false);
            DungeonScreenControl(false);
            UpdateSaveData(ESAVETYPE.FLOOR_START_NEXT_FLOOR);
            InitLantan(CurrentQuestDetails.MAXSTEPS);
            SingletonMonoBehaviour<AmuletEffectManager>.Ins.AmuletEffect(EEFFECT_TIMING.AMULET_GET_AND_FLOOR_START);
            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(false);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();

            CutSceneManager_in csmanager_In = new();
            csmanager_In.eCUTID1 = ECUTID.BORNFIRE;
            csmanager_In.QUESTTYP = _quest.eQUESTTYPE;
            csmanager_In.FLOORSTART_REST = true;

            var e = new UnityEvent();
            e.AddListener(() => { BonFireEvent_EndEvent(); });

            csmanager_In.EndEvent = e;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(csmanager_In);
            switch (_quest.eQUESTTYPE)
            {
                case EQUESTTYPE.MULTI:
                    // Only MULTI hides the lantern UI during the bonfire; SOLO and MUGEN leave it
                    // unchanged.
                    _screenBDUI.GetComponent<BDUIManager>().GetUIObject(EUIOBJ.LANTERN)
                        .SetActive(false);
                    break;
                case EQUESTTYPE.SOLO:
                    break;
                case EQUESTTYPE.MUGEN:
                    break;
            }

            // The resume type is set to BONFIER before autosaving; BonFireEvent_EndEvent switches
            // it back to DUNGEON later.
            _saveData.eRESUME_TYPE = ERESUME_TYPE.BONFIER;
            SingletonMonoBehaviour<GameManager>.Ins.AutoSave();
        }

        /// <summary>
        /// Runs from the bonfire cut scene's end event. It restores the camera and dungeon UI,
        /// awaits DungeonFloorStart and saves TURNEND with the returned start. It then rebinds the
        /// pan button and records an entry with one FloorData before autosaving as DUNGEON.
        /// </summary>
        public async void BonFireEvent_EndEvent()
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false);
            SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(false);
            CameraInit();
            _screenBDUI.SetActive(true);
            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);
            Vector2 StartPos = await DungeonFloorStart();

            UpdateSaveData(ESAVETYPE.TURNEND, StartPos);

            _bDUICameraControl = _screenBDUI.GetComponent<BDUIManager>().GetUIObject(EUIOBJ.CAMERA);
            // RemoveAllAndAddListener leaves the pan action as the button's single listener after
            // each rebuild.
            GetButton(_bDUICameraControl.GetComponent<BDUICameraControlManager>().GetPanButtonObject()).RemoveAllAndAddListener(() =>
            {
                StartPanCameraControl();
            });

            QuestEntryData questEntryData = new();
            questEntryData.ID = _quest.ID;
            questEntryData.eDEFFID = _dungeonManager_In.eDEFFID;
            questEntryData.TalkSkip = _dungeonManager_In.talkSkipFlg;
            FloorData floorData = new();
            floorData.FloorNum = _currentFloor;
            // _mapIndex was set by GetMAPID while DungeonFloorStart drew the map, so this must
            // come after the await above.
            floorData.mapindex = _mapIndex;

            questEntryData.floorDatas.Add(floorData);

            SingletonMonoBehaviour<QuestEntryDataManager>.Ins.SetQuestEntryData(questEntryData);

            _saveData.eRESUME_TYPE = ERESUME_TYPE.DUNGEON;
            SingletonMonoBehaviour<GameManager>.Ins.AutoSave();
        }


        private GameObject GetRoom(Vector2 pos)
        {
            return _DungeonRoomDatas.Find(vd => vd.Id == pos).RoomObj;
        }

        /// <summary>
        /// Waits, then plays the room's landing particle system. A null room is skipped. Only a
        /// nonzero wait also triggers TaskVibe.
        /// </summary>
        private IEnumerator PlayLandingFX(GameObject roomobjct, float wait = 0f)
        {
            yield return new WaitForSeconds(wait);
            if (roomobjct != null)
            {
                roomobjct.GetComponent<DungeonRoomManager>()._landing_fx.GetComponent<ParticleSystem>()
                    .Play();
                if (wait != 0)
                    SingletonMonoBehaviour<AudioManager>.Ins.TaskVibe();
            }
        }

        /// <summary>
        /// Dispatches on the type of the room in _tmpRoomObject, which MoveChara set. It stores the
        /// type as CURRENT_ROOMTYPE, looks up the RoomEvent master entry and the quest details'
        /// per-type settings, then starts a battle, cut scene, chest, lacrima reward or fallback
        /// handler.
        /// </summary>
        public void StartDungeonRoomEvent()
        {
            Debug.Log("=> Call StartDungeonRoomEvent");
            RoomData rd = _tmpRoomObject.GetComponent<DungeonRoomManager>().RoomData;
            // ルームイベントをロード
            RoomEvent roomEvent = SingletonMonoBehaviour<GameManager>.Ins.roomEventMaster.EVENTs.Find(ev => ev.ID == rd.eROOMTYPE);

            _currenteROOMTYPE = _tmpRoomObject.GetComponent<DungeonRoomManager>().RoomData.eROOMTYPE;
            // roomtype holds this quest's settings for the room type; the battle cases draw their
            // enemy groups from its ENEMYGROUPDATAs.
            var roomtype = CurrentQuestDetails.eROOMTYPEs.Find(rd => rd.eROOMTYPE == _currenteROOMTYPE);

            _saveData.currentDungeon.CURRENT_ROOMTYPE = _currenteROOMTYPE;

            //イベント実行の仕方
            int roomlevel = _tmpRoomObject.GetComponent<DungeonRoomManager>()._roomLevel;

            switch (_currenteROOMTYPE)
            {
                //主に初期スタートの部屋
                case EROOMTYPE.NONE:

                    StartCoroutine(Event_End());

                    break;
                case EROOMTYPE.RANDOM:
                    //ランダム抽選方式をランダム、重み付けランダム抽選方式から選ぶ

                    RoomEvent_RANDOM(roomtype);

                    break;
                case EROOMTYPE.TUTORIAL_LACRIMA:

                    // The tutorial lacrima amount is fixed at 30 instead of the master VALUE used
                    // by ordinary lacrima rooms.
                    StartCoroutine(RoomEventGetLacrima(ELACRIMAID.LIFE, 30, roomlevel));
                    break;
                case EROOMTYPE.TUTORIAL_ENEMY:

                    // The tutorial battle picks any group, without the repeat avoidance used for
                    // ordinary enemy rooms.
                    int rnd = FTDRandom.Range(0, roomtype.ENEMYGROUPDATAs.Count);
                    Debug.Log("StartDungeonRoomEvent Random.Range  rnd" + rnd);
                    {
                        SingletonMonoBehaviour<UtilityManager>.Ins.StartBattleSE(0.5f);
                        var buttleEvent = new BattleManager_In();

                        buttleEvent.WinEvent.AddListener(() => { BattleWin(_currenteROOMTYPE); });
                        buttleEvent.EscapeEvent.AddListener(() => { BattleEscape(); });
                        buttleEvent.LoseEvent.AddListener(() => { FinishDungeon(false); });
                        buttleEvent.WakeUpObject = this.gameObject;
                        buttleEvent.enemyGroup = roomtype.ENEMYGROUPDATAs[rnd];
                        buttleEvent.BackUpBGM = _backUpBGM;
                        buttleEvent.TutorialFlg = true;
                        buttleEvent.eCUTINTEXTTIMING = ECUTINTEXTTIMING.ENCOUNT;
                        // 遭遇カットインの最後のコマを出す
                        buttleEvent.eCUTID = ECUTID.TUTORIAL_04;

                        // The resume type is set to BATTLE before the screen opens. This manager's
                        // object is then deactivated, and it is handed to the battle as
                        // WakeUpObject.
                        _saveData.eRESUME_TYPE = ERESUME_TYPE.BATTLE;
                        SingletonMonoBehaviour<GameManager>.Ins.OpenBattleScreen(buttleEvent);
                        gameObject.SetActive(false);
                    }
                    break;


                case EROOMTYPE.ENEMY:
                case EROOMTYPE.ENEMY_ELITE:

                    // Same no-repeat scheme as GetMAPID, kept per room type. Groups whose
                    // eNEMYGROUPs match the last used group element by element are excluded; if
                    // none remain, the full list is restored. Example: for [X,Y,Z] with last index
                    // 0, the candidates are [Y,Z]; rnd 0 picks Y and index 1 is saved.
                    int lastSelectedIndex = LoadRoomEventIndex(_currenteROOMTYPE);

                    List<EnemyGroupData> availableIndexes = lastSelectedIndex == -1
                        ? new List<EnemyGroupData>(roomtype.ENEMYGROUPDATAs)
                        : roomtype.ENEMYGROUPDATAs
                            .Where(index =>
                                !index.eNEMYGROUPs.SequenceEqual(roomtype.ENEMYGROUPDATAs[lastSelectedIndex]
                                    .eNEMYGROUPs))
                            .ToList();
                    if (availableIndexes.Count == 0)
                    {
                        availableIndexes = new List<EnemyGroupData>(roomtype.ENEMYGROUPDATAs);
                    }

                    rnd = FTDRandom.Range(0, availableIndexes.Count);
                    Debug.Log("StartDungeonRoomEvent Random.Range  rnd" + rnd);
                    {
                        SingletonMonoBehaviour<UtilityManager>.Ins.StartBattleSE(0.5f);
                        var buttleEvent = new BattleManager_In();
                        buttleEvent.WinEvent.AddListener(() => { BattleWin(_currenteROOMTYPE); });
                        buttleEvent.EscapeEvent.AddListener(() => { BattleEscape(); });
                        buttleEvent.LoseEvent.AddListener(() => { FinishDungeon(false); });
                        buttleEvent.WakeUpObject = this.gameObject;
                        buttleEvent.enemyGroup = availableIndexes[rnd];
                        buttleEvent.BackUpBGM = _backUpBGM;
                        // Only ordinary and elite battles pass the room's terrain; the tutorial
                        // battle sets none.
                        buttleEvent.E_TERRAIN_ID = rd.e_TERRAIN_ID;

                        // The saved index is found by content, so with duplicate groups it is the
                        // first match, not necessarily the group drawn.
                        int index = roomtype.ENEMYGROUPDATAs
                            .FindIndex(index => index.eNEMYGROUPs.SequenceEqual(availableIndexes[rnd].eNEMYGROUPs));
                        SaveRoomEventIndex(_currenteROOMTYPE, index);

                        // Elite rooms use the elite encounter cut-in timing; plain enemy rooms use
                        // the normal one.
                        switch (_currenteROOMTYPE)
                        {
                            case EROOMTYPE.ENEMY:
                                buttleEvent.eCUTINTEXTTIMING = ECUTINTEXTTIMING.ENCOUNT;
                                break;
                            case EROOMTYPE.ENEMY_ELITE:
                                buttleEvent.eCUTINTEXTTIMING = ECUTINTEXTTIMING.ENCOUNT_ELETE;
                                break;
                        }

                        _saveData.eRESUME_TYPE = ERESUME_TYPE.BATTLE;
                        SingletonMonoBehaviour<GameManager>.Ins.OpenBattleScreen(buttleEvent);
                        gameObject.SetActive(false);
                    }

                    break;
                case EROOMTYPE.LACRIMA:
                case EROOMTYPE.LACRIMA_RED:
                    // Both lacrima types grant LIFE lacrima in the master VALUE amount, scaled by
                    // the room level passed along.
                    StartCoroutine(RoomEventGetLacrima(ELACRIMAID.LIFE, roomEvent.VALUE, roomlevel));
                    break;

                case EROOMTYPE.EVENT_LACRIMA_CRUSH:
                case EROOMTYPE.EVENT_LACRIMA_CRUSH_TIMING:
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_adv_zoomin);
                    CutSceneManager_in csmanager_In = new();
                    // The cut scene comes from the room's master entry, and its end event runs
                    // Event_End.
                    csmanager_In.eCUTID1 = roomEvent.CUTID;
                    var endEvent = new UnityEvent();
                    endEvent.AddListener(() => { StartCoroutine(Event_End()); });
                    csmanager_In.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.EVENT_END;
                    csmanager_In.EndEvent = endEvent;
                    SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(csmanager_In);
                    break;
                case EROOMTYPE.REST:
                {
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_adv_zoomin);
                    // Reuses csmanager_In and endEvent, which were declared in the crush case; C#
                    // scopes them to the whole switch block. The end event turns the dungeon
                    // screen off before running Event_End.
                    csmanager_In = new CutSceneManager_in();
                    csmanager_In.eCUTID1 = ECUTID.BORNFIRE;

                    endEvent = new UnityEvent();
                    endEvent.AddListener(() => { DungeonScreenControl(false); });
                    endEvent.AddListener(() => { StartCoroutine(Event_End()); });
                    csmanager_In.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.EVENT_END;
                    csmanager_In.EndEvent = endEvent;
                    csmanager_In.BackUpBGM = _backUpBGM;
                    SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(csmanager_In);
                    break;
                }
                case EROOMTYPE.SHOP :
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_adv_zoomin);
                    CutSceneManager_in cSceneManager_In = new();
                    cSceneManager_In.eCUTID1 = ECUTID.SHOP;
                    cSceneManager_In.BackUpBGM = _backUpBGM;
                    // Shop stock is created once and kept on the RoomData, so later entries to the
                    // same room reuse it.
                    if (rd.ShopData == null)
                    {
                        rd.ShopData = _tmpRoomObject.GetComponent<DungeonRoomManager>().CreateShop();
                    }
                    cSceneManager_In.ShopData = rd.ShopData;
                    var cEvent = new UnityEvent();
                    cEvent.AddListener(() => { StartCoroutine(Event_End()); });
                    cSceneManager_In.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.EVENT_END;
                    cSceneManager_In.EndEvent = cEvent;
                    SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cSceneManager_In);
                    break;

                case EROOMTYPE.ITEM:
                case EROOMTYPE.ITEM_SELECT:
                case EROOMTYPE.ITEM_SELECT_MAGIC :
                case EROOMTYPE.ITEM_SELECT_AMULET :
                case EROOMTYPE.ITEM_SELECT_ITEM :


                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_body_metal);
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_twinkl);

                    // Every item chest type goes through OpenTreasureChest with the room type,
                    // after the metal and twinkle sounds.
                    OpenTreasureChest(_currenteROOMTYPE);
                    break;
                case EROOMTYPE.TUTORIAL_ITEM_SELECT:
                    // バトル勝利で９コマ目を表示していたので、演出が変わらないように音も変えない
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_body_metal);
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_twinkl);
                    // The tutorial chest passes TUTORIAL_08 as its cut-scene ID.
                    OpenTreasureChest(_currenteROOMTYPE, ECUTID.TUTORIAL_08);
                    break;
                case EROOMTYPE.START:

                    // START, like NONE, has no event of its own and goes straight to Event_End.
                    StartCoroutine(Event_End());
                    break;

                case EROOMTYPE.GOLE_EVENT_RESULT:
                    // The goal result gets its own handler, which receives both the per-type
                    // settings and the room data.
                    RoomEvent_GOLE_EVENT_RESULT(roomtype, rd);

                    break;

                default:
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_adv_zoomin);
                    // Any other type plays the zoom-in sound and is handled by RoomEvent_Default
                    // with the per-type settings and the room data.
                    RoomEvent_Default(roomtype, rd);
                    break;
            }

            // Runs after every branch, including those that only opened a screen or started a
            // coroutine.
            SaveRandomRoomCondition(roomEvent);
        }
    }
}
