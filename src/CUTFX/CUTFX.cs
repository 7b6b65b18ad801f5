/*
 * Identifier lists for visual effects and scene objects. EFXID numbers every effect implicitly
 * from NONE at 0 to TERRAIN_POISON_ROOM at 80, so list order alone fixes each value. EOBJID mixes
 * implicit runs with explicit starts at 100, 200, 250, 300, 400, 500 and 600, which gives each
 * family its own band. A member's value is its band start plus its position in the run.
 */
using System;

namespace CUTFX
{
    [Serializable]
    public enum EFXID
    {
        /// <summary>
        /// NONE is 0, so a default EFXID means no effect.
        /// </summary>
        NONE = 0,
        ICE,
        FIRE,
        LACRIMA_S,
        LACRIMA_M,
        LACRIMA_L,
        LACRIMA_XL,
        ROAR_A,
        ROAR_B,
        ROAR_C,

        BANISH_A,
        BANISH_B,
        BANISH_C,

        SMOKE_S,
        SMOKE_M,
        SMOKE_L,

        GATE_OPEN,
        GATE_WARP,
        GATE_CLOSE,

        LANTERN_LIGHTNING,

        EXPLOSION_S,
        EXPLOSION_M,
        EXPLOSION_L,

        LAST_BOSS_BG,

        OP_LANTERN_LIGHT,

        DEBUFF,

        /// <summary>
        /// Outcome effects come in OK, NG and OTHER triples for each source, running without gaps
        /// from BOX_OK at 26 to MONSTER_OTHER at 43.
        /// </summary>
        BOX_OK,
        BOX_NG,
        BOX_OTHER,

        JAR_OK,
        JAR_NG,
        JAR_OTHER,

        STONE_OK,
        STONE_NG,
        STONE_OTHER,

        LACRIMA_OK,
        LACRIMA_NG,
        LACRIMA_OTHER,

        LAKE_OK,
        LAKE_NG,
        LAKE_OTHER,

        MONSTER_OK,
        MONSTER_NG,
        MONSTER_OTHER,

        LANTERN_BANISH,

        LANTERN_CHARGE,

        LANTERN_CORE,

        UNIQUE_ITEM_FX,
        LAST_BOSS_BG_CUT,
        LANTERN_VISION,
        CARD_FX,
        AMULET_FX,

        LAST_BOSS_BG_STOP,

        /// <summary>
        /// Cut-ins run from CUTIN_ENCOUNT at 53 to CUTIN_COMPLETE at 60. SHOP_SMOKE takes 61, so
        /// CUTIN_BOSS and CUTIN_LASTBOSS fall at 62 and 63.
        /// </summary>
        CUTIN_ENCOUNT,
        CUTIN_HARD_ENCOUNT,
        CUTIN_FLOOR_MASTER,
        CUTIN_EXCELLENT,
        CUTIN_SUCCESS,
        CUTIN_AVERAGE,
        CUTIN_POOR,
        CUTIN_COMPLETE,
        SHOP_SMOKE,
        CUTIN_BOSS,
        CUTIN_LASTBOSS,


        /// <summary>
        /// The last-boss members take 64 through 69, then POSITIVE, NEGATIVE and GATE take 70 to
        /// 72.
        /// </summary>
        LAST_BOSSLOAR,
        LAST_BOSSCHARGE,
        LAST_BOSSBEAM,
        LAST_BOSSBEAM_AFTERMATH,
        LAST_LANTERNFLASH,
        LAST_LANTERNBANISH,


        POSITIVE,
        NEGATIVE,
        GATE,

        /// <summary>
        /// Terrain effects pair a FIELD and a ROOM member for each of four kinds, filling 73
        /// through 80.
        /// </summary>
        TERRAIN_ATK_FIELD,
        TERRAIN_ATK_ROOM,
        TERRAIN_DEF_FIELD,
        TERRAIN_DEF_ROOM,
        TERRAIN_CRIT_FIELD,
        TERRAIN_CRIT_ROOM,
        TERRAIN_POISON_FIELD,
        TERRAIN_POISON_ROOM,
    }
}

namespace CUTOBJ
{
    [Serializable]
    public enum EOBJID
    {
      /// <summary>
      /// The first run counts up from NONE at 0 and ends with CUT_LIGHT_D at 45, leaving room below
      /// 100 for members appended after it.
      /// </summary>
      NONE          = 0,
      // 暗闇館
      TARU,         // たる
      GRASS,        // くさむら (大3,小2)
      BORNFIRE,     // 鬼火
      LANTERN,      // ランタン
      HAPPY,        // しあわせ草
      LABI,         // ラビ
      BOOK,         // ドロシーの本
      SHOPGRIFFON,  // シャグリーン
      JAR,          // 壺
      CANE,         // 杖（ワイズマン）
      DOOR_SOLO,    // フロアギミックドア
      DOOR_TEAM,    // フロアギミックドア
      TORCH_A,      // 炎付き松明A
      TORCH_B,      // 炎付き松明B
      TORCH_C,      // 炎付き松明C
      TORCH_S_BOSS, // ボスの扉（小）
      TORCH_M_BOSS, // ボスの扉（大）
      GUILD_FLAG_LAMIASCALE,        // ギルド：ラミアスケイル
      GUILD_FLAG_SABERTOOTH,        // ギルド：サーベルタイガー
      GUILD_FLAG_MERMAIDHEELS,      // ギルド：マーメイドヒール
      GUILD_FLAG_A,                 // ギルド旗：A
      GUILD_FLAG_B,                 // ギルド旗：B
      GUILD_FLAG_C,                 // ギルド旗：C

      GUILD_SOLO_DOOR_FAIRYTAIL,        // ソロ：フェアリーテイル
      GUILD_SOLO_DOOR_BLUEPEGASUS,      // ソロ：ブルーペガサス
      GUILD_SOLO_DOOR_LAMIASCALE,       // ソロ：ラミアスケイル
      GUILD_SOLO_DOOR_SABERTOOTH,       // ソロ：サーベルタイガー
      GUILD_SOLO_DOOR_MERMAIDHEELS,     // ソロ：マーメイドヒール
      GUILD_SOLO_DOOR_A,                // ソロ旗：A
      GUILD_SOLO_DOOR_B,                // ソロ旗：B
      GUILD_SOLO_DOOR_C,                // ソロ旗：C
      GUILD_TEAM_DOOR_FAIRYTAIL,        // チーム：フェアリーテイル
      GUILD_TEAM_DOOR_BLUEPEGASUS,      // チーム：ブルーペガサス
      GUILD_TEAM_DOOR_LAMIASCALE,       // チーム：ラミアスケイル
      GUILD_TEAM_DOOR_SABERTOOTH,       // チーム：サーベルタイガー
      GUILD_TEAM_DOOR_MERMAIDHEELS,     // チーム：マーメイドヒール
      GUILD_TEAM_DOOR_A,                // チーム旗：A
      GUILD_TEAM_DOOR_B,                // チーム旗：B
      GUILD_TEAM_DOOR_C,                // チーム旗：C
      CUT_LIGHT_A,                // カットイン光：A
      CUT_LIGHT_B,                // カットイン光：B
      CUT_LIGHT_C,                // カットイン光：C
      LUNTERN_OP,                 // OPランタン
      BOOK_HAND,
      CUT_LIGHT_D,                // カットイン光：D

      /// <summary>
      /// Three colours times four sizes fill 100 to 111: blue 100 to 103, red 104 to 107, rainbow
      /// 108 to 111.
      /// </summary>
      LACRIMA_BLUE_S   = 100,   // ラクリマ：青：小
      LACRIMA_BLUE_M,   // ラクリマ：青：中
      LACRIMA_BLUE_L,   // ラクリマ：青：大
      LACRIMA_BLUE_XL,  // ラクリマ：青：特大

      LACRIMA_RED_S,    // ラクリマ：赤：小
      LACRIMA_RED_M,    // ラクリマ：赤：中
      LACRIMA_RED_L,    // ラクリマ：赤：大
      LACRIMA_RED_XL,   // ラクリマ：赤：特大

      LACRIMA_RAINBOW_S,    // ラクリマ：虹色：小
      LACRIMA_RAINBOW_M,    // ラクリマ：虹色：中
      LACRIMA_RAINBOW_L,    // ラクリマ：虹色：大
      LACRIMA_RAINBOW_XL,   // ラクリマ：虹色：特大

      /// <summary>
      /// These twelve members take 200 to 211; SMOKE_L01 restarts at 250, so the two runs cannot
      /// overlap.
      /// </summary>
      LIGHT_L01 = 200,
      LIGHT_L02,
      LIGHT_L03,
      LIGHT_L04,
      LIGHT_L05,
      LIGHT_L06,
      LIGHT_L07,
      LIGHT_L08,
      LIGHT_L09,
      LIGHT_L10,
      LIGHT_L11,
      LIGHT_L12,

      SMOKE_L01 = 250,
      SMOKE_L02,
      SMOKE_L03,
      SMOKE_L04,
      SMOKE_L05,
      SMOKE_L06,
      SMOKE_L07,
      SMOKE_L08,
      SMOKE_L09,
      SMOKE_L10,
      SMOKE_L11,
      SMOKE_L12,

      /// <summary>
      /// Twelve levels of four backgrounds each, so a value is 300 + (level − 1) × 4 + (index − 1).
      /// For example, BATTLE_BG_L03_02 is 300 + 8 + 1 = 309 and BATTLE_BG_L12_04 is 347.
      /// </summary>
      BATTLE_BG_L01_01 = 300,
      BATTLE_BG_L01_02,
      BATTLE_BG_L01_03,
      BATTLE_BG_L01_04,

      BATTLE_BG_L02_01,
      BATTLE_BG_L02_02,
      BATTLE_BG_L02_03,
      BATTLE_BG_L02_04,

      BATTLE_BG_L03_01,
      BATTLE_BG_L03_02,
      BATTLE_BG_L03_03,
      BATTLE_BG_L03_04,

      BATTLE_BG_L04_01,
      BATTLE_BG_L04_02,
      BATTLE_BG_L04_03,
      BATTLE_BG_L04_04,

      BATTLE_BG_L05_01,
      BATTLE_BG_L05_02,
      BATTLE_BG_L05_03,
      BATTLE_BG_L05_04,

      BATTLE_BG_L06_01,
      BATTLE_BG_L06_02,
      BATTLE_BG_L06_03,
      BATTLE_BG_L06_04,

      BATTLE_BG_L07_01,
      BATTLE_BG_L07_02,
      BATTLE_BG_L07_03,
      BATTLE_BG_L07_04,

      BATTLE_BG_L08_01,
      BATTLE_BG_L08_02,
      BATTLE_BG_L08_03,
      BATTLE_BG_L08_04,

      BATTLE_BG_L09_01,
      BATTLE_BG_L09_02,
      BATTLE_BG_L09_03,
      BATTLE_BG_L09_04,

      BATTLE_BG_L10_01,
      BATTLE_BG_L10_02,
      BATTLE_BG_L10_03,
      BATTLE_BG_L10_04,

      BATTLE_BG_L11_01,
      BATTLE_BG_L11_02,
      BATTLE_BG_L11_03,
      BATTLE_BG_L11_04,

      BATTLE_BG_L12_01,
      BATTLE_BG_L12_02,
      BATTLE_BG_L12_03,
      BATTLE_BG_L12_04,

      /// <summary>
      /// Six materials in A, B and C triples fill 400 to 417.
      /// </summary>
      BG_LACRIMA_A = 400,     // ラクリマ盤面演出A
      BG_LACRIMA_B,           // ラクリマ盤面演出B
      BG_LACRIMA_C,           // ラクリマ盤面演出C

      BG_WALL_A,              // 壁盤面演出A
      BG_WALL_B,              // 壁盤面演出B
      BG_WALL_C,              // 壁盤面演出C

      BG_STONE_A,             // 石盤面演出A
      BG_STONE_B,             // 石盤面演出B
      BG_STONE_C,             // 石盤面演出C

      BG_WOOD_A,              // 木盤面演出A
      BG_WOOD_B,              // 木盤面演出B
      BG_WOOD_C,              // 木盤面演出C

      BG_ICE_A,               // 氷盤面演出A
      BG_ICE_B,               // 氷盤面演出B
      BG_ICE_C,               // 氷盤面演出C

      BG_WATER_A,             // 水盤面演出A
      BG_WATER_B,             // 水盤面演出B
      BG_WATER_C,              // 水盤面演出C

      /// <summary>
      /// ENV_SMOKE stands alone at 500, and the next explicit value is 600.
      /// </summary>
      ENV_SMOKE = 500,        // 暗闇館モザイク（崩壊ゲージ）

      /// <summary>
      /// The run after BG_LASTDOOR at 600 is implicit: BG_BGSCROLL is 601, BG_EVENT_BOX is 606, the
      /// _RED members are 612 to 615, MAGIC_CARD is 622 and LASTBOSS_BEFORE is 626. Inserting a
      /// member anywhere in this run shifts all later values.
      /// </summary>
      BG_LASTDOOR = 600,      // 最後の扉展望エリア背景

      //===========<暗闇館>==========
      BG_BGSCROLL,            // BG用のスクロール環境
      BG_LACEIMA_GROUP,       // ラクレマグループ（フロアによって外観変化）
      BG_LACRIMA_01,          // ラクレマ（フロアによって外観変化）
      BG_LACRIMA_02,          // ラクレマ（フロアによって外観変化）
      BG_LACRIMA_03,          // ラクレマ（フロアによって外観変化）

      BG_EVENT_BOX,           // ラクレマ（イベント指定：ハコ）
      BG_EVENT_JAR,           // ラクレマ（イベント指定：ツボ）
      BG_EVENT_LACRIMA,       // ラクレマ（イベント指定：ラクリマ）
      BG_EVENT_STONE,         // ラクレマ（イベント指定：イシ）
      BG_EVENT_LAKE,          // ラクレマ（イベント指定：ミズウミ）
      BG_EVENT_MONSTER,       // ラクレマ（イベント指定：バケモノ）

      BG_LACEIMA_GROUP_RED,   // ラクリマグループ（レッドダンジョン用）
      BG_LACRIMA_01_RED,      // ラクリマ（レッドダンジョン用）
      BG_LACRIMA_02_RED,      // ラクリマ（レッドダンジョン用）

      BG_LACRIMA_03_RED,      // ラクリマ（レッドダンジョン用）

      BG_EVENT_BOX_UNIQUE,    // 暗闇館イベント　レアボックス

      BG_EVENT_FISH_GOLD,     // 暗闇館イベント　魚
      BG_EVENT_FISH_SILVER,     // 暗闇館イベント　魚
      BG_EVENT_FISH_RAINBOW,     // 暗闇館イベント　魚

      BG_LACRIMA_01_RAINBOW,// ラクリマ（レインボーダンジョン用）
      BG_LACRIMA_01_DARK,   // ラクリマ（ダークダンジョン用）
      MAGIC_CARD,           // 魔導カード装備中
      BG_STATUE,
      BG_TORCH_STAND,
      BG_SILENT_BONFIRE,
      LASTBOSS_BEFORE,
    }
}
