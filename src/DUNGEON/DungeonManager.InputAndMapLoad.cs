/*
 * Drives room selection on the dungeon screen and builds the room list for each floor. A per-frame
 * stick or d-pad reading is turned into one compass direction per press, and that moves UI focus
 * to an open neighbouring room. The navigate panel turns screen input off while it is open and
 * turns it back on when it closes. Rooms come either from a cloned master map, then rewritten at
 * random by quest settings, or from rooms built around the player's position by step count. All of
 * this reads and writes the shared _DungeonRoomDatas list.
 */
using System.Collections.Generic;
using CALBETEC;
using UnityEngine;
using System;
using System.Linq;
using COMDATA;
using NAVI;
using SYS;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// ダンジョン画面のユーザーでの操作(クリックやボタン)のEnableフラグ設定
        /// </summary>
        /// <param name="Flg"></param>
        public void DungeonScreenControl(bool Flg)
        {
            Debug.Log($" ==> Call DungeonScreenControl(){Flg}");
            // Set before and apart from the CanvasGroup changes, so SelectRoom's gamepad gate
            // follows Flg even when the dungeon or BDUI screens are missing or inactive.
            _InputEnableFlg = Flg;
            var screen = SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon();

            if (screen != null)
            {
                // An inactive screen keeps whatever CanvasGroup state it had; only the input flag
                // changes for it.
                if (screen.activeSelf)
                {
                    screen.GetComponent<CanvasGroup>().interactable = Flg;
                    screen.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                }
            }
            var bdui = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
            if (bdui != null)
            {
                // Each entry of AccseceUIOBJs is looked up through BDUIManager; entries with no
                // object are skipped, and bdui.activeSelf is checked again for each one.
                foreach (var accsece in AccseceUIOBJs)
                {
                    var acc = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(accsece);
                    if (acc != null)
                    {
                        if (bdui.activeSelf)
                        {
                            acc.GetComponent<CanvasGroup>().interactable = Flg;
                            acc.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                        }
                    }
                }
            }
        }
        /// <summary>
        ///ナビゲートパネルを開く
        /// </summary>
        /// <param name="slot"></param>
        public void OpenBDUINavigate(int slot = -1)
        {
            // The OK sound plays before any check, so it is heard even when there are no amulets
            // and the method returns early.
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
            BDUINavigateManager_In manager_In = new BDUINavigateManager_In();
            //間違ったボタンの挙動を制御
            manager_In.EndEvent = new UnityEngine.Events.UnityEvent();
            //表示するオブジェクトの受取
            manager_In.NaviObjects = new List<GameObject>();
            manager_In.slot = slot;
            //アミュレットから初期化する
            List<GameObject> amurets = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.AMULET).GetComponent<BDUIAmuletManager>().GetAmuletObjects();
            if (amurets != null)
            {
                // The Button of every amulet object is handed to
                // SelectableUtility.SetCleanNavigation before navigate mode starts.
                SelectableUtility.SetCleanNavigation(amurets.Select(o => GetButton(o)));
            }
            //間違ったボタンの挙動を制御
            manager_In.EndEvent.AddListener(() =>
            {
                //元の表示の状態に戻する
                CloseNaviGate();
            }
            );
            // The default slot of -1 records the currently selected UI object as the navigate
            // target. Any given slot leaves the target null.
            if (slot == -1)
            {
                manager_In.EventSystemTarget = EventSystem.current.currentSelectedGameObject;
            }
            else
            {
                manager_In.EventSystemTarget = null;
            }
            manager_In.NaviObjects = amurets;
            // With no amulets, the method returns before the screen is disabled or anything is
            // hidden, so the dungeon screen stays usable.
            if (manager_In.NaviObjects.Count == 0)
            {
                return;
            }
            else
            {
                manager_In.AccseceUIOBJs = _accseceDetailScreenUIOBJs;
                //画面操作を出来なくする
                DungeonScreenControl(false);
                //表示物を非表示にする
                _bDUiItem.SetActive(false);
                _bDUIMenu.SetActive(false);
                //Navigate表示のためにアルファ値を切り替える。
                GetCanvas(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.BLACKOUT)).sortingOrder = _systemVariableMaster.ScreenDungeon.NaviGatePanelOder;
                //アミュレットのタップ設定
                SingletonMonoBehaviour<BDUIAmuletManager>.Ins.SetTouchAmulet();
                // Called last, after input is off, the item and menu panels are hidden, the
                // blackout is raised and the amulets are made tappable, so navigate mode starts on
                // a prepared screen.
                SingletonMonoBehaviour<BDUINavigateManager>.Ins.OpenNavigateMode(manager_In);
            }
        }
        private Canvas GetCanvas(GameObject obj)
        {
            // Returns null when obj is null, and also when obj has no Canvas.
            return obj?.GetComponent<Canvas>();
        }
        /// <summary>
        /// ナビゲートパネルを閉じる
        /// </summary>
        private void CloseNaviGate()
        {
            //黒いパネルを戻してもとの表示にして操作をオンにする
            GetCanvas(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.BLACKOUT)).sortingOrder = _systemVariableMaster.ScreenDungeon.DefNaviGatePanelOder;
            //アミュレットをタップ不能に設定
            SingletonMonoBehaviour<BDUIAmuletManager>.Ins.SetNavigate();
            //UIを操作していたカーソルが右下に残るのでそれをとる
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            // These reverse the SetActive(false) calls in OpenBDUINavigate.
            _bDUiItem.SetActive(true);
            _bDUIMenu.SetActive(true);
            //画面操作を有効にする
            DungeonScreenControl(true);
            DungeonShortCut();
            //ナビゲート内での操作で切り替わっているかもしれないので、Buttonの関連付けをやり直す
            GetButton(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject()).RemoveAllAndAddListener(() =>
            {
                OpenBDUINavigate();
            });
            //選択中の部屋箇所以外にはBUTTONコンポーネントがなく初期インデックスを調整
            RoomData data = _DungeonRoomDatas.Find(drd => drd.Id == SelectRoomPos);
            // Focus goes back to the button of the room at SelectRoomPos, so gamepad navigation
            // resumes from the selected room.
            GetObjButton(data).Select();
        }
        /// <summary>
        /// ユニークアイテムが未取得で、現在クエストのユニークアイテムのフラグにより、
        /// rooms.jsonを書き換え、変更。
        /// </summary>
        private void ConvertUniqueItemRoom()
        {
            // For each unique item in the master, the room at its Adrees is rewritten when the
            // item's QuestID matches the current quest, its Floor matches _currentFloor, and its
            // ID appears at least once in saveData.uniqueItems.
            SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            foreach (UNIQUE.UniqueItem unique in SingletonMonoBehaviour<GameManager>.Ins.uniqueItemMaster.UniquItems)
            {
                if (unique.UniqueItemData.QuestID == GetQUESTID() &&
                    unique.UniqueItemData.Floor == _currentFloor &&
                    saveData.uniqueItems.Count(u => u == unique.ID) != 0)
                {
                    RoomData rd = _DungeonRoomDatas.Find(dr => dr.Id == unique.UniqueItemData.Adrees);
                    if (rd == null)
                    {
                        Debug.Log("ユニークアイテムとルーム設定がおかしい");
                        // Returning here, and not continuing, means any unique items after the bad
                        // one are not handled on this floor.
                        return;
                    }
                    SetRanDomRoomUpdate(rd.Id);
                }
            }
        }
        /// <summary>
        /// クエストID取得
        /// </summary>
        /// <returns></returns>
        public QUEST.EQUESTID GetQUESTID()
        {
            return this.eQUESTID;
        }
        /// <summary>
        /// ダンジョンID取得
        /// </summary>
        /// <returns></returns>
        public DUN.EDUNGEONID GetDUNGEONID()
        {
            return this.eDUNGEONID;
        }
        /// <summary>
        /// クエストタイプID取得
        /// </summary>
        /// <returns></returns>
        public QUEST.EQUESTTYPE GetQUESTTYPE()
        {
            return _quest.eQUESTTYPE;
        }
        /// <summary>
        /// 物語終了演出
        /// </summary>
        /// <param name="flg"></param>
        public void SetCancelStory(bool flg = false)
        {
            // Called with no argument, this clears the flag. IsCancelStory reads it back.
            _cancelStoryBehaviorFlg = flg;
        }
        /// <summary>
        /// 物語終了演出フラグ
        /// </summary>
        /// <returns></returns>
        public bool IsCancelStory()
        {
            return _cancelStoryBehaviorFlg;
        }
        /// <summary>
        /// スクリーンショット用のクエストデータ設定
        /// </summary>
        private void SetScreenShotData()
        {
            // The floor room type comes from the dungeon named in the screenshot data passed in
            // through _dungeonManager_In.
            SetFloorRoomType(_dungeonManager_In.ScreenShotData.E_DUNGEON);
        }
        /// <summary>
        /// デバッグ用スクリーンショット撮影
        /// </summary>
        /// <param name="screenShotData"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator DebgScreenShot(ScreenShotData screenShotData)
        {
            //アスペクト補正が効かないので、ここでカメラ設定
            SingletonMonoBehaviour<GameManager>.Ins.mainCameraObject.GetComponent<Camera>().orthographicSize = _systemVariableMaster.DBGPrm.debugDungeon.CameraSize;
            // The camera size is set by hand, and there is a configured wait so the scene can
            // render at that size before the capture.
            yield return new WaitForSeconds(_systemVariableMaster.DBGPrm.debugDungeon.CameraShotWait);
            ScreenCapture.CaptureScreenshot(screenShotData.FileName);
            // The fixed half-second wait comes after the capture call and before the option list
            // is shown again.
            yield return new WaitForSeconds(0.5f);
            SingletonMonoBehaviour<CALBETEC.Option.OptionListController>.Ins.gameObject.SetActive(true);
            // Hands control back to the debug option screen, which takes the next shot with the
            // same screenshot data.
            SingletonMonoBehaviour<DbugOptopnScreenManager>.Ins.CoDbgDungeonScreenShotNextShot(screenShotData);
        }
        /// <summary>
        /// UniRxによるボタン入力の登録・解除
        /// </summary>
        /// <returns></returns>
        private void InitInput()
        {
            // The subscription below is added to this CompositeDisposable, and OnDestroy disposes
            // it.
            _disposables = new CompositeDisposable();
            CombinedInputAction.action.Enable();
            // Input starts off. SelectRoom ignores directions until DungeonScreenControl(true) is
            // called.
            _InputEnableFlg = false;

            // DistinctUntilChanged keys on "is non-zero", so a value is passed on only when the
            // input goes from zero to non-zero or back. Where then drops the zeros. So a held
            // stick fires once, and a change of direction that never passes through zero does not
            // fire. For example, frames (0,0),(1,0),(1,0),(0,1),(0,0),(0,-1) emit only (1,0) and
            // (0,-1).
            Observable.EveryUpdate()
                .Select(_ => CombinedInputAction.action.ReadValue<Vector2>())
                .DistinctUntilChanged(value => value != Vector2.zero)
                //ゼロベクトルの場合は処理を行わない
                .Where(inputVector => inputVector != Vector2.zero)
                    .Subscribe(inputVector => CheckDirection("Combined Input", inputVector))
                    .AddTo(_disposables);
        }
        /// <summary>
        /// ゲームパッドの入力方向を決定
        /// </summary>
        /// <param name="inputName"></param>
        /// <param name="inputVector"></param>
        private void CheckDirection(string inputName, Vector2 inputVector)
        {
            // 方向の判定
            if (Mathf.Abs(inputVector.x) > Mathf.Abs(inputVector.y))
            {
                // In this branch x cannot be zero, because |x| is strictly greater than |y|.
                if (inputVector.x > 0) 
                {
                    Debug.Log(inputName + " Right");
                    SelectRoom(EROOMCONNECT.E);
                }
                else
                {
                    Debug.Log(inputName + " Left");
                    SelectRoom(EROOMCONNECT.W);
                }
            }
            else
            {
                // y is zero here only when x is also zero, and InitInput filters out that vector,
                // so a down press is the only way to reach S.
                if (inputVector.y > 0)
                {
                    Debug.Log(inputName + " Up");
                    SelectRoom(EROOMCONNECT.N);
                }
                else
                {
                    Debug.Log(inputName + " Down");
                    SelectRoom(EROOMCONNECT.S);
                }
            }
        }
        /// <summary>
        /// ゲームパッド操作で移動先を制御
        /// </summary>
        /// <param name="eROOMCONNECT"></param>
        private void SelectRoom(EROOMCONNECT eROOMCONNECT)
        {
            // The guards run from cheap to costly: input flag first, then the top-most screen,
            // then room lookups. Any failed guard leaves the focus where it was.
            if (_InputEnableFlg == false) 
            {
                return;
            }
            // The last element of CURRENT_SCREENs is the screen on top. Selection moves only when
            // that is the dungeon screen.
            if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs[SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.Count - 1] != ESCREEN.DUGEON)
            {
                return;
            }
            // Neighbours are found from the player's saved position, not from the room that has
            // focus, so each press picks among rooms next to the player.
            RoomData roomData = _DungeonRoomDatas.Find(drd =>drd.Id == _saveData.currentDungeon.CurrentPos);
            if (roomData == null)
            {
                return;
            }
            // Find returns the first connection in that direction; a room with no link that way
            // ignores the press.
            ConnectRoom connectRoom = roomData.connectRooms.Find(cr => cr.eROOMCONNECT == eROOMCONNECT);
            if (connectRoom == null)
            {
                return;
            }
            RoomData Select = _DungeonRoomDatas.Find(rd =>rd.Id ==connectRoom.ConnectRoomid);
            if (Select == null) 
            {
                return; 
            }
            // Only rooms whose DungeonRoomManager reports OPEN can take focus.
            if (Select.RoomObj.GetComponent<DungeonRoomManager>().GetRoomCondition() != EROOM_CONDITION.OPEN)
            {
                return;
            }
            // This only moves UI selection to the room's button. The player does not move.
            GetButton(Select.RoomObj).Select();
        }
        private void OnDestroy()
        {
            // The null-conditional covers the case where InitInput never ran.
            _disposables?.Dispose();
        }
        /// <summary>
        /// 必要なオブジェクトを整理
        /// </summary>
        /// <param name="PlayerPos"></param>
        private void CreateNeeded(Vector2 PlayerPos, Cysharp.Threading.Tasks.UniTaskCompletionSource completionSource)
        {
            // Runs in this order: build the floor rooms, set the start event at PlayerPos, then
            // create the view data, which receives completionSource.
            CreateDungeonfloorNeeded();//ダンジョンフロアのパネル状況作成
            CreateRoomEventFirst(PlayerPos);//スタートポイント設定
            CreateViewRoomData(PlayerPos, completionSource);//表示データ作成
        }
        /// <summary>
        /// ロード時に開始する場合
        /// </summary>
        /// <param name="PlayerPos"></param>
        /// <param name="completionSource"></param>
        /// <param name="mAPID"></param>
        private void LoadingMapDataNeeded(Vector2 PlayerPos,Cysharp.Threading.Tasks.UniTaskCompletionSource completionSource,MAPDATA.MAPID mAPID)
        {
           // When starting from a load, MapLoad takes the place of both CreateDungeonfloorNeeded
           // and CreateRoomEventFirst; the view data is then created as in CreateNeeded.
           MapLoad(mAPID);
            CreateViewRoomData(PlayerPos, completionSource);//表示データ作成
        }
        /// <summary>
        /// マップデータ読み込み
        /// </summary>
        /// <param name="mAPID"></param>
        private void MapLoad(MAPDATA.MAPID mAPID)
        {
            // Cleared first, so rooms from a previous floor never mix with the loaded map.
            _DungeonRoomDatas.Clear();
            MAPDATA.MapData mapData = SingletonMonoBehaviour<GameManager>.Ins.mapDataMaster.MapDatas.Find(md => md.ID == mAPID);
            // Rooms are rebuilt through room.Clone() into a new list. Every rewrite below works on
            // that list, not on the list held by mapDataMaster.
            MAPDATA.MapData clone = new MAPDATA.MapData();
            clone.roomDatas = new List<RoomData>();
            clone.ID = mapData.ID;

            foreach (var room in mapData.roomDatas)
            {
                RoomData data = room.Clone();
                clone.roomDatas.Add(data);
            }

            if (clone == null)
            {
                Debug.LogError("Quest Maset-QuestDitaleのMAPIDの指定に誤りがあります。");
                return;
            }
            else
            {
                // The working list is a new List built from the clone's rooms.
                _DungeonRoomDatas = new List<RoomData>(clone.roomDatas);
                //チュートリアルは作られたままを使用する
                if (mAPID == MAPDATA.MAPID.MD_TUTORIAL)
                {
                    return;
                }
                //クエストにリストがないなら旧バージョンなのでそちらの抽選対象を使う
                if (_quest.DUNGEONSELECTPRMs.Count == 0)
                {
                    ChangeRandomRoomMapDataNeeded(_quest);
                }
                else
                {
                    //通常クエストの場合抽選を開始する
                    ChangeRandomRoom();
                    //環境設定を開始する
                    SetTerrainEffectRoom();
                }
            }
        }
        /// <summary>
        /// ←のマップを強制的に変更
        /// </summary>
        private void ChangeRoomEventForced()
        {
            Debug.Log("=> Call ChangeRoomEventForced");
            // Only MUGEN quests are changed. Every LACRIMA_RED room, the origin included, becomes
            // LACRIMA.
            if (_quest.eQUESTTYPE != QUEST.EQUESTTYPE.MUGEN)
            {
                Debug.Log("=> Call ChangeRoomEventForced Not Mugen Quest");
                return;
            }
            foreach(var room in _DungeonRoomDatas)
            {
                if(room.eROOMTYPE == EV.EROOMTYPE.LACRIMA_RED)
                {
                    room.eROOMTYPE = EV.EROOMTYPE.LACRIMA;
                }
            }
        }
        /// <summary>
        /// マップに書かれているけど書き換えたい部屋タイプを選択
        /// </summary>
        private void ChangeRandomRoom()
        {
            Debug.Log($"=> Call ChangeRandomRoom {_saveData.tmpQuestData.FLOOR_TYPE}");
            // This guard repeats MapLoad's check, so the method also returns quietly when called
            // on its own.
            if (_quest.DUNGEONSELECTPRMs.Count == 0)
            {
                Debug.Log("ChangeRandomRoom DUNGEONSELECTPRMs = 0");
                return;
            }
            //現在のフロアのデータを取得
            QUEST.DungeonSelectPrm floorData = _quest.DUNGEONSELECTPRMs.Find(fd => fd.CURRENT_FLOOR_TYPE == _saveData.tmpQuestData.FLOOR_TYPE);
            if (floorData == null)
            {
                Debug.Log("ChangeRandomRoom FLOOR_TYPE null");
                return;
            }
            // The special rewrite runs in addition to FLOOR_ROOM_CHANGE_PRMS, not in place of it;
            // the table changes below still apply afterwards. Create types not listed in the
            // switch get no special rewrite.
            if (floorData.ENABLE_ORIGINAL_ROOM_CHANGE)
            {
                //独自仕様ありの場合独自の部屋変更を行う
                switch (GetEDungeonCreateType())
                {
                    case QUEST.EDungeonCreateType.DUNGEON_TYPE_LOAD:
                    case QUEST.EDungeonCreateType.DUNGEON_TYPE_FIELD:
                    case QUEST.EDungeonCreateType.DUNGEON_TYPE_STORYNORMAL:
                        ChangeRandomRoomLodingMap(_quest.eQUESTTYPE);
                        break;
                    case QUEST.EDungeonCreateType.DUNGEON_TYPE_RAID:
                    case QUEST.EDungeonCreateType.DUNGEON_TYPE_STORYWORLDBOSS:
                        ChangeRandomRoomMapDataNeeded(_quest);
                        break;
                    default:
                        break;
                }
            }
            // Entries are applied in order, and each sees the types left by earlier ones. With A→B
            // followed by B→C, rooms that started as A end up as C.
            foreach (var data in floorData.FLOOR_ROOM_CHANGE_PRMS)
            {
                QUEST.FloorRoomChange Change = data;
                // A NUM of -1 changes every room of BASETYPE except the origin at (0,0).
                if(Change.NUM == -1)
                {
                    //ベースタイプ全置き換え
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == Change.BASETYPE)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                rd.eROOMTYPE = Change.CHANGE_TYPE;
                            }
                        }
                    }
                }
                else
                {
                    System.Random random = new System.Random();
                    // Rooms are shuffled with a random sort key, and up to NUM are taken. With 5
                    // ENEMY rooms and NUM 2, two random ENEMY rooms change; with fewer matches
                    // than NUM, all of them change; NUM 0 changes none. This branch does not skip
                    // the origin. ToList fixes the picks before the loop changes eROOMTYPE, which
                    // the Where clause filters on.
                    foreach (RoomData rd in _DungeonRoomDatas.Where(d => d.eROOMTYPE == Change.BASETYPE).OrderBy(d => random.Next()).Take(Change.NUM).ToList())
                    {
                        rd.eROOMTYPE = Change.CHANGE_TYPE;
                    }
                }
            }
        }
        /// <summary>
        /// 環境の中身を設定
        /// </summary>
        private void SetTerrainEffectRoom()
        {
            Debug.Log($"=> Call SetTerrainEffectRoom {_saveData.tmpQuestData.FLOOR_TYPE}");
            if (_quest.DUNGEONSELECTPRMs.Count == 0)
            {
                Debug.Log("SetTerrainEffectRoom DUNGEONSELECTPRMs = 0");
                return;
            }
            //現在のフロアのデータを取得
            QUEST.DungeonSelectPrm floorData = _quest.DUNGEONSELECTPRMs.Find(fd => fd.CURRENT_FLOOR_TYPE == _saveData.tmpQuestData.FLOOR_TYPE);
            if (floorData == null)
            {
                Debug.Log("SetTerrainEffectRoom null");
                return;
            }
            foreach (var data in floorData.TERRAIN_ROOM_CHANGE_PRMS)
            {
                QUEST.TerrainRoomChange prm = data;
                // A NUM of -1 gives every non-origin room of BASETYPE the terrain, as long as
                // IsTerrainEnable accepts its type.
                if (prm.NUM == -1)
                {
                    //ベースタイプ全置き換え
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == prm.BASETYPE)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                //報酬のパネルにサーカスを配置しないための処理
                                if (_dungeonVariable.IsTerrainEnable(rd.eROOMTYPE))
                                {
                                    Debug.Log($"SetTerrainEffectRoom Change e_TERRAIN_ID: {prm.e_TERRAIN_ID}");
                                    rd.e_TERRAIN_ID = prm.e_TERRAIN_ID;
                                }
                            }
                        }
                    }
                }
                else
                {
                    System.Random random = new System.Random();
                    //置き換える数だけ処理をする。
                    foreach (RoomData rd in _DungeonRoomDatas.Where(d => d.eROOMTYPE == prm.BASETYPE).OrderBy(d => random.Next()).Take(prm.NUM).ToList())
                    {
                        if (_dungeonVariable.IsTerrainEnable(rd.eROOMTYPE))
                        {
                            rd.e_TERRAIN_ID = prm.e_TERRAIN_ID;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// マップをランダムで変更
        /// </summary>
        /// <param name="quest"></param>
        private void ChangeRandomRoomMapDataNeeded(QUEST.Quest quest)
        {
            Debug.Log("ランダムパネル：抽選開始!");
            // Each pass walks the rooms in list order and gives each matching non-origin room its
            // own roll. The first room whose roll passes is changed, then the pass stops, so a
            // pass changes at most one room, and rooms earlier in the list are more likely to be
            // picked.
            switch (quest.eQUESTTYPE)
            {
                case QUEST.EQUESTTYPE.IRREGULAR://野良クエスト
                    break;
                case QUEST.EQUESTTYPE.SOLO://ソロクエスト
                    //作れるだけバトルパネル作りたい
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.LACRIMA)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                // Passes are run one after another, so a room made ENEMY here can
                                // be turned back into LACRIMA in the third pass or made
                                // ENEMY_ELITE in the fourth.
                                if (FTDRandom.Range(0, 10) > 5)
                                {
                                    Debug.Log("ランダムパネル：LACRIMA→ENEMY 抽選成功");
                                    rd.eROOMTYPE = EV.EROOMTYPE.ENEMY;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.LACRIMA)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                // The threshold is 1, not 5, so a roll passes more easily than in
                                // the other passes.
                                if (FTDRandom.Range(0, 10) > 1)
                                {
                                    Debug.Log("ランダムパネル：LACRIMA→EVENT 抽選成功");
                                    rd.eROOMTYPE = EV.EROOMTYPE.EVENT;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.ENEMY)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                if (FTDRandom.Range(0, 10) > 5)
                                {
                                    Debug.Log("ランダムパネル：ENEMY→LACRIMA 抽選成功");
                                    rd.eROOMTYPE = EV.EROOMTYPE.LACRIMA;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.ENEMY)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                // ENEMY_ELITE needs a roll above 7, the highest threshold used
                                // here.
                                if (FTDRandom.Range(0, 10) > 7)
                                {
                                    Debug.Log("ランダムパネル：ENEMY→ENEMY_ELITE 抽選成功");
                                    rd.eROOMTYPE = EV.EROOMTYPE.ENEMY_ELITE;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.LACRIMA)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                if (FTDRandom.Range(0, 10) > 5)
                                {
                                    Debug.Log("ランダムパネル：LACRIMA→ITEM_SELECT 抽選成功");
                                    rd.eROOMTYPE = EV.EROOMTYPE.ITEM_SELECT;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case QUEST.EQUESTTYPE.MULTI://マルチクエスト
                // MULTI and MUGEN share the same four passes, using LACRIMA_RED where SOLO uses
                // LACRIMA. They write no log.
                case QUEST.EQUESTTYPE.MUGEN:
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.LACRIMA_RED)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                if (FTDRandom.Range(0, 10) > 5)
                                {
                                    rd.eROOMTYPE = EV.EROOMTYPE.ENEMY;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.ENEMY)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                if (FTDRandom.Range(0, 10) > 5)
                                {
                                    rd.eROOMTYPE = EV.EROOMTYPE.LACRIMA_RED;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.ENEMY)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                if (FTDRandom.Range(0, 10) > 7)
                                {
                                    rd.eROOMTYPE = EV.EROOMTYPE.ENEMY_ELITE;
                                    break;
                                }
                            }
                        }
                    }
                    foreach (RoomData rd in _DungeonRoomDatas)
                    {
                        if (rd.eROOMTYPE == EV.EROOMTYPE.LACRIMA_RED)
                        {
                            if (rd.Id != new Vector2(0, 0))
                            {
                                if (FTDRandom.Range(0, 10) > 5)
                                {
                                    rd.eROOMTYPE = EV.EROOMTYPE.ITEM_SELECT;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                // TUTORIAL, IRREGULAR and any other quest type leave the rooms unchanged.
                case QUEST.EQUESTTYPE.TUTORIAL:
                default:
                    break;
            }
        }
        /// <summary>
        /// 部屋部屋のエフェクト開発
        /// </summary>
        /// <param name="RoomPos"></param>
        public void OpenRoomFx(Vector2 RoomPos)
        {
            RoomData rd = _DungeonRoomDatas.Find(rd => rd.Id == RoomPos);
            // The effect plays on each room connected to RoomPos, not on the room at RoomPos
            // itself.
            foreach(ConnectRoom connect in rd.connectRooms)
            {
                _DungeonRoomDatas.Find(rd => rd.Id == connect.ConnectRoomid).RoomObj.GetComponent<DungeonRoomManager>().OpenRoomFx();
            }
        }
       /// <summary>
       /// /キャラチップ配置
       /// </summary>
        public void DropPlayerCharaPiece()
        {
            _dungeonCharaPieceManager.StartCharaPiece();
        }
        /// <summary>
        /// ダンジョン内の部屋を作成
        /// </summary>
        private void CreateDungeonfloorNeeded()
        {

            RoomData currentRoomData = new RoomData();
            RoomData dst_room = null;
            ROADTYPE rOADTYPE = ROADTYPE.FIRST;

            // Zero steps builds a fresh floor. An odd step count picks EVEN, and a non-zero even
            // count picks ODD. For example, 3 steps gives EVEN and 4 gives ODD.
            if ((_currentPlayerSteps) == 0)
            {
                rOADTYPE = ROADTYPE.FIRST;
            }
            else if ((_currentPlayerSteps % 2) != 0)
            {
                rOADTYPE = ROADTYPE.EVEN;
            }
            else
            {
                rOADTYPE = ROADTYPE.ODD;
            }

            // The order S, W, E, N matters: CreateNextRoomCross skips a direction by its index in
            // this array.
            EROOMCONNECT[] NEXT_CONNECTROOM = { EROOMCONNECT.S, EROOMCONNECT.W, EROOMCONNECT.E, EROOMCONNECT.N };

            switch (rOADTYPE)
            {
                case ROADTYPE.FIRST:
                    // The list is emptied, and an empty room at Vector2.zero is added as the first
                    // entry.
                    _DungeonRoomDatas.Clear();
                    //更地を作る
                    RoomData def = new RoomData();
                    def.Id = Vector2.zero;
                    _DungeonRoomDatas.Add(def);
                    foreach (EROOMCONNECT ss in NEXT_CONNECTROOM)
                    {
                        SetRoomData(currentRoomData, dst_room, ss);
                    }
                    Vector2 newpos = currentRoomData.Id;
                    foreach (EROOMCONNECT ss in NEXT_CONNECTROOM)
                    {
                        RoomData baseRoom = _DungeonRoomDatas.Find(crd => crd.Id == newpos);
                        CreateNextRoomLong(NEXT_CONNECTROOM, baseRoom);
                    }
                    foreach (EROOMCONNECT ss in NEXT_CONNECTROOM)
                    {
                        // Adding the offset twice reaches the room two steps from newpos in that
                        // direction.
                        Vector2 CurrentRoomID = newpos + RoomID(ss) + RoomID(ss);
                        currentRoomData = _DungeonRoomDatas.Find(crd => crd.Id == CurrentRoomID);
                        CreateNextRoomCross(NEXT_CONNECTROOM, currentRoomData);
                    }
                    break;
                case ROADTYPE.ODD:
                    foreach (EROOMCONNECT ss in NEXT_CONNECTROOM)
                    {
                        // Looks two steps from the saved position in each direction and branches
                        // only from rooms that already exist.
                        Vector2 NextRoomID = _saveData.currentDungeon.CurrentPos + RoomID(ss) + RoomID(ss);
                        RoomData nextRoom = _DungeonRoomDatas.Find(crd => crd.Id == NextRoomID);
                        if (nextRoom != null)
                        {
                            CreateNextRoomCross(NEXT_CONNECTROOM, nextRoom);
                        }
                    }
                    break;
                case ROADTYPE.EVEN:
                    // Moves one step from the saved position in the eDIRECTION direction and
                    // extends from that room.
                    Vector2 NextRoomID2 = _saveData.currentDungeon.CurrentPos + RoomID(eDIRECTION);
                    RoomData temp = _DungeonRoomDatas.Find(crd => crd.Id == NextRoomID2);
                    CreateNextRoomLong(NEXT_CONNECTROOM, temp);
                    break;
                default: break;
            }
        }
        /// <summary>
        /// 次の部屋へ接続させる
        /// </summary>
        private void CreateNextRoomLong(EROOMCONNECT[] NEXT_CONNECTROOM, RoomData BaseRoom)
        {
            RoomData dst_room = null;
            RoomData currentRoomData;
            Vector2 CurrentRoomID = BaseRoom.Id;
            // For each direction, SetRoomData is called with the neighbour one step from BaseRoom,
            // when that neighbour is already in the list. Missing neighbours are skipped.
            foreach (EROOMCONNECT ss in NEXT_CONNECTROOM)
            {
                CurrentRoomID = BaseRoom.Id + RoomID(ss);
                currentRoomData = _DungeonRoomDatas.Find(crd => crd.Id == CurrentRoomID);
                if (currentRoomData != null)
                {
                    SetRoomData(currentRoomData, dst_room, ss);
                }
            }
        }

        /// <summary>
        /// 部屋の方角ランダム抽選
        /// </summary>
        private void CreateNextRoomCross(EROOMCONNECT[] NEXT_CONNECTROOM, RoomData BaseRoom)
        {
            RoomData dst_room = null;
            Vector2 CurrentRoomID = BaseRoom.Id;
            // When rt is below 5, one index from 0 to 3 is picked and that direction is skipped.
            // Otherwise pass stays -1 and all four directions are used. For example, pass 1 skips
            // W.
            int rt = FTDRandom.Range(1, 10);
            int pass = -1;
            if (rt < 5)
            {
                pass = FTDRandom.Range(0, 4);
            }
            int conti = 0;
            foreach (EROOMCONNECT ss in NEXT_CONNECTROOM)
            {
                // conti is advanced on both paths, so it always equals the index of ss in
                // NEXT_CONNECTROOM.
                if (conti == pass)
                {
                    conti++;
                    continue;
                }
                CurrentRoomID = BaseRoom.Id + RoomID(ss);
                SetRoomData(BaseRoom, dst_room, ss);
                conti++;
            }
        }
        /// <summary>
        /// 隣接している方角を教えてもらってRoomDataを追加
        /// </summary>
        /// <param name="currentRoomData"></param>
        /// <param name="dst_roomData"></param>
        /// <param name="connectdst"></param>
        /// <param name="connectsrc"></param>
        private void AddConnectRoomData(RoomData currentRoomData, RoomData dst_roomData, EROOMCONNECT connectdst, EROOMCONNECT connectsrc)
        {
            AddConnect(currentRoomData, dst_roomData, connectdst, connectsrc);
        }
        /// <summary>
        /// 部屋の方角に対応した番号を返す
        /// </summary>
        /// <param name="eCONDITION"></param>
        /// <returns></returns>
        private Vector2 RoomID(EROOMCONNECT eCONDITION)
        {
            // A direction outside the four cases gives Vector2.zero, meaning no offset.
            Vector2 RoomNo = Vector2.zero;
            switch (eCONDITION)
            {
                case EROOMCONNECT.N:
                    RoomNo = CommonData.RoomDataPos_N;
                    break;
                case EROOMCONNECT.E:
                    RoomNo = CommonData.RoomDataPos_E;
                    break;
                case EROOMCONNECT.W:
                    RoomNo = CommonData.RoomDataPos_W;
                    break;
                case EROOMCONNECT.S:
                    RoomNo = CommonData.RoomDataPos_S;
                    break;
                default: break;
            }
            return RoomNo;
        }
        /// <summary>
        /// 部屋と部屋をつなげる
        /// </summary>
        /// <param name="src_room"></param>
        /// <param name="dst_room"></param>
        /// <param name="connectdst"></param>
        /// <param name="connectsrc"></param>
        private void AddConnect(RoomData src_room, RoomData dst_room, EROOMCONNECT connectdst, EROOMCONNECT connectsrc)
        {
            // Links both ways: src records dst under connectdst, and dst records src under
            // connectsrc. Both rooms are then written back into the list.
            AddConnectData(ref src_room, connectdst, dst_room.Id);
            AddConnectData(ref dst_room, connectsrc, src_room.Id);
            UpdateRoomData(src_room);
            UpdateRoomData(dst_room);
        }
        /// <summary>
        /// 部屋の作成
        /// </summary>
        /// <param name="room"></param>
        private void UpdateRoomData(RoomData room)
        {
            // Works as an insert-or-replace keyed by Id. A new Id is appended; an existing one is
            // replaced at the same index, so list order stays the same.
            int findIndex = _DungeonRoomDatas.FindIndex(drd => drd.Id == room.Id);
            Debug.Log($"部屋の追加 or 更新");
            if (-1 == findIndex)
            {
                _DungeonRoomDatas.Add(room);
                // The lookup after the write is used only to log the room's connections.
                RoomData dr = _DungeonRoomDatas.Find(drd => drd.Id == room.Id);
                Debug.Log($"部屋の追加 ROOMID:{room.Id.ToString() }接続されている部屋数{dr.connectRooms.Count.ToString()}");
                dr.connectRooms.ForEach(ch => { Debug.Log($"接続されて居る部屋の方角：{ch.eROOMCONNECT.ToString()} ROOMID：{ch.ConnectRoomid.ToString()}"); });
            }
            else
            {
                _DungeonRoomDatas[findIndex] = room;
                RoomData dr = _DungeonRoomDatas.Find(drd => drd.Id == room.Id);
                Debug.Log($"部屋の更新 ROOMID:{room.Id.ToString()}接続部屋数{dr.connectRooms.Count.ToString()}");
                dr.connectRooms.ForEach(ch => { Debug.Log($"接続されて居る部屋の方角：{ch.eROOMCONNECT.ToString()} ROOMID：{ch.ConnectRoomid.ToString()}"); });
            }
        }
    }
}
