/*
 * Runs the dungeon screen: it readies the party and save data, picks how a quest run begins, turns
 * taps and swipes into room moves, and handles the free camera pan. Init collects the singleton UI
 * and master references and reads the save. It resets the party's per-run state, then takes
 * exactly one path: a story event, a direct boss cutscene (DirectQuestEvent), or a normal floor
 * start (DungeonInit). Taps (OnRoomTile/TouchRoom) and swipes (OnSwipe) share the _semFlg gate
 * before starting the MoveChara coroutine. Most methods read and write the shared _saveData,
 * _quest and _currentFloor, so Init must run before any of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using UnityEngine.EventSystems;
using Cysharp.Threading.Tasks;
using CUT;
using COMDATA;
using AUDIO;
using CAM;
using CHAR;
using DUN;
using EV;
using ITEM;
using BDUI;
using ACH;
using AMULET;
using UnityEngine.Rendering;
using SYS;
using DIFF;
using LA;
using QUEST;
using DG.Tweening;
using UnityEngine.InputSystem;
using DUNRANK;

namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        [SerializeField] DungeonCharaPieceManager _dungeonCharaPieceManager;

        private bool _semFlg = false;    //!< このフラグがTrueの間は移動できない

        private int _eventNum;            //!< 今現在発生しているイベント番号（切り分けてます）　未実装

        private bool _dungeonSelectFlg;
        private bool _dungeonCenarioFlg;  // ダンジョン中,配置されているイベント

        /// <summary>
        /// Floor number that Init and DungeonInit match against QuestDetails.FloorNumber; on MUGEN
        /// quests it can grow past the detail count and is folded back by GetMugenFloorIndex.
        /// </summary>
        private int _currentFloor;
        private EROOMTYPE _currenteROOMTYPE = EROOMTYPE.NONE;

        private QUEST.EQUESTID eQUESTID;
        private DUN.EDUNGEONID eDUNGEONID;
        /// <summary>
        /// Quest record that Init finds by eQUESTID in the quest master; floor details, the MUGEN
        /// loop settings and battle quests are all read from it.
        /// </summary>
        private Quest _quest;

        GameManager _gameManager;
        RoomEventMaster _roomEventMaster;
        QuestMaster _questMaster;
        DungeonMaster _dungeonMaster;
        SystemVariableMaster _systemVariableMaster;
        ScreenDungeonVariable _dungeonVariable;
        DungeonRankTableMaster rankTableMaster;

        [SerializeField] private List<EUIOBJ> AccseceUIOBJs = new List<EUIOBJ>();

        /// <summary>
        /// Init keeps this input for later reads of eDEFFID, DbgScreenShotMode and the tutorial
        /// flag; the Resume branch returns before it is assigned here.
        /// </summary>
        DungeonManager_In _dungeonManager_In;

        [SerializeField] List<EUIOBJ> _accseceDetailScreenUIOBJs;
        [SerializeField] GameObject _cover;

        private int _currentPlayerSteps;

        [SerializeField] GameObject _roomPrefab;

        private const int NODEMAX = 4;

        private GameObject _tmpRoomObject;

        /// <summary>
        /// Save data loaded by ReadSaveData; Init, CharaInit and DirectQuestEvent reset its per-run
        /// fields (jewels, items, lacrima counts, current dungeon) before a run starts.
        /// </summary>
        private SaveData _saveData;

        GameObject _mainCameraObject;
        GameObject _uiCameraObject;
        EROOMCONNECT eDIRECTION;

        GameObject _bDUiCharaStatus;
        [SerializeField] GameObject _bDUIStatusPrefab;
        GameObject _bDUiItem;
        BDUIItemManager _bDUIItemManager;

        GameObject _bDUILacrima;
        GameObject _bDUICameraControl;
        /// <summary>
        /// While true, StartPanCameraControl does nothing, so a pan cannot be started twice.
        /// </summary>
        public bool PANCameraFlg = false;

        GameObject _screenBDUI;
        GameObject _bDUILantern;
        GameObject _bDUINavigate;
        GameObject _bDUIAmulet;
        GameObject _bDUIINFO;
        GameObject _bDUIMenu;

        EBGM _backUpBGM;

        List<CharaData> _playerDatas;

        Dungeon _dungeon;

        OptionData _optionData;

        /// <summary>
        /// Quest detail whose FloorNumber equals _currentFloor when Init runs; DungeonInit takes
        /// the lantern's MAXSTEPS from it.
        /// </summary>
        public QuestDetails CurrentQuestDetails;

        private int _roomProbMax;

        private int _prevRandomBattle;
        private bool _randomBattleDefeat;

        GameObject _tutrialUI_prevSelectedObj;
        GameObject _shortCutButtonBugClose;
        GameObject _shortCutCameraPan;
        GameObject _shortCutBDUINavigate;

        public Vector2 SelectRoomPos;

        /// <summary>
        /// Copied from the init input; it is separate from the IsTutorial check that DungeonInit
        /// uses.
        /// </summary>
        bool _tutorialFlg;
        bool _cancelStoryBehaviorFlg = false;


        //新Input System
        [SerializeField] public InputActionReference CombinedInputAction;

        private CompositeDisposable _disposables = new CompositeDisposable();

        private bool _InputEnableFlg = false;

        private System.Action _tutorialEndEvent = null;

        /// <summary>
        /// Entry point for a room tile press: it fires the UI manager's common event first, then
        /// hands the room id and object to TouchRoom.
        /// </summary>
        public void OnRoomTile(Vector2 Id, GameObject roomobject)
        {
            _screenBDUI.GetComponent<BDUIManager>().onCallCommonEventCall();
            Debug.Log("==> Call OnRoomTile" + Id.ToString());
            TouchRoom(Id, roomobject);
        }

        /// <summary>
        /// Sets the enabled state of every EventTrigger and Button component on this object's
        /// direct children, so room input can be switched on or off as a group.
        /// </summary>
        private void EnableEventListerner(bool enabledFlg)
        {
            Transform parentTr = this.gameObject.GetComponentInChildren<Transform>();
            if (parentTr.childCount == 0) { return; }

            foreach (Transform transform in parentTr)
            {
                if (transform.GetComponent<EventTrigger>() != null)
                {
                    transform.GetComponent<EventTrigger>().enabled = enabledFlg;
                }
            }

            Transform parentTr2 = this.gameObject.GetComponentInChildren<Transform>();
            if (parentTr.childCount == 0) { return; }

            foreach (Transform transform in parentTr2)
            {
                if (transform.GetComponent<Button>() != null)
                {
                    transform.GetComponent<Button>().enabled = enabledFlg;
                }
            }
        }


        /// <summary>
        /// The order matters: references and the camera come first, then ReadSaveData, because
        /// CharaInit and everything after it read _saveData. The dungeon id must be resolved before
        /// the event checks. Each event path returns early, so DungeonInit runs only when neither a
        /// story event nor a direct quest event takes over.
        /// </summary>
        public void Init(DungeonManager_In dungeonManager_In)
        {
            //close GuildScreen
            SingletonMonoBehaviour<GameManager>.Ins.CloseGuildScreen();

            //reutureInit
            if (dungeonManager_In.Resume)
            {
                // A resumed run skips all of the fresh setup below, including the save and
                // character resets.
                ResumeInit(dungeonManager_In);
                return;
            }

            //input set
            _dungeonManager_In = dungeonManager_In;
            _tutorialFlg = _dungeonManager_In.tutorialFlg;

            _currentFloor = dungeonManager_In.startfloor;
            eQUESTID = dungeonManager_In.eQUESTID;
            _quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qu => qu.ID == eQUESTID);
            CurrentQuestDetails = _quest.QUESTDETAILs.Find(qd => qd.FloorNumber == _currentFloor);

            _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
            _dungeonVariable = _systemVariableMaster.ScreenDungeon;
            _mainCameraObject = SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject;
            _uiCameraObject = SingletonMonoBehaviour<GameManager>.Ins.uiCameraObject;
            _roomEventMaster = SingletonMonoBehaviour<GameManager>.Ins.roomEventMaster;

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

            CameraInit();
            ReadSaveData();

            // Clearing the stored current dungeon and the battle resume flag marks this as a new
            // run, so a later resume cannot pick up state from an older dungeon.
            _saveData.currentDungeon = null;
            _saveData.BattleResumeFlg = false;

            CharaInit();

            eDUNGEONID = GetEDUNGEONID(CurrentQuestDetails);  //（初めはイベントなしで）
            if (EventScence())
            {
                return;
            }

            // direct event
            if (DirectQuestEvent())
            {
                return;
            }

            // Pointer, option button and screen control are switched off until DungeonInit
            // finishes; on the non-tutorial path DungeonInit turns screen control back on.
            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(false);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);

            SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_All(false);

            DungeonInit();

            if (_dungeonManager_In.DbgScreenShotMode)
            {
                StartCoroutine(DebgScreenShot(_dungeonManager_In.ScreenShotData));
            }
        }

        /// <summary>
        /// Maps a floor number past the last quest detail back into the looping range. Example:
        /// with 10 details and StartLoopNum 6, cycle is 5. Floor 12 gives (12-6)%5 = 1, then 6+1 =
        /// 7; floor 16 gives 10%5 = 0, then 6. Floors 11 to 15 map to 6 to 10, and floors up to 10
        /// are returned unchanged.
        /// </summary>
        private int GetMugenFloorIndex()
        {
            Debug.Log("==> Call GetMugenFloorIndex()");

            //デフォルトは_currentFloorを返す
            int ret = _currentFloor;

            //サイクルされた数をもとめる
            int questDetailsCount = _quest.QUESTDETAILs.Count;
            // Length of the repeating block, counted from the loop start through the last detail,
            // both ends included.
            int cycle = questDetailsCount - _quest.MUGENPRM.StartLoopNum + 1;

            //サイクル数を求める
            if (questDetailsCount < _currentFloor)
            {
                ret = (_currentFloor - _quest.MUGENPRM.StartLoopNum) % cycle;
                ret = _quest.MUGENPRM.StartLoopNum + ret;
            }

            Debug.Log("==> ret : " + ret);

            return ret;
        }

        /// <summary>
        /// MUGEN quests use the wrapped floor index; every other quest type uses the current floor
        /// as it is.
        /// </summary>
        private int GetQuestDetaleIndex()
        {
            int ret = -1;
            if (_quest.eQUESTTYPE == EQUESTTYPE.MUGEN)
            {
                ret = GetMugenFloorIndex();
            }
            else
            {
                ret = _currentFloor;
            }
            return ret;
        }

        /// <summary>
        /// Rechecks story events; only when none starts does it go on to the normal floor start.
        /// </summary>
        private void ReCheckStoryCut()
        {
            if (EventScence())
            {
                return;
            }

            DungeonInit();
        }

        /// <summary>
        /// Looks for the first battle quest whose difficulty matches the chosen one. If its
        /// first-time cutscene is set and not yet cleared, that cutscene is used; otherwise its
        /// regular cutscene is. Both branches break, so later matches are ignored. On a match it
        /// resets the run state, saves, and opens the cutscene, then returns true so Init stops
        /// there.
        /// </summary>
        private bool DirectQuestEvent()
        {
            bool isCUTEvent = false;
            CutSceneManager_in cutin = new CutSceneManager_in();

            //backgroudボスcutin
            cutin.eCUTINTEXTTIMING = ECUTINTEXTTIMING.ENCOUNT_BOSS;

            //周回プレイ含めクリアしてない
            foreach (BattleQuest bq in _quest.BallteQuests)
            {
                if (bq.eDEFFID == _dungeonManager_In.eDEFFID)
                {
                    if (bq.eCUTID_FIRST != ECUTID.NONE && !SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(bq.eCUTID_FIRST))
                    {
                        cutin.eCUTID1 = bq.eCUTID_FIRST;
                        cutin.enemyGroupData = bq.DirectEnemy;
                        // The cutscene shows the boss as the first enemy of the first enemy group.
                        cutin.CUT_ENEMYID = bq.DirectEnemy.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;  //ボスの名前を記述しておく
                        isCUTEvent = true;
                        cutin.BattleWaveCountFlg = bq.BattleWaveCountFlg;
                        break;
                    }
                    else
                    {
                        //cutid　に結びすく一戦目へ遷移する
                        cutin.eCUTID1 = bq.eCUTID;
                        cutin.enemyGroupData = bq.DirectEnemy;
                        cutin.CUT_ENEMYID = bq.DirectEnemy.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;
                        isCUTEvent = true;
                        cutin.BattleWaveCountFlg = bq.BattleWaveCountFlg;
                        break;
                    }
                }
            }

            if (isCUTEvent)
            {
                cutin.eADDRES = EADDRES.Dungeon;

                // Listeners run in the order added once the cutscene ends: record the difficulty
                // clear cut, record the result, reset the camera, then open the guild screen.
                UnityEvent event2 = new UnityEvent();
                event2.AddListener(() => SetDiffiCultyClearCut());
                event2.AddListener(() => SetResultRecode(true));
                event2.AddListener(() => CameraInit());
                event2.AddListener(() => OpenGuildScreen());

                //イベント干渉の関係でイベント終了後のイベントは指定のみにする
                cutin.cUT_ENDEVENT_TYPE = CUT_ENDEVENT_TYPE.DUNGEON_QUEST_EVENT;

                cutin.EndEvent = event2;

                cutin.SkipBattleLoseResult = true;

                // Same reset as CharaInit: no jewels, an empty bag, and one lacrima entry per
                // master lacrima with a count of 0.
                _saveData.JEWEL = 0;
                _saveData.itemDatas.Clear();

                if (_saveData.lacrimaDatas == null)
                {
                    _saveData.lacrimaDatas = new List<LacrimaData>();
                }
                else
                {
                    _saveData.lacrimaDatas.Clear();
                }

                foreach (var lac in SingletonMonoBehaviour<GameManager>.Ins.lacrimaMaster.Lacrimas)
                {
                    LacrimaData lacrimaData = new LacrimaData();
                    lacrimaData.eLACRIMAID = lac.ID;
                    lacrimaData.Number = 0;
                    _saveData.lacrimaDatas.Add(lacrimaData);
                }

                SingletonMonoBehaviour<BDUILacrimaManager>.Ins.Init();

                InitItemBag();
                SingletonMonoBehaviour<BDUIItemManager>.Ins.Init();

                SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);

                int cnt = 0;
                foreach (CharaData charaData in _saveData.charaDatas)
                {
                    InitBcUICharaStatusCanvas(cnt);
                    cnt++;
                }

                _saveData.eRESUME_TYPE = ERESUME_TYPE.DUNGEON;
                _saveData.CleraDungeonDatas.Clear();
                _saveData.tmpQuestData = new TempQuestData();
                _saveData.tmpQuestData.Initialize();
                _saveData.tmpQuestData.Difficulty = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == _dungeonManager_In.eDEFFID);
                _saveData.tmpQuestData.eDEFFID = _dungeonManager_In.eDEFFID;
                Debug.Log(" UpdateSaveData => 難易度:" + _dungeonManager_In.eDEFFID);
                // The seed is the current millisecond, so it lies between 0 and 999. It is stored
                // in the temp quest data before FTDRandom is seeded, so the same sequence can be
                // rebuilt from the save.
                _saveData.tmpQuestData.RandomSeed = DateTime.Now.Millisecond;
                Debug.Log("GetRanDomPlayerPos Random.Range  Seed値" + _saveData.tmpQuestData.RandomSeed);
                FTDRandom.SetSeed(_saveData.tmpQuestData.RandomSeed);

                // Saving happens before the cutscene opens, so the reset state and the seed are on
                // record even if the scene is left early.
                UpdateSaveData(ESAVETYPE.FLOORSTART, null);

                SaveEntryData();

                SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutin);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Looks up the chosen difficulty's clear cutscene and, unless it is NONE, records it in
        /// the archive under the CUT_SCENE condition.
        /// </summary>
        private void SetDiffiCultyClearCut()
        {
            //CUT_ECUTID
            ECUTID ecutid = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys
                .Find(d => d.ID == _dungeonManager_In.eDEFFID).RESULT_CLEAR_CUT;

            if (ecutid != ECUTID.NONE)
            {
                UpdateArchiveRecordData_in ud = new UpdateArchiveRecordData_in();
                ud.eCONDITION = ECONDITION.CUT_SCENE;
                ud.CUTID = ecutid;

                _saveData.archiverecord.UpdateArchiveRecordData(ud);
            }
        }

        /// <summary>
        /// Ends a run with a win: input is made interactable again, a floor clear is saved, and the
        /// result screen opens with GameResult true. Closing that screen goes on to
        /// ReturnResultScreen.
        /// </summary>
        private void DirectResult()
        {
            GetComponent<CanvasGroup>().interactable = true;

            UpdateSaveData(ESAVETYPE.FLOORCLER);

            UnityEvent event1 = new UnityEvent();
            event1.AddListener(() => ReturnResultScreen());

            ResultManager_in result = new ResultManager_in();

            SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(EBGM.TEAM_GATE_RESULT);
            result.GameResult = true;
            result.EndEvent = event1;

            SingletonMonoBehaviour<UtilityManager>.Ins.EnableDungeonPointer(false);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();

            SingletonMonoBehaviour<GameManager>.Ins.OpenResultScreen(result);
        }

        private void Update()
        {
            _ = SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs[SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.Count - 1];
        }

        /// <summary>
        /// Normal floor start. The status canvases, the DUNGEONSTART save and the UI inits come
        /// before the awaited DungeonFloorStart. The position it returns is stored by the
        /// FLOORSTART save, and only after that are the lantern and tutorial set up. The method is
        /// async void, so Init returns before this finishes.
        /// </summary>
        private async void DungeonInit()
        {
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);

            _mainCameraObject.GetComponent<Volume>().enabled = true;
            // The dungeon view reuses the battle screen's post-processing profile.
            SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject.GetComponent<Volume>().profile = _systemVariableMaster.ScreenBattle.BattleProfile;
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);

            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIDungeonScreen(_quest.ID);

            InitInput();

            int cnt = 0;
            foreach (CharaData charaData in _saveData.charaDatas)
            {
                InitBcUICharaStatusCanvas(cnt);
                cnt++;
            }

            //予めセーブしておく
            UpdateSaveData(ESAVETYPE.DUNGEONSTART);

            if (_dungeonManager_In.DbgScreenShotMode)
            {
                SetScreenShotData();
            }

            SingletonMonoBehaviour<BDUILacrimaManager>.Ins.Init();

            InitItemBag();
            SingletonMonoBehaviour<BDUIItemManager>.Ins.Init();

            BDUIDungeonInfoManager_in bDUIDungeonInfoManager_in = new BDUIDungeonInfoManager_in();
            bDUIDungeonInfoManager_in.quest = _quest;
            bDUIDungeonInfoManager_in.floor = _currentFloor;
            bDUIDungeonInfoManager_in.difficulty = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == _dungeonManager_In.eDEFFID).StarNum;
            SingletonMonoBehaviour<BDUIDungeonInfoManager>.Ins.SetTitle(bDUIDungeonInfoManager_in);

            // Amulet effects tied to floor start and dungeon start are applied before the floor is
            // built.
            SingletonMonoBehaviour<AmuletEffectManager>.Ins.AmuletEffect(EEFFECT_TIMING.AMULET_GET_AND_FLOOR_START);
            SingletonMonoBehaviour<AmuletEffectManager>.Ins.AmuletEffect(EEFFECT_TIMING.DUNGEON_START);

            //store currentpos
            var currentPos = await DungeonFloorStart();

            //floorStart
            UpdateSaveData(ESAVETYPE.FLOORSTART, currentPos);

            //lacrima init
            InitLantan(CurrentQuestDetails.MAXSTEPS);

            //tutorialCheck
            CheckTutorial();

            // In a tutorial, screen control stays off and the tutorial cutscene opens with an
            // empty end event; otherwise control is restored here.
            if (IsTutorial())
            {
                SetTutorialAbility();

                CutSceneManager_in cutin_tutorial = new CutSceneManager_in();
                cutin_tutorial.eCUTID1 = ECUTID.TUTORIAL_00;
                cutin_tutorial.cUT_MASTER_TYPE = CUT_MASTER_TYPE.TUTORIAL;
                UnityEvent tutorialEvent = new UnityEvent();

                cutin_tutorial.EndEvent = tutorialEvent;

                SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutin_tutorial);
            }
            else
            {
                SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_All(true);
            }

            SingletonMonoBehaviour<GameManager>.Ins.AutoSave();
        }


        /// <summary>
        /// Hides the action panel of the room at the given id, if that room has an object.
        /// </summary>
        private void CurrentPanelFade(Vector2 Pos)
        {
            GameObject roomObj;

            roomObj = _DungeonRoomDatas.Find(dr => dr.Id == Pos).RoomObj;

            if (roomObj != null)
            {
                roomObj.GetComponent<DungeonRoomManager>().ActionPanelHidden();
            }
        }


        // Move Camera
        private void StartPanCameraControl()
        {
            Debug.Log("=> Call StartPanCameraControl");
            // The EventSystem selection is passed along with the camera controller, and the item,
            // menu and reward UI plus the option button are hidden for the pan. The camera size is
            // fitted to the current position before manual control starts.
            if (!PANCameraFlg)
            {
                BDUICameraControlManager_In bDUICameraControlManager_In = new BDUICameraControlManager_In();
                bDUICameraControlManager_In.EndEvent = new UnityEvent();

                bDUICameraControlManager_In.EndEvent.AddListener(() => EndPanCameraControl());

                bDUICameraControlManager_In.EventSystemTarget = EventSystem.current.currentSelectedGameObject;

                SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.NONE);

                _bDUiItem.SetActive(false);
                _bDUIMenu.SetActive(false);

                if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenReward() != null)
                {
                    SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(false);
                }

                SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);

                SingletonMonoBehaviour<BDUICameraControlManager>.Ins.StartCameraControl(bDUICameraControlManager_In);

                CameraControl cameraControl = _systemVariableMaster.ScreenDungeon.cameraControl;

                //カメラサイズをここで修正する
                var vec2 = _saveData.currentDungeon.CurrentPos;
                cameraControl.SIZE = GetDungeonSize(vec2);

                SingletonMonoBehaviour<BattleCameraManager>.Ins.CameraManualControl(cameraControl);
            }
        }

        /// <summary>
        /// Rooms made by dungeon generation always get the base camera size plus the pan offset.
        /// Otherwise the result is the distance to the farthest drawn room, with the room's y
        /// doubled. Example: base 5, offset 1, current position (0,0), farthest room at id (3,2)
        /// gives (3,4), a distance of 5, which is not below 5, so 5 is returned. A farthest
        /// distance of 4 is below 5 and is replaced by 5+1 = 6.
        /// </summary>
        private float GetDungeonSize(Vector2 currentPos)
        {
            float dungeonSize = 0;
            if (GetEDungeonCreateType() == QUEST.EDungeonCreateType.CreateNeeded)
            {
                //生成したダンジョンはカメラサイズを固定
                return SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.DungeonCameraSize + SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenDungeon.DungeonCameraSizePanOffset;
            }

            foreach (var roommappingData in _ViewroomDatas)
            {
                if (roommappingData.DrawFlag == true)
                {
                    Vector2 obj2Position = new Vector2(roommappingData.Id.x, roommappingData.Id.y * 2);
                    float distance = Vector2.Distance(currentPos, obj2Position);
                    dungeonSize = Mathf.Max(dungeonSize, distance);
                }
            }

            Debug.Log("GetDungeonSize: maxDistance = " + dungeonSize);

            if (dungeonSize < SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.DungeonCameraSize)
            {
                 dungeonSize = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.DungeonCameraSize+SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenDungeon.DungeonCameraSizePanOffset;
            }

            Debug.Log("GetDungeonSize return : maxDistance = " + dungeonSize);

            return dungeonSize;
        }


        /// <summary>
        /// Undoes StartPanCameraControl: the camera is eased back over ResetWait to the base size
        /// and offset, the hidden UI is shown again, and the dungeon shortcuts are reset.
        /// </summary>
        private void EndPanCameraControl()
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

            float orthSize = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.DungeonCameraSize;
            Vector3 cameraOffset = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.MainCameraPrm.CameraPosOffset;
            float resetWait = _systemVariableMaster.ScreenDungeon.ResetWait;
            SingletonMonoBehaviour<BattleCameraManager>.Ins.CameraReset(resetWait, orthSize, cameraOffset);

            _bDUiItem.SetActive(true);
            _bDUIMenu.SetActive(true);

            if ((SingletonMonoBehaviour<GameManager>.Ins.GetScreenReward() != null))
            {
                SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(true);
            }

            SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(true, EUIOBJ.NONE);

            DungeonShortCut();

            SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(true);
        }

        /// <summary>
        /// Clears each character's battle-only state (death, turn skip, guard, block, buffs),
        /// empties jewels and items, rebuilds lacrima counts at 0, and sends the equipped amulets
        /// to the amulet UI. With the debug flag on, the bag is replaced by a new list copied from
        /// the debug items.
        /// </summary>
        private void CharaInit()   //装備一式を初期化する メモリ意識
        {
            foreach (CharaData charaData in _saveData.charaDatas)
            {
                charaData.DeathFlg = false;
                charaData.TurnSkipFlg = false;
                charaData.GuardMagic.initializeGuardMagic();
                charaData.blockPrm = new BlockPrm();
                charaData.GuardFlg = false;
                charaData.BuffDEBuffs = new List<BUFFDEBUFF>();
            }

            _saveData.JEWEL = 0;
            _saveData.itemDatas.Clear();

            if (_saveData.lacrimaDatas == null)
            {
                _saveData.lacrimaDatas = new List<LacrimaData>();
            }
            else
            {
                _saveData.lacrimaDatas.Clear();
            }

            foreach (var lac in SingletonMonoBehaviour<GameManager>.Ins.lacrimaMaster.Lacrimas)
            {
                LacrimaData lacrimaData = new LacrimaData();
                lacrimaData.eLACRIMAID = lac.ID;
                lacrimaData.Number = 0;
                _saveData.lacrimaDatas.Add(lacrimaData);
            }

            foreach (var amulet in _saveData.currentAmulet)
            {
                SingletonMonoBehaviour<BDUIAmuletManager>.Ins.AddAmulet(amulet);
            }

            if (_systemVariableMaster.DBGPrm.DbgFlg)
            {
                _saveData.itemDatas = new List<ItemData>(_systemVariableMaster.DBGPrm.itemDatas);
            }
        }

        /// <summary>
        /// セル入力を受け、キャラを動かす。
        /// </summary>
        public void TouchRoom(Vector2 Id, GameObject roomobject)
        {
            // _semFlg lets only one move run at a time: a touch that comes while it is set is
            // dropped, and the flag is set before MoveChara starts.
            Debug.Log("Touch RoomID:" + Id.ToString());

            if (_semFlg)
            {
                return;
            }
            _semFlg = true;

            StartCoroutine(MoveChara(Id, roomobject));
        }

        public void OnSwipe(Vector2 dir)
        {
            Debug.Log($"OnSwipe called. dir = {dir}");
            GameObject roomobject = null;

            // When swipes are disabled the method returns before touching _semFlg.
            if (_systemVariableMaster.SystemPrm.DungeonSwipeDisable)
            {
                Debug.Log("_systemVariableMaster.SystemPrm.DungeonSwipeDisable が無効");
                return;
            }

            if (_semFlg)
            {
                return;
            }
            _semFlg = true;

            // 移動できる条件
            // アイテム等のステータスが開かれている
            if (_bDUIItemManager != null)
            {
                // Swipes are ignored while the item bag status is open, and the gate is released
                // so later input still works.
                if (_bDUIItemManager.BugStatusFlg)
                {
                    _semFlg = false;
                    return;
                }
            }

            // The angle is turned into 0 to 360 degrees and split into 45-degree sectors, two
            // sectors per grid direction. Example: dir (1,1) is 45 degrees and picks
            // RoomDataPos_N. dir (0,-1) is -90 degrees, which becomes 270, and picks
            // RoomDataPos_E. Right and up-right pick N, up and up-left pick W, left and down-left
            // pick S, down and down-right pick E.
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            string direction = "";

            if (angle < 0) { angle += 360; }

            if (-22.5f < angle && angle <= 22.5f || (337.5f < angle && angle < 360f))
            {
                roomobject = GetRoomObject(CommonData.RoomDataPos_N);
                direction = "a";
            }
            else if (22.5f < angle && angle <= 67.5f)
            {
                roomobject = GetRoomObject(CommonData.RoomDataPos_N);
                direction = "b";
            }
            else if (67.5f < angle && angle <= 112.5f)
            {
                roomobject = GetRoomObject(CommonData.RoomDataPos_W);
                direction = "c";
            }
            else if (112.5f < angle && angle <= 157.5f)
            {
                roomobject = GetRoomObject(CommonData.RoomDataPos_W);
                direction = "d";
            }
            else if (157.5f < angle && angle <= 202.5f)
            {
                roomobject = GetRoomObject(CommonData.RoomDataPos_S);
                direction = "e";
            }
            else if (202.5f < angle && angle <= 247.5f)
            {
                roomobject = GetRoomObject(CommonData.RoomDataPos_S);
                direction = "f";
            }
            else if (247.5f < angle && angle <= 292.5f)
            {
                roomobject = GetRoomObject(CommonData.RoomDataPos_E);
                direction = "g";
            }
            else if (292.5f < angle && angle <= 337.5f)
            {
                roomobject = GetRoomObject(CommonData.RoomDataPos_E);
                direction = "h";
            }

            Debug.Log("direction : " + direction);

            // With no room in that direction, the gate is released and no move starts.
            if (roomobject == null)
            {
                _semFlg = false;
                return;
            }

            Debug.Log("direction : " + roomobject.GetComponent<DungeonRoomManager>().RoomData.Id);
            StartCoroutine(MoveChara(roomobject.GetComponent<DungeonRoomManager>().RoomData.Id, roomobject));
        }

        /// <summary>
        /// The target id is the current position plus the direction offset.
        /// </summary>
        private GameObject GetRoomObject(Vector2 vector)
        {
            Debug.Log("GetRoomObject RoomID  : " + (_saveData.currentDungeon.CurrentPos + vector));
            // Find returns null when no room has this Id: the caller then sees null, "no room".
            return _DungeonRoomDatas.Find(vd => vd.Id == _saveData.currentDungeon.CurrentPos + vector)?.RoomObj;
        }

        /// <summary>
        /// Adds one new status prefab instance to the shared list, then sets up the entry at index
        /// SEQ. That is the new instance only when the list held SEQ entries before the call.
        /// Callers count SEQ up from 0, once per character in save order, and _playerDatas[SEQ]
        /// supplies the character shown.
        /// </summary>
        public void InitBcUICharaStatusCanvas(int SEQ)
        {
            List<GameObject> bdUIStatusPrefabList = SingletonMonoBehaviour<BDUIManager>.Ins.GetBDUIStatusPrefabs();
            bdUIStatusPrefabList.Add(Instantiate(_bDUIStatusPrefab));
            bdUIStatusPrefabList[SEQ].transform.SetParent(_bDUiCharaStatus.transform, false);
            bdUIStatusPrefabList[SEQ].transform.localPosition = new Vector3(0, 0, 0);

            bdUIStatusPrefabList[SEQ].GetComponent<BDUIStatusManager>().Init(_quest.eQUESTTYPE, _playerDatas[SEQ], IsTutorial());
        }

        public RuntimeAnimatorController GetStartAC()
        {
            return _quest.StartAC;
        }

        public EBGM GetBackUpBGM()
        {
            return _backUpBGM;
        }
    }
}
