/*
 * Dungeon floor variants; NORMAL is 0 and therefore the default.
 */
using UnityEngine;

namespace DS
{
    public enum E_DUNGEON_FLOOR_TYPE{
        NORMAL = 0,
        RED,
        GOLD,
        PURPLE
    }
}
