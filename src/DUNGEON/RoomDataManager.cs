using EV;
using UnityEngine;

namespace DUNGEON
{
    /// <summary>
    /// Looks up rooms of the floor the DungeonManager is showing.
    /// </summary>
    public static class RoomDataManager
    {
        /// <summary>
        /// The tile object of the room the player is in (the saved current position).
        /// </summary>
        public static GameObject RoomObject
        {
            get
            {
                Vector2 currentPos = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.CurrentPos;
                RoomData roomData = SingletonMonoBehaviour<DungeonManager>.Ins.GetRoomData(currentPos);
                return roomData?.RoomObj;
            }
        }

        /// <summary>
        /// The event type of the room at that Id, or NONE when the floor has no room there.
        /// </summary>
        public static EROOMTYPE GetRoomTyepe(Vector2 id)
        {
            RoomData roomData = SingletonMonoBehaviour<DungeonManager>.Ins.GetRoomData(id);
            if (roomData == null)
            {
                return EROOMTYPE.NONE;
            }
            return roomData.eROOMTYPE;
        }
    }
}
