/*
 * Runs a dungeon room editor: on start it lays out a diamond grid of clickable room prefabs, and
 * the buttons edit whichever room was last clicked. Rooms are kept in RoomObjs and found by
 * RoomID, a grid position that also serves as the RoomData Id and as the target of connections.
 * Direction buttons toggle connections and the event button sets the room type. Save and load copy
 * RoomData between the grid and the map chosen in the map dropdown. After each change, the room's
 * DungeonRoomManager_2 is initialised again from its data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class CreateDungeon : SingletonMonoBehaviour<CreateDungeon>
{
    [SerializeField] List<RoomObj> RoomObjs = new List<RoomObj>();

    /// <summary>
    /// Offsets between neighbouring room positions on the diagonal grid. Adding one to a room's
    /// position gives the RoomID of its neighbour in that direction, which SetConnectRoom relies
    /// on.
    /// </summary>
    static Vector2 RoomData_N = new Vector2(60, 30);
    static Vector2 RoomData_E = new Vector2(60, -30);
    static Vector2 RoomData_W = new Vector2(-60, 30);
    static Vector2 RoomData_S = new Vector2(-60, -30);

    [SerializeField] GameObject RoomPrefab;
    [SerializeField] GameObject RoomField;
    /// <summary>
    /// Number of rings RoomCreate lays around the centre room.
    /// </summary>
    int MAXROOMNUM = 10;
    [SerializeField] GameObject _textRoomID;
    [SerializeField] GameObject _Button_Connect_N;
    [SerializeField] GameObject _Button_Connect_E;
    [SerializeField] GameObject _Button_Connect_W;
    [SerializeField] GameObject _Button_Connect_S;
    [SerializeField] GameObject _Button_EVENT_ENEMY;
    [SerializeField] GameObject _Button_RESET;

    [SerializeField] GameObject _buttonSave;
    [SerializeField] GameObject _buttonLoad;
    [SerializeField] GameObject _buttonAllRest;

    [SerializeField] TMP_Dropdown _dropDownMapID;
    [SerializeField] TMP_Dropdown _dropDownRoomEventID;

    /// <summary>
    /// The implicit values give N=8, E=4, W=2 and S=1, and each combined name equals the sum of its
    /// letters; for example, NES is 13.
    /// </summary>
    enum EROOMCONNECTTYPE
    {
        NONE = 0,
        S,
        W,
        WS,
        E,
        ES,
        EW,
        EWS,
        N,
        NS,
        NW,
        NWS,
        NE,
        NES,
        NEW,
        NEWS
    }

    GameObject _mainCameraObject;
    GameObject _uiCameraObject;
    SYS.SystemVariableMaster _systemVariableMaster = null;
    GameManager _gameManager;

    /// <summary>
    /// ID of the selected room. It starts as (0,0), the ID of the centre room created first, so
    /// before any click the edit buttons act on that room.
    /// </summary>
    Vector2 _touchRoomID;

    /// <summary>
    /// Destroys any EventTrigger already on the object before adding a fresh one and attaching the
    /// action through AddPointerClickListener.
    /// </summary>
    void AddEventListenerOnButton(GameObject game, System.Action<PointerEventData> action)
    {

        EventTrigger eventTrigger;
        if (game.GetComponent<EventTrigger>() != null)
        {
            Destroy(game.GetComponent<EventTrigger>());
        }

        eventTrigger = game.AddComponent<EventTrigger>();
        eventTrigger.AddPointerClickListener(action);

    }

    public void onTouchRoom(RoomObj obj)
    {
        Debug.Log("==> Call onRoom");
        TouchRoom(obj);
    }

    /// <summary>
    /// Cameras and system variables come from the GameManager object found by name. CameraInit
    /// reads _systemVariableMaster, so it must run after these assignments.
    /// </summary>
    private void Awake()
    {
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _mainCameraObject = _gameManager.mainCameraObject;
        _uiCameraObject = _gameManager.uiCameraObject;
        _systemVariableMaster = _gameManager.systemVariableMaster;
        CameraInit();
    }
    void Start()
    {
        RoomCreate();
        UpdateTouchToomID();

        AddEventListenerOnButton(_Button_Connect_N,
            (_) => { SetRoomData(EROOMCONNECT.N); });

        AddEventListenerOnButton(_Button_Connect_W,
            (_) => { SetRoomData(EROOMCONNECT.W); });
        AddEventListenerOnButton(_Button_Connect_E,
            (_) => { SetRoomData(EROOMCONNECT.E); });
        AddEventListenerOnButton(_Button_Connect_S,
            (_) => { SetRoomData(EROOMCONNECT.S); });

        AddEventListenerOnButton(_Button_EVENT_ENEMY,
            (_) => { SetRoomData(); });

        AddEventListenerOnButton(_Button_RESET,
            (_) => { TouchRoomReset(); });

        UtilityManager.Ins.AddEventListenerOnButton(_buttonSave, 
            (_) => { SaveRoomData(); });

        UtilityManager.Ins.AddEventListenerOnButton(_buttonLoad,
         (_) => { LoadRoomData(); });

        UtilityManager.Ins.AddEventListenerOnButton(_buttonAllRest,
         (_) => { TouchRoomAllReset();});


        // Options follow the order of MapDatas and EVENTs. Save and load match maps by option
        // text, while SetRoomData uses the event dropdown index as the EVENTs index.
        List<string> list = new List<string>();
        foreach(var map in GameManager.Ins.mapDataMaster.MapDatas)
        {
            list.Add(map.ID.ToString());
        }
        _dropDownMapID.ClearOptions();
        _dropDownMapID.AddOptions(list);

        List<string> roomeventlist = new List<string>();
        foreach (var roomevent in GameManager.Ins.roomEventMaster.EVENTs)
        {
            roomeventlist.Add(roomevent.ID.ToString());
        }
        _dropDownRoomEventID.ClearOptions();
        _dropDownRoomEventID.AddOptions(roomeventlist);

    }

    private void SetRoomData(EROOMCONNECT eROOMCONNECT)
    {
        // Matches RoomID against the selected ID; when no room matches, only a log line is
        // written.
        RoomObj roomObj = RoomObjs.Find((RoomObj dr) => { return dr.RoomID == _touchRoomID; });
        if (roomObj == null)
        {
            Debug.Log("Don'tSelect Room");
            return;
        }

        // Toggles the connection in the chosen direction, then Init redraws the room from the
        // updated data.
        SetConnectRoom(eROOMCONNECT, ref roomObj.roomData);

        roomObj.Obj.GetComponent<DungeonRoomManager_2>().Init(DUN.EDUNGEONID.LABYRINTH_01, roomObj.roomData);
    }

    private void SetRoomData()
    {
        RoomObj roomObj = RoomObjs.Find((RoomObj dr) => { return dr.RoomID == _touchRoomID; });
        if (roomObj == null)
        {
            Debug.Log("Don'tSelect Room");
            return;
        }

        // The dropdown index maps straight into EVENTs because the options were built from that
        // list in the same order.
        roomObj.roomData.eROOMTYPE = GameManager.Ins.roomEventMaster.EVENTs[_dropDownRoomEventID.value].ID;

        roomObj.Obj.GetComponent<DungeonRoomManager_2>().Init(DUN.EDUNGEONID.LABYRINTH_01, roomObj.roomData);
    }

    /**
     * @brief   对象选择ROOM的全部解除
     * */
    private void TouchRoomAllReset()
    {
        // Destroys every room object and rebuilds the full default grid, so every room gets a
        // fresh RoomData with no connections.
        foreach (RoomObj room in RoomObjs)
        {
            Destroy(room.Obj);
        }

        RoomObjs.Clear();
        RoomCreate();
    }

    /**
     * @brief   对象选择ROOM的解除
     * */
    private void TouchRoomReset()
    {
        RoomObj roomObj = RoomObjs.Find((RoomObj dr) => { return dr.RoomID == _touchRoomID; });
        if (roomObj == null)
        {
            Debug.Log("Don'tSelect Room");
            return;
        }
        // The room is removed and recreated at the same position. The new RoomObj goes to the end
        // of RoomObjs with empty RoomData.
        Destroy(roomObj.Obj);
        RoomObjs.RemoveAt(RoomObjs.FindIndex((RoomObj dr) => { return dr.RoomID == _touchRoomID; }));

        CreateRoomPrefab(roomObj.RoomID);
    }

        private void SaveRoomData()
        {
            // Selects the map whose ID string equals the chosen option's text.
            MAPDATA.MapData mapData = GameManager.Ins.mapDataMaster.MapDatas.Find((MAPDATA.MapData md) => { return md.ID.ToString() == _dropDownMapID.options[_dropDownMapID.value].text; });
            if (mapData == null)
            {
                UtilityManager.Ins.SetSystemMessagePop("MAP IDが存在しません", COMDATA.ETEXTTYPE.WARNING, 2.0f);
                return;
            }

            // This is the map's own list, so clearing it discards the stored rooms before the
            // current grid is written back.
            List<RoomData> saveRoomDatas = mapData.roomDatas;
            saveRoomDatas.Clear();

            foreach (RoomObj room in RoomObjs)
            {
                // Rooms without any connection are not saved.
                if (room.roomData.connectRooms.Count == 0)
                {
                    continue;
                }
                room.roomData.DrawFlag = false;
                saveRoomDatas.Add(room.roomData);
            }
                GameManager.Ins.mapDataMaster.Save();

        }

        private void LoadRoomData()
        {
            //TouchRoomDataをすべてリセット
            TouchRoomAllReset();

            Debug.Log("DebugLog :" + (MAPDATA.MAPID)_dropDownMapID.value);

            // Loading starts from a fresh grid. Each saved room replaces the RoomData of the grid
            // room with the same Id and is redrawn; saved rooms whose Id matches no grid room are
            // skipped.
            MAPDATA.MapData mapData = GameManager.Ins.mapDataMaster.MapDatas.Find((MAPDATA.MapData md) => { return md.ID.ToString() == _dropDownMapID.options[_dropDownMapID.value].text; });
            if (mapData == null)
            {
                UtilityManager.Ins.SetSystemMessagePop("MAP IDが存在しません", COMDATA.ETEXTTYPE.WARNING, 2.0f);
                return;
            }

            foreach (RoomData room in mapData.roomDatas)
            {
                RoomObj roomObj = RoomObjs.Find((RoomObj ro) => { return ro.roomData.Id == room.Id; });

                if (roomObj != null)
                {
                    roomObj.roomData = room;
                    roomObj.Obj.GetComponent<DungeonRoomManager_2>().Init(DUN.EDUNGEONID.LABYRINTH_01, roomObj.roomData);
                }
            }
        }

    private void TouchRoom(RoomObj obj)
    {
        //前回のフラグを解除
        RoomObj oldRoomObj = RoomObjs.Find((RoomObj dr) => { return dr.RoomID == _touchRoomID; });
        // Stops the selection effect on the previous room before the newly touched room starts its
        // own, so the effect moves from one to the other.
        if (oldRoomObj != null)
        {
            oldRoomObj.Obj.GetComponent<DungeonRoomManager_2>().StopSelectFx();
        }

        // 新規に選択したROOMを更新
        _touchRoomID = obj.RoomID;

        // 新規に選択したROOMのフラグを更新
        RoomObj newRoomObj = RoomObjs.Find((RoomObj dr) => { return dr.RoomID == _touchRoomID; });
        if (newRoomObj != null)
        {
            newRoomObj.Obj.GetComponent<DungeonRoomManager_2>().StartSelectFx();
        }
        UpdateTouchToomID();
    }

    void UpdateTouchToomID()
    {
        _textRoomID.GetComponent<TextMeshProUGUI>().text = "ROOMID :" + _touchRoomID.ToString();
    }

    /// <summary>
    /// Walks a spiral outward from the origin, placing a room after every step. Ring i takes 6+8i
    /// steps; ring 0 visits (60,-30), (0,-60), (-60,-30), (-120,0), (-60,30) and (0,60), ending
    /// where ring 1 begins. Ten rings give 1+420 = 421 rooms, and the last one is destroyed,
    /// leaving 420.
    /// </summary>
    void RoomCreate()
    {
        int Num_N = 1;
        int Num_S = 1;
        int Num_W = 2;
        int Num_E = 2;

        Vector3 objPos = new Vector3(0, 0, 0);
        CreateRoomPrefab(objPos);

        for (int i = 0; i < MAXROOMNUM; i++)
        {
            for (int j = 0; j < Num_N; j++)
            {
                objPos.x = objPos.x + RoomData_E.x;
                objPos.y = objPos.y + RoomData_E.y;
                CreateRoomPrefab(objPos);
            }

            for (int j = 0; j < Num_S; j++)
            {
                objPos.x = objPos.x + RoomData_S.x;
                objPos.y = objPos.y + RoomData_S.y;

                CreateRoomPrefab(objPos);
            }
            for (int j = 0; j < Num_W; j++)
            {
                objPos.x = objPos.x + RoomData_W.x;
                objPos.y = objPos.y + RoomData_W.y;

                CreateRoomPrefab(objPos);
            }

            for (int j = 0; j < Num_E; j++)
            {
                objPos.x = objPos.x + RoomData_N.x;
                objPos.y = objPos.y + RoomData_N.y;

                CreateRoomPrefab(objPos);
            }
            // Each side of the next ring is two steps longer, so the spiral keeps widening.
            Num_N = Num_N + 2;
            Num_S = Num_S + 2;
            Num_W = Num_W + 2;
            Num_E = Num_E + 2;
        }

        Debug.Log("Room Num: " + RoomObjs.Count.ToString());
        Destroy(RoomObjs[RoomObjs.Count - 1].Obj);
        RoomObjs.RemoveAt(RoomObjs.Count - 1);

    }

    /**
 * @brief ROOMプレハブの生成
 * */
    void CreateRoomPrefab(Vector3 objPos)
    {

        RoomData roomData = new RoomData();

        RoomObj roomobj = new RoomObj();
        roomobj.Obj = Instantiate(RoomPrefab);
        roomobj.Obj.transform.SetParent(RoomField.transform);

        roomobj.Obj.transform.position = objPos;

        roomData.Id = objPos;
        // RoomID and the RoomData Id both take the position with z dropped, and every later lookup
        // compares against these values.
        roomobj.RoomID = objPos;

        roomobj.roomData.Id = objPos;

        // The lambda captures this RoomObj, so a click passes the room itself to onTouchRoom.
        AddEventListenerOnButton(roomobj.Obj, (_) => { onTouchRoom(roomobj); });

        RoomObjs.Add(roomobj);
    }

    /// <summary>
    /// Works as a toggle: an existing connection in direction ptn is removed. Otherwise a
    /// ConnectRoom pointing at Id plus the direction offset is added; for example, Id (0,0) with N
    /// gives (60,30).
    /// </summary>
    void SetConnectRoom(EROOMCONNECT ptn, ref RoomData currentRoomData)
    {
        int Index = -1;
        ConnectRoom connectRoom = new ConnectRoom();
        if ((Index = currentRoomData.connectRooms.FindIndex((ConnectRoom cr) => { return cr.eROOMCONNECT == ptn; }))
    != -1)
        {
            currentRoomData.connectRooms.RemoveAt(Index);
            return;
        }

        Vector2 roomId = GetRoomID(ptn);
        connectRoom.eROOMCONNECT = ptn;
        connectRoom.ConnectRoomid = currentRoomData.Id + roomId;
        currentRoomData.connectRooms.Add(connectRoom);
    }

    /// <summary>
    /// Returns the grid offset for a single direction; any other value gives Vector2.zero.
    /// </summary>
    private Vector2 GetRoomID(EROOMCONNECT ptn)
    {
        Vector2 vector2 = Vector2.zero;

        switch (ptn)
        {
            case EROOMCONNECT.N:
                vector2 = RoomData_N;
                break;
            case EROOMCONNECT.E:
                vector2 = RoomData_E;
                break;
            case EROOMCONNECT.W:
                vector2 = RoomData_W;
                break;
            case EROOMCONNECT.S:
                vector2 = RoomData_S;
                break;
        }

        return vector2;

    }

    void CameraInit()
    {
        // Sets the main camera's orthographic size from the dungeon camera size in the system
        // variables.
        _mainCameraObject.GetComponent<Camera>().orthographicSize = _systemVariableMaster.MainCameraPrm.DungeonCameraSize;
    }
}

/// <summary>
/// Pairs a room's scene object with its grid ID and its editable RoomData.
/// </summary>
public class RoomObj
{
    public Vector2 RoomID;
    public GameObject Obj;
    public RoomData roomData = new RoomData();
}
