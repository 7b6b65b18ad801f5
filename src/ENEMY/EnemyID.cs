/*
 * Enemy enums for body type, encounter group ids, enemy ids, enemy type, race, action pattern and
 * size. Group ids and enemy ids are split into bands by explicit starting values, and members
 * within a band count up implicitly. Appending to the end of a band keeps every other value, but
 * inserting mid-band renumbers everything up to the next explicit value.
 */
namespace ENEMY
{
    public enum EBODYTYPE
    {
        NORMAL,
        HARD,
        METAL,
        SOFT
    }

    public enum EENEMYGROUPID
    {
      /// <summary>
      /// EG_001 starts at 0, so each regular group's value is its number minus one: EG_050 is 49
      /// and EG_100 is 99.
      /// </summary>
      EG_001 = 0,
      EG_002,
      EG_003,
      EG_004,
      EG_005,
      EG_006,
      EG_007,
      EG_008,
      EG_009,
      EG_010,

      EG_011,
      EG_012,
      EG_013,
      EG_014,
      EG_015,
      EG_016,
      EG_017,
      EG_018,
      EG_019,
      EG_020,

      EG_021,
      EG_022,
      EG_023,
      EG_024,
      EG_025,
      EG_026,
      EG_027,
      EG_028,
      EG_029,
      EG_030,

      EG_031,
      EG_032,
      EG_033,
      EG_034,
      EG_035,
      EG_036,
      EG_037,
      EG_038,
      EG_039,
      EG_040,

      EG_041,
      EG_042,
      EG_043,
      EG_044,
      EG_045,
      EG_046,
      EG_047,
      EG_048,
      EG_049,
      EG_050,

      EG_051,
      EG_052,
      EG_053,
      EG_054,
      EG_055,
      EG_056,
      EG_057,
      EG_058,
      EG_059,
      EG_060,

      EG_061,
      EG_062,
      EG_063,
      EG_064,
      EG_065,
      EG_066,
      EG_067,
      EG_068,
      EG_069,
      EG_070,

      EG_071,
      EG_072,
      EG_073,
      EG_074,
      EG_075,
      EG_076,
      EG_077,
      EG_078,
      EG_079,
      EG_080,

      EG_081,
      EG_082,
      EG_083,
      EG_084,
      EG_085,
      EG_086,
      EG_087,
      EG_088,
      EG_089,
      EG_090,

      EG_091,
      EG_092,
      EG_093,
      EG_094,
      EG_095,
      EG_096,
      EG_097,
      EG_098,
      EG_099,
      EG_100,

      /// <summary>
      /// Each set of three starts on a multiple of ten, so EG_S_FM_02_02 is 511 and EG_T_FM_02_03
      /// is 542; EG_T_FM_03_01 stands alone at 550.
      /// </summary>
      EG_S_FM_01_01 = 500,
      EG_S_FM_01_02,
      EG_S_FM_01_03,
      EG_S_FM_02_01 = 510,
      EG_S_FM_02_02,
      EG_S_FM_02_03,
      EG_S_FM_03_01 = 520,
      EG_S_FM_03_02,
      EG_S_FM_03_03,

      EG_T_FM_01_01 = 530,
      EG_T_FM_01_02,
      EG_T_FM_01_03,
      EG_T_FM_02_01 = 540,
      EG_T_FM_02_02,
      EG_T_FM_02_03,
      EG_T_FM_03_01 = 550,

      /// <summary>
      /// EG_RF_001 to EG_RF_004 take 10000 to 10003.
      /// </summary>
      EG_RF_001 = 10000,
      EG_RF_002,
      EG_RF_003,
      EG_RF_004,
    }

    public enum EENEMYID
    {
        /// <summary>
        /// The first band runs from EN_ID000 at 0 to EN_GOBLIN_Dark at 18; later bands start at
        /// 200, 300, 400 and 1000.
        /// </summary>
        EN_ID000 = 0,
        EN_ID001,
        EN_ID002,

        EN_GRIFON,
        EN_GOBLIN,
        EN_GRIFON_I,
        EN_GOBLIN_F,
        EN_GOBLIN_TUTORIAL,
        EN_GRIFON_TUTORIAL,
        EN_GRIFON_Metal,
        EN_GRIFON_Gold,
        EN_GRIFON_King,
        EN_GOBLIN_Tank,
        EN_GOBLIN_Rogue,
        EN_GOBLIN_Bomb,
        EN_GOBLIN_Assasin,
        EN_GOBLIN_Mage,
        EN_GOBLIN_Pliest,
        EN_GOBLIN_Dark,

        EN_VULCAN = 200,
        EN_BIRD,
        EN_EVILWOLF,
        EN_KILLERWOLF,
        EN_REDWOLF_TUTORIAL,
        EN_REDWOLF,
        EN_BLUEWOLF,
        EN_HELL_BIRD,
        EN_VULCAN_DARK,
        EN_EVILWOLF_HIGH,

        EN_FLOG = 300,
        EN_BIGBIRD,
        EN_REGION,
        EN_REZARD,
        EN_GOBLIN_DREAD,
        EN_MONOEYE,
        EN_L_1,
        EN_L_2,
        EN_GOBLIN_LOARD,
        EN_OGUR,
        EN_MAGEFLOG,
        EN_EVILEYE,
        EN_FLAME_REZARD,
        EN_ICE_REZARD,
        EN_HELL_REGION,

        /// <summary>
        /// EN_LASTBOSS is 406, and the TRUELASTBOSS members continue from 407 to 411.
        /// </summary>
        EN_DERIORA = 400,
        EN_DROMANIMA,
        EN_EVILOGUR,
        EN_EVILSATAN,
        EN_BLTOGRIM,
        EN_ACNOROGIA,
        EN_LASTBOSS,

        EN_TRUELASTBOSS,
        EN_TRUELASTBOSS_S,
        EN_TRUELASTBOSS_S_BIT_A,
        EN_TRUELASTBOSS_S_BIT_B,
        EN_TRUELASTBOSS_S_BIT_C,

        EN_CUT_01 = 1000,
        ANELLE_2,
        ENEMY_1146,
        ENEMY_1147,
        EN_EVENTBOSS_10,
        EN_INVESTIGATOR_01,
        LITELROWSA_3,
        SRCH_CHARYBDIS,
        SRCH_SCHYLLA,
    }

    public enum EENEMYTYPE
    {
        NOMAL,
        BOSS,
        OTHER
    }

    public enum ENEMYRACE
    {
        SLIME,
        GOBLIN
    }

    public enum EPATTERN
    {
        NOMAL = 0,
        HP,
        HP_SURE_TO_ACT,
        ONLYONE,
        START,
    }

    //--------

    public enum ESIZE
    {
        /// <summary>
        /// SS is 0, so an unset size reads as SS. MIDDLE and SMALL are separate members at 13 and
        /// 14, distinct from M and S at 2 and 1.
        /// </summary>
        SS = 0,
        S,
        M,
        L,
        LL,
        XL,
        OBJ,
        LAV,
        XLL,
        BGLT,
        BOSSLAST,
        FUSIONBOSS,
        GLT,
        MIDDLE,
        SMALL,
    }
}
