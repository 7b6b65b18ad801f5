/*
 * Defines ECUTTALK, an int-backed enum that gives a fixed number to each of several hundred named
 * entries. The entries are grouped by name prefix into blocks such as opening, chapter, credit,
 * event, team, tutorial, shop and select entries. Each block begins at an explicit initializer,
 * and each later member without one takes the previous value plus one, so a number depends on
 * declaration position, not on the digits in the name. Several name sequences are split across
 * blocks far apart, and some initializers only restate the implicit value. Inserting, removing or
 * reordering members can therefore change later values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
namespace CUT
{
    /// <summary>
    /// The underlying type is int, so every value here, up to 92115, fits easily. The compiler
    /// accepts two members with the same value without warning. Casting any int to ECUTTALK
    /// succeeds even when no member has that value; such a value prints as a bare number and
    /// Enum.IsDefined returns false for it. When names share a value, which name ToString returns
    /// is not fixed, so a collision between blocks stays silent.
    /// </summary>
    public enum ECUTTALK
    {
        /// <summary>
        /// Zero is default(ECUTTALK), so an ECUTTALK field or array element that was never assigned
        /// reads as this member.
        /// </summary>
        CUTTALK_NONE = 0,

        /// <summary>
        /// Numbering starts at 1 and runs without gaps through the three opening groups: the eight
        /// _00_ members take 1 to 8, the ten _01_ members 9 to 18, and the twenty-two _02_ members
        /// 19 to 40.
        /// </summary>
        CUTTALK_OPENING_00_001 = 1,
        CUTTALK_OPENING_00_002,
        CUTTALK_OPENING_00_003,
        CUTTALK_OPENING_00_004,
        CUTTALK_OPENING_00_005,
        CUTTALK_OPENING_00_006,
        CUTTALK_OPENING_00_007,
        CUTTALK_OPENING_00_008,
        CUTTALK_OPENING_01_001,
        CUTTALK_OPENING_01_002,
        CUTTALK_OPENING_01_003,
        CUTTALK_OPENING_01_004,
        CUTTALK_OPENING_01_005,
        CUTTALK_OPENING_01_006,
        CUTTALK_OPENING_01_007,
        CUTTALK_OPENING_01_008,
        CUTTALK_OPENING_01_009,
        CUTTALK_OPENING_01_010,
        /// <summary>
        /// The _02_ group begins at 19 because the _00_ and _01_ groups before it hold eighteen
        /// members. Adding one to either group moves every _02_ value up by one and pushes _02_022
        /// to 41, the value the next block sets explicitly.
        /// </summary>
        CUTTALK_OPENING_02_001,
        CUTTALK_OPENING_02_002,
        CUTTALK_OPENING_02_003,
        CUTTALK_OPENING_02_004,
        CUTTALK_OPENING_02_005,
        CUTTALK_OPENING_02_006,
        CUTTALK_OPENING_02_007,
        CUTTALK_OPENING_02_008,
        CUTTALK_OPENING_02_009,
        CUTTALK_OPENING_02_010,
        CUTTALK_OPENING_02_011,
        CUTTALK_OPENING_02_012,
        CUTTALK_OPENING_02_013,
        CUTTALK_OPENING_02_014,
        CUTTALK_OPENING_02_015,
        CUTTALK_OPENING_02_016,
        CUTTALK_OPENING_02_017,
        CUTTALK_OPENING_02_018,
        CUTTALK_OPENING_02_019,
        CUTTALK_OPENING_02_020,
        CUTTALK_OPENING_02_021,
        CUTTALK_OPENING_02_022,

        /// <summary>
        /// 41 is exactly one past _02_022 (40), so this initializer restates what implicit
        /// numbering gives. The block's thirteen members run 41 to 53, with the _OP_ names at 46 to
        /// 48 and the _END_ names at 49 to 53.
        /// </summary>
        CUTTALK_CHAPTER_1_1_FM_001 = 41,
        CUTTALK_CHAPTER_1_1_FM_002,
        CUTTALK_CHAPTER_1_1_FM_003,
        CUTTALK_CHAPTER_1_1_FM_004,
        CUTTALK_CHAPTER_1_1_FM_005,
        CUTTALK_CHAPTER_1_1_FM_OP_006,
        CUTTALK_CHAPTER_1_1_FM_OP_007,
        CUTTALK_CHAPTER_1_1_FM_OP_008,
        CUTTALK_CHAPTER_1_1_FM_END_009,
        CUTTALK_CHAPTER_1_1_FM_END_010,
        CUTTALK_CHAPTER_1_1_FM_END_011,
        CUTTALK_CHAPTER_1_1_FM_END_012,
        CUTTALK_CHAPTER_1_1_FM_END_013,

        /// <summary>
        /// The block jumps from 53 to 1100. The initializers 1101 and 1102 on the next two members
        /// match what implicit numbering would produce, and the remaining members continue from
        /// them to _027 at 1113.
        /// </summary>
        CUTTALK_CHAPTER_1_1_OVER_014 = 1100,
        CUTTALK_CHAPTER_1_1_OVER_015 = 1101,
        CUTTALK_CHAPTER_1_1_OVER_016 = 1102,
        CUTTALK_CHAPTER_1_1_OVER_017,
        CUTTALK_CHAPTER_1_1_OVER_018,
        CUTTALK_CHAPTER_1_1_OVER_019,
        CUTTALK_CHAPTER_1_1_OVER_020,
        CUTTALK_CHAPTER_1_1_OVER_021,
        CUTTALK_CHAPTER_1_1_OVER_022,
        CUTTALK_CHAPTER_1_1_OVER_023,
        CUTTALK_CHAPTER_1_1_OVER_024,
        CUTTALK_CHAPTER_1_1_OVER_025,
        CUTTALK_CHAPTER_1_1_OVER_026,
        CUTTALK_CHAPTER_1_1_OVER_027,

        /// <summary>
        /// Eight members from 1200 to 1207: the _OP_ names take 1200 to 1203 and the _END_ names
        /// 1204 to 1207.
        /// </summary>
        CUTTALK_CHAPTER_1_2_FM_OP_001 = 1200,
        CUTTALK_CHAPTER_1_2_FM_OP_002,
        CUTTALK_CHAPTER_1_2_FM_OP_003,
        CUTTALK_CHAPTER_1_2_FM_OP_004,
        CUTTALK_CHAPTER_1_2_FM_END_005,
        CUTTALK_CHAPTER_1_2_FM_END_006,
        CUTTALK_CHAPTER_1_2_FM_END_007,
        CUTTALK_CHAPTER_1_2_FM_END_008,

        /// <summary>
        /// The five 1_3 members take 1300 to 1304, and the 1_4 members that follow restart at 1400
        /// rather than continuing at 1305.
        /// </summary>
        CUTTALK_CHAPTER_1_3_FM_OP_001 = 1300,
        CUTTALK_CHAPTER_1_3_FM_OP_002,
        CUTTALK_CHAPTER_1_3_FM_OP_003,
        CUTTALK_CHAPTER_1_3_FM_OP_004,
        CUTTALK_CHAPTER_1_3_FM_END_005,
        /// <summary>
        /// The twenty-eight 1_4 members occupy 1400 to 1427, and implicit numbering keeps running
        /// past them into the next group.
        /// </summary>
        CUTTALK_CHAPTER_1_4_001 = 1400,
        CUTTALK_CHAPTER_1_4_002,
        CUTTALK_CHAPTER_1_4_003,
        CUTTALK_CHAPTER_1_4_004,
        CUTTALK_CHAPTER_1_4_005,
        CUTTALK_CHAPTER_1_4_006,
        CUTTALK_CHAPTER_1_4_007,
        CUTTALK_CHAPTER_1_4_008,
        CUTTALK_CHAPTER_1_4_009,
        CUTTALK_CHAPTER_1_4_010,
        CUTTALK_CHAPTER_1_4_011,
        CUTTALK_CHAPTER_1_4_012,
        CUTTALK_CHAPTER_1_4_013,
        CUTTALK_CHAPTER_1_4_014,
        CUTTALK_CHAPTER_1_4_015,
        CUTTALK_CHAPTER_1_4_016,
        CUTTALK_CHAPTER_1_4_017,
        CUTTALK_CHAPTER_1_4_018,
        CUTTALK_CHAPTER_1_4_019,
        CUTTALK_CHAPTER_1_4_020,
        CUTTALK_CHAPTER_1_4_021,
        CUTTALK_CHAPTER_1_4_022,
        CUTTALK_CHAPTER_1_4_023,
        CUTTALK_CHAPTER_1_4_024,
        CUTTALK_CHAPTER_1_4_025,
        CUTTALK_CHAPTER_1_4_026,
        CUTTALK_CHAPTER_1_4_027,
        CUTTALK_CHAPTER_1_4_028,

        /// <summary>
        /// These members carry no initializer, so they continue the 1400 block: 2_1_001 is 1428,
        /// 2_2_002 is 1429, 2_3_003 is 1430 and 2_0_000 is 1431. The five 1_4_SUB members take 1432
        /// to 1436. Values follow declaration order, so 2_0_000 sits after 2_3_003 numerically, and
        /// 63 more members fit here before reaching 1500.
        /// </summary>
        CUTTALK_CHAPTER_2_1_001,
        CUTTALK_CHAPTER_2_2_002,
        CUTTALK_CHAPTER_2_3_003,
        CUTTALK_CHAPTER_2_0_000,
        CUTTALK_CHAPTER_1_4_SUB_001,
        CUTTALK_CHAPTER_1_4_SUB_002,
        CUTTALK_CHAPTER_1_4_SUB_003,
        CUTTALK_CHAPTER_1_4_SUB_004,
        CUTTALK_CHAPTER_1_4_SUB_005,

        /// <summary>
        /// Nine members from 1500: the six 3_1 members take 1500 to 1505, then 3_2_001 is 1506,
        /// 3_3_001 is 1507 and 3_4_001 is 1508.
        /// </summary>
        CUTTALK_CHAPTER_3_1_001 = 1500,
        CUTTALK_CHAPTER_3_1_002,
        CUTTALK_CHAPTER_3_1_003,
        CUTTALK_CHAPTER_3_1_004,
        CUTTALK_CHAPTER_3_1_005,
        CUTTALK_CHAPTER_3_1_006,
        CUTTALK_CHAPTER_3_2_001,
        CUTTALK_CHAPTER_3_3_001,
        CUTTALK_CHAPTER_3_4_001,

        /// <summary>
        /// Four members at 1550 to 1553. This leaves 41 unused values after the 1500 block and 46
        /// before the 1600 block.
        /// </summary>
        CUTTALK_CHAPTER_4_001 = 1550,
        CUTTALK_CHAPTER_4_002,
        CUTTALK_CHAPTER_4_003,
        CUTTALK_CHAPTER_4_004,

        /// <summary>
        /// The 4_1 block starts at 1600, and _001 to _028 take 1600 to 1627 in order.
        /// </summary>
        CUTTALK_CHAPTER_4_1_001 = 1600,
        CUTTALK_CHAPTER_4_1_002,
        CUTTALK_CHAPTER_4_1_003,
        CUTTALK_CHAPTER_4_1_004,
        CUTTALK_CHAPTER_4_1_005,
        CUTTALK_CHAPTER_4_1_006,
        CUTTALK_CHAPTER_4_1_007,
        CUTTALK_CHAPTER_4_1_008,
        CUTTALK_CHAPTER_4_1_009,
        CUTTALK_CHAPTER_4_1_010,
        CUTTALK_CHAPTER_4_1_011,
        CUTTALK_CHAPTER_4_1_012,
        CUTTALK_CHAPTER_4_1_013,
        CUTTALK_CHAPTER_4_1_014,
        CUTTALK_CHAPTER_4_1_015,
        CUTTALK_CHAPTER_4_1_016,
        CUTTALK_CHAPTER_4_1_017,
        CUTTALK_CHAPTER_4_1_018,
        CUTTALK_CHAPTER_4_1_019,
        CUTTALK_CHAPTER_4_1_020,
        CUTTALK_CHAPTER_4_1_021,
        CUTTALK_CHAPTER_4_1_022,
        CUTTALK_CHAPTER_4_1_023,
        CUTTALK_CHAPTER_4_1_024,
        CUTTALK_CHAPTER_4_1_025,
        CUTTALK_CHAPTER_4_1_026,
        CUTTALK_CHAPTER_4_1_027,
        CUTTALK_CHAPTER_4_1_028,
        /// <summary>
        /// Values follow declaration position, not the digits in the name: _030 is declared first
        /// and gets 1628, _029 gets 1629, and _031 and _032 take 1630 and 1631. Sorting or
        /// comparing by value therefore puts _030 before _029.
        /// </summary>
        CUTTALK_CHAPTER_4_1_030,
        CUTTALK_CHAPTER_4_1_029,
        CUTTALK_CHAPTER_4_1_031,
        CUTTALK_CHAPTER_4_1_032,

        /// <summary>
        /// Thirty-one members, from 1700 to 1730 for _031.
        /// </summary>
        CUTTALK_CHAPTER_4_2_001 = 1700,
        CUTTALK_CHAPTER_4_2_002,
        CUTTALK_CHAPTER_4_2_003,
        CUTTALK_CHAPTER_4_2_004,
        CUTTALK_CHAPTER_4_2_005,
        CUTTALK_CHAPTER_4_2_006,
        CUTTALK_CHAPTER_4_2_007,
        CUTTALK_CHAPTER_4_2_008,
        CUTTALK_CHAPTER_4_2_009,
        CUTTALK_CHAPTER_4_2_010,
        CUTTALK_CHAPTER_4_2_011,
        CUTTALK_CHAPTER_4_2_012,
        CUTTALK_CHAPTER_4_2_013,
        CUTTALK_CHAPTER_4_2_014,
        CUTTALK_CHAPTER_4_2_015,
        CUTTALK_CHAPTER_4_2_016,
        CUTTALK_CHAPTER_4_2_017,
        CUTTALK_CHAPTER_4_2_018,
        CUTTALK_CHAPTER_4_2_019,
        CUTTALK_CHAPTER_4_2_020,
        CUTTALK_CHAPTER_4_2_021,
        CUTTALK_CHAPTER_4_2_022,
        CUTTALK_CHAPTER_4_2_023,
        CUTTALK_CHAPTER_4_2_024,
        CUTTALK_CHAPTER_4_2_025,
        CUTTALK_CHAPTER_4_2_026,
        CUTTALK_CHAPTER_4_2_027,
        CUTTALK_CHAPTER_4_2_028,
        CUTTALK_CHAPTER_4_2_029,
        CUTTALK_CHAPTER_4_2_030,
        CUTTALK_CHAPTER_4_2_031,

        /// <summary>
        /// 1731 is one past 4_2_031, so this initializer adds nothing to implicit numbering, and
        /// the twelve 4_3 members take 1731 to 1742. Adding a member to the 4_2 group without
        /// changing this initializer would give that group's last member 1731 as well, a duplicate
        /// the compiler does not reject.
        /// </summary>
        CUTTALK_CHAPTER_4_3_001 = 1731,
        CUTTALK_CHAPTER_4_3_002,
        CUTTALK_CHAPTER_4_3_003,
        CUTTALK_CHAPTER_4_3_004,
        CUTTALK_CHAPTER_4_3_005,
        CUTTALK_CHAPTER_4_3_006,
        CUTTALK_CHAPTER_4_3_007,
        CUTTALK_CHAPTER_4_3_008,
        CUTTALK_CHAPTER_4_3_009,
        CUTTALK_CHAPTER_4_3_010,
        CUTTALK_CHAPTER_4_3_011,
        CUTTALK_CHAPTER_4_3_012,

        /// <summary>
        /// The ten 5_1 members take 1800 to 1809.
        /// </summary>
        CUTTALK_CHAPTER_5_1_001 = 1800,
        CUTTALK_CHAPTER_5_1_002,
        CUTTALK_CHAPTER_5_1_003,
        CUTTALK_CHAPTER_5_1_004,
        CUTTALK_CHAPTER_5_1_005,
        CUTTALK_CHAPTER_5_1_006,
        CUTTALK_CHAPTER_5_1_007,
        CUTTALK_CHAPTER_5_1_008,
        CUTTALK_CHAPTER_5_1_009,
        CUTTALK_CHAPTER_5_1_010,

        /// <summary>
        /// 1810 is exactly one past 5_1_010, so the fifteen 5_2 members simply run on to 1824.
        /// </summary>
        CUTTALK_CHAPTER_5_2_001 = 1810,
        CUTTALK_CHAPTER_5_2_002,
        CUTTALK_CHAPTER_5_2_003,
        CUTTALK_CHAPTER_5_2_004,
        CUTTALK_CHAPTER_5_2_005,
        CUTTALK_CHAPTER_5_2_006,
        CUTTALK_CHAPTER_5_2_007,
        CUTTALK_CHAPTER_5_2_008,
        CUTTALK_CHAPTER_5_2_009,
        CUTTALK_CHAPTER_5_2_010,
        CUTTALK_CHAPTER_5_2_011,
        CUTTALK_CHAPTER_5_2_012,
        CUTTALK_CHAPTER_5_2_013,
        CUTTALK_CHAPTER_5_2_014,
        CUTTALK_CHAPTER_5_2_015,

        /// <summary>
        /// Seven members at 2000 to 2006, the first with suffix _000.
        /// </summary>
        CUTTALK_BONFIRE_1_000 = 2000,
        CUTTALK_BONFIRE_1_001,
        CUTTALK_BONFIRE_1_002,
        CUTTALK_BONFIRE_1_003,
        CUTTALK_BONFIRE_1_004,
        CUTTALK_BONFIRE_1_005,
        CUTTALK_BONFIRE_1_006,

        /// <summary>
        /// Fifty-five title members, from 5000 to 5054 in declaration order, including the later
        /// instrument and localization titles further down.
        /// </summary>
        CUTTALK_CREDIT_T_OriginalAuthor = 5000,
        CUTTALK_CREDIT_T_Publisher,
        CUTTALK_CREDIT_T_Developer,
        CUTTALK_CREDIT_T_Producer,
        CUTTALK_CREDIT_T_Director,
        CUTTALK_CREDIT_T_ScenarioWriter,
        CUTTALK_CREDIT_T_Programmer,
        CUTTALK_CREDIT_T_PixelDesigner,
        CUTTALK_CREDIT_T_UIDesiner,
        CUTTALK_CREDIT_T_EffectDesiner,
        CUTTALK_CREDIT_T_MusicComposer,
        CUTTALK_CREDIT_T_SoundEngineer,
        CUTTALK_CREDIT_T_SoundDirector,
        CUTTALK_CREDIT_T_Instrumentalist,
        CUTTALK_CREDIT_T_SoundStudio,
        CUTTALK_CREDIT_T_SoundEffect,
        CUTTALK_CREDIT_T_LogoDesigne,
        CUTTALK_CREDIT_T_Localization,
        CUTTALK_CREDIT_T_QA,
        CUTTALK_CREDIT_T_Promotion,
        CUTTALK_CREDIT_T_EltevioLtd,
        CUTTALK_CREDIT_T_SoundDesigner, //"Sound Designer",
        CUTTALK_CREDIT_T_SoundProducer, //"Sound Producer",
        CUTTALK_CREDIT_T_Mastering, //"Mastering",
        CUTTALK_CREDIT_T_Fiddle, //"Fiddle",
        CUTTALK_CREDIT_T_AcousticGuitar, //"Acoustic Guitar",
        CUTTALK_CREDIT_T_ElectricBass, //"Electric Bass",
        CUTTALK_CREDIT_T_Percussions, //"Percussions",
        CUTTALK_CREDIT_T_UilleannPipes, //"Uilleann Pipes",
        CUTTALK_CREDIT_T_TinWhistle, //"Tin Whistle",
        CUTTALK_CREDIT_T_LowWhistle, //"Low Whistle",
        CUTTALK_CREDIT_T_RecordingDirector, //"Recording Director",
        CUTTALK_CREDIT_T_RecordingStudio, //"Recording Studio",
        CUTTALK_CREDIT_T_Recording_MixingEngineer, //"Recording/Mixing Engineer",
        CUTTALK_CREDIT_T_ProToolsOperator, //"Pro Tools Operator",
        CUTTALK_CREDIT_T_ELTEVIO_GCL,
        CUTTALK_CREDIT_T_Henshu,
        CUTTALK_CREDIT_T_ELTEVIO_AnimeGameBuissiness, //"Anime Game Buissiness",
        CUTTALK_CREDIT_T_ELTEVIO_GeneralProducer, //"General Producer",
        CUTTALK_CREDIT_T_ELTEVIO_ExectiveProducer, //"Exective Producer",
        CUTTALK_CREDIT_T_LocalizationA,
        CUTTALK_CREDIT_T_LocalizationB,
        CUTTALK_CREDIT_T_LocalizationC,
        CUTTALK_CREDIT_T_LocalizationD,
        CUTTALK_CREDIT_T_LocalizationE,
        /// <summary>
        /// Because numbering is positional, LocalizationE is 5044, this member 5045 and
        /// LocalizationF 5046. Inserting a title anywhere above shifts every later title by one, up
        /// to QA_Tester at 5054.
        /// </summary>
        CUTTALK_CREDIT_T_SpecialThanks, //"Thanks to all the advance supporter for us",
        CUTTALK_CREDIT_T_LocalizationF,
        CUTTALK_CREDIT_T_LocalizationG,
        CUTTALK_CREDIT_T_LocalizationH,
        CUTTALK_CREDIT_T_LocalizationI,
        CUTTALK_CREDIT_T_LocalizationJ,
        CUTTALK_CREDIT_T_LocalizationK,
        CUTTALK_CREDIT_T_QA_Company,
        CUTTALK_CREDIT_T_QA_Lead,
        CUTTALK_CREDIT_T_QA_Tester, //"Tester ",

        /// <summary>
        /// Seventy-eight name members, from 6000 to 6077. Title and name offsets do not line up
        /// entry for entry: LocalizationA is 5040 among titles but 6031 among names, and the name
        /// block is longer. A title's offset from 5000 therefore does not equal a name's offset
        /// from 6000.
        /// </summary>
        CUTTALK_CREDIT_N_HiroMileren = 6000,
        CUTTALK_CREDIT_N_EltevioLtd,
        CUTTALK_CREDIT_N_renteroInc,
        CUTTALK_CREDIT_N_gino,
        CUTTALK_CREDIT_N_non,
        CUTTALK_CREDIT_N_umaaaaaa,
        CUTTALK_CREDIT_N_UEVOXEL,
        CUTTALK_CREDIT_N_UI,
        CUTTALK_CREDIT_N_HirokiKikuta,
        CUTTALK_CREDIT_N_SoundEngineerA,
        CUTTALK_CREDIT_N_SoundEngineerB,
        CUTTALK_CREDIT_N_SoundEngineerC,
        CUTTALK_CREDIT_N_SoundEngineerD,
        CUTTALK_CREDIT_N_SoundDirectorA,
        CUTTALK_CREDIT_N_InstrumentalistA,
        CUTTALK_CREDIT_N_InstrumentalistB,
        CUTTALK_CREDIT_N_InstrumentalistC,
        CUTTALK_CREDIT_N_InstrumentalistD,
        CUTTALK_CREDIT_N_InstrumentalistE,
        CUTTALK_CREDIT_N_InstrumentalistF,
        CUTTALK_CREDIT_N_InstrumentalistG,
        CUTTALK_CREDIT_N_InstrumentalistH,
        CUTTALK_CREDIT_N_DimensionCruise,
        CUTTALK_CREDIT_N_noisycroak,
        CUTTALK_CREDIT_N_HISAOOGAWA,
        CUTTALK_CREDIT_N_QAA,
        CUTTALK_CREDIT_N_PromotionA,
        CUTTALK_CREDIT_N_YukiKatayama,
        CUTTALK_CREDIT_N_MomokoUeda,
        CUTTALK_CREDIT_N_KyoichiroHirata,
        CUTTALK_CREDIT_N_WataruKojima,
        CUTTALK_CREDIT_N_LocalizationA,
        CUTTALK_CREDIT_N_LocalizationB,
        CUTTALK_CREDIT_N_LocalizationC,
        CUTTALK_CREDIT_N_LocalizationD,
        CUTTALK_CREDIT_N_LocalizationE,
        CUTTALK_CREDIT_N_SoundDesignerA,
        CUTTALK_CREDIT_N_SoundDesignerB,
        CUTTALK_CREDIT_N_SoundDesignerC,
        CUTTALK_CREDIT_N_SoundDesignerD,
        CUTTALK_CREDIT_N_SoundDesignerE,
        CUTTALK_CREDIT_N_SoundDirector_nc,
        CUTTALK_CREDIT_N_SoundProducer_nc,
        CUTTALK_CREDIT_N_Fiddle,
        CUTTALK_CREDIT_N_AcousticGuitar,
        CUTTALK_CREDIT_N_ElectricBass,
        CUTTALK_CREDIT_N_Percussions,
        CUTTALK_CREDIT_N_UilleannPipes,
        CUTTALK_CREDIT_N_RecordingStudio,
        CUTTALK_CREDIT_N_Recording_MixingEngineer,
        CUTTALK_CREDIT_N_ProToolsOperator,
        CUTTALK_CREDIT_N_YukiKawarai,
        CUTTALK_CREDIT_N_IsaoTagai,
        CUTTALK_CREDIT_N_YusukeKawakatsu,
        CUTTALK_CREDIT_N_RyoichiSuzuki,
        CUTTALK_CREDIT_N_ShinFurukawa,
        CUTTALK_CREDIT_N_HiroakiMorita,
        CUTTALK_CREDIT_N_NorihiroSera,
        CUTTALK_CREDIT_N_LocalizationF,
        CUTTALK_CREDIT_N_LocalizationG,
        CUTTALK_CREDIT_N_LocalizationH,
        CUTTALK_CREDIT_N_LocalizationI,
        CUTTALK_CREDIT_N_LocalizationJ,
        CUTTALK_CREDIT_N_LocalizationK,
        CUTTALK_CREDIT_N_QA_Company,
        CUTTALK_CREDIT_N_QA_Lead,
        CUTTALK_CREDIT_N_QA_Tester_01,
        CUTTALK_CREDIT_N_QA_Tester_02,
        CUTTALK_CREDIT_N_QA_Tester_03,

        /// <summary>
        /// The blank line above does not restart numbering: LocalizationL follows QA_Tester_03
        /// (6068) at 6069, and LocalizationT ends the block at 6077.
        /// </summary>
        CUTTALK_CREDIT_N_LocalizationL,
        CUTTALK_CREDIT_N_LocalizationM,
        CUTTALK_CREDIT_N_LocalizationN,
        CUTTALK_CREDIT_N_LocalizationO,
        CUTTALK_CREDIT_N_LocalizationP,
        CUTTALK_CREDIT_N_LocalizationQ,
        CUTTALK_CREDIT_N_LocalizationR,
        CUTTALK_CREDIT_N_LocalizationS,
        CUTTALK_CREDIT_N_LocalizationT,

        /// <summary>
        /// A single member at 7000, alone in its block.
        /// </summary>
        CUTTALK_CREDIT_Return = 7000,

        /// <summary>
        /// These continue the _02_ opening names but sit far from _02_022, which is 40; stepping
        /// from 40 by one reaches CHAPTER_1_1_FM_001 at 41, not this member. Each of the eight has
        /// an explicit initializer, giving 9000 to 9007.
        /// </summary>
        CUTTALK_OPENING_02_023 = 9000,
        CUTTALK_OPENING_03_024 = 9001,
        CUTTALK_OPENING_04_025 = 9002,
        CUTTALK_OPENING_05_026 = 9003,
        CUTTALK_OPENING_06_027 = 9004,
        CUTTALK_OPENING_07_028 = 9005,
        CUTTALK_OPENING_08_029 = 9006,
        CUTTALK_OPENING_09_030 = 9007,

        /// <summary>
        /// 9008 is one past the previous member, so the explicit value equals the implicit one. Its
        /// _01_000 suffix sorts before _01_001, whose value is only 9.
        /// </summary>
        CUTTALK_OPENING_01_000 = 9008,//オープニング開始イベント用

        /// <summary>
        /// Twenty-four members from 10000 (BOX) to 10023 (Charles_SLIP), numbered purely by
        /// position.
        /// </summary>
        CUTTALK_EVENT_BOX_000 = 10000,
        CUTTALK_EVENT_JAR_000,
        CUTTALK_EVENT_STRANGELACRIMA_000,
        CUTTALK_EVENT_STONE_000,
        CUTTALK_EVENT_LAKE_000,
        CUTTALK_EVENT_MONSTER_000,
        CUTTALK_EVENT_MAGE_000,
        CUTTALK_EVENT_BIGLACRIMA_000,
        CUTTALK_EVENT_LABI_SLIP_000,
        CUTTALK_EVENT_HAPPY_SLIP_000,
        CUTTALK_EVENT_CHARA_SLIP_000,
        CUTTALK_EVENT_ENCOUNT_000,
        CUTTALK_EVENT_HUKITSU_000,
        CUTTALK_EVENT_UNIQUITEM_FOUND_000,
        CUTTALK_EVENT_UNIQUITEM_AFTER_000,
        CUTTALK_EVENT_HUGELACRIMA_000,
        CUTTALK_EVENT_FISH_000,
        /// <summary>
        /// The three RAINBOW_LACRIMA members take 10017 to 10019 and the three DARK_LACRIMA members
        /// 10020 to 10022.
        /// </summary>
        CUTTALK_EVENT_RAINBOW_LACRIMA_000,
        CUTTALK_EVENT_RAINBOW_LACRIMA_001,
        CUTTALK_EVENT_RAINBOW_LACRIMA_002,
        CUTTALK_EVENT_DARK_LACRIMA_000,
        CUTTALK_EVENT_DARK_LACRIMA_001,
        CUTTALK_EVENT_DARK_LACRIMA_002,
        CUTTALK_EVENT_Charles_SLIP_000,


        /// <summary>
        /// Seven members from 10500: the three numbered ones take 10500 to 10502 and the four SLIP
        /// members 10503 to 10506.
        /// </summary>
        CUTTALK_EVENT_50_001 = 10500,//エルーザ
        CUTTALK_EVENT_60_001,        //ニルフ
        CUTTALK_EVENT_61_001,        //ミルフィエ
        CUTTALK_EVENT_SLIP_01_001,   //イルスリッパ
        CUTTALK_EVENT_SLIP_02_001,   //シエルスリッパ
        CUTTALK_EVENT_SLIP_03_001,   //デビルスリッパ
        CUTTALK_EVENT_SLIP_03_002,   //サウザー

        // Sting
        CUTTALK_EVENT_STING_ROGUE_01_001 = 11000,
        /// <summary>
        /// The block begins at 11000 on the line above and holds ten members, so this one is 11001
        /// and the last, _03_005, is 11009.
        /// </summary>
        CUTTALK_EVENT_STING_ROGUE_01_002,
        CUTTALK_EVENT_STING_ROGUE_01_003,
        CUTTALK_EVENT_STING_ROGUE_02_001,
        CUTTALK_EVENT_STING_ROGUE_02_002,
        CUTTALK_EVENT_STING_ROGUE_03_001,
        CUTTALK_EVENT_STING_ROGUE_03_002,
        CUTTALK_EVENT_STING_ROGUE_03_003,
        CUTTALK_EVENT_STING_ROGUE_03_004,
        CUTTALK_EVENT_STING_ROGUE_03_005,
        /// <summary>
        /// The blocks from 11000 to 12100 start 100 apart, and none holds more than fifteen
        /// members, so each has room to grow before meeting the next explicit start. In this block
        /// _01_001 to _03_004 take 11100 to 11109, and _01_004, declared last, is 11110 rather than
        /// 11103.
        /// </summary>
        CUTTALK_EVENT_ICHIYA_01_001 = 11100,
        CUTTALK_EVENT_ICHIYA_01_002,
        CUTTALK_EVENT_ICHIYA_01_003,
        CUTTALK_EVENT_ICHIYA_02_001,
        CUTTALK_EVENT_ICHIYA_02_002,
        CUTTALK_EVENT_ICHIYA_02_003,
        CUTTALK_EVENT_ICHIYA_03_001,
        CUTTALK_EVENT_ICHIYA_03_002,
        CUTTALK_EVENT_ICHIYA_03_003,
        CUTTALK_EVENT_ICHIYA_03_004,
        CUTTALK_EVENT_ICHIYA_01_004,

        // Mirajane
        CUTTALK_EVENT_MIRAJANE_01_001 = 11200,
        CUTTALK_EVENT_MIRAJANE_01_002,
        CUTTALK_EVENT_MIRAJANE_01_003,
        CUTTALK_EVENT_MIRAJANE_02_001,
        CUTTALK_EVENT_MIRAJANE_02_002,
        CUTTALK_EVENT_MIRAJANE_02_003,
        CUTTALK_EVENT_MIRAJANE_03_001,
        CUTTALK_EVENT_MIRAJANE_03_002,
        CUTTALK_EVENT_MIRAJANE_03_003,
        CUTTALK_EVENT_MIRAJANE_03_004,
        /// <summary>
        /// As in the block above, the trailing _01_004 gets 11210, one past _03_004 at 11209.
        /// </summary>
        CUTTALK_EVENT_MIRAJANE_01_004,

        // Laxus
        CUTTALK_EVENT_LAXUS_01_001 = 11300,
        CUTTALK_EVENT_LAXUS_01_002,
        CUTTALK_EVENT_LAXUS_01_003,
        CUTTALK_EVENT_LAXUS_02_001,
        CUTTALK_EVENT_LAXUS_02_002,
        CUTTALK_EVENT_LAXUS_02_003,
        CUTTALK_EVENT_LAXUS_03_001,
        CUTTALK_EVENT_LAXUS_03_002,
        CUTTALK_EVENT_LAXUS_03_003,
        CUTTALK_EVENT_LAXUS_03_004,
        /// <summary>
        /// The trailing _01_004 here is 11310, one past _03_004.
        /// </summary>
        CUTTALK_EVENT_LAXUS_01_004,

        // Gajil
        CUTTALK_EVENT_GAJIL_01_001 = 11400,
        CUTTALK_EVENT_GAJIL_01_002,
        CUTTALK_EVENT_GAJIL_01_003,
        CUTTALK_EVENT_GAJIL_02_001,
        CUTTALK_EVENT_GAJIL_02_002,
        CUTTALK_EVENT_GAJIL_02_003,
        CUTTALK_EVENT_GAJIL_03_001,
        CUTTALK_EVENT_GAJIL_03_002,
        CUTTALK_EVENT_GAJIL_03_003,
        CUTTALK_EVENT_GAJIL_03_004,
        /// <summary>
        /// _01_004 and _01_005 come after _03_004 (11409), so they are 11410 and 11411.
        /// </summary>
        CUTTALK_EVENT_GAJIL_01_004,
        CUTTALK_EVENT_GAJIL_01_005,

        // Yukino
        CUTTALK_EVENT_YUKINO_01_001 = 11500,
        CUTTALK_EVENT_YUKINO_01_002,
        CUTTALK_EVENT_YUKINO_01_003,
        CUTTALK_EVENT_YUKINO_02_001,
        CUTTALK_EVENT_YUKINO_02_002,
        CUTTALK_EVENT_YUKINO_02_003,
        CUTTALK_EVENT_YUKINO_03_001,
        CUTTALK_EVENT_YUKINO_03_002,
        CUTTALK_EVENT_YUKINO_03_003,
        CUTTALK_EVENT_YUKINO_03_004,
        /// <summary>
        /// The _04_ group follows _03_004 (11509) at 11510 to 11512, and the trailing _01_004 is
        /// 11513. The 11600, 11700, 11800 and 11900 blocks below share this fourteen-member layout,
        /// so each suffix has the same offset from its block start.
        /// </summary>
        CUTTALK_EVENT_YUKINO_04_001,
        CUTTALK_EVENT_YUKINO_04_002,
        CUTTALK_EVENT_YUKINO_04_003,
        CUTTALK_EVENT_YUKINO_01_004,

        // Jubia
        CUTTALK_EVENT_JUBIA_01_001 = 11600,
        CUTTALK_EVENT_JUBIA_01_002,
        CUTTALK_EVENT_JUBIA_01_003,
        CUTTALK_EVENT_JUBIA_02_001,
        CUTTALK_EVENT_JUBIA_02_002,
        CUTTALK_EVENT_JUBIA_02_003,
        CUTTALK_EVENT_JUBIA_03_001,
        CUTTALK_EVENT_JUBIA_03_002,
        CUTTALK_EVENT_JUBIA_03_003,
        CUTTALK_EVENT_JUBIA_03_004,
        CUTTALK_EVENT_JUBIA_04_001,
        CUTTALK_EVENT_JUBIA_04_002,
        CUTTALK_EVENT_JUBIA_04_003,
        CUTTALK_EVENT_JUBIA_01_004,

        // Gerald
        CUTTALK_EVENT_GERALD_01_001 = 11700,
        CUTTALK_EVENT_GERALD_01_002,
        CUTTALK_EVENT_GERALD_01_003,
        CUTTALK_EVENT_GERALD_02_001,
        CUTTALK_EVENT_GERALD_02_002,
        CUTTALK_EVENT_GERALD_02_003,
        CUTTALK_EVENT_GERALD_03_001,
        CUTTALK_EVENT_GERALD_03_002,
        CUTTALK_EVENT_GERALD_03_003,
        CUTTALK_EVENT_GERALD_03_004,
        CUTTALK_EVENT_GERALD_04_001,
        CUTTALK_EVENT_GERALD_04_002,
        CUTTALK_EVENT_GERALD_04_003,
        CUTTALK_EVENT_GERALD_01_004,

        // Kagura
        CUTTALK_EVENT_KAGURA_01_001 = 11800,
        CUTTALK_EVENT_KAGURA_01_002,
        CUTTALK_EVENT_KAGURA_01_003,
        CUTTALK_EVENT_KAGURA_02_001,
        CUTTALK_EVENT_KAGURA_02_002,
        CUTTALK_EVENT_KAGURA_02_003,
        CUTTALK_EVENT_KAGURA_03_001,
        CUTTALK_EVENT_KAGURA_03_002,
        CUTTALK_EVENT_KAGURA_03_003,
        CUTTALK_EVENT_KAGURA_03_004,
        CUTTALK_EVENT_KAGURA_04_001,
        CUTTALK_EVENT_KAGURA_04_002,
        CUTTALK_EVENT_KAGURA_04_003,
        CUTTALK_EVENT_KAGURA_01_004,

        // Sherria
        CUTTALK_EVENT_SHERRIA_01_001 = 11900,
        CUTTALK_EVENT_SHERRIA_01_002,
        CUTTALK_EVENT_SHERRIA_01_003,
        CUTTALK_EVENT_SHERRIA_02_001,
        CUTTALK_EVENT_SHERRIA_02_002,
        CUTTALK_EVENT_SHERRIA_02_003,
        CUTTALK_EVENT_SHERRIA_03_001,
        CUTTALK_EVENT_SHERRIA_03_002,
        CUTTALK_EVENT_SHERRIA_03_003,
        CUTTALK_EVENT_SHERRIA_03_004,
        CUTTALK_EVENT_SHERRIA_04_001,
        CUTTALK_EVENT_SHERRIA_04_002,
        CUTTALK_EVENT_SHERRIA_04_003,
        CUTTALK_EVENT_SHERRIA_01_004,

        /// <summary>
        /// Fifteen members from 12000: _01_001 to _04_003 take 12000 to 12012, then _01_004 is
        /// 12013 and _01_005 is 12014.
        /// </summary>
        CUTTALK_EVENT_STING_01_001 = 12000,
        CUTTALK_EVENT_STING_01_002,
        CUTTALK_EVENT_STING_01_003,
        CUTTALK_EVENT_STING_02_001,
        CUTTALK_EVENT_STING_02_002,
        CUTTALK_EVENT_STING_02_003,
        CUTTALK_EVENT_STING_03_001,
        CUTTALK_EVENT_STING_03_002,
        CUTTALK_EVENT_STING_03_003,
        CUTTALK_EVENT_STING_03_004,
        CUTTALK_EVENT_STING_04_001,
        CUTTALK_EVENT_STING_04_002,
        CUTTALK_EVENT_STING_04_003,
        CUTTALK_EVENT_STING_01_004,
        CUTTALK_EVENT_STING_01_005,

        // Rogue
        CUTTALK_EVENT_ROGUE_01_001 = 12100,
        CUTTALK_EVENT_ROGUE_01_002,
        CUTTALK_EVENT_ROGUE_01_003,
        CUTTALK_EVENT_ROGUE_02_001,
        CUTTALK_EVENT_ROGUE_02_002,
        CUTTALK_EVENT_ROGUE_02_003,
        CUTTALK_EVENT_ROGUE_03_001,
        CUTTALK_EVENT_ROGUE_03_002,
        CUTTALK_EVENT_ROGUE_03_003,
        CUTTALK_EVENT_ROGUE_03_004,
        /// <summary>
        /// The trailing _01_004 and _01_005 take 12110 and 12111, after _03_004 at 12109.
        /// </summary>
        CUTTALK_EVENT_ROGUE_01_004,
        CUTTALK_EVENT_ROGUE_01_005,


        // Team FT
        CUTTALK_EVENT_TEAM_FT_01_001 = 15000,
        /// <summary>
        /// Each of the six team blocks from 15000 to 15500 has the same seventeen-member layout:
        /// four _01_, five _02_, five _03_ and three _04_. A given suffix therefore has the same
        /// offset in all six; _03_001 is start plus 9, which is 15009 in the block starting above
        /// and 15109 in the next. This block ends with _04_003 at 15016.
        /// </summary>
        CUTTALK_EVENT_TEAM_FT_01_002,
        CUTTALK_EVENT_TEAM_FT_01_003,
        CUTTALK_EVENT_TEAM_FT_01_004,
        CUTTALK_EVENT_TEAM_FT_02_001,
        CUTTALK_EVENT_TEAM_FT_02_002,
        CUTTALK_EVENT_TEAM_FT_02_003,
        CUTTALK_EVENT_TEAM_FT_02_004,
        CUTTALK_EVENT_TEAM_FT_02_005,
        CUTTALK_EVENT_TEAM_FT_03_001,
        CUTTALK_EVENT_TEAM_FT_03_002,
        CUTTALK_EVENT_TEAM_FT_03_003,
        CUTTALK_EVENT_TEAM_FT_03_004,
        CUTTALK_EVENT_TEAM_FT_03_005,
        CUTTALK_EVENT_TEAM_FT_04_001,
        CUTTALK_EVENT_TEAM_FT_04_002,
        CUTTALK_EVENT_TEAM_FT_04_003,

        // Team ST
        CUTTALK_EVENT_TEAM_ST_01_001 = 15100,
        CUTTALK_EVENT_TEAM_ST_01_002,
        CUTTALK_EVENT_TEAM_ST_01_003,
        CUTTALK_EVENT_TEAM_ST_01_004,
        CUTTALK_EVENT_TEAM_ST_02_001,
        CUTTALK_EVENT_TEAM_ST_02_002,
        CUTTALK_EVENT_TEAM_ST_02_003,
        CUTTALK_EVENT_TEAM_ST_02_004,
        CUTTALK_EVENT_TEAM_ST_02_005,
        CUTTALK_EVENT_TEAM_ST_03_001,
        CUTTALK_EVENT_TEAM_ST_03_002,
        CUTTALK_EVENT_TEAM_ST_03_003,
        CUTTALK_EVENT_TEAM_ST_03_004,
        CUTTALK_EVENT_TEAM_ST_03_005,
        CUTTALK_EVENT_TEAM_ST_04_001,
        CUTTALK_EVENT_TEAM_ST_04_002,
        CUTTALK_EVENT_TEAM_ST_04_003,

        // Team BP
        CUTTALK_EVENT_TEAM_BP_01_001 = 15200,
        CUTTALK_EVENT_TEAM_BP_01_002,
        CUTTALK_EVENT_TEAM_BP_01_003,
        CUTTALK_EVENT_TEAM_BP_01_004,
        CUTTALK_EVENT_TEAM_BP_02_001,
        CUTTALK_EVENT_TEAM_BP_02_002,
        CUTTALK_EVENT_TEAM_BP_02_003,
        CUTTALK_EVENT_TEAM_BP_02_004,
        CUTTALK_EVENT_TEAM_BP_02_005,
        CUTTALK_EVENT_TEAM_BP_03_001,
        CUTTALK_EVENT_TEAM_BP_03_002,
        CUTTALK_EVENT_TEAM_BP_03_003,
        CUTTALK_EVENT_TEAM_BP_03_004,
        CUTTALK_EVENT_TEAM_BP_03_005,
        CUTTALK_EVENT_TEAM_BP_04_001,
        CUTTALK_EVENT_TEAM_BP_04_002,
        CUTTALK_EVENT_TEAM_BP_04_003,

        // Team LS
        CUTTALK_EVENT_TEAM_LS_01_001 = 15300,
        CUTTALK_EVENT_TEAM_LS_01_002,
        CUTTALK_EVENT_TEAM_LS_01_003,
        CUTTALK_EVENT_TEAM_LS_01_004,
        CUTTALK_EVENT_TEAM_LS_02_001,
        CUTTALK_EVENT_TEAM_LS_02_002,
        CUTTALK_EVENT_TEAM_LS_02_003,
        CUTTALK_EVENT_TEAM_LS_02_004,
        CUTTALK_EVENT_TEAM_LS_02_005,
        CUTTALK_EVENT_TEAM_LS_03_001,
        CUTTALK_EVENT_TEAM_LS_03_002,
        CUTTALK_EVENT_TEAM_LS_03_003,
        CUTTALK_EVENT_TEAM_LS_03_004,
        CUTTALK_EVENT_TEAM_LS_03_005,
        CUTTALK_EVENT_TEAM_LS_04_001,
        CUTTALK_EVENT_TEAM_LS_04_002,
        CUTTALK_EVENT_TEAM_LS_04_003,

        // Team MH
        CUTTALK_EVENT_TEAM_MH_01_001 = 15400,
        CUTTALK_EVENT_TEAM_MH_01_002,
        CUTTALK_EVENT_TEAM_MH_01_003,
        CUTTALK_EVENT_TEAM_MH_01_004,
        CUTTALK_EVENT_TEAM_MH_02_001,
        CUTTALK_EVENT_TEAM_MH_02_002,
        CUTTALK_EVENT_TEAM_MH_02_003,
        CUTTALK_EVENT_TEAM_MH_02_004,
        CUTTALK_EVENT_TEAM_MH_02_005,
        CUTTALK_EVENT_TEAM_MH_03_001,
        CUTTALK_EVENT_TEAM_MH_03_002,
        CUTTALK_EVENT_TEAM_MH_03_003,
        CUTTALK_EVENT_TEAM_MH_03_004,
        CUTTALK_EVENT_TEAM_MH_03_005,
        CUTTALK_EVENT_TEAM_MH_04_001,
        CUTTALK_EVENT_TEAM_MH_04_002,
        CUTTALK_EVENT_TEAM_MH_04_003,

        // Team CS
        CUTTALK_EVENT_TEAM_CS_01_001 = 15500,
        CUTTALK_EVENT_TEAM_CS_01_002,
        CUTTALK_EVENT_TEAM_CS_01_003,
        CUTTALK_EVENT_TEAM_CS_01_004,
        CUTTALK_EVENT_TEAM_CS_02_001,
        CUTTALK_EVENT_TEAM_CS_02_002,
        CUTTALK_EVENT_TEAM_CS_02_003,
        CUTTALK_EVENT_TEAM_CS_02_004,
        CUTTALK_EVENT_TEAM_CS_02_005,
        CUTTALK_EVENT_TEAM_CS_03_001,
        CUTTALK_EVENT_TEAM_CS_03_002,
        CUTTALK_EVENT_TEAM_CS_03_003,
        CUTTALK_EVENT_TEAM_CS_03_004,
        CUTTALK_EVENT_TEAM_CS_03_005,
        CUTTALK_EVENT_TEAM_CS_04_001,
        CUTTALK_EVENT_TEAM_CS_04_002,
        CUTTALK_EVENT_TEAM_CS_04_003,


        /// <summary>
        /// Nine members from 30000 to 30008, three in each group.
        /// </summary>
        CUTTALK_EVENT_Cana_01_001 = 30000,
        CUTTALK_EVENT_Cana_01_002,
        CUTTALK_EVENT_Cana_01_003,
        CUTTALK_EVENT_Cana_02_001,
        CUTTALK_EVENT_Cana_02_002,
        CUTTALK_EVENT_Cana_02_003,
        CUTTALK_EVENT_Cana_03_001,
        CUTTALK_EVENT_Cana_03_002,
        CUTTALK_EVENT_Cana_03_003,


        /// <summary>
        /// Five members from 31000 to 31004.
        /// </summary>
        CUTTALK_EVENT_SUBMAGE_01_001 = 31000,//サブ魔法
        CUTTALK_EVENT_SUBMAGE_01_002,
        CUTTALK_EVENT_SUBMAGE_01_003,
        CUTTALK_EVENT_SUBMAGE_01_004,
        CUTTALK_EVENT_SUBMAGE_01_005,

        /// <summary>
        /// A lone member at 40000, far from the 31000 group although it shares the SUBMAGE_01
        /// prefix.
        /// </summary>
        CUTTALK_EVENT_SUBMAGE_01_999 = 40000, //サブ魔法呪いの上書き確認シナリオ

        /// <summary>
        /// Three members at 50000 to 50002.
        /// </summary>
        CUTTALK_EVENT_OSAKANA_001 = 50000,    //お魚取得時
        CUTTALK_EVENT_OSAKANA_002,
        CUTTALK_EVENT_OSAKANA_003,

        /// <summary>
        /// Twenty-nine members from 60000 to 60028.
        /// </summary>
        CUTTALK_OPENING_02_SUB_001 = 60000,
        CUTTALK_OPENING_02_SUB_002,
        CUTTALK_OPENING_02_SUB_003,
        CUTTALK_OPENING_02_SUB_004,
        CUTTALK_OPENING_02_SUB_005,
        CUTTALK_OPENING_02_SUB_006,
        CUTTALK_OPENING_02_SUB_007,
        CUTTALK_OPENING_02_SUB_008,
        CUTTALK_OPENING_02_SUB_009,
        CUTTALK_OPENING_02_SUB_010,
        CUTTALK_OPENING_02_SUB_011,
        CUTTALK_OPENING_02_SUB_012,
        CUTTALK_OPENING_02_SUB_013,
        CUTTALK_OPENING_02_SUB_014,
        CUTTALK_OPENING_02_SUB_015,
        CUTTALK_OPENING_02_SUB_016,
        CUTTALK_OPENING_02_SUB_017,
        CUTTALK_OPENING_02_SUB_018,
        CUTTALK_OPENING_02_SUB_019,
        CUTTALK_OPENING_02_SUB_020,
        CUTTALK_OPENING_02_SUB_021,
        CUTTALK_OPENING_02_SUB_022,
        CUTTALK_OPENING_02_SUB_023,
        CUTTALK_OPENING_02_SUB_024,
        CUTTALK_OPENING_02_SUB_025,
        CUTTALK_OPENING_02_SUB_026,
        CUTTALK_OPENING_02_SUB_027,
        CUTTALK_OPENING_02_SUB_028,
        CUTTALK_OPENING_02_SUB_029,

        /// <summary>
        /// 60029 is one past SUB_029. From here to 60210 every explicit start equals the previous
        /// member plus one, so the range has no spare values. Adding a member to any group without
        /// renumbering every later start makes that group's last value equal the next explicit
        /// start. The three groups here take 60029 to 60032, 60033 to 60041 and 60042 to 60048.
        /// </summary>
        CUTTALK_CHAPTER_2_SUB_01_001 = 60029,
        CUTTALK_CHAPTER_2_SUB_01_002,
        CUTTALK_CHAPTER_2_SUB_01_003,
        CUTTALK_CHAPTER_2_SUB_01_004,
        CUTTALK_CHAPTER_2_SUB_02_001,
        CUTTALK_CHAPTER_2_SUB_02_002,
        CUTTALK_CHAPTER_2_SUB_02_003,
        CUTTALK_CHAPTER_2_SUB_02_004,
        CUTTALK_CHAPTER_2_SUB_02_005,
        CUTTALK_CHAPTER_2_SUB_02_006,
        CUTTALK_CHAPTER_2_SUB_02_007,
        CUTTALK_CHAPTER_2_SUB_02_008,
        CUTTALK_CHAPTER_2_SUB_02_009,
        CUTTALK_CHAPTER_2_SUB_03_001,
        CUTTALK_CHAPTER_2_SUB_03_002,
        CUTTALK_CHAPTER_2_SUB_03_003,
        CUTTALK_CHAPTER_2_SUB_03_004,
        CUTTALK_CHAPTER_2_SUB_03_005,
        CUTTALK_CHAPTER_2_SUB_03_006,
        CUTTALK_CHAPTER_2_SUB_03_007,

        /// <summary>
        /// The three NATSU groups take 60049 to 60057, 60058 to 60063 and 60064 to 60068.
        /// </summary>
        CUTTALK_CHAPTER_1_NATSU_02_001 = 60049,
        CUTTALK_CHAPTER_1_NATSU_02_002,
        CUTTALK_CHAPTER_1_NATSU_02_003,
        CUTTALK_CHAPTER_1_NATSU_02_004,
        CUTTALK_CHAPTER_1_NATSU_02_005,
        CUTTALK_CHAPTER_1_NATSU_02_006,
        CUTTALK_CHAPTER_1_NATSU_02_007,
        CUTTALK_CHAPTER_1_NATSU_02_008,
        CUTTALK_CHAPTER_1_NATSU_02_009,

        CUTTALK_CHAPTER_1_NATSU_03_001 = 60058,
        CUTTALK_CHAPTER_1_NATSU_03_002,
        CUTTALK_CHAPTER_1_NATSU_03_003,
        CUTTALK_CHAPTER_1_NATSU_03_004,
        CUTTALK_CHAPTER_1_NATSU_03_005,
        CUTTALK_CHAPTER_1_NATSU_03_006,

        CUTTALK_CHAPTER_1_NATSU_04_001 = 60064,
        CUTTALK_CHAPTER_1_NATSU_04_002,
        CUTTALK_CHAPTER_1_NATSU_04_003,
        CUTTALK_CHAPTER_1_NATSU_04_004,
        CUTTALK_CHAPTER_1_NATSU_04_005,

        /// <summary>
        /// The _01 groups here and for GRAY, ERZA and WENDY each hold eight members whose suffixes
        /// skip 006 and 009, but values do not skip: _007 is 60074, _008 60075 and _010 60076.
        /// </summary>
        CUTTALK_CHAPTER_1_LUCY_01_001 = 60069,
        CUTTALK_CHAPTER_1_LUCY_01_002,
        CUTTALK_CHAPTER_1_LUCY_01_003,
        CUTTALK_CHAPTER_1_LUCY_01_004,
        CUTTALK_CHAPTER_1_LUCY_01_005,
        CUTTALK_CHAPTER_1_LUCY_01_007,
        CUTTALK_CHAPTER_1_LUCY_01_008,
        CUTTALK_CHAPTER_1_LUCY_01_010,

        /// <summary>
        /// Each character's four groups hold 8, 9, 6 and 5 members, 28 in all, so the four
        /// character runs start 28 apart: 60069, 60097, 60125 and 60153.
        /// </summary>
        CUTTALK_CHAPTER_1_LUCY_02_001 = 60077,
        CUTTALK_CHAPTER_1_LUCY_02_002,
        CUTTALK_CHAPTER_1_LUCY_02_003,
        CUTTALK_CHAPTER_1_LUCY_02_004,
        CUTTALK_CHAPTER_1_LUCY_02_005,
        CUTTALK_CHAPTER_1_LUCY_02_006,
        CUTTALK_CHAPTER_1_LUCY_02_007,
        CUTTALK_CHAPTER_1_LUCY_02_008,
        CUTTALK_CHAPTER_1_LUCY_02_009,

        CUTTALK_CHAPTER_1_LUCY_03_001 = 60086,
        CUTTALK_CHAPTER_1_LUCY_03_002,
        CUTTALK_CHAPTER_1_LUCY_03_003,
        CUTTALK_CHAPTER_1_LUCY_03_004,
        CUTTALK_CHAPTER_1_LUCY_03_005,
        CUTTALK_CHAPTER_1_LUCY_03_006,

        CUTTALK_CHAPTER_1_LUCY_04_001 = 60092,
        CUTTALK_CHAPTER_1_LUCY_04_002,
        CUTTALK_CHAPTER_1_LUCY_04_003,
        CUTTALK_CHAPTER_1_LUCY_04_004,
        CUTTALK_CHAPTER_1_LUCY_04_005,

        CUTTALK_CHAPTER_1_GRAY_01_001 = 60097,
        CUTTALK_CHAPTER_1_GRAY_01_002,
        CUTTALK_CHAPTER_1_GRAY_01_003,
        CUTTALK_CHAPTER_1_GRAY_01_004,
        CUTTALK_CHAPTER_1_GRAY_01_005,
        CUTTALK_CHAPTER_1_GRAY_01_007,
        CUTTALK_CHAPTER_1_GRAY_01_008,
        CUTTALK_CHAPTER_1_GRAY_01_010,

        CUTTALK_CHAPTER_1_GRAY_02_001 = 60105,
        CUTTALK_CHAPTER_1_GRAY_02_002,
        CUTTALK_CHAPTER_1_GRAY_02_003,
        CUTTALK_CHAPTER_1_GRAY_02_004,
        CUTTALK_CHAPTER_1_GRAY_02_005,
        CUTTALK_CHAPTER_1_GRAY_02_006,
        CUTTALK_CHAPTER_1_GRAY_02_007,
        CUTTALK_CHAPTER_1_GRAY_02_008,
        CUTTALK_CHAPTER_1_GRAY_02_009,

        CUTTALK_CHAPTER_1_GRAY_03_001 = 60114,
        CUTTALK_CHAPTER_1_GRAY_03_002,
        CUTTALK_CHAPTER_1_GRAY_03_003,
        CUTTALK_CHAPTER_1_GRAY_03_004,
        CUTTALK_CHAPTER_1_GRAY_03_005,
        CUTTALK_CHAPTER_1_GRAY_03_006,

        CUTTALK_CHAPTER_1_GRAY_04_001 = 60120,
        CUTTALK_CHAPTER_1_GRAY_04_002,
        CUTTALK_CHAPTER_1_GRAY_04_003,
        CUTTALK_CHAPTER_1_GRAY_04_004,
        CUTTALK_CHAPTER_1_GRAY_04_005,

        CUTTALK_CHAPTER_1_ERZA_01_001 = 60125,
        CUTTALK_CHAPTER_1_ERZA_01_002,
        CUTTALK_CHAPTER_1_ERZA_01_003,
        CUTTALK_CHAPTER_1_ERZA_01_004,
        CUTTALK_CHAPTER_1_ERZA_01_005,
        CUTTALK_CHAPTER_1_ERZA_01_007,
        CUTTALK_CHAPTER_1_ERZA_01_008,
        CUTTALK_CHAPTER_1_ERZA_01_010,

        CUTTALK_CHAPTER_1_ERZA_02_001 = 60133,
        CUTTALK_CHAPTER_1_ERZA_02_002,
        CUTTALK_CHAPTER_1_ERZA_02_003,
        CUTTALK_CHAPTER_1_ERZA_02_004,
        CUTTALK_CHAPTER_1_ERZA_02_005,
        CUTTALK_CHAPTER_1_ERZA_02_006,
        CUTTALK_CHAPTER_1_ERZA_02_007,
        CUTTALK_CHAPTER_1_ERZA_02_008,
        CUTTALK_CHAPTER_1_ERZA_02_009,

        CUTTALK_CHAPTER_1_ERZA_03_001 = 60142,
        CUTTALK_CHAPTER_1_ERZA_03_002,
        CUTTALK_CHAPTER_1_ERZA_03_003,
        CUTTALK_CHAPTER_1_ERZA_03_004,
        CUTTALK_CHAPTER_1_ERZA_03_005,
        CUTTALK_CHAPTER_1_ERZA_03_006,

        CUTTALK_CHAPTER_1_ERZA_04_001 = 60148,
        CUTTALK_CHAPTER_1_ERZA_04_002,
        CUTTALK_CHAPTER_1_ERZA_04_003,
        CUTTALK_CHAPTER_1_ERZA_04_004,
        CUTTALK_CHAPTER_1_ERZA_04_005,

        CUTTALK_CHAPTER_1_WENDY_01_001 = 60153,
        CUTTALK_CHAPTER_1_WENDY_01_002,
        CUTTALK_CHAPTER_1_WENDY_01_003,
        CUTTALK_CHAPTER_1_WENDY_01_004,
        CUTTALK_CHAPTER_1_WENDY_01_005,
        CUTTALK_CHAPTER_1_WENDY_01_007,
        CUTTALK_CHAPTER_1_WENDY_01_008,
        CUTTALK_CHAPTER_1_WENDY_01_010,

        CUTTALK_CHAPTER_1_WENDY_02_001 = 60161,
        CUTTALK_CHAPTER_1_WENDY_02_002,
        CUTTALK_CHAPTER_1_WENDY_02_003,
        CUTTALK_CHAPTER_1_WENDY_02_004,
        CUTTALK_CHAPTER_1_WENDY_02_005,
        CUTTALK_CHAPTER_1_WENDY_02_006,
        CUTTALK_CHAPTER_1_WENDY_02_007,
        CUTTALK_CHAPTER_1_WENDY_02_008,
        CUTTALK_CHAPTER_1_WENDY_02_009,

        CUTTALK_CHAPTER_1_WENDY_03_001 = 60170,
        CUTTALK_CHAPTER_1_WENDY_03_002,
        CUTTALK_CHAPTER_1_WENDY_03_003,
        CUTTALK_CHAPTER_1_WENDY_03_004,
        CUTTALK_CHAPTER_1_WENDY_03_005,
        CUTTALK_CHAPTER_1_WENDY_03_006,

        CUTTALK_CHAPTER_1_WENDY_04_001 = 60176,
        CUTTALK_CHAPTER_1_WENDY_04_002,
        CUTTALK_CHAPTER_1_WENDY_04_003,
        CUTTALK_CHAPTER_1_WENDY_04_004,
        CUTTALK_CHAPTER_1_WENDY_04_005,

        /// <summary>
        /// The four 3_SUB groups take 60181 to 60186, 60187 to 60191, 60192 to 60201 and 60202 to
        /// 60209.
        /// </summary>
        CUTTALK_CHAPTER_3_SUB_01_001 = 60181,
        CUTTALK_CHAPTER_3_SUB_01_002,
        CUTTALK_CHAPTER_3_SUB_01_003,
        CUTTALK_CHAPTER_3_SUB_01_004,
        CUTTALK_CHAPTER_3_SUB_01_005,
        CUTTALK_CHAPTER_3_SUB_01_006,

        CUTTALK_CHAPTER_3_SUB_02_001 = 60187,
        CUTTALK_CHAPTER_3_SUB_02_002,
        CUTTALK_CHAPTER_3_SUB_02_003,
        CUTTALK_CHAPTER_3_SUB_02_004,
        CUTTALK_CHAPTER_3_SUB_02_005,

        CUTTALK_CHAPTER_3_SUB_03_001 = 60192,
        CUTTALK_CHAPTER_3_SUB_03_002,
        CUTTALK_CHAPTER_3_SUB_03_003,
        CUTTALK_CHAPTER_3_SUB_03_004,
        CUTTALK_CHAPTER_3_SUB_03_005,
        CUTTALK_CHAPTER_3_SUB_03_006,
        CUTTALK_CHAPTER_3_SUB_03_007,
        CUTTALK_CHAPTER_3_SUB_03_008,
        CUTTALK_CHAPTER_3_SUB_03_009,
        CUTTALK_CHAPTER_3_SUB_03_010,

        CUTTALK_CHAPTER_3_SUB_04_001 = 60202,
        CUTTALK_CHAPTER_3_SUB_04_002,
        CUTTALK_CHAPTER_3_SUB_04_003,
        CUTTALK_CHAPTER_3_SUB_04_004,
        CUTTALK_CHAPTER_3_SUB_04_005,
        CUTTALK_CHAPTER_3_SUB_04_006,
        CUTTALK_CHAPTER_3_SUB_04_007,
        CUTTALK_CHAPTER_3_SUB_04_008,

        /// <summary>
        /// Thirteen members from 60210 to 60222, closing the packed range that began at 60000.
        /// </summary>
        CUTTALK_OPENING_02_017_01 = 60210,
        CUTTALK_OPENING_02_017_02,
        CUTTALK_OPENING_02_017_03,
        CUTTALK_OPENING_02_017_04,
        CUTTALK_OPENING_02_017_05,
        CUTTALK_OPENING_02_017_06,
        CUTTALK_OPENING_02_017_07,
        CUTTALK_OPENING_02_017_08,
        CUTTALK_OPENING_02_017_09,
        CUTTALK_OPENING_02_017_10,
        CUTTALK_OPENING_02_017_11,
        CUTTALK_OPENING_02_017_12,
        CUTTALK_OPENING_02_017_13,

        /// <summary>
        /// One hundred thirty members, from _001 at 70000 to _130 at 70129.
        /// </summary>
        CUTTALK_TUTORIAL_01_001 = 70000,
        CUTTALK_TUTORIAL_01_002,
        CUTTALK_TUTORIAL_01_003,
        CUTTALK_TUTORIAL_01_004,
        CUTTALK_TUTORIAL_01_005,
        CUTTALK_TUTORIAL_01_006,
        CUTTALK_TUTORIAL_01_007,
        CUTTALK_TUTORIAL_01_008,
        CUTTALK_TUTORIAL_01_009,
        CUTTALK_TUTORIAL_01_010,
        CUTTALK_TUTORIAL_01_011,
        CUTTALK_TUTORIAL_01_012,
        CUTTALK_TUTORIAL_01_013,
        CUTTALK_TUTORIAL_01_014,
        CUTTALK_TUTORIAL_01_015,
        CUTTALK_TUTORIAL_01_016,
        CUTTALK_TUTORIAL_01_017,
        CUTTALK_TUTORIAL_01_018,
        CUTTALK_TUTORIAL_01_019,
        CUTTALK_TUTORIAL_01_020,
        CUTTALK_TUTORIAL_01_021,
        CUTTALK_TUTORIAL_01_022,
        CUTTALK_TUTORIAL_01_023,
        CUTTALK_TUTORIAL_01_024,
        CUTTALK_TUTORIAL_01_025,
        CUTTALK_TUTORIAL_01_026,
        CUTTALK_TUTORIAL_01_027,
        CUTTALK_TUTORIAL_01_028,
        CUTTALK_TUTORIAL_01_029,
        CUTTALK_TUTORIAL_01_030,
        CUTTALK_TUTORIAL_01_031,
        CUTTALK_TUTORIAL_01_032,
        CUTTALK_TUTORIAL_01_033,
        CUTTALK_TUTORIAL_01_034,
        CUTTALK_TUTORIAL_01_035,
        CUTTALK_TUTORIAL_01_036,
        CUTTALK_TUTORIAL_01_037,
        CUTTALK_TUTORIAL_01_038,
        CUTTALK_TUTORIAL_01_039,
        CUTTALK_TUTORIAL_01_040,
        CUTTALK_TUTORIAL_01_041,
        CUTTALK_TUTORIAL_01_042,
        CUTTALK_TUTORIAL_01_043,
        CUTTALK_TUTORIAL_01_044,
        CUTTALK_TUTORIAL_01_045,
        CUTTALK_TUTORIAL_01_046,
        CUTTALK_TUTORIAL_01_047,
        CUTTALK_TUTORIAL_01_048,
        CUTTALK_TUTORIAL_01_049,
        CUTTALK_TUTORIAL_01_050,
        CUTTALK_TUTORIAL_01_051,
        CUTTALK_TUTORIAL_01_052,
        CUTTALK_TUTORIAL_01_053,
        CUTTALK_TUTORIAL_01_054,
        CUTTALK_TUTORIAL_01_055,
        CUTTALK_TUTORIAL_01_056,
        CUTTALK_TUTORIAL_01_057,
        CUTTALK_TUTORIAL_01_058,
        CUTTALK_TUTORIAL_01_059,
        CUTTALK_TUTORIAL_01_060,
        CUTTALK_TUTORIAL_01_061,
        CUTTALK_TUTORIAL_01_062,
        CUTTALK_TUTORIAL_01_063,
        CUTTALK_TUTORIAL_01_064,
        CUTTALK_TUTORIAL_01_065,
        CUTTALK_TUTORIAL_01_066,
        CUTTALK_TUTORIAL_01_067,
        CUTTALK_TUTORIAL_01_068,
        CUTTALK_TUTORIAL_01_069,
        CUTTALK_TUTORIAL_01_070,
        CUTTALK_TUTORIAL_01_071,
        CUTTALK_TUTORIAL_01_072,
        CUTTALK_TUTORIAL_01_073,
        CUTTALK_TUTORIAL_01_074,
        CUTTALK_TUTORIAL_01_075,
        CUTTALK_TUTORIAL_01_076,
        CUTTALK_TUTORIAL_01_077,
        CUTTALK_TUTORIAL_01_078,
        CUTTALK_TUTORIAL_01_079,
        CUTTALK_TUTORIAL_01_080,
        CUTTALK_TUTORIAL_01_081,
        CUTTALK_TUTORIAL_01_082,
        CUTTALK_TUTORIAL_01_083,
        CUTTALK_TUTORIAL_01_084,
        CUTTALK_TUTORIAL_01_085,
        CUTTALK_TUTORIAL_01_086,
        CUTTALK_TUTORIAL_01_087,
        CUTTALK_TUTORIAL_01_088,
        CUTTALK_TUTORIAL_01_089,
        CUTTALK_TUTORIAL_01_090,
        CUTTALK_TUTORIAL_01_091,
        CUTTALK_TUTORIAL_01_092,
        CUTTALK_TUTORIAL_01_093,
        CUTTALK_TUTORIAL_01_094,
        CUTTALK_TUTORIAL_01_095,
        CUTTALK_TUTORIAL_01_096,
        CUTTALK_TUTORIAL_01_097,
        CUTTALK_TUTORIAL_01_098,
        CUTTALK_TUTORIAL_01_099,
        CUTTALK_TUTORIAL_01_100,
        CUTTALK_TUTORIAL_01_101,
        CUTTALK_TUTORIAL_01_102,
        CUTTALK_TUTORIAL_01_103,
        CUTTALK_TUTORIAL_01_104,
        CUTTALK_TUTORIAL_01_105,
        CUTTALK_TUTORIAL_01_106,
        CUTTALK_TUTORIAL_01_107,
        CUTTALK_TUTORIAL_01_108,
        CUTTALK_TUTORIAL_01_109,
        CUTTALK_TUTORIAL_01_110,
        CUTTALK_TUTORIAL_01_111,
        CUTTALK_TUTORIAL_01_112,
        CUTTALK_TUTORIAL_01_113,
        CUTTALK_TUTORIAL_01_114,
        CUTTALK_TUTORIAL_01_115,
        CUTTALK_TUTORIAL_01_116,
        CUTTALK_TUTORIAL_01_117,
        CUTTALK_TUTORIAL_01_118,
        CUTTALK_TUTORIAL_01_119,
        CUTTALK_TUTORIAL_01_120,
        CUTTALK_TUTORIAL_01_121,
        CUTTALK_TUTORIAL_01_122,
        CUTTALK_TUTORIAL_01_123,
        CUTTALK_TUTORIAL_01_124,
        CUTTALK_TUTORIAL_01_125,
        CUTTALK_TUTORIAL_01_126,
        CUTTALK_TUTORIAL_01_127,
        CUTTALK_TUTORIAL_01_128,
        CUTTALK_TUTORIAL_01_129,
        CUTTALK_TUTORIAL_01_130,
        /// <summary>
        /// These continue the 2_SUB_02 names, whose _009 is 60041, at 80000 to 80004. Each
        /// initializer equals the implicit value, but it fixes the value against changes above.
        /// </summary>
        CUTTALK_CHAPTER_2_SUB_02_010 = 80000,
        CUTTALK_CHAPTER_2_SUB_02_011 = 80001,
        CUTTALK_CHAPTER_2_SUB_02_012 = 80002,
        CUTTALK_CHAPTER_2_SUB_02_013 = 80003,
        CUTTALK_CHAPTER_2_SUB_02_014 = 80004,

        /// <summary>
        /// Ten members from 80005 to 80014, directly after 2_SUB_02_014.
        /// </summary>
        CUTTALK_CHAPTER_4_1_SUB_01_001 = 80005,
        CUTTALK_CHAPTER_4_1_SUB_01_002,
        CUTTALK_CHAPTER_4_1_SUB_01_003,
        CUTTALK_CHAPTER_4_1_SUB_01_004,
        CUTTALK_CHAPTER_4_1_SUB_01_005,
        CUTTALK_CHAPTER_4_1_SUB_01_006,
        CUTTALK_CHAPTER_4_1_SUB_01_007,
        CUTTALK_CHAPTER_4_1_SUB_01_008,
        CUTTALK_CHAPTER_4_1_SUB_01_009,
        CUTTALK_CHAPTER_4_1_SUB_01_010,

        /// <summary>
        /// A single member at 81000, continuing the 2_3 names, whose _003 is 1430.
        /// </summary>
        CUTTALK_CHAPTER_2_3_004 = 81000,

        /// <summary>
        /// Two members at 82000 and 82001.
        /// </summary>
        CUTTALK_SHOP_001 = 82000,
        CUTTALK_SHOP_002,

        /// <summary>
        /// Seven members from 83000 to 83006.
        /// </summary>
        CUTTALK_CHAPTER_4_1_SUB_02_001 = 83000,
        CUTTALK_CHAPTER_4_1_SUB_02_002,
        CUTTALK_CHAPTER_4_1_SUB_02_003,
        CUTTALK_CHAPTER_4_1_SUB_02_004,
        CUTTALK_CHAPTER_4_1_SUB_02_005,
        CUTTALK_CHAPTER_4_1_SUB_02_006,
        CUTTALK_CHAPTER_4_1_SUB_02_007,

        /// <summary>
        /// These continue OPENING_02_SUB, whose _029 is 60028, at 84000 to 84005, each with an
        /// explicit value matching its position.
        /// </summary>
        CUTTALK_OPENING_02_SUB_030 = 84000,
        CUTTALK_OPENING_02_SUB_031 = 84001,
        CUTTALK_OPENING_02_SUB_032 = 84002,
        CUTTALK_OPENING_02_SUB_033 = 84003,
        CUTTALK_OPENING_02_SUB_034 = 84004,
        CUTTALK_OPENING_02_SUB_035 = 84005,

        /// <summary>
        /// Sixteen members from 90000: the nine OK entries through LACRIMA take 90000 to 90008,
        /// NG_001 is 90009, and the five ENCHANT subtypes take 90010 to 90014.
        /// </summary>
        CUTTALK_SELECT_OK_SKIL_001 = 90000,
        CUTTALK_SELECT_OK_ENCHANT_001,
        CUTTALK_SELECT_OK_DELETE_001,
        CUTTALK_SELECT_OK_CARD_001,
        CUTTALK_SELECT_OK_AMULET_001,
        CUTTALK_SELECT_OK_ITEM_001,
        CUTTALK_SELECT_OK_HEAL_001,
        CUTTALK_SELECT_OK_LANTERN_001,
        CUTTALK_SELECT_OK_LACRIMA_001,
        CUTTALK_SELECT_NG_001,
        CUTTALK_SELECT_OK_ENCHANT_COMMON_001,
        CUTTALK_SELECT_OK_ENCHANT_RARE_001,
        CUTTALK_SELECT_OK_ENCHANT_ATTACK_001,
        CUTTALK_SELECT_OK_ENCHANT_DEFFENCE_001,
        CUTTALK_SELECT_OK_ENCHANT_SUPPORT_001,

        /// <summary>
        /// The blank line does not restart numbering, so this member is 90015.
        /// </summary>
        CUTTALK_SELECT_REPLACE_CARD_001,

        /// <summary>
        /// Continues the 2_SUB_03 names, whose _007 is 60048, at 91000 to 91003.
        /// </summary>
        CUTTALK_CHAPTER_2_SUB_03_009=91000,
        CUTTALK_CHAPTER_2_SUB_03_010,
        CUTTALK_CHAPTER_2_SUB_03_011,
        CUTTALK_CHAPTER_2_SUB_03_012,

        /// <summary>
        /// Eleven members from 92100: the six CUT entries take 92100 to 92105, the two OK entries
        /// 92106 and 92107, the two NG entries 92108 and 92109, and STORY_001 92110.
        /// </summary>
        CUTTALK_PT_ADD_CUT_001=92100,
        CUTTALK_PT_ADD_CUT_002,
        CUTTALK_PT_ADD_CUT_003,
        CUTTALK_PT_ADD_CUT_004,
        CUTTALK_PT_ADD_CUT_005,
        CUTTALK_PT_ADD_CUT_006,
        CUTTALK_PT_ADD_CUT_OK_001,
        CUTTALK_PT_ADD_CUT_OK_002,
        CUTTALK_PT_ADD_CUT_NG_001,
        CUTTALK_PT_ADD_CUT_NG_002,
        CUTTALK_PT_ADD_STORY_001,

        /// <summary>
        /// 92111 is one past STORY_001, so these five explicitly numbered members continue that
        /// run. 4_2_032 and _033 follow the 4_2 names, whose _031 is 1730. A member added to the
        /// 92100 group would collide with 92111.
        /// </summary>
        CUTTALK_CHAPTER_4_2_032 = 92111,
        CUTTALK_CHAPTER_4_2_033 = 92112,
        CUTTALK_SELECT_DUNGEON_000 = 92113,
        CUTTALK_SELECT_DUNGEON_001 = 92114,
        /// <summary>
        /// At 92115 this is the largest value in the enum.
        /// </summary>
        CUTTALK_AUTO_SAVE_001 = 92115,
    }
}
