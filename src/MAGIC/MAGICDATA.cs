/*
 * Named integer constants for magic (kinds, icons, power-calculation and sub-effect categories,
 * states, rarities), magic selection and cost, quests, rewards, dungeon creation and lots, shops,
 * unique items, tutorials, input shortcuts, terrain, story IDs, status tables and map IDs. The
 * file has no logic: every member is an enum value, taken from its position unless assigned.
 * Members after an assigned value count on from it. Where a type sets NONE = -1, the first real
 * member is 0, and 0 is the type's default value. The using of System lets [Serializable] resolve
 * in every namespace below.
 */
using System;

namespace MAGIC
{
    // 魔法の種別
    public enum EMAGICTYPE
    {
        /// <summary>
        /// Values run from NONE = 0 to SPCHARGE = 7 in declaration order, so NONE is also the
        /// default of an unset field; inserting a member anywhere but the end shifts every later
        /// value.
        /// </summary>
        NONE,
        ATTACK,
        DEFFENSE,
        SUPPORT,
        SPCIAL,
        DEBUFF,
        SPATTAK,
        SPCHARGE,
    }

    /// <summary>
    /// NONE is set to -1 so DMG starts at 0; counting on, HEAL is 1, BUFF is 10 and SPECIAL_ATTACK
    /// is 23. Because default(EMAGICKIND) is 0, an uninitialised field reads as DMG, not NONE.
    /// </summary>
    [Serializable]
    public enum EMAGICKIND
    {
        NONE = -1,   //なし
        DMG,        //ダメージ
        HEAL,       //HP回復
        HEAL_MP,        //MP回復
        RESURRECTION,       //戦闘不能状態回復
        BLOCK,      //防御　* 例、フォースガード
        TEXT_ONLY,           //バフとデバフのテキスト表示
        GIMMICK,            //特に使わない
        DMG_INJURY, //ダメージと呪い
        ATTACK_MEGAING,
        BLOW,
        BUFF,
        DEBUFF,
        DODGE,
        FIELD_EFFECT_FOR_ALL_CHARA,
        FIELD_EFFECT_FOR_ENEMY,
        FIELD_EFFECT_FOR_PLAYER,
        HIT,
        MP_RECORVER_FOR_ALL_CHARA,
        MP_RECORVER_FOR_ENEMY,
        MP_RECORVER_FOR_PLAYER,
        PHYSICAL,
        RECORVER,
        SPECIAL,
        SPECIAL_ATTACK,
    }

    /// <summary>
    /// No NONE member exists, so the default is PUNCH (0). The digit in a name is not its value:
    /// SOULBIT1 is 15, UNION1 is 29 and USE_TOOL4, the last of the 61 members, is 60.
    /// </summary>
    [Serializable]
    public enum EMAGICTYPEICON
    {
        PUNCH,
        KICK,
        SLASH,
        THRUST,
        STRIKE,
        SHOOT1,
        SHOOT2,
        TECKIT1,
        TECKIT2,
        PSYSTON,
        PSYGEM,
        ARMOR1,
        ARMOR2,
        ACCE1,
        ACCE2,
        SOULBIT1,
        SOULBIT2,
        SOULBIT3,
        SOULBIT4,
        SOULBIT5,
        SOULFUL1,
        SOULFUL2,
        SOULFUL3,
        SOULFUL4,
        SOULFUL5,
        SOULFUL6,
        SOULFUL7,
        SOULFUL8,
        SOULFUL9,
        UNION1,
        UNION2,
        UNION3,
        UNION4,
        UNION5,
        UNION6,
        UNION7,
        UNION8,
        UNION9,
        UTSUWA,
        USE_POTION1,
        USE_POTION2,
        USE_POTION3,
        USE_POTION4,
        USE_FOOD1,
        USE_FOOD2,
        USE_FOOD3,
        USE_FOOD4,
        USE_FOOD5,
        USE_FOOD6,
        USE_DRINK1,
        USE_DRINK2,
        USE_DRINK3,
        USE_DRINK4,
        USE_MEDIC1,
        USE_MEDIC2,
        USE_MEDIC3,
        USE_MEDIC4,
        USE_TOOL1,
        USE_TOOL2,
        USE_TOOL3,
        USE_TOOL4,
    }



    // 威力計算分類
    [Serializable]
    public enum EMAGIC_POWER_CALC_KIND
    {
        /// <summary>
        /// As with EMAGICKIND, NONE is -1 and TURN_PROGRESS_EFFECT is 0, so a zeroed field means
        /// TURN_PROGRESS_EFFECT; DAMAGE, the last member, is 11.
        /// </summary>
        NONE = -1,
        TURN_PROGRESS_EFFECT,
        DAMAGE_BY_BLOCK_VALUE,
        DAMAGE_BY_MP_VALUE,
        FIRST_HIT_BONUS,
        LAST_HIT_BONUS ,
        SELECTION_ORDER_BONUS ,
        POWER,
        DAMAGE_BY_BLOCK_VALUE_HARF,
        POWER_BY_ELEMENT_COUNT,
        POWER_BY_ELEMENT_COUNT_DECK,
        POWER_BY_CARD_COUNT_DECK,
        DAMAGE,
    }


    /// <summary>
    /// NONE is -1, so ANTI takes 0 and is the default of an unset field; counting on, DRAIN is 18
    /// and TARGET_DEBUFF is 25.
    /// </summary>
    [System.Serializable]
    public enum EMAGIC_SUB_KIND
    {
        NONE = -1,
        ANTI,     //無効
        BUFF,    // バフ
        DEBUFF,  // デバフ
        DEBUFF_CLEAR,  // デバフクリア
        BLOCK_BREAK,    //ブロック破壊
        SELF_HARM,   //自傷
        ADD_CARDS_TO_DECK_TOP,
        BLOCK_BREAK_TARAGET,    //追撃ブロック破壊
        CMD_FIELD_MAGIC,
        MAGIC_COPY,        //魔法をコピー
        SELF_BUFF,        //自分限定バフ
        ADD_CARDS_TO_DECK_TOP_RAND,
        PROVOKE,
        BUFF_CLEAR,
        STEAL_MAGIC,        //魔法を奪う
        STEAL_ITEM,        //アイテムを奪う
        REINFORCEMENTS,    //クエスト中にPTメンバーを呼び出す
        FORCE_BD_CLEAR,    //フォースブロックを破壊する
        DRAIN,
        DEBUFF_CLEAR_POISON,
        ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT,
        ENEMY_BUFF,
        ENEMY_BUFF_INDIVIDUAL,
        ENEMY_DEBUFF,
        TARGET_BUFF,
        TARGET_DEBUFF,
    }
    //特殊条件
    public enum ESPCONDITIONTYPE
    {
        /// <summary>
        /// NONE is 0 here, unlike the -1 enums above, so a zeroed value already means no condition.
        /// </summary>
        NONE,
        MAGICID,
        EMAGICTYPE,
        NEXT_CARD_ONLY,
        NOT_ADAPTED_TO_ALL,
        MAIN_KIND,
    }
    //特殊ステータス
    public enum ESPSTATUS
    {
        /// <summary>
        /// No NONE member: ATK is 0 and the default, and OTD is 4.
        /// </summary>
        ATK,
        DEF,
        SPD,
        LUC,
        OTD,
    }

    // 状態異常
    public enum ESTATE
    {
        /// <summary>
        /// CLEAR is 0, so a zeroed state reads as normal; PSYBURST is 6.
        /// </summary>
        CLEAR,   //通常
        POISON,  //毒
        PARALYZE,    // 麻痺
        SLIP,    // 滑り
        SOULFUL, //ソウルフル
        HUNGER, // 空腹
        PSYBURST, // サイバースト
    }

    // 威力の倍率
    [Serializable]
    public enum ESINGULAR
    {
        /// <summary>
        /// NONE is 0 and RISK_TURN, the last, is 21; each name's integer comes from its position,
        /// so adding members at the end keeps existing values unchanged.
        /// </summary>
        NONE,
        GAIN,
        MP,
        POWER,
        FIRST_HIT_BONUS,
        LAST_HIT_BONUS,
        BUFF_TURN,
        DEBUFF_TURN,
        BUFF_VALUE,
        DEBUFF_VALUE,
        CRITICAL,
        DEBUFF_PROB,
        BUFF_BLOCK,
        BUFF_DODGE,
        BUFF_HEAL,
        EX_ACTION_NORMAL,
        EX_ACTION_BLOCK,
        EX_ACTION_MAGIC,
        EX_ACTION_MAGE,
        BLOOD_TURN,
        BUFF_PROB,
        RISK_TURN,
    }



    // レアリティ
    public enum ERARITY
    {
        /// <summary>
        /// Values rise with rank, COMMON 0 to LEGEND 4, so comparing the integers orders rarities
        /// and the default is COMMON.
        /// </summary>
        COMMON, // ミラクル
        RARE, // レア
        SUPERRARE, // 超レア
        ULTRARARE, // 極レア
        LEGEND,
    }
}

    namespace MAGICSELECT
    {

        /// <summary>
        /// MAGICSELECT and every namespace after it are top-level, not nested in MAGIC, because the
        /// MAGIC block closes above; their types are reached as MAGICSELECT.ECOSTTYPE and so on.
        /// Each of the three enums here has NONE = 0.
        /// </summary>
        public enum ESELECTMAGICMODE
        {
            NONE,
            ADD,
            DEL,
            UPDATE,
            ENHANCE,
            SINGULA,
        }
        public enum ESELECTMAGICMODE_SUB
        {
            NONE,
            RARITY,
            CARDTYPE,
        }

        [Serializable]
        public enum ECOSTTYPE
        {
            NONE,
            LACRIMA,
            JWALE
        }
    }// namespace MAGICSELECT

    namespace QUEST
    {
        // クエストの形式
        [Serializable]
        public enum ECONDITIONTYPE
        {
            /// <summary>
            /// NONE is 0 and the default; F2 is 5.
            /// </summary>
            NONE,
            SOLO,
            MULTI,
            KEYQUIEST,
            KEYCUT,
            F2,
        }
        // クエストの中のクエストのランク
        [Serializable]
        public enum EQUESTRANK
        {
            /// <summary>
            /// D is 0 and S is 4, so a higher integer means a higher rank and the default is D.
            /// </summary>
            D,
            C,
            B,
            A,
            S,
        }

        
        // クエスト
        [Serializable]
        public enum EQUESTID
        {
            /// <summary>
            /// Assigned values split IDs into bands: QS_LABYRINTH 10, QS_GATE 50, QS_DEEP_LABYRINTH
            /// 103, QS_ABYSS 110; the last three count on from QS_ABYSS, so QS_OTHER is 111,
            /// QS_TUTORIAL 112 and QS_BOSSRUSH 113.
            /// </summary>
            QS_NONE,
            QS_Q000,
            QS_LABYRINTH = 10,
            QS_GATE = 50,
            QS_DEEP_LABYRINTH = 103,
            QS_ABYSS = 110,
            QS_OTHER,
            QS_TUTORIAL,
            QS_BOSSRUSH
        }

        // クエストの種別
        [Serializable]
        public enum EQUESTTYPE
        {
            /// <summary>
            /// NONE is 0 and the default; VERSUS is 12.
            /// </summary>
            NONE,
            SOLO,
            MULTI,
            MUGEN,
            FRIEND,
            IRREGULAR,
            MULTI_LOCAL_CLEAN,
            MULTI_LOCAL_INFINITE,
            SUB,
            TALK,
            TEAM,
            TUTORIAL,
            VERSUS,
        }

        // 報酬の種類
        [Serializable]
        public enum EREWARDTYPE
        {
            /// <summary>
            /// NONE is 0 and the default; ABILITY is 11.
            /// </summary>
            NONE,
            JEWEL,
            ITEM,
            LACRIMA,
            AMULET,
            MAGIC,
            CHARA,
            OTHER,
            LANTAN,
            STATUS,
            SKILL,
            ABILITY,
        }

        [Serializable]
        public enum EDIRECTION
        {
            /// <summary>
            /// UP is 0 and the default; DOWN is 1.
            /// </summary>
            UP,     //上層
            DOWN    //下層
        }

        // ダンジョンのチャレンジする際のタイプ
        public enum EDungeonCreateType
        {
            /// <summary>
            /// NONE is not first: it sits at 14, after MUGEN_QUEST (13), so
            /// default(EDungeonCreateType) is CreateRandamall (0), not NONE.
            /// </summary>
            CreateRandamall,        // すべてランダム生成
            CreateNeeded,            // 現在未使用
            LoadingMap,                // 新規で挑む場合
            LoadingMapSolo,            // ソロプレイO
            LoadingMapFree,            // フリープレイ
            LoadingMapTeamNeeded,    // ソロプレイN
            LoadingMapFreeNeeded,    // フリープレイN
            DIVE_TUTORIAL,
            DUNGEON_TYPE_FIELD,
            DUNGEON_TYPE_LOAD,
            DUNGEON_TYPE_RAID,
            DUNGEON_TYPE_STORYNORMAL,
            DUNGEON_TYPE_STORYWORLDBOSS,
            MUGEN_QUEST,
            NONE,
            QUEST_MAP_TYPE_1,
            QUEST_MAP_TYPE_2,
            QUEST_MAP_TYPE_3,
        }

        // 当たりの種類
        [Serializable]
        public enum ELOT
        {
            /// <summary>
            /// MIN3 is declared last and so gets 6, above MAX2 (5); the integers therefore do not
            /// follow the MIN, MID, MAX grouping of the names.
            /// </summary>
            NONE,
            MIN1,
            MIN2,
            MID,
            MAX1,
            MAX2,
            MIN3,
        }

        public enum ELantanShortageEffectType
        {
            /// <summary>
            /// Hp is 0 and the default; CATCH_FALSE is 3.
            /// </summary>
            Hp,
            Mp,
            AVOID,
            CATCH_FALSE,
        }
    }// namespace QUEST

    namespace SHOP
    {
        //ショップテーブルのID
        [Serializable]
        public enum ESHOPTABLEID
        {
            /// <summary>
            /// SOLO_01 to SOLO_03 take 0 to 2, MULTI_01 to MULTI_04 take 3 to 6 and ABYSS_00 is 7,
            /// so a name's suffix does not give its value.
            /// </summary>
            SOLO_01,
            SOLO_02,
            SOLO_03,
            MULTI_01,
            MULTI_02,
            MULTI_03,
            MULTI_04,
            ABYSS_00
        }
    }//SHOP

    namespace UNIQUE
    {
        public enum EUNIQUITEMID
        {
            /// <summary>
            /// Ten IDs in lettered pairs, N_1 at 0 through W_2 at 9; for example E_1 is 6 and E_2
            /// is 7.
            /// </summary>
            N_1,
            N_2,
            L_1,
            L_2,
            G_1,
            G_2,
            E_1,
            E_2,
            W_1,
            W_2,
        }

    }//UNIQUE

    namespace TUT
    {
        /// <summary>
        /// Assigned values open a band per area: guild IDs 1 to 10 after TR_NONE at 0, dungeon from
        /// 100, system at 150, battle from 200 (TR_BATTLE_008 is 207), quest from 300.
        /// </summary>
        public enum TUTORIALID
        {
            //ギルド用
            TR_NONE,
            TR_GUILD_001,
            TR_GUILD_002,
            TR_GUILD_003,
            TR_GUILD_004,
            TR_GUILD_005,
            TR_GUILD_006,
            TR_GUILD_007,
            TR_GUILD_008,
            TR_GUILD_009,
            TR_GUILD_010,
            //ダンジョン用
            TR_DUNGEON_001 = 100,
            TR_DUNGEON_002,
            TR_DUNGEON_003,
            TR_DUNGEON_004,
            TR_DUNGEON_005,
            TR_DUNGEON_006,
            /// <summary>
            /// TR_DUNGEON_006_01 takes 106, so TR_DUNGEON_007 through TR_DUNGEON_012 are 107 to
            /// 112.
            /// </summary>
            TR_DUNGEON_006_01,
            TR_DUNGEON_007,
            TR_DUNGEON_008,
            TR_DUNGEON_009,
            TR_DUNGEON_010,
            TR_DUNGEON_011,
            TR_DUNGEON_012,
            //システム用
            TR_SYSTEM_01 = 150,
            //戦闘用
            TR_BATTLE_001 = 200,
            TR_BATTLE_002,
            TR_BATTLE_003,
            TR_BATTLE_004,
            TR_BATTLE_005,
            TR_BATTLE_006,
            TR_BATTLE_007,
            TR_BATTLE_008,
            TR_QUEST_001 = 300,
            TR_QUEST_002,
            TR_QUEST_003,
            TR_QUEST_004,
            /// <summary>
            /// TR_QUEST_005_0 is 304, which pushes TR_QUEST_005 to 305 and TR_QUEST_006_1 to 307.
            /// </summary>
            TR_QUEST_005_0,
            TR_QUEST_005,
            TR_QUEST_006,
            TR_QUEST_006_1,
            TR_QUEST_007,
            TR_QUEST_008,
            TR_QUEST_009,
            TR_QUEST_010,
            TR_QUEST_011,
            TR_QUEST_012,
            TR_QUEST_013,

            /// <summary>
            /// TR_QUEST_020 follows TR_QUEST_013 (314) with no assigned value, so it is 315 and
            /// TR_QUEST_025 is 320; the number in these names is not their value.
            /// </summary>
            TR_QUEST_020,
            TR_QUEST_021,
            TR_QUEST_022,
            TR_QUEST_023,
            TR_QUEST_024,
            TR_QUEST_025,
        }
    } //TUT


    namespace SYS
    {
        // 操作のショートカット
        public enum ESHORTCUT
        {
            /// <summary>
            /// No NONE member: EAST is 0 and the default, DPAD is 10.
            /// </summary>
            EAST,
            WEST,
            SOUTH,
            NORTH,
            LB,
            LT,
            RB,
            RT,
            SELECT,
            START,
            DPAD,
        }

        // リロードのコスト
        public enum ERELAODCOST
        {
            /// <summary>
            /// NONE is 0 and the default; HP is 1 and MP is 2.
            /// </summary>
            NONE,
            HP,
            MP
        }
        /// <summary>
        /// NONE is 0 and the default; INT is 6.
        /// </summary>
        public enum EICON
        {
            NONE,
            HP,
            MP,
            ATK,
            DEF,
            SPD,
            INT,
        }

        /// <summary>
        /// NONE is 0 and the default; UNKNOWN is 13.
        /// </summary>
        public enum ECUTINTEXTTIMING
        {
            NONE,
            ENCOUNT,
            ENCOUNT_ELETE,
            ENCOUNT_FLOORMASTER,
            ENCOUNT_BOSS,
            ENCOUNT_LASTBOSS,
            EXCELENT,
            SUCCESS,
            AVERAGE,
            POOR,
            COMPLETE,
            LAST_ONE,
            WAVECOUT,
            UNKNOWN,
        }
    }// namespace SYS

    namespace TE
    {
        /// <summary>
        /// NONE is 0 and the default; CRITICAL is 4.
        /// </summary>
        public enum E_TERRAIN_ID
        {
            NONE,
            ATK,
            DEF,
            POISON,
            CRITICAL,
        }
    }// namespace TE

    namespace SSEQ
    {
        /// <summary>
        /// Bands by assigned value: OP from 100, S100 to S105 at 110 to 115, S200 from 120, S300
        /// from 130, N400 from 140, ED 150 and ED1 151. GATE = 132 and S310 = 133 equal what
        /// counting on would give, so they leave the numbering unchanged.
        /// </summary>
        public enum ESTORYID
        {
            NONE,
            TUTORIAL_LOSE,    //チュートリアル　敗北時
            OP = 100,
            OP_01,
            OP_02,
            S100 = 110,
            S101,
            S102,
            S103,
            S104,
            S105,
            S200 = 120,
            S201,
            S300 = 130,
            S301,
            GATE = 132,
            S310 = 133,
            S311,
            S312,
            N400 = 140,
            N401,
            ED = 150,
            ED1 = 151
        }

        // ストーリーシーケンスの進行を引っ掛ける条件
        public enum ECONDITION_TYPE
        {
            /// <summary>
            /// NONE is 0 and the default; QUEST is 3.
            /// </summary>
            NONE,
            CUTID,      //カットで引っ掛ける
            ALLBOOK,    //カットで引っかけて、全部終わったら
            QUEST       //クエストで引っかける
        }

    }// namespace SSEQ

    namespace STATUSTABLE
    {
        // ステータステーブルID
        [Serializable]
        public enum ESTATUSTABLEID
        {
            /// <summary>
            /// The three-digit prefix of each name matches its value, 0 to 2.
            /// </summary>
            ID000_NATU,
            ID001_LUCY,
            ID002_GRAY
        }
    }

    namespace MAPDATA
    {
        public enum MAPID
        {
            /// <summary>
            /// NONE is -1, so the default 0 is MD_LABYRINTH_01_A. Set 01 maps A to H are 0 to 7,
            /// set 02 A to H are 10 to 17 and set 03 A to E are 20 to 24, leaving 8, 9, 18 and 19
            /// unused; deep maps step by 10 from 100 to 130, EX maps are 150 to 152 and MD_TUTORIAL
            /// is 1000.
            /// </summary>
            NONE = -1,
            MD_LABYRINTH_01_A,
            MD_LABYRINTH_01_B,
            MD_LABYRINTH_01_C,
            MD_LABYRINTH_01_D,
            MD_LABYRINTH_01_E,
            MD_LABYRINTH_01_F,
            MD_LABYRINTH_01_G,
            MD_LABYRINTH_01_H,
            MD_LABYRINTH_02_A = 10,
            MD_LABYRINTH_02_B,
            MD_LABYRINTH_02_C,
            MD_LABYRINTH_02_D,
            MD_LABYRINTH_02_E,
            MD_LABYRINTH_02_F,
            MD_LABYRINTH_02_G,
            MD_LABYRINTH_02_H,
            MD_LABYRINTH_03_A = 20,
            MD_LABYRINTH_03_B,
            MD_LABYRINTH_03_C,
            MD_LABYRINTH_03_D,
            MD_LABYRINTH_03_E,
            MD_DEEP_LABYRINTH_01_A = 100,
            MD_DEEP_LABYRINTH_02_A = 110,
            MD_DEEP_LABYRINTH_03_A = 120,
            MD_DEEP_LABYRINTH_04_A = 130,
            MD_LABYRINTH_EX01 = 150,
            MD_LABYRINTH_EX02 = 151,
            MD_LABYRINTH_EX03 = 152,
            MD_TUTORIAL = 1000
        }
    }//MAPDATA
