/*
 * Builds a dungeon floor as a graph of rooms whose Ids differ by (±60, ±30), and manages which
 * rooms are shown around the player. CreateDungeonfloor grows the graph from a start room at (0,0)
 * using a stack of room Ids. It links neighbours on both sides through AddConnect, AddConnectData
 * and UpdateRoomData, and gives each room a type drawn from the quest's cumulative probability
 * table. All rooms live in the shared _DungeonRoomDatas list, matched by Id, while _ViewroomDatas
 * holds the rooms near the player; the CreateViewRoomData variants rebuild it and then call
 * CreateViewRoomPrefab to instantiate tiles for rooms not yet drawn. CreateRoomEventFirst and
 * CreateRoomEventNext re-roll the types of undrawn rooms through LotteryRoomTyoe, which rewrites
 * the shared _questRoomEvent and _roomProbMax table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using EV;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using QUEST;

namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// 接続先の部屋のデータを追加
        /// </summary>
        /// <param name="currentRoomData">追加の方角の中心になる部屋のデータ</param>
        /// <param name="connectRoomData">追加する部屋</param>
        /// <param name="ESRC">中心の部屋からみて接続する方角</param>
        void SetRoomData(RoomData currentRoomData, RoomData connectRoomData, EROOMCONNECT ESRC)
        {
            // The connected room's Id is the current Id plus the per-direction offset from
            // COMDATA.CommonData. createRoomdata then points connectRoomData at the stored room
            // with that Id, or at a new unstored one. Only this method's parameter is replaced, so
            // the caller's variable keeps its old reference.
            Vector2 pos = new Vector2();
            //接続の方角を算出

            switch (ESRC)
            {
                case EROOMCONNECT.N:
                    pos = currentRoomData.Id + COMDATA.CommonData.RoomDataPos_N;
                    createRoomdata(ref connectRoomData, pos, ESRC);
                    // Each case passes the reverse direction (N with S, E with W) as the last
                    // argument, so the link is recorded on both rooms.
                    AddConnect(currentRoomData, connectRoomData, ESRC, EROOMCONNECT.S);
                    break;
                case EROOMCONNECT.E:
                    pos = currentRoomData.Id + COMDATA.CommonData.RoomDataPos_E;
                    createRoomdata(ref connectRoomData, pos, ESRC);
                    AddConnect(currentRoomData, connectRoomData, ESRC, EROOMCONNECT.W);
                    break;
                case EROOMCONNECT.W:
                    pos = currentRoomData.Id + COMDATA.CommonData.RoomDataPos_W;
                    createRoomdata(ref connectRoomData, pos, ESRC);
                    AddConnect(currentRoomData, connectRoomData, ESRC, EROOMCONNECT.E);
                    break;
                case EROOMCONNECT.S:
                    pos = currentRoomData.Id + COMDATA.CommonData.RoomDataPos_S;
                    createRoomdata(ref connectRoomData, pos, ESRC);
                    AddConnect(currentRoomData, connectRoomData, ESRC, EROOMCONNECT.N);
                    break;
            }
        }

        /// <summary>
        /// Links src_room and dst_room on both sides, but only while roomnum is below maxroomnum;
        /// once the limit is reached, every call does nothing, even one between rooms that are
        /// already stored. roomnum is the caller's counter passed by ref and rises by one for each
        /// room UpdateRoomData newly adds. Example: with roomnum 4 and maxroomnum 5, linking to a
        /// new room stores it and makes roomnum 5, so all later calls are skipped.
        /// </summary>
        void AddConnect(ref Stack<Vector2> stack,RoomData src_room, RoomData dst_room, ref int roomnum, int maxroomnum, EROOMCONNECT connectdst, EROOMCONNECT connectsrc)
        {
            if (roomnum < maxroomnum)
            {
                AddConnectData(ref src_room, connectdst, dst_room.Id);
                AddConnectData(ref dst_room, connectsrc, src_room.Id);
                // src_room is normally already stored and is only replaced in place. dst_room is
                // appended when its Id is new, and that append is what advances roomnum.
                UpdateRoomData(src_room, ref roomnum);
                UpdateRoomData(dst_room, ref roomnum);
                // Only rooms that have no type yet are queued for expansion. The same Id can be
                // pushed more than once, and CreateDungeonfloor skips it on pop once
                // RoomPreConfiguredFlg is set.
                if (dst_room.RoomPreConfiguredFlg == false)
                {
                    stack.Push(dst_room.Id);
                }
            }
        }

        /// <summary>
        /// 接続先　情報　の追加を行う
        /// </summary>
        void AddConnectData(ref RoomData out_room, EROOMCONNECT econnect, Vector2 roomid)
        {
            // The link records the direction as seen from out_room and the Id of the room it leads
            // to. The ref lets the caller pass its variable, but only the object's connectRooms
            // list is changed.
            ConnectRoom conectroom = new ConnectRoom();
            conectroom.eROOMCONNECT = econnect;
            conectroom.ConnectRoomid = roomid;
            // A room keeps at most one link per direction. The new entry is added only when no
            // existing entry has the same eROOMCONNECT, so a second link in a taken direction is
            // dropped even if it points at a different Id.
            if (out_room.connectRooms.Find(cr => cr.eROOMCONNECT == econnect) == null)
            {
                out_room.connectRooms.Add(conectroom);
                _DungeonRoomDatas.Find(drd => drd.Id == roomid);

                Debug.Log("接続先情報を作成");
                Debug.Log("接続元のIDROOMID:" + out_room.Id.ToString());
                Debug.Log("接続先の方角:" + econnect.ToString());
                Debug.Log("接続先IDROOMID:" + roomid.ToString());
                Debug.Log("接続済みルート数:" + out_room.connectRooms.Count.ToString());
            }
            else
            {
                // Repeated random picks of the same direction in CreateDungeonfloor end here and
                // leave connectRooms unchanged.
                Debug.Log("既に経路追加済み");
            }
        }


        /// <summary>
        /// 部屋情報　の更新
        /// </summary>
        void createRoomdata(ref RoomData out_room, Vector2 roomID, EROOMCONNECT connected)
        {
            Debug.Log("更新する部屋と接続されている情報の検索");
            Debug.Log("方角" + connected.ToString() + "ROOMID" + roomID.ToString());


            // Lookup is by Id. When a room is found, out_room becomes that stored instance, so
            // later edits through the caller's variable change the stored room. When none is
            // found, out_room becomes a new RoomData holding only the Id; it is not added to the
            // list here and is stored only when UpdateRoomData is called on it. The connected
            // argument is used only in the log.
            RoomData result = _DungeonRoomDatas.Find(cr => cr.Id == roomID);

            //見つからなかったもしくは接続先への部屋を作っていない
            if (result == null)
            {
                //のでダミーデータを作り接続先への情報は作らない
                out_room = new RoomData();
                Debug.Log("部屋が存在しないので新規生成");
                out_room.Id = roomID;
            }
            else//接続先への部屋をすでに作っていた
            {
                Debug.Log("接続先にすでに部屋が生成済み　ROOMID:" + result.Id.ToString());
                // Reusing the stored object keeps its existing connectRooms, so AddConnectData
                // sees links already made from other sides and does not duplicate a direction.
                out_room = result;
                Debug.Log("接続先の部屋の接続数:" + result.connectRooms.Count.ToString());
                result.connectRooms.ForEach(ch =>
                {
                    Debug.Log("その部屋と接続されているROOMID" + ch.ConnectRoomid.ToString());
                });
            }
        }


        /// <summary>
        /// 部屋情報　の更新
        /// </summary>
        void UpdateRoomData(RoomData room, ref int roomnum)
        {
            // Rooms are matched by Id, so as long as rooms are added only here, the list holds at
            // most one entry per Id. A new Id is appended and counted in roomnum. A known Id has
            // its entry replaced by the given object and leaves roomnum unchanged; that object is
            // the same instance when it came from createRoomdata.
            int index = _DungeonRoomDatas.FindIndex(drd => drd.Id == room.Id);
            Debug.Log("部屋の追加 or 更新");
            if (index == -1)//部屋を新規に追加するが、重複はダメ
            {
                _DungeonRoomDatas.Add(room);
                roomnum++;
                RoomData log = _DungeonRoomDatas.Find(drd => drd.Id == room.Id);
                Debug.Log("部屋の追加 ROOMID:" + room.Id.ToString() + "接続されている部屋数" + log.connectRooms.Count.ToString());
                log.connectRooms.ForEach(ch =>
                {
                    Debug.Log("接続されて居る部屋の方角：" + ch.eROOMCONNECT.ToString() + " ROOMID：" + ch.ConnectRoomid.ToString());
                });
            }
            else//更新
            {
                _DungeonRoomDatas[index] = room;
                RoomData log = _DungeonRoomDatas.Find(drd => drd.Id == room.Id);
                Debug.Log("部屋の更新 ROOMID:" + room.Id.ToString() + "接続部屋数" + log.connectRooms.Count.ToString());
                log.connectRooms.ForEach(ch =>
                {
                    Debug.Log("接続されて居る部屋の方角：" + ch.eROOMCONNECT.ToString() + " ROOMID：" + ch.ConnectRoomid.ToString());
                });
            }
        }

        //==============↓↓↓↓↓↓===============DUNGEON====================

        void CreateRandamall(Vector2 PlayerPos ,UniTaskCompletionSource completionSource)
        {
            // The floor graph has to exist first, because CreateViewRoomData looks up the room at
            // PlayerPos in _DungeonRoomDatas and reads its connectRooms.
            CreateDungeonfloor(CurrentQuestDetails);
            //RoomTileを描画
            CreateViewRoomData(PlayerPos,completionSource, 0.1f);
        }

        /// <summary>
        /// Instantiates a tile under this object at DrawPos for each view entry whose DrawFlag is
        /// false. Unlike CreateViewRoomPrefab, the delay grows by 0.1 for every entry, drawn or
        /// not, and no BGM flag or completion source is passed. For three entries where only the
        /// third is undrawn, that tile gets wait 0.3.
        /// </summary>
        void CreateViewRoomNeeded()
        {
            float wait = 0.1f;
            //RoomTileを描画
            for (int i = 0; i < _ViewroomDatas.Count; i++)
            {
                if (_ViewroomDatas[i].DrawFlag == false)
                {
                    DungeonRoomManager_In roomInit = new DungeonRoomManager_In();
                    roomInit.wait = wait;
                    roomInit.eDUNGEONID = eDUNGEONID;
                    roomInit.roomData = _ViewroomDatas[i];
                    GameObject roomobject = Instantiate(_roomPrefab);
                    _ViewroomDatas[i].RoomObj = roomobject;
                    roomobject.transform.SetParent(this.gameObject.transform);
                    roomobject.transform.localPosition = new Vector3(_ViewroomDatas[i].DrawPos.x, _ViewroomDatas[i].DrawPos.y, 0);
                    roomobject.transform.localScale = new Vector3(1f, 1f, 1f);
                    roomobject.GetComponent<DungeonRoomManager>().Init(roomInit);
                    // Copying the entry to a local gives each click handler its own room; a
                    // handler that captured i would read the list with the loop's final value.
                    RoomData viewRoomData = _ViewroomDatas[i];
                    roomobject.GetComponent<DungeonRoomManager>().GetButton().RemoveAllAndAddListener(() => {
                        //ルームのイベントを可能にする
                        OnRoomTile(viewRoomData.Id, viewRoomData.RoomObj);
                    });
                    // Pointing at the tile selects its button through the UtilityManager pointer
                    // hook.
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(roomobject, _ => {
                        roomobject.GetComponent<DungeonRoomManager>().GetButton().Select();
                    }
                    );
                }

                wait += 0.1f;
                // Every entry is flagged as drawn, so a later call does not create a second object
                // for the same room.
                _ViewroomDatas[i].DrawFlag = true;
            }
        }

        /// <summary>
        /// Creates tiles for the view entries not yet drawn and staggers their delays by
        /// start_wait. With wait 0.1, the new tiles get 0.1, 0.2, 0.3 and so on, counting only
        /// tiles actually created. A wait of 0 gives every tile a delay of 0 and clears
        /// RoomCreateBgmFlg.
        /// </summary>
        void CreateViewRoomPrefab(float wait = 0.1f , UniTaskCompletionSource completionSource = null)
        {
            //RoomTileを描画
            float start_wait = wait;

            bool RoomCreateBgmFlg = true;
            UniTaskCompletionSource uniTaskCompletionSource = null;
            if (wait == 0f)
            {
                RoomCreateBgmFlg = false;
            }

            // BgmCreateIndex ends as the last undrawn index. Only that tile's init receives
            // completionSource and earlier tiles get null, so the caller's source is handed to a
            // single room.
            int BgmCreateIndex = -1;
            for (int i = 0; i < _ViewroomDatas.Count; i++)
            {
                if (_ViewroomDatas[i].DrawFlag == false)
                {
                    BgmCreateIndex = i;//BGMを再生する代表者を探す
                }
            }

            // With nothing to draw, no tile would receive the source, so it is completed here
            // instead of leaving its task pending.
            if (BgmCreateIndex == -1)
            {
                completionSource?.TrySetResult();
                return;
            }
           
            for (int i = 0; i < _ViewroomDatas.Count; i++)
            {

                // From this index on, the source stays assigned, but every later entry is already
                // drawn, so no other tile receives it.
                if (i == BgmCreateIndex)
                {
                    uniTaskCompletionSource = completionSource;
                }

                if (_ViewroomDatas[i].DrawFlag == false)
                {
                    _ViewroomDatas[i].RoomObj = Instantiate(_roomPrefab);
                    // The stored room with the same Id also gets the new object;
                    // CreateRoomEventNext finds the player's room by matching RoomObj.
                    RoomData roomData = _DungeonRoomDatas.Find(rd => rd.Id == _ViewroomDatas[i].Id);
                    roomData.RoomObj = _ViewroomDatas[i].RoomObj;
                    DungeonRoomManager_In roomInit = new DungeonRoomManager_In();
                    roomInit.wait = wait;
                    roomInit.eDUNGEONID = eDUNGEONID;
                    roomInit.roomData = _ViewroomDatas[i];
                    roomInit.RoomCreateBgmFlg = RoomCreateBgmFlg;
                    roomInit.uniTaskCompletion = uniTaskCompletionSource;
                    _ViewroomDatas[i].RoomObj.transform.SetParent(this.gameObject.transform);
                    _ViewroomDatas[i].RoomObj.transform.localPosition = new Vector3(_ViewroomDatas[i].DrawPos.x, _ViewroomDatas[i].DrawPos.y, 0);
                    _ViewroomDatas[i].RoomObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    _ViewroomDatas[i].RoomObj.GetComponent<DungeonRoomManager>().Init(roomInit);
                    _ViewroomDatas[i].RoomObj.GetComponent<DungeonRoomManager>().GetButton().RemoveAllAndAddListener(() => {
                        //ルームのイベントを可能にする
                        OnRoomTile(roomData.Id, roomData.RoomObj);
                    });
                    // The object is captured in a local so the pointer handler never reads
                    // _ViewroomDatas[i] after the loop has moved on.
                    var tmp_roomobj = _ViewroomDatas[i].RoomObj;
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(tmp_roomobj, _ => {
                        tmp_roomobj.GetComponent<DungeonRoomManager>().GetButton().Select();
                    }
                    );

                    // Only created tiles advance the delay, so already drawn rooms leave no gap in
                    // the sequence.
                    wait += start_wait;
                }

                _ViewroomDatas[i].DrawFlag = true;
            }
        }


        /// <summary>
        /// ダンジョンの部屋を再構築するが、現在の部屋情報は保持するパターン
        /// </summary>
        /// <param name="PlayerPos">プレイヤーの位置</param>
        void CreateViewRoomData(Vector2 PlayerPos, UniTaskCompletionSource uniTaskCompletionSource, float wait = 0.1f)
        {
            // Rebuilds _ViewroomDatas as the rooms one and two links away from the room at
            // PlayerPos, which must exist in _DungeonRoomDatas. Because links are stored on both
            // rooms, the second ring normally includes the player's own room. Drawn rooms outside
            // the new view are destroyed, and CreateViewRoomPrefab then draws the rest.
            List<Vector2> destroyroomlist = new List<Vector2>();
            _ViewroomDatas = new List<RoomData>();
            //更新するたび毎回イベントタイルが変わる
            ChangeRoomEventForced();

            //接続している部屋情報　をViewRoomDataにセット
            _DungeonRoomDatas.Find(drd => drd.Id == PlayerPos).connectRooms.ForEach(cr =>
            {
                if (cr != null)
                {
                    _ViewroomDatas.Add(_DungeonRoomDatas.Find(drd => drd.Id == cr.ConnectRoomid));
                }
                else
                {
                    Debug.Log("CreateViewRoomData ERROR＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝:");
                }
            });
            
            //表示部屋に接続している部屋の情報を取得（接続している部屋情報の"接続している部屋情報"を保存）
            foreach (var viewRoomData in _ViewroomDatas)
            {
                viewRoomData.connectRooms.ForEach(cr =>
                {
                    // Ids of rooms linked to each neighbour are collected once each and appended
                    // to the view list in the next loop.
                    int index = destroyroomlist.FindIndex(arl => arl == cr.ConnectRoomid);
                    if (-1 == index)
                    {
                        destroyroomlist.Add(cr.ConnectRoomid);
                    }
                });
            }
            
            //間接的に接続されている部屋を追加
            foreach (var arl in destroyroomlist)
            {
                // An Id that has no stored room is only logged and is left out of the view.
                RoomData tmp = _DungeonRoomDatas.Find(drd => drd.Id == arl);
                if (tmp != null)
                {
                    _ViewroomDatas.Add(tmp);
                }
                else
                {
                    Debug.Log("CreateViewRoomData ERROR＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝:" + arl.ToString());
                }
            }

            //描画に必要な情報はそろったのでプレイヤーの情報をもとに描画する場所はわかる
            Debug.Log("描画位置を保持＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝:");
            foreach (var viewRoomData in _ViewroomDatas)
            {
                Debug.Log("CurrentPos:" + PlayerPos.ToString());
                Debug.Log("RoomID:" + viewRoomData.Id.ToString());
                // DrawPos is the room Id minus the player position after truncating both to int,
                // so the player's room sits at (0,0). For example, with the player at (60,30), the
                // room at (120,0) gets DrawPos (60,-30).
                int _x = (int)PlayerPos.x;
                int _y = (int)PlayerPos.y;
                int new_x = (int)viewRoomData.Id.x;
                int new_y = (int)viewRoomData.Id.y;
                _x = new_x - _x;
                _y = new_y - _y;

                Debug.Log("newpos_x x:" + _x.ToString() + " newpos_y y:" + _y.ToString());

                viewRoomData.DrawPos = new Vector2(_x, _y);
                Debug.Log("new DrawPos x:" + viewRoomData.DrawPos.x.ToString() + " DrawPos y:" + viewRoomData.DrawPos.y.ToString());
            }
            // Any room that is drawn but no longer in view has its tile destroyed and DrawFlag
            // cleared, so it is created again when it re-enters the view. Rooms that stay in view
            // keep their existing object; this method updates only their DrawPos.
            foreach (var room in _DungeonRoomDatas)
            {

                if (-1 == _ViewroomDatas.FindIndex(vd => vd.Id == room.Id))
                {
                    if (room.DrawFlag == true)
                    {
                        //削除
                        Destroy(room.RoomObj);
                        room.DrawFlag = false;
                    }

                }

            }
            // The caller's completion source is passed on; it goes to the last new tile, or is
            // completed at once when nothing needs drawing.
            CreateViewRoomPrefab(wait, uniTaskCompletionSource);
        }

        /// <summary>
        /// ダンジョンの部屋を再構築するが、現在の部屋は削除しないパターン
        /// </summary>
        /// <param name="PlayerPos">プレイヤーの位置</param>
        void CreateViewRoomData_RoomNoDestory(Vector2 PlayerPos, UniTaskCompletionSource uniTaskCompletionSource, float wait = 0.1f)
        {
            // Builds the same two-link view as CreateViewRoomData but skips ChangeRoomEventForced
            // and destroys nothing. Tiles of rooms that leave the view therefore stay in the scene
            // with DrawFlag still true. Direct neighbours are also checked for duplicates before
            // being added.
            List<Vector2> destroyroomlist = new List<Vector2>();
            _ViewroomDatas = new List<RoomData>();

            //接続している部屋情報　をViewRoomDataにセット
            _DungeonRoomDatas.Find(drd => drd.Id == PlayerPos).connectRooms.ForEach(cr =>
            {
                if (cr != null)
                {
                    int index = _ViewroomDatas.FindIndex(arl => arl.Id == cr.ConnectRoomid);
                    if (-1 == index)
                    {
                        _ViewroomDatas.Add(_DungeonRoomDatas.Find(drd => drd.Id == cr.ConnectRoomid));
                    }
                }
                else
                {
                    Debug.Log("CreateViewRoomData ERROR＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝:");
                }
            });

            //表示部屋に接続している部屋の情報を取得（接続している部屋情報の"接続している部屋情報"を保存）
            foreach (var viewRoomData in _ViewroomDatas)
            {
                viewRoomData.connectRooms.ForEach(cr =>
                {
                    int index = destroyroomlist.FindIndex(arl => arl == cr.ConnectRoomid);
                    if (-1 == index)
                    {
                        destroyroomlist.Add(cr.ConnectRoomid);
                    }
                });
            }
            //間接的に接続されている部屋を追加
            foreach (var arl in destroyroomlist)
            {
                RoomData tmp = _DungeonRoomDatas.Find(drd => drd.Id == arl);
                if (tmp != null)
                {
                    _ViewroomDatas.Add(tmp);
                }
                else
                {
                    Debug.Log("CreateViewRoomData ERROR＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝:" + arl.ToString());
                }
            }

            //描画に必要な情報はそろったのでプレイヤーの情報をもとに描画する場所はわかる
            Debug.Log("描画位置を保持＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝:");
            foreach (var viewRoomData in _ViewroomDatas)
            {
                int _x = (int)PlayerPos.x;
                int _y = (int)PlayerPos.y;
                int new_x = (int)viewRoomData.Id.x;
                int new_y = (int)viewRoomData.Id.y;
                _x = new_x - _x;
                _y = new_y - _y;

                viewRoomData.DrawPos = new Vector2(_x, _y);
                Debug.Log("RoomID:" + viewRoomData.Id.ToString() + " DrawPos :" + viewRoomData.DrawPos.ToString());
            }

            CreateViewRoomPrefab(wait, uniTaskCompletionSource);
        }

        /// <summary>
        /// プレイヤーが通過した部屋
        /// </summary>
        void CreateRoomEventNext()
        {
            //次の部屋作成が終わっているかチェック
            List<Vector2> addroomlist = new List<Vector2>();
            //接続している部屋情報を取得
            List<RoomData> connectroomlist = new List<RoomData>();
            //先の部屋に接続しているすべてのルートをまずチェック
            _DungeonRoomDatas.Find(drd => drd.RoomObj == RoomDataManager.RoomObject).connectRooms.ForEach(cr =>
            {
                connectroomlist.Add(_DungeonRoomDatas.Find(drd => drd.Id == cr.ConnectRoomid));
            });

            foreach (var room in connectroomlist)
            {
                foreach (var cr in room.connectRooms)
                {
                    int index = addroomlist.FindIndex(arl => arl == cr.ConnectRoomid);
                    if (-1 == index)
                    {
                        //該当の部屋の情報を取得
                        RoomData connectRoomData = _DungeonRoomDatas.Find(drd => drd.Id == cr.ConnectRoomid);

                        // Only rooms two links away that have no tile yet get a new type; drawn
                        // rooms keep the type the player can already see.
                        if (connectRoomData.DrawFlag == false)
                        {
                            //描画されていないなら部屋の情報を更新（他で作っている可能性があるのでいったん消している）
                            List<NgRoomType> Nglist = new List<NgRoomType>();
                            Nglist.Clear();
                            // The types RoomDataManager.GetRoomTyepe reports for this room's
                            // linked rooms, plus the _ngRoomEvent entries, are excluded from the
                            // lottery.
                            connectRoomData.connectRooms.ForEach(connectRoom =>
                            {
                                Nglist.Add(new NgRoomType() { eROOMTYPE = RoomDataManager.GetRoomTyepe(connectRoom.ConnectRoomid) });
                            });
                            Nglist.AddRange(_ngRoomEvent);
                            //発生させない部屋
                            connectRoomData.eROOMTYPE = LotteryRoomTyoe(Nglist);
                            // Roomlife comes from the master entry whose ID equals the drawn type,
                            // so every type LotteryRoomTyoe can return needs an entry in
                            // _roomEventMaster.EVENTs.
                            connectRoomData.Roomlife = _roomEventMaster.EVENTs.Find(ev => ev.ID == connectRoomData.eROOMTYPE).ROOMLIFEMAX;
                            connectRoomData.LookedFlg = false;
                            connectRoomData.RoomPreConfiguredFlg = true;
                        }
                    }
                }
            }
            // ProgressRoomEventNGList and then ChangeRandomRoom run once, after all rooms have
            // been re-rolled.
            ProgressRoomEventNGList();
            ChangeRandomRoom();
        }

        /// <summary>
        /// ゲームスタート時の生成時
        /// </summary>
        void CreateRoomEventFirst(Vector2 PlayerPos)
        {
            //次の部屋作成が終わっているかチェック
            List<Vector2> addroomlist = new List<Vector2>();
            //接続している部屋情報を取得
            List<RoomData> connectroomlist = new List<RoomData>();
            //先の部屋に接続しているすべてのルートをまずチェック
            _DungeonRoomDatas.Find(drd => drd.Id == PlayerPos).connectRooms.ForEach(cr =>
            {
                // Direct neighbours are gathered once each, and their Ids in addroomlist exclude
                // them from the re-roll below.
                int index = addroomlist.FindIndex(arl => arl == cr.ConnectRoomid);
                if (-1 == index)
                {
                    addroomlist.Add(cr.ConnectRoomid);
                    connectroomlist.Add(_DungeonRoomDatas.Find(drd => drd.Id == cr.ConnectRoomid));
                }
            });

            connectroomlist.ForEach(room =>
            {
                foreach (var cr in room.connectRooms)
                {

                    //該当の部屋の情報を取得
                    RoomData tmp = _DungeonRoomDatas.Find(drd => drd.Id == cr.ConnectRoomid);

                    //既に見つかっていないなら処理
                    if (-1 == addroomlist.FindIndex(arl => arl == cr.ConnectRoomid))
                    {
                        if (tmp.DrawFlag == false)
                        {
                            //プレイヤーからみて近い環境ならたぶんおかしい環境は回避されるべき
                            switch (Vector2.Distance(PlayerPos, tmp.Id))
                            {
                                case 60f:
                                    List<NgRoomType> Nglist = new List<NgRoomType>();

                                    // The type RoomDataManager.GetRoomTyepe reports for the room
                                    // itself is excluded, so the re-roll cannot return that same
                                    // type unless it is NONE.
                                    Nglist.Add(new NgRoomType() { eROOMTYPE = RoomDataManager.GetRoomTyepe(tmp.Id) });

                                    tmp.connectRooms.ForEach(connectRoom =>
                                    {
                                        //プレイヤーの居るマス以外の場所なら
                                        if (!(Vector2.Distance(PlayerPos, tmp.Id) == 60f))
                                        {
                                            Nglist.Add(new NgRoomType() { eROOMTYPE = RoomDataManager.GetRoomTyepe(connectRoom.ConnectRoomid) });
                                        }
                                    });
                                    Nglist.AddRange(_ngRoomEvent);
                                    //発生させない部屋
                                    tmp.eROOMTYPE = LotteryRoomTyoe(Nglist);//その部屋の情報を保存
                                                                            //通常の場所
                                    tmp.Roomlife = _roomEventMaster.EVENTs.Find(ev => ev.ID == tmp.eROOMTYPE).ROOMLIFEMAX;
                                    tmp.LookedFlg = false;
                                    tmp.RoomPreConfiguredFlg = true;
                                    break;
                                default:
                                    //エスケープ
                                    break;
                            }
                        }
                    }
                }
            }
            );
            // ChangeRandomRoom runs once, after every candidate room has been handled.
            ChangeRandomRoom();
        }

        /// <summary>
        /// Draws a room type from CurrentQuestDetails.eROOMTYPEs with the NG types left out. Each
        /// allowed entry takes the band [min, max) on a running total, and the draw takes the band
        /// containing FTDRandom.Range(0, total). NONE entries widen the total but get no band, so a
        /// draw in their range returns NONE. Example: A 30, NONE 10, B 60 with B excluded gives A
        /// [0,30) and a total of 40, so a draw of 35 returns NONE. If every entry is excluded, NONE
        /// is returned.
        /// </summary>
        EV.EROOMTYPE LotteryRoomTyoe(List<NgRoomType> NgLists)
        {
            EV.EROOMTYPE rooMTYPE = EROOMTYPE.NONE;
            // _roomProbMax and _questRoomEvent are shared with CreateDungeonfloor and are
            // overwritten here with the filtered table, so the table built there does not survive
            // a lottery call.
            _roomProbMax = 0;
            /////////////////////////////////////////////////////
            //一部屋ずつ作成///////////////////////////////////
            /////////////////////////////////////////////////////

            _questRoomEvent.Clear();

            int rand2 = 0;

            //テーブルの作成かな

            foreach (var er in CurrentQuestDetails.eROOMTYPEs)
            {
                RoomType roomP = new RoomType();

                if (-1 != NgLists.FindIndex(ng => ng.eROOMTYPE == er.eROOMTYPE))
                {
                    continue;
                }
                else
                {
                    roomP.room_prob_min = _roomProbMax;
                    _roomProbMax += er.ROOMSPROB;
                    roomP.room_prob_max = _roomProbMax;
                    roomP.eROOMTYPE = er.eROOMTYPE;

                    if (EROOMTYPE.NONE != roomP.eROOMTYPE)
                    {
                        _questRoomEvent.Add(roomP);
                    }

                    continue;
                }
            }

            rand2 = FTDRandom.Range(0, _roomProbMax);//_RoomProbMaxがあたり

            for (int j = 0; j < _questRoomEvent.Count; j++)
            {

                if ((_questRoomEvent[j].room_prob_min <= rand2) && _questRoomEvent[j].room_prob_max > rand2)
                {
                    rooMTYPE = _questRoomEvent[j].eROOMTYPE;
                    break;
                }
            }

            return rooMTYPE;
        }

        void CreateDungeonfloor(QuestDetails questDetails)
        {
            // Grows the floor depth-first from (0,0). Each popped room gets a type, is stored, and
            // tries random links to neighbours, pushing new ones onto the stack. i counts stored
            // rooms and stops growth at MaxRoomCount; rooms still queued afterwards get a type in
            // the final loop but no new links.
            _roomProbMax = 0;

            Stack<Vector2> stack = new Stack<Vector2>();
            EV.EROOMTYPE rooMTYPE = EROOMTYPE.NONE;
            //ダンジョンのイベント発生確率を取得

            questDetails.eROOMTYPEs.ForEach(item =>
            {
                // NONE weights are forced to 0, so NONE takes no range in the table built next.
                if (item.eROOMTYPE == EROOMTYPE.NONE)
                {
                    //NONEの確率が発生しない場合場所発生する、おかしな数値になるので強制矯正する
                    item.ROOMSPROB = 0;
                }
            });

            _questRoomEvent.Clear();
            // Builds the cumulative table; for example, weights A 30 and B 70 give the bands
            // [0,30) and [30,100) with _roomProbMax 100. NONE rows are skipped.
            foreach (var er in questDetails.eROOMTYPEs)
            {
                RoomType roomP = new RoomType();
                roomP.room_prob_min = _roomProbMax;
                _roomProbMax += er.ROOMSPROB;
                roomP.room_prob_max = _roomProbMax;
                roomP.eROOMTYPE = er.eROOMTYPE;
                if (EROOMTYPE.NONE != roomP.eROOMTYPE)
                {
                    _questRoomEvent.Add(roomP);
                }
            }

            /////////////////////////////////////////////////////
            //一部屋ずつ作成///////////////////////////////////
            /////////////////////////////////////////////////////
            int i = 0;
            // currentRoomData starts as a fresh room for the start Id. The four neighbour holders
            // are reassigned by createRoomdata on later iterations and keep these fresh objects
            // only for the start room.
            RoomData currentRoomData = new RoomData();
            RoomData _12roomdata = new RoomData();
            RoomData _3roomdata = new RoomData();
            RoomData _6roomdata = new RoomData();
            RoomData _9roomdata = new RoomData();



            // i advances only inside UpdateRoomData when a new Id is stored, so iterations that
            // only update existing rooms do not count toward the limit.
            while (i < questDetails.MaxRoomCount)
            {
                EROOMCONNECT eDIRECTION;
                if (i == 0)//スタート地点の設定
                {
                    currentRoomData.Id.x = 0;
                    currentRoomData.Id.y = 0;

                }
                else//スタート地点以外の情報（経路を作成したものを基準にする）
                {
                    // An empty stack means every queued room was expanded before the limit was
                    // reached, so generation stops with fewer rooms.
                    if(stack.Count == 0)
                    {
                        Debug.Log("ERR DungenMastar stack count 0");
                        break;
                    }
                    //次生成する部屋のIDを取得
                    Vector2 currentid = stack.Pop();

                    //都合の良い値ならそのまま保存
                    currentRoomData = _DungeonRoomDatas.Find(drd => drd.Id == currentid);

                    // A room can be queued more than once; once it has a type, it is skipped
                    // without drawing a type or adding links.
                    if (true == currentRoomData.RoomPreConfiguredFlg)
                    {
                        //すでに経路作成済みなのでスルー
                        continue;
                    }

                    // Neighbour Ids use N (+60,+30), E (+60,-30), W (-60,+30) and S (-60,-30).
                    // Each holder becomes the stored room at that Id or a new unstored one.
                    createRoomdata(ref _12roomdata, new Vector2(currentRoomData.Id.x + 60, currentRoomData.Id.y + 30), EROOMCONNECT.N);
                    createRoomdata(ref _3roomdata, new Vector2(currentRoomData.Id.x + 60, currentRoomData.Id.y - 30), EROOMCONNECT.E);
                    createRoomdata(ref _6roomdata, new Vector2(currentRoomData.Id.x - 60, currentRoomData.Id.y + 30), EROOMCONNECT.W);
                    createRoomdata(ref _9roomdata, new Vector2(currentRoomData.Id.x - 60, currentRoomData.Id.y - 30), EROOMCONNECT.S);

                }

                //発生率
                int rand2 = FTDRandom.Range(0, _roomProbMax);//_RoomProbMaxがあたり

                // The start room at (0,0) is always START, provided the table has at least one
                // entry so the loop body runs; every other room takes the type whose band holds
                // rand2.
                for (int j = 0; j < _questRoomEvent.Count; j++)
                {
                    if (currentRoomData.Id == new Vector2(0, 0))
                    {
                        rooMTYPE = EV.EROOMTYPE.START;
                        break;
                    }

                    if ((_questRoomEvent[j].room_prob_min <= rand2) && _questRoomEvent[j].room_prob_max > rand2)
                    {
                        rooMTYPE = _questRoomEvent[j].eROOMTYPE;
                        break;
                    }
                }

                currentRoomData.eROOMTYPE = rooMTYPE;//その部屋の情報を保存
                currentRoomData.Roomlife = _roomEventMaster.EVENTs.Find(ev => ev.ID == currentRoomData.eROOMTYPE).ROOMLIFEMAX;
                currentRoomData.LookedFlg = false;
                // RoomPreConfiguredFlg now marks this room as typed, so later pops of its Id are
                // skipped and AddConnect no longer queues it.
                currentRoomData.RoomPreConfiguredFlg = true;

                // rand is the number of link attempts; below, it is raised so that existing
                // connections plus attempts reach at least 4.
                int rand = FTDRandom.Range(0, 4);//部屋数
                // The room is stored before linking so that AddConnect and the lookup below find
                // it by Id. For the start room, this adds it and sets i to 1.
                UpdateRoomData(currentRoomData, ref i);
                var brd = _DungeonRoomDatas.Find(drd => drd.Id == currentRoomData.Id);

                // Example: a room already linked back to its parent has 1 connection, and a roll
                // of 1 gives 2, which is below 4, so rand becomes 3. A room with 4 links gets no
                // attempts.
                if (brd.connectRooms.Count != 4)
                {
                    //すでに接続されている部屋より少ないなら部屋の保存数を調整
                    if ((brd.connectRooms.Count + rand) < 4)
                    {
                        rand = (4 - brd.connectRooms.Count);
                    }

                    // The holders' Ids are set again so the start room's fresh holders get their
                    // positions; for stored rooms the value does not change.
                    _12roomdata.Id = new Vector2(currentRoomData.Id.x + 60, currentRoomData.Id.y + 30);
                    _3roomdata.Id = new Vector2(currentRoomData.Id.x + 60, currentRoomData.Id.y - 30);
                    _6roomdata.Id = new Vector2(currentRoomData.Id.x - 60, currentRoomData.Id.y + 30);
                    _9roomdata.Id = new Vector2(currentRoomData.Id.x - 60, currentRoomData.Id.y - 30);

                    for (int c = 0; c < rand; c++)
                    {
                        // Directions are drawn as 1 to 4 and cast straight to EROOMCONNECT, so
                        // attempts can repeat a direction; AddConnectData then ignores the
                        // repeated link.
                        int channel = FTDRandom.Range(1, 5);

                        eDIRECTION = (EROOMCONNECT)channel;

                        var currentRoom = _DungeonRoomDatas.Find(drd => drd.Id == currentRoomData.Id);
                        var result = currentRoom.connectRooms.FindIndex(cr => cr.eROOMCONNECT == eDIRECTION);

                        // Each case links to the holder for that direction, with the reverse
                        // direction recorded on the neighbour. AddConnect does nothing once i has
                        // reached MaxRoomCount.
                        switch (eDIRECTION)
                        {
                            case EROOMCONNECT.N:
                                AddConnect(ref stack,currentRoomData, _12roomdata, ref i, questDetails.MaxRoomCount, EROOMCONNECT.N, EROOMCONNECT.S);
                                break;
                            case EROOMCONNECT.E:
                                AddConnect(ref stack,currentRoomData, _3roomdata, ref i, questDetails.MaxRoomCount, EROOMCONNECT.E, EROOMCONNECT.W);
                                break;
                            case EROOMCONNECT.W:
                                AddConnect(ref stack,currentRoomData, _6roomdata, ref i, questDetails.MaxRoomCount, EROOMCONNECT.W, EROOMCONNECT.E);
                                break;
                            case EROOMCONNECT.S:
                                AddConnect(ref stack,currentRoomData, _9roomdata, ref i, questDetails.MaxRoomCount, EROOMCONNECT.S, EROOMCONNECT.N);
                                break;
                        }
                    }
                }

            }

            // Rooms left on the stack when growth stops were stored by AddConnect but never typed.
            // Here each gets a type and Roomlife and is replaced in the list without changing i,
            // keeping only the links it already has. There is no START case in this loop, and
            // RoomPreConfiguredFlg and LookedFlg are not set.
            while (0 != stack.Count)
            {
                Vector2 currentid = stack.Pop();

                //データの格納
                currentRoomData = _DungeonRoomDatas.Find(drd => drd.Id == currentid);

                if (false == currentRoomData.RoomPreConfiguredFlg)
                {
                    //発生率
                    int rand2 = FTDRandom.Range(0, _roomProbMax);//_RoomProbMaxがあたり

                    for (int j = 0; j < _questRoomEvent.Count; j++)
                    {
                        if ((_questRoomEvent[j].room_prob_min <= rand2) && _questRoomEvent[j].room_prob_max > rand2)
                        {
                            rooMTYPE = _questRoomEvent[j].eROOMTYPE;//データベースの類からタイプを作る
                            break;
                        }
                    }

                    currentRoomData.eROOMTYPE = rooMTYPE;//その部屋の情報を保存
                    currentRoomData.Roomlife = _roomEventMaster.EVENTs.Find(ev => ev.ID == currentRoomData.eROOMTYPE).ROOMLIFEMAX;


                    UpdateRoomData(currentRoomData, ref i);
                }
            }


        }
    }
}
