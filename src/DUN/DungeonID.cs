/*
 * Dungeon ids numbered implicitly from NOTHING at 0 to BOSS_LAST at 12, plus a two-way scroll
 * direction whose default is HORIZON.
 */
using System;

namespace DUN
{
    [Serializable]
    public enum EDUNGEONID
    {
        NOTHING = 0,
        LABYRINTH_01,
        LABYRINTH_02,
        LABYRINTH_03,

        DEEP_LABYRINTH_01,
        DEEP_LABYRINTH_02,
        DEEP_LABYRINTH_03,

        DEEP_LABYRINTH_04,
        DEEP_LABYRINTH_04_BOSS,

        GATE,
        ABYSS,

        BOSS,
        BOSS_LAST,
    }

    [Serializable]
    public enum ESCROLLDIRECTION
    {

        HORIZON = 0, // 横スクロール
        VERTICAL     // 縦スクロール
    }
}
