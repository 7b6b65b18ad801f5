/*
 * Restores a saved dungeon floor when play resumes, for example after a battle, and runs the
 * dungeon's tutorial popups. ResumeBattleDungeonInit sets up the camera, UI and save state, then
 * awaits ResumeDungeonFloorStart. That method picks the BGM and hands off, by dungeon create type,
 * to a builder that fills _DungeonRoomDatas and _ViewroomDatas and instantiates the room objects.
 * Each step runs as async void and reports back through a UniTaskCompletionSource, so every caller
 * waits on that source and not on the call itself. The tutorial half registers tutorial IDs, opens
 * one popup, hides the dungeon UI while it shows, and restores the UI and the prior selection when
 * it closes.
 */
using AUDIO;
using COMDATA;
using CUT;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DIFF;
using EV;
using CALBETEC.UI;
using LANTAN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// All rooms of the floor. The resume builders may replace it with the list held in save
        /// data, and ResumeBattleDungeonInit stops early when it is null or empty.
        /// </summary>
        private List<RoomData> _DungeonRoomDatas = new List<RoomData>();
        /// <summary>
        /// The rooms with DrawFlag set, taken from _DungeonRoomDatas. Only these get a room prefab
        /// instance in ResumeCreateViewRoomPrefab.
        /// </summary>
        private List<RoomData> _ViewroomDatas = new List<RoomData>();

        /// <summary>
        /// Serialized, so a value saved in the inspector overrides the 0.2 default.
        /// </summary>
        [SerializeField]
        private float _moveRoomSpeed = 0.2f;
        private Vector2 _prevRoomPos = Vector2.zero;
        //訪れたルームのイベント保存場所
        private List<RoomType> _questRoomEvent = new List<RoomType>();

        //前回並べてはならないルーム保存用変数
        private List<NgRoomType> _ngRoomEvent = new List<NgRoomType>();

        //前回ランダムで並べてはならないルーム保存用変数
        private NgRoomType _prohibitConsecutive = new NgRoomType {eROOMTYPE = EROOMTYPE.NONE, steps = 0};

        private int _roomMax = 25;

        public int _mapIndex = -1;


        /// <summary>
        /// This is async void, so callers cannot await it. They await uniTaskCompletion instead,
        /// which is set both on the early return and at the normal end. Order matters: UI and save
        /// state first, then the rooms are rebuilt, then the player piece is dropped, then room
        /// events are restored.
        /// </summary>
        private async void ResumeBattleDungeonInit(UniTaskCompletionSource uniTaskCompletion)
        {
            // The Volume is enabled on this manager's camera object, and the battle profile from
            // screen settings is set on GameManager's main camera.
            _mainCameraObject.GetComponent<Volume>().enabled = true;
            GameManager.Ins.mainCameraObject.GetComponent<Volume>().profile = _systemVariableMaster.ScreenBattle.BattleProfile;

            GameManager.Ins.SwithcDepth(false);

            BDUIManager.Ins.SetBDUIDungeonScreen(_quest.ID);
            // i follows the position in charaDatas, so each saved character gets the status canvas
            // at its own index.
            int i = 0;
            foreach (var v in _saveData.charaDatas)
            {
                // キャラステータス初期化
                InitBcUICharaStatusCanvas(i);
                i++;
            }

            // Records RESUME_DUNGEONSTART before the lacrima and item UI managers initialise.
            UpdateSaveData(ESAVETYPE.RESUME_DUNGEONSTART);
            BDUILacrimaManager.Ins.Init();
            BDUIItemManager.Ins.Init();

            BDUI.BDUIDungeonInfoManager_in bDUIDungeonInfoManager_In = new BDUI.BDUIDungeonInfoManager_in();
            bDUIDungeonInfoManager_In.quest = _quest;
            bDUIDungeonInfoManager_In.floor = this._currentFloor;
            // Shows the star count of the difficulty master entry whose ID matches the dungeon's
            // difficulty id.
            bDUIDungeonInfoManager_In.difficulty = GameManager.Ins.difficultyMaster.Difficultys.Find(df => df.ID == _dungeonManager_In.eDEFFID).StarNum;
            BDUI.BDUIDungeonInfoManager.Ins.SetTitle(bDUIDungeonInfoManager_In);
            ResumeInitLantan();
            float f = GameManager.Ins.systemVariableMaster.MainCameraPrm.DungeonCameraSize;
            Vector3 g = GameManager.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset;
            float h = _systemVariableMaster.ScreenDungeon.ResetWait;
            // Resets the battle camera using the resume wait, the dungeon camera size and the
            // position offset, all from master data.
            BattleCameraManager.Ins.CameraReset(h, f, g);

            // ルームデータ生成
            if (_DungeonRoomDatas == null || _DungeonRoomDatas.Count == 0)
            {
                // With no room data the caller is released at once. None of the later steps run:
                // no room shift, no event restore, no RESUME_FLOORSTART save.
                uniTaskCompletion.TrySetResult();
                return;
            }

            // ResumeDungeonFloorStart is also async void. Passing it a separate completion source
            // lets this method wait until the room objects exist before it drops the player piece.
            UniTaskCompletionSource floorStartCompletion = new UniTaskCompletionSource();
            ResumeDungeonFloorStart(floorStartCompletion,true);
            await floorStartCompletion.Task;
            DropPlayerCharaPiece();
            QUEST.EDungeonCreateType eDungeonCreateType = GetEDungeonCreateType();
            switch (eDungeonCreateType)
            {
                case QUEST.EDungeonCreateType.CreateNeeded:
                case QUEST.EDungeonCreateType.LoadingMapTeamNeeded:
                case QUEST.EDungeonCreateType.LoadingMapFreeNeeded:
                    // BattleResumeFlg makes this shift happen once. The first resume moves every
                    // drawn room instantly (speed 0) in direction eDIRECTION and sets the flag, so
                    // later resumes skip the shift.
                    if (!_saveData.BattleResumeFlg)
                    {
                        MoveRoomResume(eDIRECTION, 0f);
                        _saveData.BattleResumeFlg = true;
                        break;
                    }
                    break;
                case QUEST.EDungeonCreateType.CreateRandamall:
                    break;
            }

            // CreateNeeded restores connections from the saved position and disables the event of
            // the reversed room. All LoadingMap variants refresh the events of every room.
            // CreateRandamall does neither.
            switch (eDungeonCreateType)
            {
                case QUEST.EDungeonCreateType.CreateNeeded:
                    {
                        // The room found by ReverseRoomData(eDIRECTION) supplies the position
                        // whose event is disabled, while interactable connections are built from
                        // the saved CurrentPos.
                        var CurrentPos = ReverseRoomData(eDIRECTION).Id;
                        ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                        ResumeDisableRoomEvent(CurrentPos);
                    }
                    break;

                case QUEST.EDungeonCreateType.LoadingMap:
                case QUEST.EDungeonCreateType.LoadingMapSolo:
                case QUEST.EDungeonCreateType.LoadingMapFree:
                case QUEST.EDungeonCreateType.LoadingMapTeamNeeded:
                case QUEST.EDungeonCreateType.LoadingMapFreeNeeded:
                    ResumeRoomEventUpdate();
                    break;

                case QUEST.EDungeonCreateType.CreateRandamall:
                    break;
            }

            // Caches the RoomObj of the room whose Id equals the saved current position. That room
            // must be in _DungeonRoomDatas.
            _tmpRoomObject = _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.CurrentPos).RoomObj;
            // Saved only after rooms and events are restored, just before the caller is released.
            UpdateSaveData(ESAVETYPE.RESUME_FLOORSTART);
            uniTaskCompletion.TrySetResult();
        }

        /// <summary>
        /// Shifts every room with DrawFlag set by a fixed vector chosen by direction. N gives
        /// (-60,-30), E gives (-60,30), W gives (60,-30) and S gives (60,30), so N and S are
        /// opposites, as are E and W. Rooms that are not drawn, and any direction outside these
        /// four, are not moved.
        /// </summary>
        private void MoveRoomResume(EROOMCONNECT eROOMCONNECT, float movespeed)
        {
            Vector2 Nmove = new Vector2()
            {
                x = -60f,
                y = -30f
            };

            Vector2 Emove = new Vector2()
            {
                x = -60f,
                y = 30f
            };

            Vector2 Wmove = new Vector2()
            {
                x = 60f,
                y = -30f
            };

            Vector2 Smove = new Vector2()
            {
                x = 60f,
                y = 30f
            };

            foreach (RoomData roomdata in _DungeonRoomDatas)
            {
                if (roomdata.DrawFlag)
                {
                    switch (eROOMCONNECT)
                    {
                        case EROOMCONNECT.N:
                            roomdata.RoomObj.gameObject.GetComponent<DungeonRoomManager>().MoveRoom(Nmove, movespeed);
                            break;

                        case EROOMCONNECT.W:
                            roomdata.RoomObj.gameObject.GetComponent<DungeonRoomManager>().MoveRoom(Wmove, movespeed);
                            break;

                        case EROOMCONNECT.E:
                            roomdata.RoomObj.gameObject.GetComponent<DungeonRoomManager>().MoveRoom(Emove, movespeed);
                            break;

                        case EROOMCONNECT.S:
                            roomdata.RoomObj.gameObject.GetComponent<DungeonRoomManager>().MoveRoom(Smove, movespeed);
                            break;
                    }
                }
            }   
        }

        /// <summary>
        /// Task.Delay takes milliseconds, so Wait(500) logs, pauses half a second, then logs again.
        /// </summary>
        async Task Wait(int wait)
        {
            Debug.Log("Dungeon floor start");
            await Task.Delay(wait);
            Debug.Log("Dungeon floor complete");
        }


        //BDUIに紐づくスキルの初期化
        void ResumeInitLantan()
        {
            BDUILantanManager.Ins.Init();
        }

        //アミュレットの初期化
        private void ResumeIniCharaInit()
        {
            // Adds each saved amulet to the amulet UI in the order it appears in the save data.
            foreach(AmuletData amulet in _saveData.currentAmulet)
            {
                BDUIAmuletManager.Ins.AddAmulet(amulet);
            }
        }
        /// <summary>
        /// Plays the floor BGM, then dispatches to a room builder by create type and releases the
        /// caller once the builder's source completes. BattleFlg is passed on only on the
        /// CreateNeeded path.
        /// </summary>
        private async void ResumeDungeonFloorStart(UniTaskCompletionSource uniTaskCompletion, bool BattleFlg = false)
        {

            UniTaskCompletionSource uniTaskCompletionSource = new UniTaskCompletionSource();

            // When the quest details give no BGM, the quest's own BGM is used. _backUpBGM and
            // KEEPEBGM always end up holding the same track that is playing.
            if (CurrentQuestDetails.BGM == EBGM.NONE)
            {
                _backUpBGM = _quest.BGM;
                AudioManager.Ins.PlayBGM(_quest.BGM);
                GameManager.Ins.KEEPEBGM = _quest.BGM;
            }
            else
            {
                _backUpBGM = CurrentQuestDetails.BGM;
                AudioManager.Ins.PlayBGM(CurrentQuestDetails.BGM);
                GameManager.Ins.KEEPEBGM = _backUpBGM;
            }

            // The saved player position. ResumeCreateNeeded may swap it for the reversed room when
            // resuming after a battle.
            Vector2 PlayerPos = _saveData.currentDungeon.CurrentPos;
            QUEST.EDungeonCreateType eDungeonCreateType = GetEDungeonCreateType();
            
            switch (eDungeonCreateType)
            {
                case QUEST.EDungeonCreateType.CreateRandamall:
                    ResumeCreateViewRoomData(PlayerPos, uniTaskCompletionSource, 0.1f);
                    break;
                case QUEST.EDungeonCreateType.CreateNeeded:
                    ResumeCreateNeeded(PlayerPos, uniTaskCompletionSource, BattleFlg);
                    break;
                case QUEST.EDungeonCreateType.LoadingMapTeamNeeded:
                case QUEST.EDungeonCreateType.LoadingMapFreeNeeded:
                    ResumeCreateViewRoomData(PlayerPos, uniTaskCompletionSource, 0.1f);
                    break;
                case QUEST.EDungeonCreateType.LoadingMap:
                case QUEST.EDungeonCreateType.LoadingMapSolo:
                case QUEST.EDungeonCreateType.LoadingMapFree:
                    ResumeLoadingMapData(PlayerPos, uniTaskCompletionSource);
                    break;
            }

            await uniTaskCompletionSource.Task;
            uniTaskCompletion.TrySetResult();
        }


        /// <summary>
        /// Takes the drawn rooms from the list already held in _DungeonRoomDatas, without reloading
        /// it from save data, and instantiates them.
        /// </summary>
        private void ResumeCreateViewRoomData(Vector2 PlayerPos, UniTaskCompletionSource uniTaskCompletionSource, float wait = 0.1f)
        {
            _ViewroomDatas = _DungeonRoomDatas.FindAll(drd => drd.DrawFlag);
            ResumeCreateViewRoomPrefab(uniTaskCompletionSource);
        }

        /// <summary>
        /// The first loop finds the last index with DrawFlag set. The completion source is handed
        /// only from that index on, so earlier rooms initialise with null. Example: flags [T,F,T,F]
        /// give LastIdx 2, so room 0 gets null, room 2 gets the source and room 3 is skipped. If no
        /// room is drawn, LastIdx stays -1 and the source is never handed on.
        /// </summary>
        private void ResumeCreateViewRoomPrefab(UniTaskCompletionSource completionSource = null)
        {
            // Stays false, so no room in this path asks its Init to handle BGM.
            bool DungeonRoomBgm = false;
            UniTaskCompletionSource uniTaskCompletion = null;
            int LastIdx = -1;
            for (int i = 0; i < _ViewroomDatas.Count; i++)
            {
                if (_ViewroomDatas[i].DrawFlag)
                {
                    LastIdx = i;
                }
            }

            for (int i = 0; i < _ViewroomDatas.Count; i++)
            {
                if (i == LastIdx)
                {
                    uniTaskCompletion = completionSource;
                }
                if (_ViewroomDatas[i].DrawFlag)
                {
                    // ルーム生成
                    _ViewroomDatas[i].RoomObj = Instantiate(_roomPrefab);

                    // ルーム保存
                    RoomData roomData = _ViewroomDatas[i];
                    roomData.RoomObj = _ViewroomDatas[i].RoomObj;

                    // ルーム初期化
                    DungeonRoomManager_In dungeonRoomManager_In = new DungeonRoomManager_In();
                    dungeonRoomManager_In.wait = 0f;
                    dungeonRoomManager_In.eDUNGEONID = eDUNGEONID;
                    dungeonRoomManager_In.roomData = _ViewroomDatas[i];
                    dungeonRoomManager_In.RoomCreateBgmFlg = DungeonRoomBgm;
                    dungeonRoomManager_In.uniTaskCompletion = uniTaskCompletion;

                    // Each room is placed under this manager at its saved DrawPos, with z 0 and
                    // unit scale, so the layout follows the saved draw positions.
                    _ViewroomDatas[i].RoomObj.transform.SetParent(this.gameObject.transform);
                    _ViewroomDatas[i].RoomObj.transform.localPosition = new Vector3(_ViewroomDatas[i].DrawPos.x, _ViewroomDatas[i].DrawPos.y, 0);
                    _ViewroomDatas[i].RoomObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    _ViewroomDatas[i].RoomObj.GetComponent<DungeonRoomManager>().Init(dungeonRoomManager_In);
                    // roomData is declared inside the loop, so each button's listener calls
                    // OnRoomTile with its own room's Id and object. Listeners added earlier are
                    // removed first.
                    ButtonExt.RemoveAllAndAddListener(_ViewroomDatas[i].RoomObj.GetComponent<DungeonRoomManager>().GetButton(), () => OnRoomTile(roomData.Id
                    , roomData.RoomObj));

                    GameObject roomobject = _ViewroomDatas[i].RoomObj;
                    // Hovering the pointer over a room selects its button, so pointer hover and
                    // the EventSystem selection point at the same room.
                    UtilityManager.Ins.AddEventListenerOnPointer(roomobject, ((PointerEventData eventData) =>
                    {
                        roomobject.GetComponent<DungeonRoomManager>().GetButton().Select();
                    }));
                }
            }
        }

        /// <summary>
        /// Replaces the room list with the saved one. It then builds every room using the resume
        /// drop-map wait and passes the completion source along.
        /// </summary>
        private void ResumeLoadingMapData(Vector2 PlayerPos, UniTaskCompletionSource completionSource)
        {
            _DungeonRoomDatas = _saveData.currentDungeon.RoomDatas;
            CreateAllViewRoomData(PlayerPos, _systemVariableMaster.ScreenDungeon.ResumeWaitDropMapWait, completionSource);
        }

        /// <summary>
        /// After a battle the view centres on the reversed room, not on the saved position. Every
        /// DrawFlag is cleared so that CreateViewRoomData works out again which rooms to show
        /// around PlayerPos.
        /// </summary>
        private void ResumeCreateNeeded(Vector2 PlayerPos, UniTaskCompletionSource completionSource,bool Battle)
        {
            if (Battle)
            {
                PlayerPos = ReverseRoomData(eDIRECTION).Id;
            }
            _DungeonRoomDatas = _saveData.currentDungeon.RoomDatas;

            foreach (RoomData DR in _DungeonRoomDatas)
            {
                DR.DrawFlag = false;
            }
            CreateViewRoomData(PlayerPos, completionSource, _systemVariableMaster.ScreenDungeon.ResumeWaitDropMapWait);
        }

        /// <summary>
        /// Works like ResumeCreateNeeded without the battle redirection: the saved rooms are
        /// loaded, all DrawFlags are cleared, and the view is rebuilt around PlayerPos.
        /// </summary>
        private void ResumeCreateRandamall(Vector2 PlayerPos, UniTaskCompletionSource completionSource)
        {
            _DungeonRoomDatas = _saveData.currentDungeon.RoomDatas;
            foreach (RoomData DR in _DungeonRoomDatas)
            {
                DR.DrawFlag = false;
            }
            CreateViewRoomData(PlayerPos, completionSource, _systemVariableMaster.ScreenDungeon.ResumeWaitDropMapWait);
        }

        /// <summary>
        /// Called without an argument, it hides the cover.
        /// </summary>
        private void SetCover(bool flg = false)
        {
            _cover.SetActive(flg);
        }


        #region チュートリアル UI挙動

        /// <summary>
        /// CheckTutorial uses this flag so that a dungeon tutorial is not opened while one is
        /// already running.
        /// </summary>
        public bool IsTutorial()
        {
            return _tutorialFlg;
        }

        /// <summary>
        /// Wraps action so the end event clears itself after it runs, which makes it one-shot. A
        /// second call replaces any action that has not run yet.
        /// </summary>
        public void SetTutorialActionEndEvent(Action action)
        {
            _tutorialEndEvent = () => ActionInvoke(action);
        }

        void ActionInvoke(Action action)
        {
            // Runs even when action is null, so the end event is still cleared.
            action?.Invoke();
            _tutorialEndEvent = null;
        }
        /// <summary>
        /// Removes click listeners from the rooms with the fixed E, W and S Ids, so tapping them
        /// starts nothing, while the N room keeps its listeners. Navi icons go on all four, and the
        /// E button is selected. Every one of these rooms must exist in _DungeonRoomDatas.
        /// </summary>
        public void Tutorial_Step01()
        {
            Debug.Log("==> Call Tutorial_Step01");
            var room_E = _DungeonRoomDatas.Find(r => r.Id == CommonData.RoomDataPos_E);
            room_E.RoomObj.GetComponent<DungeonRoomManager>().GetButton().onClick.RemoveAllListeners();
            room_E.RoomObj.GetComponent<DungeonRoomManager>().SetNaviIcon();
            var room_W = _DungeonRoomDatas.Find(r => r.Id == CommonData.RoomDataPos_W);
            room_W.RoomObj.GetComponent<DungeonRoomManager>().GetButton().onClick.RemoveAllListeners();
            room_W.RoomObj.GetComponent<DungeonRoomManager>().SetNaviIcon();
            var room_S = _DungeonRoomDatas.Find(r => r.Id == CommonData.RoomDataPos_S);
            room_S.RoomObj.GetComponent<DungeonRoomManager>().GetButton().onClick.RemoveAllListeners();
            room_S.RoomObj.GetComponent<DungeonRoomManager>().SetNaviIcon();
            // Main canvas input is turned on only after the listeners are gone, so no tap on those
            // rooms can get through in between.
            GameManager.Ins.GetMainCanvas().GetComponent<CanvasGroup>().interactable = true;
            GameManager.Ins.GetMainCanvas().GetComponent<CanvasGroup>().blocksRaycasts = true;
            _DungeonRoomDatas.Find(r => r.Id == CommonData.RoomDataPos_N).RoomObj.GetComponent<DungeonRoomManager>().SetNaviIcon();
            var room_E1 = _DungeonRoomDatas.Find(r => r.Id == CommonData.RoomDataPos_E);
            room_E1.RoomObj.GetComponent<DungeonRoomManager>().SetNaviIcon();
            room_E1.RoomObj.GetComponent<DungeonRoomManager>().GetButton().Select();
        }

        /// <summary>
        /// Unlike Step01, the rooms here are found relative to the current position: current plus
        /// the S offset loses its click listeners, and current plus the E offset has its button
        /// selected.
        /// </summary>
        public void Tutorial_Step16()
        {
            Debug.Log("==> Call Tutorial_Step16");
            _DungeonRoomDatas.Find(r=>r.Id == _saveData.currentDungeon.CurrentPos + CommonData.RoomDataPos_S).RoomObj.GetComponent<DungeonRoomManager>().GetButton().onClick.RemoveAllListeners();
            GameManager.Ins.GetMainCanvas().GetComponent<CanvasGroup>().interactable = true;
            GameManager.Ins.GetMainCanvas().GetComponent<CanvasGroup>().blocksRaycasts = true;
            _DungeonRoomDatas.Find(r => r.Id == _saveData.currentDungeon.CurrentPos + CommonData.RoomDataPos_E).RoomObj.GetComponent<DungeonRoomManager>().GetButton().Select();
        }

        /// <summary>
        /// Only clears the shortcut UI; tutorial listeners and icons are left as they are.
        /// </summary>
        public void Tutorial_Step01_End()
        {
            ShortCutUIManager.Ins.ClearShortCut();
        }

        public void Tutorial_Step16_End()
        {
            ShortCutUIManager.Ins.ClearShortCut();
        }

        /// <summary>
        /// Returns null when obj is a null reference, otherwise its CanvasGroup.
        /// </summary>
        private CanvasGroup GetCanvasGroup(GameObject obj)
        {
            return obj?.GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Passes action through to the item manager's tutorial bag opening.
        /// </summary>
        public void Tutorial_OpenItemBag(Action action)
        {
            Debug.Log("==> Call Tutorial_OpenItemBag");
            BDUIItemManager.Ins.TutorialOpenBag(action);
        }
       
        /// <summary>
        /// For SOLO quests, if TR_DUNGEON_003 has already been seen nothing happens. Otherwise,
        /// when no tutorial is active, the four dungeon IDs are registered together and only 003 is
        /// opened. For other quest types TR_QUEST_006 is registered and opened the same way.
        /// </summary>
        private void CheckTutorial()
        {
            List<TUT.TUTORIALID> list = new List<TUT.TUTORIALID>();
            if (_quest.eQUESTTYPE == QUEST.EQUESTTYPE.SOLO)
            {
                // ダンジョン初回
                if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_DUNGEON_003))
                {
                    return;
                }

                if (!IsTutorial())
                {
                    list.Add(TUT.TUTORIALID.TR_DUNGEON_003);
                    list.Add(TUT.TUTORIALID.TR_DUNGEON_004);
                    list.Add(TUT.TUTORIALID.TR_DUNGEON_006);
                    list.Add(TUT.TUTORIALID.TR_DUNGEON_006_01);
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(list);
                    OpenTutorial(TUT.TUTORIALID.TR_DUNGEON_003);
                }
            }
            else
            {
                // ミッションダンジョン初回
                if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_QUEST_006))
                {
                    return;
                }

                if (!IsTutorial())
                {
                    list.Add(TUT.TUTORIALID.TR_QUEST_006);
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(list);
                    OpenTutorial(TUT.TUTORIALID.TR_QUEST_006);
                }
            }
        }

        /// <summary>
        /// Runs only for SOLO quests and only while UtilityManager reports no tutorial. Each of 009
        /// and 010 is added when it has not been seen and its check on the main character passes.
        /// The popup opened is the first one added. Example: both qualify, so the list is [009,010]
        /// and 009 opens; if only 010 qualifies, 010 opens.
        /// </summary>
        private void CheckTutorialSub()
        {
            if (_quest.eQUESTTYPE != QUEST.EQUESTTYPE.SOLO)
            {
                return;
            }

            if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
            {
                List<TUT.TUTORIALID> list = new List<TUT.TUTORIALID>();//未済の場合登録すIDリスト

                // 特定のデフォルト スキル破棄を促進
                TUT.TUTORIALID tUTORIALID = TUT.TUTORIALID.TR_NONE;
                if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_DUNGEON_009) && SingletonMonoBehaviour<UtilityManager>.Ins.CheckDeckBonus(_saveData.GetMainCharaData()))
                {
                    if (tUTORIALID == TUT.TUTORIALID.TR_NONE) tUTORIALID = TUT.TUTORIALID.TR_DUNGEON_009;
                    list.Add(TUT.TUTORIALID.TR_DUNGEON_009);
                }
                if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_DUNGEON_010) && SingletonMonoBehaviour<UtilityManager>.Ins.CheckEventSkill(_saveData.GetMainCharaData()))
                {
                    if (tUTORIALID == TUT.TUTORIALID.TR_NONE) tUTORIALID = TUT.TUTORIALID.TR_DUNGEON_010;
                    list.Add(TUT.TUTORIALID.TR_DUNGEON_010);
                }
                if (tUTORIALID != TUT.TUTORIALID.TR_NONE)
                {
                    if (list.Count > 0) SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(list);
                    OpenTutorialSub(tUTORIALID);
                }
            }
        }

        /// <summary>
        /// チュートリアルを開く
        /// </summary>
        /// <param name="tUTORIALID"></param>
        private void OpenTutorial(TUT.TUTORIALID tUTORIALID)
        {
            // Remembers the current selection so closing the popup can restore it.
            _tutrialUI_prevSelectedObj = EventSystem.current.currentSelectedGameObject;

            AudioManager.Ins.PlaySE(ESE.BOOK_OPEN); // チュートリアルオープン

            // Hides the dungeon screen and the item, menu and status panels while the popup is
            // shown. CloseTutorial turns them back on.
            DungeonScreenControl(false);
            _bDUiItem.SetActive(false);
            _bDUIMenu.SetActive(false);
            _bDUiCharaStatus.SetActive(false);

            UnityEvent unityEvent = new UnityEvent();
            // CloseTutorial is bound to the UnityEvent that UtilityManager receives along with the
            // tutorial ID.
            unityEvent.AddListener(() => CloseTutorial());
            SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, unityEvent);
        }

        /// <summary>
        /// チュートリアルを閉じる
        /// </summary>
        private void CloseTutorial()
        {
            // Undoes OpenTutorial: plays the close sound, moves the pointer away, turns the panels
            // and dungeon screen back on, then rebuilds shortcuts and shows the dungeon start
            // cut-in.
            AudioManager.Ins.PlaySE(ESE.BOOK_CLOSE); // チュートリアルクローズ
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            _bDUiItem.SetActive(true);
            _bDUIMenu.SetActive(true);
            _bDUiCharaStatus.SetActive(true);
            DungeonScreenControl(true);
            DungeonShortCut();

            // ダンジョン開始！
            SingletonMonoBehaviour<UtilityManager>.Ins.SetCutinText(ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_START_DUNGEON.ToString(), true);
            // Restoring the selection comes last, after the panels have been reactivated.
            EventSystem.current.SetSelectedGameObject(_tutrialUI_prevSelectedObj);
        }

        /// <summary>
        /// チュートリアルを開く
        /// </summary>
        /// <param name="tUTORIALID"></param>
        private void OpenTutorialSub(TUT.TUTORIALID tUTORIALID)
        {
            // Same as OpenTutorial, but it binds CloseTutorialSub, which skips the dungeon start
            // cut-in.
            _tutrialUI_prevSelectedObj = EventSystem.current.currentSelectedGameObject;

            AudioManager.Ins.PlaySE(ESE.BOOK_OPEN); // チュートリアルオープン

            DungeonScreenControl(false);
            _bDUiItem.SetActive(false);
            _bDUIMenu.SetActive(false);
            _bDUiCharaStatus.SetActive(false);

            UnityEvent unityEvent = new UnityEvent();
            unityEvent.AddListener(() => CloseTutorialSub());
            SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, unityEvent);
        }

        /// <summary>
        /// チュートリアルを閉じる
        /// </summary>
        private void CloseTutorialSub()
        {
            AudioManager.Ins.PlaySE(ESE.BOOK_CLOSE); // チュートリアルクローズ
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            _bDUiItem.SetActive(true);
            _bDUIMenu.SetActive(true);
            _bDUiCharaStatus.SetActive(true);
            DungeonScreenControl(true);
            DungeonShortCut();

            // Returns selection to the object that held it before the popup opened.
            EventSystem.current.SetSelectedGameObject(_tutrialUI_prevSelectedObj);
        }

        /// <summary>
        /// チュートリアルでのアビリティセット
        /// </summary>
        private void SetTutorialAbility()
        {
            // Replaces the main character's current lacryma abilities with those from the tutorial
            // master data. New AbilityMatrix objects are made that copy only MATRIX_ID and ID, so
            // the master entries are not added to the list.
            MemoryLacryma memoryLacryma = _saveData.GetMainCharaData().PlayerData.currentLacryma;
            memoryLacryma.AbilityMatrices.Clear();
            foreach (ABILITY.AbilityMatrix tutorialMatrixInfo in SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.tutorialVariable.abilityMatrices)
            {
                // アビリティ設定
                ABILITY.AbilityMatrix abilityMatrix = new ABILITY.AbilityMatrix();
                abilityMatrix.MATRIX_ID = tutorialMatrixInfo.MATRIX_ID;
                abilityMatrix.ID = tutorialMatrixInfo.ID;

                // アビリティセット
                memoryLacryma.AbilityMatrices.Add(abilityMatrix);
            }
        }
        #endregion

        /// <summary>
        /// The name and effect text come from the INPUT string table under the key "RM_" plus the
        /// enum name, so a room type X reads "RM_X". Desc and Episode are left empty. The board is
        /// attached to this manager's parent at the BOARD_RIGHT setting.
        /// </summary>
        private void SetBoard(EROOMTYPE eROOMTYPE)
        {
            Debug.Log(" => Call SetBoard eROOMTYPE:" + eROOMTYPE);
            DBOARD.DescriptionBoardViewData viewData = new DBOARD.DescriptionBoardViewData();
            viewData.Type = EBOARD.OTHER;
            viewData.Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, "RM_" + eROOMTYPE.ToString());
            viewData.Desc = "";
            viewData.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(ESTRINGTABLE.INPUT, "RM_" + eROOMTYPE.ToString());
            viewData.EffectColor = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
            viewData.Episode = "";
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(viewData, this.gameObject.transform.parent.gameObject, GameManager.Ins.systemVariableMaster.Utility.BOARD_RIGHT);
        }
    }
}
