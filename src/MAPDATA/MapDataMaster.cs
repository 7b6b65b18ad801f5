/*
 * Keeps per-map room layouts in one editor asset and runs maintenance passes over them. Each
 * MapData pairs a MAPID with its rooms. ChangeType and OutUnique rewrite room types in place,
 * CheckRoomData only logs broken links, and Save writes the whole object out as JSON. ChangeType
 * reads ChangeID, BeforeType and AfterType, so set those fields before calling it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MAPDATA;
using EV;
using COMDATA;

namespace MAPDATA
{
    [CreateAssetMenu(fileName = "MapData", menuName = "Masters/MapData")]
    public class MapDataMaster : ScriptableObject
    {
        public MapDataMaster mapDataMaster;
        public List<MapData> MapDatas = new List<MapData>();
        public MAPID ChangeID;
        public EROOMTYPE BeforeType;
        public EROOMTYPE AfterType;

        /// <summary>
        /// Writes the master back to the data file it is loaded from (Data/&lt;name&gt;.json in the
        /// application's data folder), so a layout saved by the map editor loads again.
        /// </summary>
        public void Save()
        {
            // The true flag pretty-prints the JSON. An existing file of that name is overwritten,
            // and WriteAllText throws if the Data folder does not exist.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Application.dataPath, "Data", name + ".json"), JsonUtility.ToJson(this, true));
        }
        public void ChangeType()
        {
            // Every map whose ID equals ChangeID is edited, not just the first one. If BeforeType
            // equals AfterType, nothing changes.
            MapDatas.ForEach((MapData m) =>
            {
                if (m.ID == ChangeID)
                {
                    m.roomDatas.ForEach((RoomData r) =>
                    {
                        if (r.eROOMTYPE == BeforeType)
                        {
                            r.eROOMTYPE = AfterType;
                        }
                    });
                }
            });
        }
        public void OutUnique()
        {
            MapDatas.ForEach((MapData m) =>
            {
                m.roomDatas.ForEach((RoomData r) =>
                {
                    if (r.eROOMTYPE == EROOMTYPE.RANDOM)
                    {
                        r.eROOMTYPE = EROOMTYPE.LACRIMA_RED;
                        // Map ID and room Id are joined with no separator, giving one log line per
                        // room switched away from RANDOM.
                        Debug.Log(m.ID.ToString() + r.Id.ToString());
                    }
                });
            });
        }
        public void CheckRoomData()
        {
            foreach (var mapData in MapDatas)
            {
                foreach (var roomData in mapData.roomDatas)
                {
                    foreach (var connect in roomData.connectRooms)
                    {
                        // Only rooms in the same map count as targets, so a link to a room in
                        // another map is also logged. FindIndex rescans the room list for every
                        // link.
                        if (mapData.roomDatas.FindIndex(rm => rm.Id == connect.ConnectRoomid) == -1)
                        {
                            Debug.Log("ERROR MAPDデータ"+ mapData.ID +"ROOMID"+ roomData.Id + "接続先が見つかりません"+ connect.ConnectRoomid);
                        }
                    }
                }
            }
        }
    }
    [System.Serializable]
    public class MapData
    {
        public MAPID ID;
        public string NAME;
        public List<RoomData> roomDatas;
    }
}
