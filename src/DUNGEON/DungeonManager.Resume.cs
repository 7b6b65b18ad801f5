/*
 * Restores a saved dungeon run and rebuilds the room list that the other methods share. ResumeInit
 * loads the save data, restores the quest, floor, rooms and UI references, reseeds FTDRandom from
 * the saved seed and count, and then branches on the saved resume type into dungeon, battle,
 * cut-scene battle or bonfire restoration. The battle branches first rebuild the floor through a
 * UniTaskCompletionSource and await it, then open the battle or cut scene with new end events.
 * Those events lead back into ResumeBattleWin, ResumeBattleEscape or the cut-scene end handlers.
 * LoadingMapData clones a map's rooms, randomises some room types, and hands them to
 * CreateAllViewRoomData to set draw positions relative to the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Localization.Settings;
using Cysharp.Threading.Tasks;
using DIFF;
using EV;
using DUN;
using QUEST;
using SYS;
using MAPDATA;
using BDUI;
using CHAR;
using NAVI;
using CAM;
using AUDIO;
using CINEMA;



namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        //生成系関数
        private void CreateAllViewRoomData(Vector2 PlayerPos, float wait = 0, UniTaskCompletionSource completionSource = null)
        {
            // The view list is rebuilt from scratch on every call. RoomData is a class, so both
            // lists hold the same objects, and the DrawPos and DrawFlag set here are also visible
            // through _DungeonRoomDatas.
            _ViewroomDatas.Clear();
            _ViewroomDatas.AddRange(_DungeonRoomDatas);
            _ViewroomDatas.ForEach(vrd =>
            {
                Debug.Log("currentPlayerPos:"+PlayerPos);
                Debug.Log("RoomID:"+vrd.Id);
                // The int casts truncate toward zero. The draw position is the room Id minus the
                // player position: a room at (3,1) with the player at (1,1) gets DrawPos (2,0),
                // and the player's own room gets (0,0).
                int newpos_x = (int)PlayerPos.x;
                int newpos_y = (int)PlayerPos.y;
                
                int _viewroomDatasX = (int)vrd.Id.x;
                int _viewroomDatasY = (int)vrd.Id.y;

                newpos_x = _viewroomDatasX - newpos_x;
                newpos_y = _viewroomDatasY - newpos_y;

                Debug.Log("newpos_x x:"+newpos_x+ " newpos_y y:"+newpos_y);
                        
                vrd.DrawPos = new Vector2(newpos_x, newpos_y);
                Debug.Log("new DrawPos x:"+vrd.DrawPos.x+ " DrawPos y:"+vrd.DrawPos.y);
                // Every room is marked as not drawn before CreateViewRoomPrefab runs, and the wait
                // and completion source are passed on to it unchanged.
                vrd.DrawFlag = false;
            });
            
            CreateViewRoomPrefab(wait, completionSource);
        }
        
        /// <summary>
        /// The only yield in this coroutine is the yield break on a missing map, so once it is
        /// started the whole body runs in its first step.
        /// </summary>
        private IEnumerator LoadingMapData(Vector2 PlayerPos, UniTaskCompletionSource completionSource, QUEST.EQUESTTYPE eQUESTTYPE,
           MAPDATA.MAPID mAPID)
        {
            // The list is cleared before the lookup, so if the map ID is not found the room list
            // stays empty and no view rooms are built.
            _DungeonRoomDatas.Clear();
           
            MAPDATA.MapData mapdata =
                SingletonMonoBehaviour<GameManager>.Ins.mapDataMaster.MapDatas.Find(md => md.ID == mAPID);
            
            if (mapdata == null)
            {
                Debug.LogError("Quest Maset-QuestDitaleのMAPIDの指定に誤りがあります。");
                yield break;
            }
            
            // Each room is cloned so that the random type changes below alter only this run's copy
            // and never the master map data.
            MAPDATA.MapData copyMapdata = new MAPDATA.MapData();
            copyMapdata.roomDatas = new List<RoomData>();
            copyMapdata.ID = mapdata.ID;
            
            
            foreach (var rd in mapdata.roomDatas)
            {
                RoomData newdate = rd.Clone();
                copyMapdata.roomDatas.Add(newdate);
            }

            _DungeonRoomDatas = new List<RoomData>(copyMapdata.roomDatas);


            // 抽選開始
            if (_quest.DUNGEONSELECTPRMs.Count == 0)
            {
                // A quest with no dungeon select parameters gets the simplified four-pass swap.
                // Otherwise it uses ChangeRandomRoom plus terrain effects. ChangeRoomEventForced
                // runs after either branch.
                ChangeRandomRoomLodingMap(eQUESTTYPE);
            }
            else
            {
                ChangeRandomRoom();
                
                SetTerrainEffectRoom();
            }
            ChangeRoomEventForced();
            
            
            //描画格納
            CreateAllViewRoomData(PlayerPos, _systemVariableMaster.ScreenDungeon.WaitDropMapWait_LoadingMapSolo ,completionSource);
        }
  
        
        //LoadingMapDataのランダムパネルチェンジ簡略化
        private void ChangeRandomRoomLodingMap(QUEST.EQUESTTYPE eQUESTTYPE)
        {
              // Tutorials keep the map's room types exactly as authored.
              if (IsTutorial())
            {
                return;
            }

            // This is the first of four passes, and their order matters. In each pass, every
            // matching room gets its own roll until one roll passes, and at most one room changes
            // per pass. The room at Id (0,0) is never changed. A room that pass one turns into
            // ENEMY can be picked up again by the later ENEMY passes.
            foreach (var rd in _DungeonRoomDatas)
            {
                if (rd.eROOMTYPE == EV.EROOMTYPE.LACRIMA && rd.Id != new Vector2(0,0))
                {
                    if (FTDRandom.Range(0, 10) > 5)
                    {
                        
                        rd.eROOMTYPE = EV.EROOMTYPE.ENEMY;
                        break;
                    }
                }


            }
            
          
            foreach (var rd in _DungeonRoomDatas)
            {
                if (rd.eROOMTYPE == EV.EROOMTYPE.ENEMY && rd.Id != new Vector2(0,0))
                {
                    
                    // This pass can turn an ENEMY back into LACRIMA, and that includes the room
                    // changed by the previous pass.
                    if (FTDRandom.Range(0, 10) > 5)
                    {
                      
                        rd.eROOMTYPE = EROOMTYPE.LACRIMA;
                        break;
                             
                    }
                }
            }
            
            //ELITEランダム
            foreach (var rd in _DungeonRoomDatas)
            {
                if (rd.eROOMTYPE == EV.EROOMTYPE.ENEMY && rd.Id != new Vector2(0,0))
                {
                   
                    // The threshold here is 7 rather than 5, so an ELITE conversion needs a higher
                    // roll than the other passes.
                    if (FTDRandom.Range(0, 10) > 7 )
                    {
                     
                        rd.eROOMTYPE = EROOMTYPE.ENEMY_ELITE;
                        break;
                      
                    }
                }

            }
            
            foreach (var rd in _DungeonRoomDatas)
            {
                if (rd.eROOMTYPE == EV.EROOMTYPE.LACRIMA && rd.Id != new Vector2(0,0))
                {
                    // The last pass turns at most one LACRIMA room into EVENT. That room may be
                    // one that pass two has just created.
                    if (FTDRandom.Range(0, 10) >5)
                    {
                        Debug.Log("ランダムパネル：LACRIMA→ITEM_SELECT 抽選成功" );
                        rd.eROOMTYPE = EROOMTYPE.EVENT;
                        break;
                    }
                }


            }
        }
        
        //NGリストから歩数で消す
        public void ProgressRoomEventNGList()
        {
            // Each call counts down every entry by one step, and only entries that land exactly on
            // 0 are removed. An entry that was already 0 or below goes negative and is not removed
            // by this check.
            foreach (var v in _ngRoomEvent)
            {
                v.steps--;
            }
            
            _ngRoomEvent.RemoveAll(ev => ev.steps == 0);
        }
        
        //レジューム
        public async void ResumeInit(DungeonManager_In dungeonManager_In)
        {
            
            // The method is async void, so callers cannot await it. Its first real await happens
            // only in the battle branches, which means the DUNGEON and BONFIER paths finish
            // synchronously up to the async calls inside them.
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);

            //ここでロードしてます。
            ReadSaveData();
                
            // ReadSaveData runs before this, and every _saveData read below depends on it.
            _dungeonManager_In = dungeonManager_In;
            
            
            //セーブデータから新規に参照してるマスターデータ
            _currentFloor = _saveData.currentDungeon.CurrentFloor;
            eQUESTID = _saveData.currentDungeon.qUESTID;
            _quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qu => qu.ID == eQUESTID);
            // This must come after _quest is set, because the floor's details are looked up inside
            // the quest just restored from the saved quest ID.
            CurrentQuestDetails = _quest.QUESTDETAILs.Find(qd => qd.FloorNumber == GetQuestDetaleIndex());
            eDIRECTION = _saveData.currentDungeon.eDIRECTION;
            
            _currentPlayerSteps = _saveData.currentDungeon.StepCount;
            // The saved room list is used directly rather than cloned, so later changes to room
            // state are made on the save object itself.
            _DungeonRoomDatas = _saveData.currentDungeon.RoomDatas;
            _currenteROOMTYPE = _saveData.currentDungeon.CURRENT_ROOMTYPE;
            // The saved prohibit-consecutive data replaces the current value only when it is
            // present. A null in the save keeps whatever value the manager already holds.
            if (_saveData.currentDungeon.ProhibitConsecutive != null)
            {
                _prohibitConsecutive = _saveData.currentDungeon.ProhibitConsecutive;
            }
            eDUNGEONID = _saveData.currentDungeon.eDUNGEONID;
           
            _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
            _dungeonVariable =  _systemVariableMaster.ScreenDungeon;
            _mainCameraObject = SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject;
            _uiCameraObject = SingletonMonoBehaviour<GameManager>.Ins.uiCameraObject;
        //マスター
            _roomEventMaster = SingletonMonoBehaviour<GameManager>.Ins.roomEventMaster;
            
            
            //参照
            _screenBDUI = SingletonMonoBehaviour<BDUIManager>.Ins.gameObject;
            _bDUiCharaStatus = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS);
            _bDUiItem = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM);
            _bDUILacrima = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.LACRIMA);
            _bDUINavigate = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.NAVI);
            _bDUIMenu = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.MENU);
            _bDUIINFO = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.DUNGEONINFO);
            _bDUILantern = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.LANTERN);
            _bDUIAmulet = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.AMULET);
            
            _bDUIItemManager = SingletonMonoBehaviour<BDUIItemManager>.Ins;
            _bDUICameraControl = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CAMERA);
            // The navigation button is rebound to OpenBDUINavigate(-1), and the camera pan button
            // is rebound to StartPanCameraControl.
            GetButton(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject()).RemoveAllAndAddListener(() =>
            {
                OpenBDUINavigate(-1);
            });
            GetButton(_bDUICameraControl.GetComponent<BDUICameraControlManager>().GetPanButtonObject())
                .RemoveAllAndAddListener(() => { StartPanCameraControl(); });
            
           //cameraの読み込み入れて
            CameraInit();
            //キャラデータ取得
            ResumeIniCharaInit();
            
            //各種初期化
           
            InitInput();
            
            Debug.Log("GetRanDomPlayerPos Random.Range  Seed値"+_saveData.tmpQuestData.RandomSeed);
            // The seed is set first and the saved random count is applied second. Both happen
            // before the resume branches below, which can draw random values while rebuilding the
            // floor.
            FTDRandom.SetSeed(_saveData.tmpQuestData.RandomSeed);
            Debug.Log("GetRanDomPlayerPos Random.Range  RandomCount"+_saveData.tmpQuestData.RandomCount);
            FTDRandom.ReproduceRandom(_saveData.tmpQuestData.RandomCount);
            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(false);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            // One completion source is created here. Only the BATTLE and CUT_BATTLE branches use
            // it to wait until the floor rebuild has finished.
            UniTaskCompletionSource completionSource = new UniTaskCompletionSource();

            // A resume type not listed here gets only the shared setup above.
            switch (_saveData.eRESUME_TYPE)
            {
                case ERESUME_TYPE.DUNGEON:
                    
                    ResumeDungeonInit();
                    // ResumeDungeonInit is async void, so ResumeReward runs as soon as that method
                    // reaches its first await, not after the floor is fully rebuilt. It is skipped
                    // when the saved lantern value is 0.
                    if (_saveData.currentDungeon.CurrentLantan != 0)
                    {
                        ResumeReward();
                    }
                    break;
                case ERESUME_TYPE.BATTLE:
                    // The cover is shown before the floor is rebuilt. ResumeBattleInit and
                    // ResumeCutBattleInit remove it once the battle or cut scene is open.
                    SetCover(true);
                    ResumeBattleDungeonInit(completionSource);
                    await completionSource.Task;
                    ResumeBattleInit();
                    
                    break;
                case ERESUME_TYPE.CUT_BATTLE:
                    SetCover(true);
                    ResumeBattleDungeonInit(completionSource);
                    await completionSource.Task;
                    
                    // The reward UI is hidden before the cut scene opens, and only in the
                    // cut-scene branch.
                    SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(false);
                    ResumeCutBattleInit();
                    break;
                case ERESUME_TYPE.BONFIER:
                    ResumeMinimumInit();
                    BonFireEvent();

                    break; 
            }
            
        }
        
        private void ResumeCutBattleInit()
        {
            // The cut scene's end handlers are rebuilt from the saved end-event type, and a new
            // UnityEvent replaces EndEvent. A type not handled below gets an empty event.
            var cutScreenSave = _saveData.currentDungeon.cutScrreenSave;
            var cutSceneManagerdata = cutScreenSave.cutSceneManager_In;
            UnityEvent unityEvent = new();

            switch (cutSceneManagerdata.cUT_ENDEVENT_TYPE)
            {
                
                case CUT_ENDEVENT_TYPE.EVENT_END:
                   
                    unityEvent.AddListener(() => ResumeEvent_End());
                    break;
                
                case CUT_ENDEVENT_TYPE.SET_FIRSTEND_EVENT_CHARA:
       
                    // The scenario flag is set immediately when resuming, not when the cut scene
                    // ends. Only the first-end call waits for the listener.
                    _dungeonCenarioFlg = true;
                    unityEvent.AddListener(() => SetFirstEndEvent(GetFirstCharaEvent()));
                    break;
                
                case CUT_ENDEVENT_TYPE.SET_FIRSTEND_EVENT_SUB:
                   
                    // _eventNum and CurrentQuestDetails are read when the cut scene ends, not when
                    // the listener is added, because the lambda captures the fields.
                    unityEvent.AddListener(() => SetFirstEndEventSub(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST,
                        CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST_SUB));
                    break;
                case CUT_ENDEVENT_TYPE.SET_FIRSTEND_EVENT:
                
                    unityEvent.AddListener(() => SetFirstEndEvent(CurrentQuestDetails.NEXTEVENTs[_eventNum].EVENTCUTID_FIRST));
                    break;
                case CUT_ENDEVENT_TYPE.LANTAN_END_EVENT:
                    unityEvent.AddListener(() => LantanEvent_End());
                    break;
                
                case CUT_ENDEVENT_TYPE.DUNGEON_QUEST_EVENT:
                    // UnityEvent runs listeners in the order they were added: the difficulty clear
                    // cut, the result record, the camera reset, and then the guild screen.
                    unityEvent.AddListener(() =>SetDiffiCultyClearCut());
                    unityEvent.AddListener(() => SetResultRecode(true));
                    unityEvent.AddListener(() => CameraInit());
                    unityEvent.AddListener(() => OpenGuildScreen());
                    break;
                case CUT_ENDEVENT_TYPE.DUNGEON_MUGEN_EVENT:
                    unityEvent.AddListener(() => SetPTAddEvent());
                   
                    break;
                
            }

            // The rebuilt end event and the resume flag are written onto the saved cut-scene data
            // object itself before it is opened. The cover is removed only after OpenCutScene
            // returns.
            cutSceneManagerdata.EndEvent = unityEvent;
            cutSceneManagerdata.ResumeFlg = true;
            SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManagerdata);
            SetCover(false);

        }
        
        public void ResumeBattleWin(EROOMTYPE eROOMTYPE)
        {
            // Clearing the flag first means a save made from here on no longer records a battle to
            // resume.
            _saveData.BattleResumeFlg = false;

            SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(false);
            CameraInit();

            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_body_metal, false);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_twinkl, false);
            ResumeOpenTreasureChest(eROOMTYPE);
        }
        
        private void ResumeOpenTreasureChest(EROOMTYPE eROOMTYPE)
        {
            // This takes the first room-type entry of the saved quest details that matches the
            // room type. Its drop reward is shown in the chest, and ResumeEvent_End runs when the
            // chest's end event fires.
            QuestRoomTypeDetails questRoomTypeDetails =
                _saveData.currentDungeon.QuestDetails.eROOMTYPEs.Find(qrt => qrt.eROOMTYPE == eROOMTYPE);
          
            UnityEvent EndEvent = new UnityEvent();
            EndEvent.AddListener(() => { ResumeEvent_End(); });
            SingletonMonoBehaviour<UtilityManager>.Ins.OpenTreasureChest(questRoomTypeDetails.DROPREWARD,EndEvent,
                questRoomTypeDetails.DROPREWARD.eRewardType);
        }

        
        //BattleManagerの初期化
        private void ResumeBattleInit()
        {
            // The saved battle input is reused, but all three result events are replaced with new
            // ones so that only the handlers added below run.
            BattleManager_In battleManager_In =_saveData.tmpBattleData.battleManager_In;
            battleManager_In.ResumeFlg = true;
            battleManager_In.WakeUpObject = gameObject;
            
            battleManager_In.WinEvent = new UnityEvent();
            battleManager_In.LoseEvent = new UnityEvent();
            battleManager_In.EscapeEvent = new UnityEvent();
            battleManager_In.WinEvent.AddListener(() =>
            {
                // _currenteROOMTYPE is read when the win event fires. It is the room type restored
                // from the save in ResumeInit and picks the chest reward.
                ResumeBattleWin(_currenteROOMTYPE);
            });
            battleManager_In.EscapeEvent.AddListener(() =>
            {
                ResumeBattleEscape();
            });

            battleManager_In.LoseEvent.AddListener(() =>
            {
                FinishDungeon(false);
            });
            

            // The battle opens with this object as WakeUpObject, the cover is removed, and then
            // this manager's GameObject is deactivated.
            SingletonMonoBehaviour<GameManager>.Ins.OpenBattleScreen(battleManager_In);
            SetCover(false);
            gameObject.SetActive(false);
        }
        
        private void ResumeBattleEscape()
        {
            // The escape path does the same reset as a win but skips the sound effects and the
            // chest, going straight to ResumeEvent_End.
            _saveData.BattleResumeFlg = false;

            SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(false);
            CameraInit();
            ResumeEvent_End();
        }
        

        private void ResumeReward()
        {
        
            // When a reward was saved, its EndEvent is either cleared or created, so it opens with
            // no listeners and the resume flag set.
            if (_saveData.currentDungeon.rewardSaveResume != null)
            {
                if (_saveData.currentDungeon.rewardSaveResume.rewardManager_In.EndEvent != null)
                {
                    _saveData.currentDungeon.rewardSaveResume.rewardManager_In.EndEvent.RemoveAllListeners();
                }
                else
                {
                    _saveData.currentDungeon.rewardSaveResume.rewardManager_In.EndEvent = new UnityEvent();

                }
                _saveData.currentDungeon.rewardSaveResume.rewardManager_In.ResumeFlg = true;

                SingletonMonoBehaviour<GameManager>.Ins.OpenReward(_saveData.currentDungeon.rewardSaveResume.rewardManager_In);
            }

            //BDUIを描画
            if (SingletonMonoBehaviour<GameManager>.Ins.GetRewardScreen() != null)
            {
                SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(true);
            }
            
        }
        
        
        
        //Asyncで一番不安定な初期化
        private async void ResumeMinimumInit()
        {
            
            
            // This is the bonfire path. It does the first half of the dungeon setup but does not
            // rebuild the floor. It is marked async yet contains no await, so it runs to
            // completion before BonFireEvent is called.
            UpdateSaveData(DungeonManager.ESAVETYPE.RESUME_DUNGEONSTART);

            _mainCameraObject.GetComponent<Volume>().enabled = true;
            SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject.GetComponent<Volume>().profile =
                _systemVariableMaster.ScreenBattle.BattleProfile;
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
     
            //UIＵＩ設定
            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);

            int num = 0;

            foreach (var element in _saveData.charaDatas)
            {
                // One status canvas is set up per saved character, with indexes 0 to count minus
                // 1; three characters give canvases 0, 1 and 2.
                InitBcUICharaStatusCanvas(num);
                num++;
            }
            
            
           

            UpdateSaveData(DungeonManager.ESAVETYPE.RESUME_DUNGEONSTART);
            SingletonMonoBehaviour<BDUILacrimaManager>.Ins.Init();
            SingletonMonoBehaviour<BDUIItemManager>.Ins.Init();
            BDUIDungeonInfoManager_in bdUIDungeonInfoManager_In = new()
            {
                quest = _quest,
                floor = _currentFloor,
                difficulty = SingletonMonoBehaviour < GameManager>.Ins.difficultyMaster.Difficultys.Find(df=>df.ID == _dungeonManager_In.eDEFFID).StarNum
            };
            SingletonMonoBehaviour<BDUIDungeonInfoManager>.Ins.SetTitle(bdUIDungeonInfoManager_In);
            
            ResumeInitLantan();
            
            // Here the shortcut setup runs without any floor rebuild, unlike the dungeon path,
            // which calls it only after the floor is restored.
            DungeonShortCut();
            
            float fieldCameraSize = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.DungeonCameraSize;
            Vector3 cameraPosOffset = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset;
            float CameraMoveWait = _systemVariableMaster.ScreenDungeon.ResetWait;

            // The camera reset uses the dungeon camera size and offset from the main camera
            // parameters, with the screen reset wait as its duration.
            SingletonMonoBehaviour<BattleCameraManager>.Ins.CameraReset(CameraMoveWait, fieldCameraSize, cameraPosOffset);
            
        }

        //ここをリルート元にした場合の対処
        private async void ResumeDungeonInit()
        {
            //UI設定
            _mainCameraObject.GetComponent<UnityEngine.Rendering.Volume>().enabled = true;
            // The setup from here down to the lantern check matches ResumeMinimumInit's.
            SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject.GetComponent<UnityEngine.Rendering.Volume>()
                .profile = _systemVariableMaster.ScreenBattle.BattleProfile;
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
            
            //UIＵＩ設定
            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);

            int num = 0;

            foreach (var element in _saveData.charaDatas)
            {
                InitBcUICharaStatusCanvas(num);
                num++;
            }
            
 
            UpdateSaveData(DungeonManager.ESAVETYPE.RESUME_DUNGEONSTART);
            SingletonMonoBehaviour<BDUILacrimaManager>.Ins.Init();
            SingletonMonoBehaviour<BDUIItemManager>.Ins.Init();
            BDUIDungeonInfoManager_in bdUIDungeonInfoManager_In = new()
            {
                quest = _quest,
                floor = _currentFloor,
                difficulty = SingletonMonoBehaviour < GameManager>.Ins.difficultyMaster.Difficultys.Find(df=>df.ID == _dungeonManager_In.eDEFFID).StarNum
            };
            SingletonMonoBehaviour<BDUIDungeonInfoManager>.Ins.SetTitle(bdUIDungeonInfoManager_In);
            
            ResumeInitLantan();
            
            
            float fieldCameraSize = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.DungeonCameraSize;
            Vector3 cameraPosOffset = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset;
            float CameraMoveWait = _systemVariableMaster.ScreenDungeon.ResetWait;

            SingletonMonoBehaviour<BattleCameraManager>.Ins.CameraReset(CameraMoveWait, fieldCameraSize,cameraPosOffset);


            // A saved lantern value of 0 or below goes to the lantern event instead of restoring
            // the floor. RESUME_FLOORSTART is still saved at the end in that case.
            if (_saveData.currentDungeon.CurrentLantan <= 0)
            {
                SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(false);
                LantanEvent();
            }
            else
            {
                //新規ロード
                UniTaskCompletionSource completionSource = new UniTaskCompletionSource();
                // The floor rebuild signals through this source, and the code below needs the room
                // objects to exist before it connects and disables rooms.
                ResumeDungeonFloorStart(completionSource);
                await completionSource.Task;
                
                DropPlayerCharaPiece();
               
                // Only the two Free create types set this flag, and it is passed on to
                // SetRoomNavigation. Every case except CreateRandamall connects the rooms around
                // the saved position, and LoadingMapTeamNeeded shares the solo disable routine.
                bool isLoadingMap_isFree = false;
                switch (GetEDungeonCreateType())
                {
                    case EDungeonCreateType.CreateNeeded:
                        ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                        DisableRoomEvent(_saveData.currentDungeon.CurrentPos);
                        break;
                    case EDungeonCreateType.LoadingMapFree:
                        ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                        DisableRoomEventTeamFree();
                        isLoadingMap_isFree = true;
                        break;
                    case EDungeonCreateType.LoadingMap:
                        ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                        DisableRoomEventTeam();
                        break;
                    case EDungeonCreateType.LoadingMapSolo:
                        ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                        DisableRoomEventSolo();
                        break;
                    case EDungeonCreateType.LoadingMapTeamNeeded:
                        ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                        DisableRoomEventSolo();
                        break;
                    case EDungeonCreateType.LoadingMapFreeNeeded:
                        ConnectRoomInteractable(_saveData.currentDungeon.CurrentPos);
                        DisableRoomEventTeamFree();
                        isLoadingMap_isFree = true;
                        break;
                    case EDungeonCreateType.CreateRandamall:
                        break;
                }
                
                
                // The opening flash on the current room plays only when the saved direction is
                // forward.
                if (eDIRECTION == EROOMCONNECT.FORWARD)
                {
                    OpenRoomFx(_saveData.currentDungeon.CurrentPos);
                }

                SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(true);
                SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(true);
                DungeonScreenControl(true);
                //リスナー機能のプロダクト
                EnableEventListerner(true);
                // The camera control object is fetched again through the BDUI screen, and its pan
                // button is rebound after the floor has been rebuilt.
                _bDUICameraControl = _screenBDUI.GetComponent<BDUIManager>().GetUIObject(EUIOBJ.CAMERA);
                GetButton(_bDUICameraControl.GetComponent<BDUICameraControlManager>().GetPanButtonObject())
                    .RemoveAllAndAddListener(() => { StartPanCameraControl(); });

                _semFlg = false;
                // The saved CurrentPos must match a room Id in _DungeonRoomDatas. Otherwise this
                // is null and StartrommData.Id below throws.
                var StartrommData = _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.CurrentPos);
                
                
                SetRoomNavigation(StartrommData,isLoadingMap_isFree);
                DungeonShortCut();
                CurrentPanelFade(StartrommData.Id);
            }


            // In the rebuild branch this save runs only after the await and all the room setup
            // above have finished.
            UpdateSaveData(DungeonManager.ESAVETYPE.RESUME_FLOORSTART);
        }
        
        
        //レジュームのUpdate
        private void ResumeRoomEventUpdate()
        {
            // Only a non-forward direction with at least two history entries gets this update.
            // Index Count-2 is the room before the current one: a history of (0,0), (1,0), (2,0)
            // gives index 1, which is (1,0).
            if (eDIRECTION == EROOMCONNECT.FORWARD)
            {
                return;
            }

            if (_saveData.currentDungeon.HistoryPos.Count < 2)
            {
                return;
            }
            


            int hisindex = _saveData.currentDungeon.HistoryPos.Count-2;
            var left_rd = _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.HistoryPos[hisindex]);
            SetRanDomRoomUpdate(left_rd.Id);
            
        }
        
        
        //来たところを初期化
        private void ResumeDisableRoomEvent(Vector2 currentPos)
        {
            
            // The guards match ResumeRoomEventUpdate: this runs only for a non-forward direction
            // with at least two history entries, and the previous room is taken from index
            // Count-2.
            if (eDIRECTION == EROOMCONNECT.FORWARD)
            {
                return;
            }
            if (_saveData.currentDungeon.HistoryPos.Count < 2)
            {
                return;
            }
            //ロードのとき来た方向のに入らない様にする
            
            int hisindex = _saveData.currentDungeon.HistoryPos.Count-2;
            var rd = _DungeonRoomDatas.Find(dr => dr.Id == _saveData.currentDungeon.HistoryPos[hisindex]);
            // The previous room loses its listeners and interactivity and is pre-closed, so the
            // player cannot step back into it.
            SingletonMonoBehaviour<UtilityManager>.Ins.DisableEventListener(rd.RoomObj);
            
            rd.RoomObj.GetComponent<Button>().onClick.RemoveAllListeners();
            rd.RoomObj.GetComponent<CanvasGroup>().interactable = false;
            rd.RoomObj.GetComponent<DungeonRoomManager>().PreCloseRoom();
            foreach (var connect in rd.connectRooms)
            {
                // Every neighbour of the previous room except the current room is closed and made
                // non-interactive.
                if (currentPos != connect.ConnectRoomid)
                {
                    var rdconnect = _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid);
                    rdconnect.RoomObj.GetComponent<DungeonRoomManager>().CloseRoom();
        
                    rdconnect.RoomObj.GetComponent<Button>().onClick.RemoveAllListeners();
                    rdconnect.RoomObj.GetComponent<CanvasGroup>().interactable = false;
                }
            }
            
            var current = _DungeonRoomDatas.Find(rd => rd.Id == currentPos);
            //自分のフラッシュキャンセル
            current.RoomObj.GetComponent<DungeonRoomManager>().StopOpenRoomFx();
            //来たパネルの隣がフラッシュ終了のアニメーションに入らなかったので
            foreach (var connect in current.connectRooms)
            {
                // The current room's flash is stopped, and each of its neighbours except the
                // previous room gets OpenRoomFx started.
                if (rd.Id != connect.ConnectRoomid)
                {
                    _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid).RoomObj.GetComponent<DungeonRoomManager>().OpenRoomFx();
                }
            }
        }
    }
}
