/*
 * Enumerations for cutscene data: behaviour kinds, button and camera placement, destinations,
 * character texture kinds, on-screen text styles, costs, play conditions and the cutscene IDs.
 * Behaviour kinds are numbered implicitly from 0 to 91, then restart at explicit bases 1000, 1100,
 * 1200 and 2000. Cutscene IDs are set explicitly in numeric ranges, and only three members take
 * their number from the member before them. Some names recur across enums with different values
 * (NONE, SHOP, TUTORIAL, UNIQUE_ITEM), so the enum type, not the name, fixes the number.
 */
using System;
using COMDATA;

namespace CUT
{
    // 행동 정의
    [Serializable]
    public enum EBHAVIORTYPE
    {
		/// <summary>
		/// From here through CUT_IN_CARD no member has an explicit value, so each counts up from 0
		/// in declaration order (INSTANTIATE_PLAYER 0, INSTANTIATE_FX 3, CUT_IN_CARD 91). Inserting
		/// or reordering a line in this run renumbers every later member, and any stored or
		/// compared integer would then name another behaviour. Appending after CUT_IN_CARD, or
		/// giving the new member an explicit value, leaves the existing numbers unchanged.
		/// </summary>
		INSTANTIATE_PLAYER,
		INSTANTIATE_ENEMY,
		INSTANTIATE_OBJECT,
        INSTANTIATE_FX,
        BACKGROUND,
        FADEIN,
        WAIT,
        STOP,
        AUDIO,
        TALK,
        CHARASHAKE,
        CAMERASHAKE,
        ANIMATE,
        MOVE,
        ROTATEL,
        FLIP,
        BATTLE,
        TERMINATE,
        TAPWAIT,
        BACKGROUND_SCROLL_START,
        BACKGROUND_SCROLL_STOP,
        CHARAFADE,
        ANTEN,
        ANTEN_NOBEHAVIOR,
        MEITEN,
        MEITEN_NOBEHAVIOR,
        ADD_PARTY,
        DEL_PARTY,
        SETPOS,
        HPSPHEAL,
        AUDIO_DEFAULT,
        VOLUME,
        GETITEM,
        END_TO_TITLE,
        OPENING,
        ENDING,
        MAIN_CAMERA_CONTROL,
        BONFIRE,
        PLAY,
        BATTLE_END,
        INSTANTIATE_PTALL,
        RANDOMOBJECT,
        SUBCUTPROB,
        QABUTTON,
        DISPLAY_BDUI,
        TEMP_DISPLAY_BDUI,
        HIDDEN_BDUI,
        BACKGROUND_MASK,
        SHOP,
        EVENT_TIMING,
        EVENT_TRESURE,
        TUTORIAL,
        CREDIT,
        CUTTITLE,
        MAGIC_DELETE,
        MAGIC_UPDATE,
        INSTANTIATE_MAIN,
        DUNGEON,
        PLAYERADD,
        GUILDDOOR,
        SETCAMERA,
        CINEMATIC,
        DUNGEON_RESTART,
        DUNGEON_RESULT,
        MAGIC_ENHANCE,
        /// <summary>
        /// NONE is 65, not 0; a field of this type left at its default holds 0, which is
        /// INSTANTIATE_PLAYER.
        /// </summary>
        NONE,
        STORY,
        TUTORIAL_BOOK,
        OPEN_REST_SCREEN,
        DUNGEON_BACKGROUND,
        LASTBOSS_BEFORE,
        LASTBOSS_AFTER,
        END_CREDIT,
        ADD_CUTID,
        REMOVE_CUTID,
        COMIC_FRAME,
        SAVE,
        OBJECT_SWITCH,
        UNIQUE_ITEM,
        LOST_ITEM,
        LOST_LACRIMA,
        LOST_LANTERN,
        LOST_HP,
        ENCOUNT,
        ENCOUNT_ELETE,
        MAGIC_SINGULAR,
        HP_HEAL,
        OPEN_REST_SALE,
        LOST_MAXHP,
        GET_MAXMP,
        LOST_MAXHP_GET_MAXMP,
        CUT_IN_CARD,
        /// <summary>
        /// The explicit value restarts the count: TUTORIAL_INIT is 1000 and the next three members
        /// are 1001 to 1003, so no member takes 92–999.
        /// </summary>
        TUTORIAL_INIT = 1000,
        TUTORIAL_SPOT_SHOW,
        TUTORIAL_SPOT_HIDE,
        TUTORIAL_TALK,
        /// <summary>
        /// This member stands alone at 1100; the next base, 1200, continues to TUTORIAL_TERMINATE
        /// 1201 and TUTORIAL_TALK_HIDE 1202.
        /// </summary>
        TUTORIAL_BATTLE_ACTION_01 = 1100,
        TUTORIAL_DUNGEON_ACTION_01 = 1200,
        TUTORIAL_TERMINATE,
        TUTORIAL_TALK_HIDE,
        /// <summary>
        /// A further run counts up implicitly from 2000 to TALKBUTTONQA at 2023, and inserting a
        /// line inside it shifts every later member just as in the first run.
        /// </summary>
        SET_SHORTCUT = 2000,
        DIRECT_GUILD,
        CUTIN_TEXT,
        NAMEBOARD,
        NAMEBOARD_AWAY,
        CUTINFO,
        PLAYERADD_DUNGEON,
        SELECT_DUNGEON,
        SELECT_DUNGEON_NOMAL,
        SELECT_DUNGEON_EX,
        SELECT_DUNGEON_QA,
        LOST_HP_SOLO,
        AUTO_SAVE_MESSAGE,
        ANTEN_MAGIC,
        ANTEN_NORMAL,
        ANTEN_SLASH,
        ANTEN_STAB,
        EVENT_BATTLE,
        LOST_HP_MSL,
        LOST_HP_PER,
        LOST_MSL,
        SCROLL_LEFT,
        SCROLL_RIGHT,
        TALKBUTTONQA,
    }

    [Serializable]
    public enum BUTTONPOS
    {
		/// <summary>
		/// Implicit 0–4, so TOP is the default value of a field of this type.
		/// </summary>
		TOP,
		BOTTOM,
		RIGHT,
		LEFT,
		CENTER
	}

	[Serializable]
	public enum ECAMERA_CONTROL
	{
		/// <summary>
		/// PAN_ZOOM is 0 and therefore the default; RESET is 1.
		/// </summary>
		PAN_ZOOM,
		RESET
	}

	[Serializable]
	public enum EADDRES
	{
		/// <summary>
		/// None is 0, so an unset field of this type reads as None rather than Guild or Dungeon.
		/// </summary>
		None,
		Guild,
		Dungeon
	}

	// キャラクタ種別
	[Serializable]
	public enum ECHARATYPE_TEX
    {
		SPRITE,
		PARTICLE,
		IMAGE
	}

	// カメラの位置
	public enum ECAMERAPOS
    {
        /// <summary>
        /// NONE is 0, so CENTER through RIGHT run 1–5 and do not match BUTTONPOS, where TOP is 0
        /// and CENTER is 4; a cast between the two gives a different position.
        /// </summary>
        NONE,
        CENTER,
        TOP,
        BOTTOM,
        LEFT,
        RIGHT,
    }

	// カットシーンID
	[Serializable]
	public enum ECUTID : int
	{
		/// <summary>
		/// Every ID below is set explicitly and grouped by range under the headings that follow.
		/// Any code that tests a group by numeric range depends on these bases staying fixed. NONE
		/// is 0 and so the default.
		/// </summary>
		NONE = 0,
		// :10 開始系
		OPENING_00 = 1000,
		OPENING_01 = 1001,
		OPENING_02 = 1002,
		OPENING_03 = 1003,

		// :10 チャプター1
		CHAPTER_1 = 1010,
		CHAPTER_1_1_FM = 1011,	// ダンジョン開始、終了FM
		CHAPTER_1_2_FM = 1012,	// ダンジョン開始、終了FM
		CHAPTER_1_3_FM = 1013,	// ダンジョン開始、終了FM


		// :10 チャプター２
		CHAPTER_2 = 1020,
		CHAPTER_2_1 = 1021,
		CHAPTER_2_2 = 1022,

		// :10 チャプター３
		CHAPTER_3 = 1030,
		CHAPTER_3_1 = 1031,
		CHAPTER_3_1_FM = 1032,	// ダンジョン開始、終了FM
		CHAPTER_3_2_FM = 1033,	// ダンジョン開始、終了FM
		CHAPTER_3_3_FM = 1034,	// ダンジョン開始、終了FM

		// :10 チャプター４
		CHAPTER_4 = 1040,
		CHAPTER_4_1 = 1041,
		CHAPTER_4_2 = 1042,
		/// <summary>
		/// CHAPTER_4_1_SUB takes 1043 between CHAPTER_4_2 and CHAPTER_4_3, which puts CHAPTER_4_3
		/// at 1044.
		/// </summary>
		CHAPTER_4_1_SUB = 1043,
		CHAPTER_4_3 = 1044,
		// :10 チャプター5
		CHAPTER_5 = 1050,
		// :10 チャプター6
		CHAPTER_6 = 1060,
		// :10 チャプター7
		CHAPTER_7 = 1070,
		// :10 チャプター8
		CHAPTER_8 = 1080,

		// :10 オープニングサブ
		OPENING_02_SUB = 1100,

		// :10 チャプターサブcut
		// chapter1sub
		CHAPTER_1_NATSU_01 = 1101,
		CHAPTER_1_NATSU_02 = 1102,
		CHAPTER_1_NATSU_03 = 1103,
		CHAPTER_1_NATSU_04 = 1104,
		CHAPTER_1_LUCY_01 = 1105,
		CHAPTER_1_LUCY_02 = 1106,
		CHAPTER_1_LUCY_03 = 1107,
		CHAPTER_1_LUCY_04 = 1108,
		CHAPTER_1_GRAY_01 = 1109,
		CHAPTER_1_GRAY_02 = 1110,
		CHAPTER_1_GRAY_03 = 1111,
		CHAPTER_1_GRAY_04 = 1112,
		CHAPTER_1_ERZA_01 = 1113,
		CHAPTER_1_ERZA_02 = 1114,
		CHAPTER_1_ERZA_03 = 1115,
		CHAPTER_1_ERZA_04 = 1116,
		CHAPTER_1_WENDY_01 = 1117,
		CHAPTER_1_WENDY_02 = 1118,
		CHAPTER_1_WENDY_03 = 1119,
		CHAPTER_1_WENDY_04 = 1120,
		
		// chapter2anda3subの分岐1
		CHAPTER_2_SUB_01 = 1121,
		CHAPTER_2_SUB_02 = 1122,
		CHAPTER_2_SUB_03 = 1123,
		CHAPTER_3_SUB_01 = 1124,
		CHAPTER_3_SUB_02 = 1125,
		CHAPTER_3_SUB_03 = 1126,
		CHAPTER_3_SUB_04 = 1127,


        // :10 サブcut
        SUBCUT_BONFIRE = 1400,
        SUBCUT_SOLOCLEAR = 1401,
        SUBCUT_GATE = 1402,
        SUBCUT_AUTHER = 1403,
        SUBCUT_AUTHER_ABYSS = 1404,     // 奈落の塔攻略中の作者イベント
        SUBCUT_TEMA_EVENT = 1405,

        /// <summary>
        /// ENDING is explicit at 1500, and the two members after it take 1501 and 1502 from their
        /// position, so a member inserted after ENDING would shift both.
        /// </summary>
        ENDING = 1500,
        CHAPTER_2_SUB_02_GATE,
		CHAPTER_6_GATE,

		// :10 クリア演出
		CLEAR_FLG_S00 = 1590,
		CLEAR_FLG_M00 = 1591,
        CLEAR_FLG_S01 = 1600,
        CLEAR_FLG_S02 = 1601,
        CLEAR_FLG_S03 = 1602,
        CLEAR_FLG_S04 = 1603,
        CLEAR_FLG_S05 = 1604,
        // :10 難易度normalクリア演出（旧ギルド）
        CLEAR_FLG_G00 = 1620,
        CLEAR_FLG_G01 = 1621,
        CLEAR_FLG_G02 = 1622,
        CLEAR_FLG_G03 = 1623,
        CLEAR_FLG_G04 = 1624,
        CLEAR_FLG_G05 = 1625,
        // :10 難易度Extraクリア演出（旧闘技場）
        CLEAR_FLG_M01 = 1650,
        CLEAR_FLG_M02 = 1651,
        CLEAR_FLG_M03 = 1652,
        CLEAR_FLG_M04 = 1653,
        CLEAR_FLG_M05 = 1654,
        // :10 結晶評価演出
        CLEAR_FLG_A00 = 1670,
        CLEAR_FLG_A01 = 1671,
        CLEAR_FLG_A02 = 1672,
        CLEAR_FLG_A03 = 1673,
        CLEAR_FLG_A04 = 1674,
        CLEAR_FLG_A05 = 1675,
        // :10 結晶排出演出
        CLEAR_FLG_B00 = 1680,
        CLEAR_FLG_B01 = 1681,
        CLEAR_FLG_B02 = 1682,
        CLEAR_FLG_B03 = 1683,
        CLEAR_FLG_B04 = 1684,
        CLEAR_FLG_B05 = 1685,

        // :10 ギルド系
        BORNFIRE = 2000,
        SHOP = 2001,  //ギルド内ショップイベント
        LACRIMA_CRUSH = 2002, //リーズ濃縮小部屋
        LACRIMA_CRUSH_RESULT_S = 2003,//リーズ濃縮小小部屋演出
        LACRIMA_CRUSH_RESULT_M = 2004,//リーズ濃縮小中部屋演出
        LACRIMA_CRUSH_RESULT_L = 2005,//リーズ濃縮小大部屋演出
        LACRIMA_CRUSH_RESULT_XL = 2006,//リーズ濃縮小特大部屋演出

        // :10 タイトル系
        TITLECUT = 3000,

        // :10 イベント系
        //　迷宮ラビ
        LABI_00 = 4000,
        LABI_01 = 4001,
        LABI_02 = 4002,
        LABI_03 = 4003,
        LABI_04 = 4004,
        LABI_05 = 4005,

        // :10 ユニークアイテム
        UNIQUE_ITEM = 4100,

        // :10 共通イベント
        EVENT_LABI_SLIP = 4101,
        EVENT_HAPPY_SLIP = 4102,
        EVENT_CHARA_SLIP = 4103,
        EVENT_LABI_SLIP_LUCKY = 4104,
        EVENT_HAPPY_SLIP_LUCKY = 4105,
        EVENT_CHARA_SLIP_LUCKY = 4106,
        EVENT_SLIP_UNLUCKY = 4107,
        EVENT_BOX_CARD_REPLACE = 4108,
        EVENT_BOX_00 = 4109,

        // :10 箱系
        EVENT_BOX_CARD = 4500,
		EVENT_BOX_01 = 4501,
		EVENT_BOX_02 = 4502,
		EVENT_BOX_03 = 4503,

		EVENT_JAR = 4504,
		EVENT_JAR_01 = 4505,
		EVENT_JAR_02 = 4506,
		EVENT_JAR_03 = 4507,

		EVENT_LACRIMA = 4508,
		EVENT_LACRIMA_01 = 4509,
		EVENT_LACRIMA_02 = 4510,
		EVENT_LACRIMA_03 = 4511,

		EVENT_STONE = 4512,
		EVENT_STONE_01 = 4513,
		EVENT_STONE_02 = 4514,
		EVENT_STONE_03 = 4515,

		EVENT_LAKE = 4516,
		EVENT_LAKE_01 = 4517,
		EVENT_LAKE_02 = 4518,
		EVENT_LAKE_03 = 4519,

		EVENT_MONSTER = 4520,
		EVENT_MONSTER_01 = 4521,
		EVENT_MONSTER_02 = 4522,
		EVENT_MONSTER_03 = 4523,

		/// <summary>
		/// Seventeen names follow, each with three consecutive members _01 to _03, filling 4524 to
		/// 4574 with no gap. A name's first member is 4524 plus three times its zero-based position
		/// in the list, so the seventh name starts at 4524 + 18 = 4542.
		/// </summary>
		EVENT_INCOMING_Sting_Rogue_01 = 4524,
		EVENT_INCOMING_Sting_Rogue_02 = 4525,
		EVENT_INCOMING_Sting_Rogue_03 = 4526,
		EVENT_INCOMING_Gildarts_01 = 4527,
		EVENT_INCOMING_Gildarts_02 = 4528,
		EVENT_INCOMING_Gildarts_03 = 4529,
		EVENT_INCOMING_Ichiya_01 = 4530,
		EVENT_INCOMING_Ichiya_02 = 4531,
		EVENT_INCOMING_Ichiya_03 = 4532,
		EVENT_INCOMING_Jubia_01 = 4533,
		EVENT_INCOMING_Jubia_02 = 4534,
		EVENT_INCOMING_Jubia_03 = 4535,
		EVENT_INCOMING_Laxus_01 = 4536,
		EVENT_INCOMING_Laxus_02 = 4537,
		EVENT_INCOMING_Laxus_03 = 4538,
		EVENT_INCOMING_Gajil_01 = 4539,
		EVENT_INCOMING_Gajil_02 = 4540,
		EVENT_INCOMING_Gajil_03 = 4541,
		EVENT_INCOMING_Mirajane_01 = 4542,
		EVENT_INCOMING_Mirajane_02 = 4543,
		EVENT_INCOMING_Mirajane_03 = 4544,
		EVENT_INCOMING_Yukino_01 = 4545,
		EVENT_INCOMING_Yukino_02 = 4546,
		EVENT_INCOMING_Yukino_03 = 4547,
		EVENT_INCOMING_Gerald_01 = 4548,
		EVENT_INCOMING_Gerald_02 = 4549,
		EVENT_INCOMING_Gerald_03 = 4550,
		EVENT_INCOMING_Kagura_01 = 4551,
		EVENT_INCOMING_Kagura_02 = 4552,
		EVENT_INCOMING_Kagura_03 = 4553,
		EVENT_INCOMING_ENatsu_01 = 4554,
		EVENT_INCOMING_ENatsu_02 = 4555,
		EVENT_INCOMING_ENatsu_03 = 4556,
		EVENT_INCOMING_Sherria_01 = 4557,
		EVENT_INCOMING_Sherria_02 = 4558,
		EVENT_INCOMING_Sherria_03 = 4559,
		EVENT_INCOMING_Sting_01 = 4560,
		EVENT_INCOMING_Sting_02 = 4561,
		EVENT_INCOMING_Sting_03 = 4562,
		EVENT_INCOMING_Rogue_01 = 4563,
		EVENT_INCOMING_Rogue_02 = 4564,
		EVENT_INCOMING_Rogue_03 = 4565,
		EVENT_INCOMING_Cana_01 = 4566,
		EVENT_INCOMING_Cana_02 = 4567,
		EVENT_INCOMING_Cana_03 = 4568,
		EVENT_INCOMING_Levy_01 = 4569,
		EVENT_INCOMING_Levy_02 = 4570,
		EVENT_INCOMING_Levy_03 = 4571,
        EVENT_INCOMING_Mest_01 = 4572,
        EVENT_INCOMING_Mest_02 = 4573,
        EVENT_INCOMING_Mest_03 = 4574,

        /// <summary>
        /// Values 4700–4714 run in declaration order, but both _TAKE_03 members (4706, 4707) come
        /// after the fish block, so neither group's variants form one unbroken run.
        /// </summary>
        EVENT_HUGELACRIMA = 4700,
		EVENT_HUGELACRIMA_TAKE_01 = 4701,
		EVENT_HUGELACRIMA_TAKE_02 = 4702,

		EVENT_STRANGE_FISH = 4703,
		EVENT_STRANGE_FISH_TAKE_01 = 4704,
		EVENT_STRANGE_FISH_TAKE_02 = 4705,

		EVENT_HUGELACRIMA_TAKE_03 = 4706,
		EVENT_STRANGE_FISH_TAKE_03 = 4707,

		EVENT_GOLD_LACRIMA = 4708,
		EVENT_RAINBOW_LACRIMA = 4709,

		EVENT_DARK_LACRIMA = 4710,
		EVENT_DARK_LACRIMA_01 = 4711,
		EVENT_DARK_LACRIMA_02 = 4712,

		EVENT_BOX_ITEM = 4713,
		EVENT_BOX_AMULET = 4714,

		// :10 経験者ダンジョン
		EVENT_INCOMING_Gildarts_04 = 4800,
		EVENT_INCOMING_Ichiya_04 = 4801,
		EVENT_INCOMING_Jubia_04 = 4802,
		EVENT_INCOMING_Laxus_04 = 4803,
		EVENT_INCOMING_Gajil_04 = 4804,
		EVENT_INCOMING_Mirajane_04 = 4805,
		EVENT_INCOMING_Yukino_04 = 4806,
		EVENT_INCOMING_Gerald_04 = 4807,
		EVENT_INCOMING_Kagura_04 = 4808,
		EVENT_INCOMING_ENatsu_04 = 4809,
		EVENT_INCOMING_Sting_04 = 4810,
		EVENT_INCOMING_Rogue_04 = 4811,
		EVENT_INCOMING_Sherria_04 = 4812,
		EVENT_INCOMING_Hibiki_01 = 4813,
		EVENT_INCOMING_Eve_01 = 4814,
		EVENT_INCOMING_Jura_01 = 4815,
		EVENT_INCOMING_Lyon_01 = 4816,
		EVENT_INCOMING_Cobra_01 = 4817,
		EVENT_INCOMING_Merdy_01 = 4818,
		EVENT_INCOMING_Risely_01 = 4819,
		EVENT_INCOMING_Milliana_01 = 4820,
		EVENT_INCOMING_Elfman_01 = 4821,
		EVENT_INCOMING_Lissana_01 = 4822,
		EVENT_INCOMING_Haru_01 = 4823,

		// :10 QAダンジョン
		EVENT_INCOMING_QA_01 = 4850,
		EVENT_INCOMING_QA_02 = 4851,
		EVENT_INCOMING_QA_03 = 4852,
		EVENT_INCOMING_QA_04 = 4853,
		EVENT_INCOMING_QA_05 = 4854,
		EVENT_INCOMING_QA_06 = 4855,
		EVENT_INCOMING_QA_07 = 4856,
		EVENT_INCOMING_QA_08 = 4857,
		EVENT_INCOMING_QA_09 = 4858,
		EVENT_INCOMING_QA_10 = 4859,
		EVENT_INCOMING_QA_11 = 4860,
		EVENT_INCOMING_QA_12 = 4861,
		EVENT_INCOMING_QA_13 = 4862,
		EVENT_INCOMING_QA_14 = 4863,
		EVENT_INCOMING_QA_15 = 4864,
		EVENT_INCOMING_QA_16 = 4865,
		EVENT_INCOMING_QA_17 = 4866,
		EVENT_INCOMING_QA_18 = 4867,
		EVENT_INCOMING_QA_19 = 4868,
		EVENT_INCOMING_QA_20 = 4869,
		EVENT_INCOMING_BATTLE = 4889,
		EVENT_INCOMING_ESCAPE = 4890,

		// FT訓練所
		EVENT_INCOMING_FT_01 = 4900,
		EVENT_INCOMING_FT_02 = 4901,
		EVENT_INCOMING_FT_02_01 = 4902,
		EVENT_INCOMING_FT_02_02 = 4903,
		EVENT_INCOMING_FT_03 = 4904,
		EVENT_INCOMING_FT_03_01 = 4905,
		EVENT_INCOMING_FT_03_02 = 4906,
		EVENT_INCOMING_FT_04 = 4907,
		EVENT_INCOMING_FT_05 = 4908,

		// SS訓練所
		EVENT_INCOMING_ST_01 = 4910,
		EVENT_INCOMING_ST_02 = 4911,
		EVENT_INCOMING_ST_02_01 = 4912,
		EVENT_INCOMING_ST_02_02 = 4913,
		EVENT_INCOMING_ST_03 = 4914,
		EVENT_INCOMING_ST_03_01 = 4915,
		EVENT_INCOMING_ST_03_02 = 4916,
		EVENT_INCOMING_ST_04 = 4917,
		EVENT_INCOMING_ST_05 = 4918,

		// BP訓練所
		EVENT_INCOMING_BP_01 = 4920,
		EVENT_INCOMING_BP_02 = 4921,
		EVENT_INCOMING_BP_02_01 = 4922,
		EVENT_INCOMING_BP_02_02 = 4923,
		EVENT_INCOMING_BP_03 = 4924,
		EVENT_INCOMING_BP_03_01 = 4925,
		EVENT_INCOMING_BP_03_02 = 4926,
		EVENT_INCOMING_BP_04 = 4927,
		EVENT_INCOMING_BP_05 = 4928,

		// RS訓練所
		EVENT_INCOMING_RS_01 = 4930,
		EVENT_INCOMING_RS_02 = 4931,
		EVENT_INCOMING_RS_02_01 = 4932,
		EVENT_INCOMING_RS_02_02 = 4933,
		EVENT_INCOMING_RS_03 = 4934,
		EVENT_INCOMING_RS_03_01 = 4935,
		EVENT_INCOMING_RS_03_02 = 4936,
		EVENT_INCOMING_RS_04 = 4937,
		EVENT_INCOMING_RS_05 = 4938,

		// CS訓練所
		EVENT_INCOMING_CS_01 = 4940,
		EVENT_INCOMING_CS_02 = 4941,
		EVENT_INCOMING_CS_02_01 = 4942,
		EVENT_INCOMING_CS_02_02 = 4943,
		EVENT_INCOMING_CS_03 = 4944,
		EVENT_INCOMING_CS_03_01 = 4945,
		EVENT_INCOMING_CS_03_02 = 4946,
		EVENT_INCOMING_CS_04 = 4947,
		EVENT_INCOMING_CS_05 = 4948,

		// MH訓練所
		EVENT_INCOMING_MH_01 = 4950,
		EVENT_INCOMING_MH_02 = 4951,
		EVENT_INCOMING_MH_02_01 = 4952,
		EVENT_INCOMING_MH_02_02 = 4953,
		EVENT_INCOMING_MH_03 = 4954,
		EVENT_INCOMING_MH_03_01 = 4955,
		EVENT_INCOMING_MH_03_02 = 4956,
		EVENT_INCOMING_MH_04 = 4957,
		EVENT_INCOMING_MH_05 = 4958,

		// その他
		BACKGROUND_OBJ_01 = 4980,

		EVENT_TERMINATE = 4990,

		// :10 酒場系
		TEST_DUMMY_A = 5000,    
        TEST_DUMMY_B = 5001,    
        TEST_DUMMY_C = 5002,    
        TEST_DUMMY_D = 5003,

        GUILD_FAIRYTAIL = 5004,

        TEST_DUMMY_F = 5005,    
        TEST_DUMMY_G = 5006,
        TEST_DUMMY_H = 5007,
        TEST_DUMMY_I = 5008,    
        TEST_DUMMY_J = 5009,    
        TEST_DUMMY_K = 5010,    
        TEST_DUMMY_L = 5011,    
        TEST_DUMMY_M = 5012,    
        TEST_DUMMY_N = 5013,    
        TEST_DUMMY_O = 5014,    
        TEST_DUMMY_P = 5015,    
        TEST_DUMMY_Q = 5016,    
        TEST_DUMMY_R = 5017,

		TUTORIAL_00 = 5018, 
		TUTORIAL_01 = 5019, 
		TUTORIAL_02 = 5020, 
		TUTORIAL_03 = 5021, 
		TUTORIAL_04 = 5022, 
		TUTORIAL_05 = 5023, 
		TUTORIAL_06 = 5024,
		TUTORIAL_07 = 5025, 
		TUTORIAL_08 = 5026, 
		TUTORIAL_09 = 5027, 
		TUTORIAL_10 = 5028,
		TUTORIAL_11 = 5029,
		TUTORIAL_12 = 5030, 
		TUTORIAL_13 = 5031,
		TUTORIAL_14 = 5032,

        /// <summary>
        /// These IDs (6000–6001, then 7000–7003) are separate from TUTORIAL_00–14 above and from
        /// TUTORIAL at the end of the enum.
        /// </summary>
        TUTORIAL_OK = 6000,
        TUTORIAL_CANCEL = 6001,

        TUTORIAL_FM = 7000,
        TUTORIAL_END_01 = 7001,
        TUTORIAL_END_02 = 7002,
        TUTORIAL_END_02_SET = 7003,

        /// <summary>
        /// The numbers run SUCCESS_MAX 8000, SUCCESS 8001, FAILURE 8002, FAILURE_MAX 8003 and LUCKY
        /// 8004, so comparing values does not rank these outcomes.
        /// </summary>
        EVENT_SUCCESS_MAX = 8000,
        EVENT_SUCCESS = 8001,
        EVENT_FAILURE = 8002,
        EVENT_FAILURE_MAX = 8003,
        EVENT_LUCKY = 8004,

        /// <summary>
        /// The hundreds digit picks the group (8500 solo 01, 8600 solo 02, 8700 team 01, 8800 team
        /// 02) and the last digit the letter (A 0, B 1, C 2), so SELECT_INCOMING_TEAM_01_B is 8701.
        /// </summary>
        SELECT_INCOMING_SOLO_01_A = 8500,
        SELECT_INCOMING_SOLO_01_B = 8501,
        SELECT_INCOMING_SOLO_01_C = 8502,
        SELECT_INCOMING_SOLO_02_A = 8600,
        SELECT_INCOMING_SOLO_02_B = 8601,
        SELECT_INCOMING_SOLO_02_C = 8602,
        SELECT_INCOMING_TEAM_01_A = 8700,
        SELECT_INCOMING_TEAM_01_B = 8701,
        SELECT_INCOMING_TEAM_01_C = 8702,
        SELECT_INCOMING_TEAM_02_A = 8800,
        SELECT_INCOMING_TEAM_02_B = 8801,
        SELECT_INCOMING_TEAM_02_C = 8802,


        SELECT_OK_SKIL = 9000,
        SELECT_OK_ENCHANT = 9001,
        SELECT_OK_DELETE = 9002,
        SELECT_OK_CARD = 9003,
        SELECT_OK_AMULET = 9004,
        SELECT_OK_ITEM = 9005,
        SELECT_OK_HEAL = 9006,
        SELECT_OK_LANTERN = 9007,
        SELECT_OK_LACRIMA = 9008,
        SELECT_OK_ENCHANT_COMMON = 9009,
        SELECT_OK_ENCHANT_RARITY = 9010,
        SELECT_OK_ENCHANT_SUPERRARE = 9011,
        SELECT_OK_ENCHANT_ATTACK = 9012,
        SELECT_OK_ENCHANT_DEFFENCE = 9013,
        SELECT_OK_ENCHANT_SUPPORT = 9014,

        /// <summary>
        /// 10000–10009 are consecutive; a number inside a name, such as the 40 in
        /// SELECT_NG_HP_LOST_40, is unrelated to its value of 10006.
        /// </summary>
        SELECT_NG_CARD_COMMON = 10000,
        SELECT_NG_HP_LOST_20 = 10001,
        SELECT_NG_LANTERN_LOST = 10002,
        SELECT_NG_LACRIMA_LOST_30 = 10003,
        SELECT_NG_ITEM_LOST = 10004,
        SELECT_NG_AMULET_LOST = 10005,
        SELECT_NG_HP_LOST_40 = 10006,
        SELECT_NG_LACRIMA_LOST_60 = 10007,
        SELECT_NG_HP_LOST_80 = 10008,
        SELECT_NG_LACRIMA_LOST_90 = 10009,

        // :10 パーティー追加演出
        PT_ADD_CUT = 11000,
        PT_ADD_CUT_SUB = 11001,
        PT_ADD_CUT_OK = 11002,
        PT_ADD_CUT_CANCEL = 11003,
        PT_ADD_CUT_C = 11004,
        PT_ADD_CUT_D = 11005,
        DUNGEON_SELECT = 11006,
        DUNGEON_SELECT_SUB = 11007,
        DUNGEON_SELECT_NOMAL = 11008,
        DUNGEON_SELECT_EX = 11009,
        /// <summary>
        /// TUTORIAL has no value, so it is 11010, one past DUNGEON_SELECT_EX; EBHAVIORTYPE.TUTORIAL
        /// is a different value, 51.
        /// </summary>
        TUTORIAL,
    }


    // 文字表示タイプ
    [Serializable]
    public enum ECUTINTEXT
    {
		/// <summary>
		/// Implicit 0–10 in declaration order, so NORMAL is the default.
		/// </summary>
		NORMAL,
		EXCELLENT,
		SUCCESS,
		AVERAGE,
		POOR,
		ENCOUNT,
		HARDENCOUNT,
		BOSSENCOUNT,
		COMPLETE,
		FLOORMASTER,
		LASTBOSS
	}

	// :10 カットシーンに渡すコスト情報
	[Serializable]
	public enum ECOST : int
	{
		/// <summary>
		/// These values do not match COMDATA.EVALUTYPE, where JEWEL is 35 and LACRIMA 36, so a cast
		/// between the two enums gives a different member.
		/// </summary>
		NONE	= 0,
		JEWEL = 1,
		LANTAN = 2,
		LACRIMA = 3,
		ITEM = 4,
	}

	// カットシーン再生条件
	[Serializable]
	public enum ECUTSECENESCONDITION
	{
		/// <summary>
		/// None is 0, so a field left at its default reads as None.
		/// </summary>
		None,			//特になし
		CURRENTQUEST,	//現在表示クエスト
		CLEARQUEST,		//完了クエスト
		STEP,			//現在完了ステップ
		FLOOR,			//現在完了フロア
	}
}
