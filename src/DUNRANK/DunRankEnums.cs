/*
 * Dungeon point sources and rank reward kinds, both numbered implicitly from 0. Point ids run from
 * DR_KILL_ENEMY at 0 to DR_FLOOR at 9, and reward kinds run from AMULET at 0 to GUILD at 4.
 */
using UnityEngine;

namespace DUNRANK
{
    //<< ID==================================
    /// <summary>
    /// ダンジョンポイント種類
    /// </summary>
    public enum EGUNGEONPOINTID
    {
        DR_KILL_ENEMY = 0,          // 敵を倒す
        DR_KILL_ELITE_ENEMY,        // 上級エネミーを倒す
        DR_KILL_FLOOR_ENEMY,        // フロアギミックエネミーを倒す
        DR_STEP_DUNGEON,            // 奥に進む
        DR_REST_ITEM,               // 休憩所内でドリンク回復量に応じて
        DR_REST_LACRIMA,            // 休憩所内でラクリママーク回復量に応じて

        //----
        DR_TRAVERSE_LEVEL,          // 闘技通過レベルに応じて
        DR_REST_LANTAN,             // ランタン魂を受け取ったか
        DR_DIFFICULTY,              // 闘技難易度に見合ったポイントが入る
        DR_FLOOR                    // 到達階層
    }

    public enum RANK_REWARD_TYPE
    {
        AMULET = 0,
        CHARA,
        SLOT,
        MAGIC,
        GUILD
    }
}
