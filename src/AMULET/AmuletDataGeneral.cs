/*
 * Defines the numeric codes for amulets: each amulet's ID, the kind of effect it grants and the
 * moment that effect fires. The enums only hold values, with no shared state or call order. IDs
 * fall in numeric bands, and several bands count up implicitly, so a member's position fixes its
 * number.
 */
namespace AMULET
{
    /// <summary>
    /// Each explicit value starts a band, and the names after it count up by one. AM_NONE = 0 is
    /// what an unset field holds.
    /// </summary>
    public enum EAMULETID
    {
        AM_NONE = 0,

        AM_000_01 = 1,
        AM_000_02 = 2,
        AM_000_03 = 3,
        AM_000_04 = 4,
        AM_000_05 = 5,

        /// <summary>
        /// AM_001 = 100 counts up to AM_100 = 199, one below AM_SP_01 = 200. Adding a member before
        /// AM_100 pushes it to 200, and C# accepts the duplicate value without error.
        /// </summary>
        AM_001 = 100,
        AM_002,
        AM_003,
        AM_004,
        AM_005,
        AM_006,
        AM_007,
        AM_008,
        AM_009,
        AM_010,
        AM_011,
        AM_012,
        AM_013,
        AM_014,
        AM_015,
        AM_016,
        AM_017,
        AM_018,
        AM_019,
        AM_020,
        AM_021,
        AM_022,
        AM_023,
        AM_024,
        AM_025,
        AM_026,
        AM_027,
        AM_028,
        AM_029,
        AM_030,
        AM_031,
        AM_032,
        AM_033,
        AM_034,
        AM_035,
        AM_036,
        AM_037,
        AM_038,
        AM_039,
        AM_040,
        AM_041,
        AM_042,
        AM_043,
        AM_044,

        AM_045,
        AM_046,
        AM_047,
        AM_048,
        AM_049,
        AM_050,
        AM_051,
        AM_052,
        AM_053,
        AM_054,
        AM_055,
        AM_056,
        AM_057,
        AM_058,
        AM_059,
        AM_060,
        AM_061,
        AM_062,
        AM_063,
        AM_064,
        AM_065,
        AM_066,
        AM_067,
        AM_068,
        AM_069,
        AM_070,
        AM_071,
        AM_072,
        AM_073,
        AM_074,
        AM_075,
        AM_076,
        AM_077,
        AM_078,
        AM_079,
        AM_080,
        AM_081,
        AM_082,
        AM_083,
        AM_084,
        AM_085,
        AM_086,
        AM_087,
        AM_088,
        AM_089,
        AM_090,
        AM_091,
        AM_092,
        AM_093,
        AM_094,
        AM_095,
        AM_096,
        AM_097,
        AM_098,
        AM_099,
        AM_100,
        /// <summary>
        /// AM_SP_01 through AM_SP_10 cover 200 to 209.
        /// </summary>
        AM_SP_01 = 200,
        AM_SP_02,
        AM_SP_03,
        AM_SP_04,
        AM_SP_05,
        AM_SP_06,
        AM_SP_07,
        AM_SP_08,
        AM_SP_09,
        AM_SP_10,

        /// <summary>
        /// Achievement numbers restart at each explicit value: 500 to 504, 550 to 553, 600 to 604,
        /// 700 to 705, 800 to 811 and 900 to 906.
        /// </summary>
        AM_ACHIVE_01 = 500,
        AM_ACHIVE_02,
        AM_ACHIVE_03,
        AM_ACHIVE_04,
        AM_ACHIVE_05,

        AM_ACHIVE_06 = 550,
        AM_ACHIVE_07,
        AM_ACHIVE_08,
        AM_ACHIVE_09,

        AM_ACHIVE_10 = 600,
        AM_ACHIVE_11,
        AM_ACHIVE_12,
        AM_ACHIVE_13,
        AM_ACHIVE_14,

        AM_ACHIVE_15 = 700,
        AM_ACHIVE_16,
        AM_ACHIVE_17,
        AM_ACHIVE_18,
        AM_ACHIVE_19,
        AM_ACHIVE_20,

        AM_ACHIVE_21 = 800,
        AM_ACHIVE_22,
        AM_ACHIVE_23,
        AM_ACHIVE_24,
        AM_ACHIVE_25,
        AM_ACHIVE_26,
        AM_ACHIVE_27,
        AM_ACHIVE_28,
        AM_ACHIVE_29,
        AM_ACHIVE_30,
        AM_ACHIVE_31,
        AM_ACHIVE_32,

        AM_ACHIVE_33 = 900,
        AM_ACHIVE_34,
        AM_ACHIVE_35,
        AM_ACHIVE_36,
        AM_ACHIVE_37,
        AM_ACHIVE_38,
        AM_ACHIVE_39,

        /// <summary>
        /// AM_MULTI_01 = 1000 counts up to AM_MULTI_42 = 1041.
        /// </summary>
        AM_MULTI_01 = 1000,
        AM_MULTI_02,
        AM_MULTI_03,
        AM_MULTI_04,
        AM_MULTI_05,
        AM_MULTI_06,
        AM_MULTI_07,
        AM_MULTI_08,
        AM_MULTI_09,
        AM_MULTI_10,
        AM_MULTI_11,
        AM_MULTI_12,
        AM_MULTI_13,
        AM_MULTI_14,
        AM_MULTI_15,
        AM_MULTI_16,
        AM_MULTI_17,
        AM_MULTI_18,
        AM_MULTI_19,
        AM_MULTI_20,
        AM_MULTI_21,
        AM_MULTI_22,
        AM_MULTI_23,
        AM_MULTI_24,
        AM_MULTI_25,
        AM_MULTI_26,
        AM_MULTI_27,
        AM_MULTI_28,
        AM_MULTI_29,
        AM_MULTI_30,
        AM_MULTI_31,
        AM_MULTI_32,
        AM_MULTI_33,
        AM_MULTI_34,
        AM_MULTI_35,
        AM_MULTI_36,
        AM_MULTI_37,
        AM_MULTI_38,
        AM_MULTI_39,
        AM_MULTI_40,
        AM_MULTI_41,
        AM_MULTI_42,
        /// <summary>
        /// AM_900 follows implicitly, so its value is 1042, not 900, and AM_905 is 1047. Inserting
        /// a MULTI entry shifts all six of these.
        /// </summary>
        AM_900,
        AM_901,
        AM_902,
        AM_903,
        AM_904,
        AM_905,

    }

    /// <summary>
    /// アミュレットの効果の種類
    /// </summary>
    [System.Serializable]
    public enum EAMULETYTYPE
    {
        NONE = 0,
        /// <summary>
        /// Values group by hundreds: 100 and 200 stand alone, and the 300 band holds the rest.
        /// </summary>
        HPHEAL = 100,
        LANTAN = 200,
        LUCKY = 300,
        MONEY = 301,
        ITEM_SLOT = 302,
        ATK = 303,
        DEF = 304,
        MAXHP = 305,
        DODGE = 306,
        MAGIC_HOLDER = 307,
        MAGIC_ENHANCE = 308,
        MAGIC_CHANGE = 309,
        HPMAX = 310,
        ITEM_ADD = 311,
        LACRIMA_ADD = 312,
        TEMP_MAGIC = 313,
        MAGIC_ENHANCE_ELEMENT = 314,
        SHOP_DISCOUNT = 315,
        RESURRECTION = 316,
        MPMAX = 317,
        EVENT_ITEM = 318,
        START_LACRIMA = 319,
        HPHEAL_PER = 320,
        LINK = 321,
        LUC = 322,
        MAGE = 323,
        SKILL_ADD = 324,
        SKILL_COST = 325,
        ITEM_ADD_RANDOM = 326,
        /// <summary>
        /// ELEMENT_CHANGE has no explicit value, so it takes 327 after ITEM_ADD_RANDOM = 326, then
        /// MAGIC_GROW = 328 and NO_ITEM_ADD = 329.
        /// </summary>
        ELEMENT_CHANGE,
        MAGIC_GROW,
        NO_ITEM_ADD,
    }

    /// <summary>
    /// アミュレットの効果が発動するタイミング
    /// </summary>
    [System.Serializable]
    public enum EEFFECT_TIMING
    {
        /// <summary>
        /// Timings are numbered 0 to 8 with no gaps.
        /// </summary>
        NONE = 0,
        AMULET_GET = 1,
        DUNGEON_START = 2,
        DUNGEON_TRUNEND = 3,
        DUNGEON_LACRIMA_GET = 4,
        AMULET_GET_AND_FLOOR_START = 5,
        DUNGEON_SHOP_EVENT = 6,
        DUNGEON_EVENT_SELECT = 7,
        DUNGEON_START_LANTAN = 8,
    }
}
