/*
 * Room types laid out in bands from explicit starting values: START at 10, battle rooms from 100
 * to 400, REST at 500, EVENT at 600, goal events at 1000, goal end at 2000, and tutorial and
 * special rooms at 5000.
 */
using System;

namespace EV
{
    [Serializable]
    public enum EROOMTYPE
    {
        NONE    = 0,

        START   = 10,      // 始まりの間

        // バトル
        LACRIMA = 100,                      // ラクリマ
        LACRIMA_RED,                        // 赤のラクリマ

        SHOP    = 200,                      // 買い物

        ENEMY   = 300,                      // エネミー
        ENEMY_ELITE,                        // エリートエネミー

        ITEM    = 400,
        ITEM_SELECT,                        // 選択アイテム
        ITEM_SELECT_MAGIC,                  // 選択アイテム・魔導
        ITEM_SELECT_AMULET,                 // 選択アイテム・護石
        ITEM_SELECT_ITEM,                   // 選択アイテム・道具

        // 非バトル

        REST    = 500,   // 休憩所

        EVENT   = 600,      // イベント
        EVENT_LACRIMA_CRUSH,                // ラクリマ粉砕
        EVENT_LACRIMA_CRUSH_TIMING,         // ラクリマ粉砕・タイミング
        EVENT_C,
        EVENT_D,
        EVENT_E,

        //----------------<< ゴールイベント
        // 開始
        GOLE_EVENT_START    = 1000,
        GOLE_EVENT,
        GOLE_EVENT_RESULT,

        // END
        GOLE_EVENT_END    = 2000,

        //----------
        DP,           // DPを獲得
        /// <summary>
        /// Members after GOLE_EVENT_END count on implicitly, so DP is 2001, HPHEAL is 2002 and
        /// UNIQUE_ITEM is 2008.
        /// </summary>
        HPHEAL,      // HPを回復
        MPHEAL,      // MPを回復

        HPHEA_RATE,  // HPを回復
        MPHEAL_RATE,  // MPを回復
        RANDOM,
        MORI_MEGUMI,    // もりのめぐみ
        UNIQUE_ITEM,  // ユニークアイテム確定

        /// <summary>
        /// TUTORIAL_ENEMY is 5000, and TUTORIAL_LACRIMA_START ends the list at 5012.
        /// </summary>
        TUTORIAL_ENEMY = 5000,
        TUTORIAL_LACRIMA,
        TUTORIAL_ITEM_SELECT,
        BATTLE_BOSS2,
        BATTLE_BOSS3_2,
        BOSS_BATTLE,
        LEGEND_LACRIMA,
        ROOM_LACRIMA,
        ROOM_NORMAL_BATTLE,
        ROOM_NORMAL_BATTLE_NPC,
        TREASOUR,
        TUTORIAL_LACRIMA_END,
        TUTORIAL_LACRIMA_START,
    }
}
