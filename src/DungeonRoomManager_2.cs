using DUN;
using TMPro;
using UnityEngine;

/// <summary>
/// A room tile of the map editor (CreateDungeon): shows the room's exits as the dungeon's wall
/// pieces, its event type as text, and a highlight while the room is selected.
/// </summary>
public class DungeonRoomManager_2 : MonoBehaviour
{
    [SerializeField] private GameObject _roomWall_N;
    [SerializeField] private GameObject _roomWall_E;
    [SerializeField] private GameObject _roomWall_W;
    [SerializeField] private GameObject _roomWall_S;
    [SerializeField] private GameObject _textRoomType;
    [SerializeField] private GameObject fx_SelectRoom;

    private RoomData _roomData;

    /// <summary>
    /// Draws the room again from its data; called after every edit, so each wall is switched on
    /// or off to match the current exits.
    /// </summary>
    public void Init(EDUNGEONID eDUNGEONID, RoomData roomData)
    {
        _roomData = roomData;
        Dungeon dungeon = SingletonMonoBehaviour<GameManager>.Ins.dungeonMaster.DGs.Find(dg => dg.ID == eDUNGEONID);

        SetWall(_roomWall_N, EROOMCONNECT.N, dungeon.IMGROOM.ROOMWALL_N);
        SetWall(_roomWall_E, EROOMCONNECT.E, dungeon.IMGROOM.ROOMWALL_E);
        SetWall(_roomWall_W, EROOMCONNECT.W, dungeon.IMGROOM.ROOMWALL_W);
        SetWall(_roomWall_S, EROOMCONNECT.S, dungeon.IMGROOM.ROOMWALL_S);

        _textRoomType.GetComponent<TextMeshProUGUI>().text = _roomData.eROOMTYPE.ToString();
    }

    /// <summary>The wall piece of a side shows when the room has an exit that way.</summary>
    void SetWall(GameObject wall, EROOMCONNECT side, Sprite sprite)
    {
        wall.SetActive(_roomData.connectRooms.Exists(cr => cr.eROOMCONNECT == side));
        wall.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    //選択中エフェクト
    public void StartSelectFx()
    {
        fx_SelectRoom.SetActive(true);
    }

    public void StopSelectFx()
    {
        fx_SelectRoom.SetActive(false);
    }
}
