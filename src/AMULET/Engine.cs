/*
 * Declares the enumerations shared across the game for match state, rewards, language, UI objects,
 * shops, resuming, achievements, abilities, room links, view modes and effects, with no methods or
 * state. Global-scope enums sit beside ones grouped in the AMULET, ABILITYICON, ABILITYTABLE, ACH
 * and ABILITY namespaces; ABILITY is opened twice and C# merges both blocks into one namespace.
 * Most members take implicit values counting up from zero by position, while achievement and
 * ability IDs carry explicit numbers laid out in blocks. Unity stores serializable enum fields as
 * integers, so for those enums the numbers, not the names, are what persist.
 */
using UnityEngine;
using System;

/// <summary>
/// Internal, so only code in the same assembly can use it; implicit values are k_EClientGameActive
/// 0, k_EClientGameWinner 1 and k_EClientGameLoser 2.
/// </summary>
internal enum EClientGameState
{
    k_EClientGameActive,
    k_EClientGameWinner,
    k_EClientGameLoser,
};

public enum eRewardType
{
    Nomal,
    Select
}

/// <summary>
/// JP is 0 and EN is 1, so a zero-initialised field selects JP; a language appended at the end
/// would take 2 without shifting these.
/// </summary>
public enum ELANGUAGE 
{
    JP,
    EN
};

public enum ENAMEBOARD
{
    RIGHT,
    LEFT
}

public enum ENAMEBOARDTYPE
{
    CHARA,
    CUTCHARA,
    ENEMY,
    MESSAGE
}

public enum ETEXT_PREFAB_TYPE
{
    NONE,
    BATTLE
}

/// <summary>
/// The trailing comma after MAGIC is legal C# and adds no member; the four entries are ITEM 0 to
/// MAGIC 3.
/// </summary>
public enum ESHOPLIST
{
    ITEM,
    AMULET,
    LACRIMA,
    MAGIC,
}


/// <summary>
/// Twenty-three members numbered by position from NONE 0 to REWARD 22, for example LANTERN is 16;
/// adding an entry anywhere but the end renumbers every member after it.
/// </summary>
public enum EUIOBJ
{
    NONE,
    ITEM,
    DUNGEONINFO,
    AMULET,             //お守りアイコン
    HITCOUNTER,
    WAVECOUNTER,
    BLACKOUT,
    OUDERLIST,
    OPTION,
    SYSTEMMESSAGE,
    LACRIMA,
    JEWEL,
    MENU,
    ENEMYSTATUS,
    RIGHT_MESSAGE,
    LEFT_MESSAGE,
    LANTERN,
    CHARASTATUS,
    TUTORIAL,
    HELP,
    NAVI,
    CAMERA,
    REWARD
}

/// <summary>
/// Values are GUILD 0, DUNGEON 1, BATTLE 2, BONFIER 3 and CUT_BATTLE 4; the trailing comma adds no
/// member.
/// </summary>
public enum ERESUME_TYPE 
{
    GUILD, //ギルドのメインメニューへ戻る
    DUNGEON, //ダンジョンゲート決定
    BATTLE,
    BONFIER,//焚火ボタン選択
    CUT_BATTLE, //カットシーン内戦闘
}

namespace AMULET
{
    /// <summary>
    /// Its fourteen members match ABILITY.EABILITYCATEGORY name for name and position for position,
    /// so both give NONE 0 through HAD 13; keeping the two lists in the same order keeps their
    /// integers interchangeable.
    /// </summary>
    [System.Serializable]
    public enum EAMULETCATEGORY
    {
        NONE,
        WEAR,
        FOOD,
        DRINK,
        USE,
        AKA,
        GIVE,
        OPEND,
        MASTER,
        HAVE,
        CLOWN,
        BODY,
        WEARED,
        HAD,
    }
}
namespace ABILITYICON
{
    /// <summary>
    /// Values climb LOCKED 1, OPEND 2, EARNED 3 in the progression the inline comments describe, so
    /// a numeric comparison of at least OPEND covers both opened and earned icons.
    /// </summary>
    public enum EABILITYICONSTATUS
    {
        NONE,
        LOCKED,//鍵がかかっている状態
        OPEND,//開放された(獲得出来る状態)
        EARNED,//取得されている状態
    }
}
namespace ABILITYTABLE 
{
    /// <summary>
    /// Each ID's digits equal its implicit value: ID000 is 0, ID001 is 1, ID002 is 2; an ID003
    /// appended at the end would keep that match.
    /// </summary>
    [System.Serializable]
    public enum EABILITYTABLEID
    {
        ID000,
        ID001,
        ID002
    }
}

public enum ESTEAL_TYPE
{
    NONE,
    ITEM,
    MAGIC
}

/// <summary>
/// There is no NONE member, so the default value 0 of an unset field reads as HP_HEAL; values run
/// HP_HEAL 0 to RESET 7.
/// </summary>
public enum EITEM_CATEGORY
{
    HP_HEAL,
    MP_HEAL,
    RESURRECTION,
    DAMAGE_ITEM,
    BUFF_DEBUFF,
    ANTI,
    ESCAPE,
    RESET
}

namespace ACH
{
    /// <summary>
    /// Conditions count up implicitly from NONE 0 to QUEST_SUCCESS_MUGEN 18 and share no numbering
    /// with EACHIEVE below: ENEMY_DEFEAT is 5 here while AC_ENEMY_DEFEAT is 40, so casting the
    /// integer from one enum to the other does not line up.
    /// </summary>
    public enum ECONDITION
    {
        NONE,
        PLAY_TIME,
        QUEST_SUCCESS_SOLO,
        QUEST_SUCCESS_MULTI,
        QUEST_FAILURE,
        ENEMY_DEFEAT,
        BOSS_SDEFEAT,
        ROOM_STEPS,
        MAGIC_RECORD,
        AMULET_RECORD,
        ITEM_RECORD,
        ENEMY_RECORD,
        CUT_SCENE,
        QUEST_RECORD,
        STORY_RECODE,
        MAGIC_CHAIN_RECODE,
        ABILITY_RECODE,
        CUT_SCENE_ALL,
        QUEST_SUCCESS_MUGEN
    }

    public enum EACHIEVE
    {
        AC_NONE,
        //クエストクリア
        AC_QUEST_SUCSESS_SOLO = 10,
        /// <summary>
        /// Achievement values are explicit (AC_NONE is implicitly 0) and grouped by tens: a base
        /// entry such as AC_QUEST_SUCSESS_SOLO 10 is followed by tiered variants at 11 to 13, and
        /// the enemy-defeat group repeats that shape at 40 to 43; the gaps leave room to add
        /// entries without renumbering.
        /// </summary>
        AC_QUEST_SUCSESS_SOLO_BRONZE = 11,
        AC_QUEST_SUCSESS_SOLO_SILVER = 12,
        AC_QUEST_SUCSESS_SOLO_GOLD = 13,
        AC_QUEST_SUCSESS_GATE = 20,
        AC_QUEST_SUCSESS_GATE_NUM = 21,
        AC_QUEST_SUCSESS_MULTI =22,
        AC_QUEST_SUCSESS_MULTI_NUM = 23,
        AC_QUEST_SUCSESS_LAV_ZERO = 24,
        AC_QUEST_SUCSESS_ABYSS = 25,
        AC_QUEST_SUCSESS_RUSH = 26,

        //失敗回数
        AC_QUEST_FAILURE = 30,

        //エネミー討伐
        AC_ENEMY_DEFEAT = 40,
        AC_ENEMY_DEFEAT_BLONZE = 41,
        AC_ENEMY_DEFEAT_SILVER = 42,
        AC_ENEMY_DEFEAT_GOLD = 43,

        //ダンジョンボス退出
        AC_BOSS_SDEFEAT = 50,

        //ダンジョンの踏破歩数
        AC_ROOM_STEPS = 60,

        //使用魔法数
        AC_MAGIC_RECORD = 70,

        //お守り取得数
        AC_AMULET_RECORD = 80,

        //一覧記録数
        AC_ABILITY_RECORD = 81,

        //一覧記録数
        AC_ITEM_RECORD = 85,

        //一覧記録数
        AC_ENEMY_RECORD = 90,

        //メインストーリー.
        AC_MAIN_01 = 100,
        /// <summary>
        /// Main-story entries run 100 to 110, so AC_MAIN_n is 99 plus n; for example AC_MAIN_07 is
        /// 106.
        /// </summary>
        AC_MAIN_02 = 101,
        AC_MAIN_03 = 102,
        AC_MAIN_04 = 103,
        AC_MAIN_05 = 104,
        AC_MAIN_06 = 105,
        AC_MAIN_07 = 106,
        AC_MAIN_08 = 107,
        AC_MAIN_09 = 108,
        AC_MAIN_10 = 109,
        AC_MAIN_11 = 110,

        //カットシーン
        AC_CUT_SCENE = 1000,
        /// <summary>
        /// Cut-scene entries equal 1000 plus their number, including the suffixed ones:
        /// AC_CUT_SCENE_NO17 is 1017 and AC_CUT_SCENE_NO25_ST is 1025, with the unnumbered base
        /// AC_CUT_SCENE at 1000.
        /// </summary>
        AC_CUT_SCENE_NO1 = 1001,
        AC_CUT_SCENE_NO2 = 1002,
        AC_CUT_SCENE_NO3 = 1003,
        AC_CUT_SCENE_NO4 = 1004,
        AC_CUT_SCENE_NO5 = 1005,
        AC_CUT_SCENE_NO6 = 1006,
        AC_CUT_SCENE_NO7 = 1007,
        AC_CUT_SCENE_NO8 = 1008,
        AC_CUT_SCENE_NO9 = 1009,
        AC_CUT_SCENE_NO10 = 1010,
        AC_CUT_SCENE_NO11 = 1011,
        AC_CUT_SCENE_NO12 = 1012,
        AC_CUT_SCENE_NO13 = 1013,
        AC_CUT_SCENE_NO14 = 1014,
        AC_CUT_SCENE_NO15 = 1015,
        AC_CUT_SCENE_NO16 = 1016,
        AC_CUT_SCENE_NO17 = 1017,
        AC_CUT_SCENE_NO18 = 1018,
        AC_CUT_SCENE_NO19 = 1019,
        AC_CUT_SCENE_NO20 = 1020,
        AC_CUT_SCENE_NO21 = 1021,
        AC_CUT_SCENE_NO22_FT = 1022,
        AC_CUT_SCENE_NO23_BP = 1023,
        AC_CUT_SCENE_NO24_LS = 1024,
        AC_CUT_SCENE_NO25_ST = 1025,
        AC_CUT_SCENE_NO26_MH = 1026,
        AC_CUT_SCENE_NO27_CS = 1027,

        //セブン
        AC_SEVENTH = 1500,

        //マジックチェイン発動回数
        AC_MAGIC_CHAIN = 2000,

        /// <summary>
        /// The 3000 block starts at AC_TUTORIAL_CLEAR and then holds three triples in EASY, NOMAL,
        /// HARD order: GATE at 3001 to 3003, MULTI at 3004 to 3006 and SOLO at 3007 to 3009.
        /// </summary>
        AC_TUTORIAL_CLEAR = 3000,
        AC_QUEST_SUCSESS_GATE_EASY = 3001,
        AC_QUEST_SUCSESS_GATE_NOMAL = 3002,
        AC_QUEST_SUCSESS_GATE_HARD = 3003,
        AC_QUEST_SUCSESS_MULTI_EASY = 3004,
        AC_QUEST_SUCSESS_MULTI_NOMAL = 3005,
        AC_QUEST_SUCSESS_MULTI_HARD = 3006,
        AC_QUEST_SUCSESS_SOLO_EASY = 3007,
        AC_QUEST_SUCSESS_SOLO_NOMAL = 3008,
        AC_QUEST_SUCSESS_SOLO_HARD = 3009,
        AC_QUEST_SUCSESS_Q = 3010,
    }
} 
namespace ABILITY
{
    public enum EABILITY_ACTIVATION_CONDITION
    {
        NONE,
        CRISIS,               //HP1時
        WAVE_START,           //ウェーブ開始時
        BLOCK,                //ブロック時
        BLOCK_BREAK,          //ブロックブレイク
        MAGIC_CHAIN,          //魔法チェイン時
        MP_SAVE,              //MP削減
        DODGE,                //回避成功時
        CRITICAL,             //クリティカル発動
        POISON                //毒発動
    }
}
namespace ABILITY {
    #region icon
    //アイコンの向き
    public enum EABILITYICONWAY 
    {
        /// <summary>
        /// NORTH 1, EAST 2, WEST 3 and SOUTH 4 follow the same order as N, E, W and S in
        /// EROOMCONNECT, so those four values match across the two enums; the order is not
        /// clockwise.
        /// </summary>
        NONE,
        NORTH,
        EAST,
        WEST,
        SOUTH
    }
    #endregion

    #region Param
    //アビリティID
    public enum EABILITID
    {
        /// <summary>
        /// Ability IDs are explicit and blocked by hundreds: 100, 200, 300, 400 and 500 hold the N,
        /// L, G, E and W series, 1900 to 1964 the stat and reload boosts, 2000 to 2810 the
        /// triggered boosts and buffs, and 2811 upward the remaining specials.
        /// </summary>
        AB_NONE = 0,
        /// <summary>
        /// Within a series the first ten IDs are CHAIN 01 to 10 at offsets 0 to 9 and MAGIC_EN
        /// starts at offset 10; the N series stops at MAGIC_EN_12 (121), while L, G, E and W each
        /// run to MAGIC_EN_20.
        /// </summary>
        AB_N_CHAIN_01 = 100,
        AB_N_CHAIN_02 = 101,
        AB_N_CHAIN_03 = 102,
        AB_N_CHAIN_04 = 103,
        AB_N_CHAIN_05 = 104,
        AB_N_CHAIN_06 = 105,
        AB_N_CHAIN_07 = 106,
        AB_N_CHAIN_08 = 107,
        AB_N_CHAIN_09 = 108,
        AB_N_CHAIN_10 = 109,
        AB_N_MAGIC_EN_01 = 110,
        AB_N_MAGIC_EN_02 = 111,
        AB_N_MAGIC_EN_03 = 112,
        AB_N_MAGIC_EN_04 = 113,
        AB_N_MAGIC_EN_05 = 114,
        AB_N_MAGIC_EN_06 = 115,
        AB_N_MAGIC_EN_07 = 116,
        AB_N_MAGIC_EN_08 = 117,
        AB_N_MAGIC_EN_09 = 118,
        AB_N_MAGIC_EN_10 = 119,
        AB_N_MAGIC_EN_11 = 120,
        AB_N_MAGIC_EN_12 = 121,
        /// <summary>
        /// So a MAGIC_EN ID is the series base plus 10 plus the number minus one: AB_L_MAGIC_EN_05
        /// is 200 + 10 + 4 = 214, and AB_L_CHAIN_n is 200 plus n minus one.
        /// </summary>
        AB_L_CHAIN_01 = 200,
        AB_L_CHAIN_02 = 201,
        AB_L_CHAIN_03 = 202,
        AB_L_CHAIN_04 = 203,
        AB_L_CHAIN_05 = 204,
        AB_L_CHAIN_06 = 205,
        AB_L_CHAIN_07 = 206,
        AB_L_CHAIN_08 = 207,
        AB_L_CHAIN_09 = 208,
        AB_L_CHAIN_10 = 209,
        AB_L_MAGIC_EN_01 = 210,
        AB_L_MAGIC_EN_02 = 211,
        AB_L_MAGIC_EN_03 = 212,
        AB_L_MAGIC_EN_04 = 213,
        AB_L_MAGIC_EN_05 = 214,
        AB_L_MAGIC_EN_06 = 215,
        AB_L_MAGIC_EN_07 = 216,
        AB_L_MAGIC_EN_08 = 217,
        AB_L_MAGIC_EN_09 = 218,
        AB_L_MAGIC_EN_10 = 219,
        AB_L_MAGIC_EN_11 = 220,
        AB_L_MAGIC_EN_12 = 221,
        AB_L_MAGIC_EN_13 = 222,
        AB_L_MAGIC_EN_14 = 223,
        AB_L_MAGIC_EN_15 = 224,
        AB_L_MAGIC_EN_16 = 225,
        AB_L_MAGIC_EN_17 = 226,
        AB_L_MAGIC_EN_18 = 227,
        AB_L_MAGIC_EN_19 = 228,
        AB_L_MAGIC_EN_20 = 229,
        AB_G_CHAIN_01 = 300,
        AB_G_CHAIN_02 = 301,
        AB_G_CHAIN_03 = 302,
        AB_G_CHAIN_04 = 303,
        AB_G_CHAIN_05 = 304,
        AB_G_CHAIN_06 = 305,
        AB_G_CHAIN_07 = 306,
        AB_G_CHAIN_08 = 307,
        AB_G_CHAIN_09 = 308,
        AB_G_CHAIN_10 = 309,
        AB_G_MAGIC_EN_01 = 310,
        AB_G_MAGIC_EN_02 = 311,
        AB_G_MAGIC_EN_03 = 312,
        AB_G_MAGIC_EN_04 = 313,
        AB_G_MAGIC_EN_05 = 314,
        AB_G_MAGIC_EN_06 = 315,
        AB_G_MAGIC_EN_07 = 316,
        AB_G_MAGIC_EN_08 = 317,
        AB_G_MAGIC_EN_09 = 318,
        AB_G_MAGIC_EN_10 = 319,
        AB_G_MAGIC_EN_11 = 320,
        AB_G_MAGIC_EN_12 = 321,
        AB_G_MAGIC_EN_13 = 322,
        AB_G_MAGIC_EN_14 = 323,
        AB_G_MAGIC_EN_15 = 324,
        AB_G_MAGIC_EN_16 = 325,
        AB_G_MAGIC_EN_17 = 326,
        AB_G_MAGIC_EN_18 = 327,
        AB_G_MAGIC_EN_19 = 328,
        AB_G_MAGIC_EN_20 = 329,
        AB_E_CHAIN_01 = 400,
        AB_E_CHAIN_02 = 401,
        AB_E_CHAIN_03 = 402,
        AB_E_CHAIN_04 = 403,
        AB_E_CHAIN_05 = 404,
        AB_E_CHAIN_06 = 405,
        AB_E_CHAIN_07 = 406,
        AB_E_CHAIN_08 = 407,
        AB_E_CHAIN_09 = 408,
        AB_E_CHAIN_10 = 409,
        AB_E_MAGIC_EN_01 = 410,
        AB_E_MAGIC_EN_02 = 411,
        AB_E_MAGIC_EN_03 = 412,
        AB_E_MAGIC_EN_04 = 413,
        AB_E_MAGIC_EN_05 = 414,
        AB_E_MAGIC_EN_06 = 415,
        AB_E_MAGIC_EN_07 = 416,
        AB_E_MAGIC_EN_08 = 417,
        AB_E_MAGIC_EN_09 = 418,
        AB_E_MAGIC_EN_10 = 419,
        AB_E_MAGIC_EN_11 = 420,
        AB_E_MAGIC_EN_12 = 421,
        AB_E_MAGIC_EN_13 = 422,
        AB_E_MAGIC_EN_14 = 423,
        AB_E_MAGIC_EN_15 = 424,
        AB_E_MAGIC_EN_16 = 425,
        AB_E_MAGIC_EN_17 = 426,
        AB_E_MAGIC_EN_18 = 427,
        AB_E_MAGIC_EN_19 = 428,
        AB_E_MAGIC_EN_20 = 429,
        AB_W_CHAIN_01 = 500,
        AB_W_CHAIN_02 = 501,
        AB_W_CHAIN_03 = 502,
        AB_W_CHAIN_04 = 503,
        AB_W_CHAIN_05 = 504,
        AB_W_CHAIN_06 = 505,
        AB_W_CHAIN_07 = 506,
        AB_W_CHAIN_08 = 507,
        AB_W_CHAIN_09 = 508,
        AB_W_CHAIN_10 = 509,
        AB_W_MAGIC_EN_01 = 510,
        AB_W_MAGIC_EN_02 = 511,
        AB_W_MAGIC_EN_03 = 512,
        AB_W_MAGIC_EN_04 = 513,
        AB_W_MAGIC_EN_05 = 514,
        AB_W_MAGIC_EN_06 = 515,
        AB_W_MAGIC_EN_07 = 516,
        AB_W_MAGIC_EN_08 = 517,
        AB_W_MAGIC_EN_09 = 518,
        AB_W_MAGIC_EN_10 = 519,
        AB_W_MAGIC_EN_11 = 520,
        AB_W_MAGIC_EN_12 = 521,
        AB_W_MAGIC_EN_13 = 522,
        AB_W_MAGIC_EN_14 = 523,
        AB_W_MAGIC_EN_15 = 524,
        AB_W_MAGIC_EN_16 = 525,
        AB_W_MAGIC_EN_17 = 526,
        AB_W_MAGIC_EN_18 = 527,
        AB_W_MAGIC_EN_19 = 528,
        AB_W_MAGIC_EN_20 = 529,
        AB_HP_BOOST_01 = 1900,
        AB_HP_BOOST_02 = 1901,
        AB_HP_BOOST_03 = 1902,
        AB_HP_BOOST_04 = 1903,
        AB_MP_BOOST_01 = 1904,
        AB_MP_BOOST_02 = 1905,
        AB_MP_BOOST_03 = 1906,
        AB_MP_BOOST_04 = 1907,
        AB_ATK_BOOST_01 = 1908,
        AB_ATK_BOOST_02 = 1909,
        AB_ATK_BOOST_03 = 1910,
        AB_ATK_BOOST_04 = 1911,
        AB_DEF_BOOST_01 = 1912,
        AB_DEF_BOOST_02 = 1913,
        AB_DEF_BOOST_03 = 1914,
        AB_DEF_BOOST_04 = 1915,
        /// <summary>
        /// The per-series ATK, DEF and MP boosts each list the series in N, L, G, E, W order: ATK
        /// at 1916 to 1920, DEF at 1921 to 1925 and MP at 1926 to 1930.
        /// </summary>
        AB_N_ATK_BOOST = 1916,
        AB_L_ATK_BOOST = 1917,
        AB_G_ATK_BOOST = 1918,
        AB_E_ATK_BOOST = 1919,
        AB_W_ATK_BOOST = 1920,
        AB_N_DEF_BOOST = 1921,
        AB_L_DEF_BOOST = 1922,
        AB_G_DEF_BOOST = 1923,
        AB_E_DEF_BOOST = 1924,
        AB_W_DEF_BOOST = 1925,
        AB_N_MP_BOOST = 1926,
        AB_L_MP_BOOST = 1927,
        AB_G_MP_BOOST = 1928,
        AB_E_MP_BOOST = 1929,
        AB_W_MP_BOOST = 1930,
        /// <summary>
        /// Reload entries take five slots per series in the same order, so the value is 1931 plus
        /// five times the series index (N 0 to W 4) plus the number minus one; AB_G_RELORD_03 is
        /// 1931 + 10 + 2 = 1943.
        /// </summary>
        AB_N_RELORD_01 = 1931,
        AB_N_RELORD_02 = 1932,
        AB_N_RELORD_03 = 1933,
        AB_N_RELORD_04 = 1934,
        AB_N_RELORD_05 = 1935,
        AB_L_RELORD_01 = 1936,
        AB_L_RELORD_02 = 1937,
        AB_L_RELORD_03 = 1938,
        AB_L_RELORD_04 = 1939,
        AB_L_RELORD_05 = 1940,
        AB_G_RELORD_01 = 1941,
        AB_G_RELORD_02 = 1942,
        AB_G_RELORD_03 = 1943,
        AB_G_RELORD_04 = 1944,
        AB_G_RELORD_05 = 1945,
        AB_E_RELORD_01 = 1946,
        AB_E_RELORD_02 = 1947,
        AB_E_RELORD_03 = 1948,
        AB_E_RELORD_04 = 1949,
        AB_E_RELORD_05 = 1950,
        AB_W_RELORD_01 = 1951,
        AB_W_RELORD_02 = 1952,
        AB_W_RELORD_03 = 1953,
        AB_W_RELORD_04 = 1954,
        AB_W_RELORD_05 = 1955,
        AB_RELORD_BOOST_ATK = 1956,
        AB_RELORD_BOOST_DEF = 1957,
        AB_RELORD_BOOST_BLOCK = 1958,
        AB_RELORD_BOOST_CRITICAL = 1959,
        AB_RELORD_BOOST_DODGE = 1960,
        AB_ATK_BOOST_NO_ELEMENT = 1961,
        AB_REDRAW_COST_01 = 1962,
        AB_REDRAW_COST_02 = 1963,
        AB_REDRAW_COST_03 = 1964,
        /// <summary>
        /// MPBoost entries fill 2000 to 2006 with one per trigger suffix, in the order Dying,
        /// Start, Break, Block, Chain, Dodge, Critical.
        /// </summary>
        AB_MPBoost_Dying = 2000,
        AB_MPBoost_Start = 2001,
        AB_MPBoost_Break = 2002,
        AB_MPBoost_Block = 2003,
        AB_MPBoost_Chain = 2004,
        AB_MPBoost_Dodge = 2005,
        AB_MPBoost_Critical = 2006,
        /// <summary>
        /// Buff IDs encode the trigger in the hundreds (2100 Dying, 2200 Start, 2300 Break, 2400
        /// Block, 2500 Chain, 2600 MPSave, 2700 Dodge, 2800 Critical) and the effect in the last
        /// two digits (00 ATK, 01 DEF, 02 CRITICAL, 03 DODGE, 04 BLOCK, 05 HATE, 06 BUFF);
        /// AB_BUFF_DODGE_MPSave is 2600 + 3 = 2603.
        /// </summary>
        AB_BUFF_ATK_Dying = 2100,
        AB_BUFF_DEF_Dying = 2101,
        AB_BUFF_CRITICAL_Dying = 2102,
        AB_BUFF_DODGE_Dying = 2103,
        AB_BUFF_BLOCK_Dying = 2104,
        AB_BUFF_HATE_Dying = 2105,
        AB_BUFF_BUFF_Dying = 2106,
        AB_BUFF_ATK_Start = 2200,
        AB_BUFF_DEF_Start = 2201,
        AB_BUFF_CRITICAL_Start = 2202,
        AB_BUFF_DODGE_Start = 2203,
        AB_BUFF_BLOCK_Start = 2204,
        AB_BUFF_HATE_Start = 2205,
        AB_BUFF_BUFF_Start = 2206,
        AB_BUFF_ATK_Break = 2300,
        AB_BUFF_DEF_Break = 2301,
        AB_BUFF_CRITICAL_Break = 2302,
        AB_BUFF_DODGE_Break = 2303,
        AB_BUFF_BLOCK_Break = 2304,
        AB_BUFF_HATE_Break = 2305,
        AB_BUFF_BUFF_Break = 2306,
        AB_BUFF_ATK_Block = 2400,
        AB_BUFF_DEF_Block = 2401,
        AB_BUFF_CRITICAL_Block = 2402,
        AB_BUFF_DODGE_Block = 2403,
        AB_BUFF_BLOCK_Block = 2404,
        /// <summary>
        /// In the Block and Chain groups offset 05 is CHAIN rather than HATE, so offset 05 does not
        /// name the same effect in every group.
        /// </summary>
        AB_BUFF_CHAIN_Block = 2405,
        AB_BUFF_BUFF_Block = 2406,
        AB_BUFF_ATK_Chain = 2500,
        AB_BUFF_DEF_Chain = 2501,
        AB_BUFF_CRITICAL_Chain = 2502,
        AB_BUFF_DODGE_Chain = 2503,
        AB_BUFF_BLOCK_Chain = 2504,
        AB_BUFF_CHAIN_Chain = 2505,
        AB_BUFF_BUFF_Chain = 2506,
        AB_BUFF_ATK_MPSave = 2600,
        AB_BUFF_DEF_MPSave = 2601,
        AB_BUFF_CRITICAL_MPSave = 2602,
        AB_BUFF_DODGE_MPSave = 2603,
        AB_BUFF_BLOCK_MPSave = 2604,
        AB_BUFF_HATE_MPSave = 2605,
        AB_BUFF_BUFF_MPSave = 2606,
        AB_BUFF_ATK_Dodge = 2700,
        AB_BUFF_DEF_Dodge = 2701,
        AB_BUFF_CRITICAL_Dodge = 2702,
        AB_BUFF_DODGE_Dodge = 2703,
        AB_BUFF_BLOCK_Dodge = 2704,
        AB_BUFF_HATE_Dodge = 2705,
        AB_BUFF_BUFF_Dodge = 2706,
        AB_BUFF_ATK_Critical = 2800,
        AB_BUFF_DEF_Critical = 2801,
        AB_BUFF_CRITICAL_Critical = 2802,
        AB_BUFF_DODGE_Critical = 2803,
        AB_BUFF_BLOCK_Critical = 2804,
        AB_BUFF_HATE_Critical = 2805,
        AB_BUFF_BUFF_Critical = 2806,
        /// <summary>
        /// These turn entries continue at 2807 to 2810 straight after the Critical group, so not
        /// every value in the 2800 range is a Critical-trigger buff.
        /// </summary>
        AB_BUFF_TURN_UP_01 = 2807,
        AB_BUFF_TURN_UP_02 = 2808,
        AB_DEBUFF_TURN_UP_01 = 2809,
        AB_DEBUFF_TURN_UP_02 = 2810,
        AB_MAGE_Levy_SWORD = 2811,
        AB_MAGE_Levy_STONE = 2812,
        AB_MAGE_Levy_AIR = 2813,
        AB_MAGE_Eve = 2814,
        AB_MAGE_Hibiki = 2815,
        AB_MAGE_Jura = 2816,
        AB_MAGE_Lyon = 2817,
        AB_MAGE_Risely = 2818,
        AB_MAGE_Miliana = 2819,
        AB_MAGE_Merdy = 2820,
        AB_MAGE_Cobra = 2821,
        AB_MAGE_Elfman = 2822,
        AB_MAGE_Risana = 2823,
        AB_MAGE_Haru = 3000,
        AB_MAGE_Labi_01 = 3500,
        AB_MAGE_Labi_02 = 3501,
        AB_MAGE_Labi_03 = 3502,
        AB_MAGE_Labi_04 = 3503,
        AB_MAGE_Labi_05 = 3504,
        AB_MAGE_Labi_06 = 3505,
        AB_MAGE_Labi_07 = 3506,
        AB_MAGE_Labi_08 = 3507,
        AB_MAGE_Labi_09 = 3508,
        AB_MAGE_Labi_10 = 3509,
        AB_MAGE_MONSTER_MASTER = 3600,
        AB_MAGE_CHAIN_MASTER = 3601,
        AB_MAGE_CARD_MASTER = 3602,
        AB_MAGE_GATE_01 = 4000,
        AB_MAGE_GATE_02 = 4001,
        AB_MAGE_GATE_03 = 4002,
        AB_MAGE_GATE_04 = 4003,
        AB_MAGE_LAVZERO = 4100,
        AB_MAGE_BOSSRUSH = 4101,
        AB_MAGE_DECKBONUS = 4150,
        AB_SP_BURST_01 = 4200,
        AB_SP_BURST_02 = 4201,
        AB_SP_BURST_03 = 4202,
        AB_SP_BURST_04 = 4203,
        AB_SP_BURST_05 = 4204,
    }

    //アビリティ説明分類
    [System.Serializable]
    public enum EABILITYCATEGORY {
        /// <summary>
        /// Matches AMULET.EAMULETCATEGORY member for member, giving the same values NONE 0 through
        /// HAD 13; as a serializable enum its stored form is these integers.
        /// </summary>
        NONE,
        WEAR,
        FOOD,//食事
        DRINK,//飲む
        USE,//使う
        AKA,//赤い
        GIVE,//禁断の果実
        OPEND,//封印の開放
        MASTER,//感覚の開放
        HAVE,//所有
        CLOWN,//違和感を手に入れた
        BODY,//身体
        WEARED,//着ている
        HAD,//持っている
    }

    //ステータス分類
    [System.Serializable]
    public enum EABILITYTYPE
    {
        /// <summary>
        /// Explicit values form groups: 1 and 2 for HP and MP, 10 to 15 for ATTACK through DEBUFF,
        /// 100 to 102 for the mode and force entries, and 200 to 217 for the assist, combo, turn
        /// and key-mode entries.
        /// </summary>
        NONE = 0,
        HP = 1,
        MP = 2,
        ATTACK = 10,
        DEFENSE = 11,
        DODGE = 12,
        HEAL = 13,
        BUFF = 14,
        DEBUFF = 15,

        MODE_RAIEN = 100,
        MODE_ENRYU = 101,
        DRAGONFORCE = 102,

        ASSIST_NATSU = 200,
        ASSIST_LUCY = 201,
        ASSIST_GREY = 202,
        ASSIST_ERZA = 203,
        ASSIST_WENDY = 204,
        COMBO_PLUS = 205,
        COMBO_MULTI = 206,
        MAGIC_ENHANCE = 207,
        BUFF_TURN = 208,
        DEBUFF_TURN = 209,

        ATTACK_NO_ELEMENT = 210,
        ENEMY_DEBUFF_ALL = 211,
        BURST = 212,
        REPEATED_KEY_PRESS_MODE = 213,
        SLOT_MODE = 214,
        TIMING_ACTION_MODE = 215,
        RUSH_MODE = 216,
        HOLD_MODE = 217,
        /// <summary>
        /// From here values are implicit and continue from HOLD_MODE 217, so ADD_ITEM is 218,
        /// BURST_DAMAGE 223 and TUTORIAL_TIME_SKIP 249; because the enum is serializable, inserting
        /// a member here renumbers every later one and changes what stored integers mean.
        /// </summary>
        ADD_ITEM,
        BS_ADD_TURN,
        BS_MP_CALC_UP,
        BURST_BUFF_1,
        BURST_BUFF_2,
        BURST_DAMAGE,
        BURST_DRAIN,
        BURST_HEAL,
        BURST_SKILL,
        BURST_SKILL_RASH,
        BURST_SKILL_VALUE,
        CARRIED_ITEM_CAPACITY,
        CONDITION_HP,
        CONDITION_MP,
        DUNGEON_ARTIST,
        DUNGEON_HERO,
        ELIGIBLE_ELEMMENT_UP,
        ELIGIBLE_ELEMMER_UP_ATTACK,
        INDIVIDUAL_CONTENT,
        INDIVIDUAL_COPMATIBILITY,
        INDIVIDUAL_HPHEAL,
        INDIVIDUAL_POTENTIAL,
        INDIVIDUAL_SUCCESSOR,
        MAGIC_ENHANCE_A,
        MAGIC_ENHANCE_B,
        MF_POINT,
        ONE_MISSION,
        SAVE_POINT_OPEN,
        SHOP_BALANCER,
        SUB_CONNETED,
        SUB_CONNETED2,
        TUTORIAL_TIME_SKIP,
    }

    //発動タイミング(戦闘関連)
    public enum EBATTLE_TIMING {
        /// <summary>
        /// Timings are NONE 0, WAVE_START 1, ALL_TURN_START 2 and ALL_TURN_END 3.
        /// </summary>
        NONE, 
        WAVE_START, 
        ALL_TURN_START, 
        ALL_TURN_END, 
    }
    #endregion
}

/// <summary>
/// NONE is 0, the compass links N, E, W, S are 1 to 4 and FORWARD is 5, so a zero-initialised value
/// is NONE.
/// </summary>
public enum EROOMCONNECT
{
    NONE,                   //なし
    N,
    E,
    W,
    S,
    FORWARD,
}

public enum EVIEW_MODE
{
    NONE,
    /// <summary>
    /// 編集できないがオブジェクトの情報一覧を出す
    /// </summary>
    EDITMODE,
    /// <summary>
    /// 選択不可
    /// </summary>
    VIEWMODE,
    /// <summary>
    /// シーン内の物を一定の数選択する場合のみ使用
    ///  </summary>
    SELECTED_MODE,
}
/// <summary>
/// States run NONE 0, OPEN 1, PRECLOSE 2, CLOSE 3, so PRECLOSE sits numerically between open and
/// closed.
/// </summary>
public enum EROOM_CONDITION
{
    NONE,
    OPEN,//開禁 _通行可
    PRECLOSE,//閉禁前 探索サーチ
    CLOSE,//閉禁 _通行不可
}

/// <summary>
/// NONE is 0, followed by INCREMENT 1, DECREMENT 2, RESET 3 and ABILITY 4.
/// </summary>
public enum EFFECTTYPE
{
    NONE,
    INCREMENT,
    DECREMENT,
    RESET,
    ABILITY
}
