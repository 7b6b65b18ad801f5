using Cysharp.Threading.Tasks;
using System;
namespace BU
{
    /// <summary>
    /// バフデバフの判定タイミングを決める(現在は使ってない)
    /// </summary>
    public enum EENDTYPE
    {
        //全員が行動を開始した時
        ALLTURNSTART,
        //行動を開始した時
        TURNSTART,
        //行動を開始した時(そのターンしか持続しない場合)
        TURNSTARTCLEAR,
        //行動を終了した時
        TURNEND,
        //気ままに変化する場合
        NONE,
        APPOINT_TURN,
    }
    //バフ・デバフの種類
    public enum EBUFFCATEGORY
    {
        //バフ
        BUFF,
        //デバフ
        DEBUFF
    }
    /// <summary>
    /// バフデバフの種類
    /// </summary>
    public enum EVALUTYPE_BUFFDEBUFF
    {
        /// <summary>
        /// NONE is 0 and is the default. Values are explicit, and the entries marked unused keep
        /// their numbers so the numbers after them do not move.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 最大HP
        /// </summary>
        HPMAX = 1,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED1 = 2,
        /// <summary>
        /// HP
        /// </summary>
        HP = 3,
        /// <summary>
        /// MP
        /// </summary>
        MP = 4,
        /// <summary>
        /// 攻撃力
        /// </summary>
        ATK = 5,
        /// <summary>
        /// 防御力
        /// </summary>
        DEF = 6,
        /// <summary>
        /// スピード
        /// </summary>
        SPD = 7,
        /// <summary>
        /// 幸運
        /// </summary>
        LUC = 8,
        /// <summary>
        /// スキルコストを落とす
        /// </summary>
        MPGAIN = 9,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED2 = 10,
        /// <summary>
        /// 毒状態を解除(使わない)
        /// </summary>
        ANTI_POISON = 11,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED4 = 12,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED11 = 13,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED5 = 14,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED10 = 15,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED6 = 16,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED7 = 17,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED8 = 18,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED9 = 19,
        /// <summary>
        /// 石化状態を解除(使わない)
        /// </summary>
        ANTI_STONE = 20,
        /// <summary>
        /// 麻痺状態を解除(使わない)
        /// </summary>
        ANTI_PARALYZE = 21,
        /// <summary>
        /// リザレクション(使わない)
        /// </summary>
        RESURRECTION = 22,
        /// <summary>
        /// 継続的なダメージ(使わない)
        /// </summary>
        DAMAGE_OVER_TIME = 23,
        /// <summary>
        /// ブロックをする
        /// </summary>
        BLOCK = 24,
        /// <summary>
        /// ブロックをもっと防ぐ
        /// </summary>
        BLOCK_BLEAK = 25,
        /// <summary>
        /// スキル行動不能(使わない)
        /// </summary>
        LIMITING_ACTION = 26,
        /// <summary>
        /// 眠り状態(使わない)
        /// </summary>
        SLEEP = 27,
        /// <summary>
        /// マリオネットではなくコマンド入力知らんのを変更できなくする(使ってない)
        /// </summary>
        MARIONETTE = 28,
        /// <summary>
        /// 停止(使わない)
        /// </summary>
        STOP = 29,
        /// <summary>
        /// 火傷(使わない)
        /// </summary>
        BURN = 30,
        /// <summary>
        /// *未使用
        /// </summary>
        UNUSED12 = 31,
        /// <summary>
        /// 行動をスキップする(使わない)
        /// </summary>
        TURN_SKIP = 32,
        /// <summary>
        /// コマンド選択させない(使わない)
        /// </summary>
        COMMAND_DISABLED = 33,
        /// <summary>
        /// スキルをブロック(一定確率で防ぐ)
        /// </summary>
        GURAD_MAGIC = 34,
        /// <summary>
        /// アイテム使用不能(使わない)
        /// </summary>
        DAMAGE_ITEM = 35,
        /// <summary>
        /// ダメージ率アップ
        /// </summary>
        DAMAGE_RATE = 36,
        /// <summary>
        /// クリティカル確率変動
        /// </summary>
        CRITICAL = 37,
        /// <summary>
        /// スタン確率上昇
        /// </summary>
        STUN_PROB = 38,
        /// <summary>
        /// 挑発を付与
        /// </summary>
        PROVOK = 39,
        /// <summary>
        /// 回避確率上昇
        /// </summary>
        DODGE = 40,
        /// <summary>
        /// バフデバフ禁止状態にする
        /// </summary>
        DEBUFF_BLOCK = 41,
        /// <summary>
        /// チャージウィンドウ状態にする
        /// </summary>
        SP_ATTACK_CHARGE = 42,
        /// <summary>
        /// テイクアウェイ状態
        /// </summary>
        TAKE_AWAY = 43,
        /// <summary>
        /// カウンター状態
        /// </summary>
        SP_COUNTERATTACK = 44,
        /// <summary>
        /// ターン
        /// </summary>
        TURN = 45,
        /// <summary>
        /// 最大値カットをオンにする
        /// </summary>
        MAX_BLOCK = 46,
        /// <summary>
        /// ブロック属性最大値カットをオンにする
        /// </summary>
        MAX_BLOCK_ELEMENT = 47,
        /// <summary>
        /// 凍結
        /// </summary>
        INJURY = 48,
        /// <summary>
        /// リローザロ
        /// </summary>
        RELOAD_ZERO = 49,
        /// <summary>
        /// リローダウン
        /// </summary>
        RELOAD_DOWN = 50,
        /// <summary>
        /// チャインを📈
        /// </summary>
        CHAINFX = 51,
        /// <summary>
        /// クリティカルを📈(使わない)
        /// </summary>
        CRITICALFX = 52,
        /// <summary>
        /// ウルウルカスト(使わない)
        /// </summary>
        WCAST = 53,
        /// <summary>
        /// リベンジ(使わない)
        /// </summary>
        REVENGE = 54,
        /// <summary>
        /// ExStarken専用バフ
        /// </summary>
        ExStar = 55,
        ACT_ATK,
        ACT_DEF,
        ATKRATE,
        BLOCK_DOWN,
        DEFRATE,
        DODGE_DOWN,
        HP_DAMAGE,
        HP_DAMAGE_PER,
        HP_FISEVER,
        MP_FISEVER,
        SP_ATTACK_BLOCK_STIGMA,
        SP_COUNTERATTACK_BLOCK_STIGMA,
    }


    /// <summary>
    /// The attribute sits before the doc comment and applies to the enum below. Values are stored
    /// numerically, so existing numbers must not change.
    /// </summary>
    [System.Serializable]
    /// <summary>
    /// バフデバフのID一覧
    /// </summary>
    public enum EBUFFDEBUFFID
    {
        /// <summary>
        /// BD_NONE is -1 and not 0, so a default-initialised field (0) is not equal to BD_NONE. Set
        /// BD_NONE explicitly when there is no effect.
        /// </summary>
        BD_NONE = -1,

        /// <summary>
        /// Ids are sparse: 0-3 and many numbers between these entries are not defined. Casting an
        /// arbitrary int can give an undefined value.
        /// </summary>
        BD_POISON = 4,            // 毒状態0
        BD_STAN = 5,              // スタン状態
        BD_STONE = 6,            // 石化状態
        BD_PARALYZE = 7,          // 麻痺
        BD_GUARD = 8,            // ガード

        BD_DEBUFF_BLOCK = 17,
        BD_BLOCK = 22,
        BD_BLOCK_BLEAK = 23,
        BD_GUARDBREAK = 50,

        BD_STUN_PROB = 89,     // スタンかからない率上昇
        BD_STUN_ATTAK = 90,     // 攻撃スタン率
        BD_STUN_DEFFENSE = 91,     // 防御スタン率
        BD_STUN_SUPPORT = 92,     // 補助スタン率
        BD_STUN_SPATTAK = 93,     // 特殊スタン率
        BD_MP_HEAL = 94,         // MP回復
        BD_CRITICAL_UP = 95,          // クリティカルアップ
        BD_ATACK_S = 96,    // 攻撃小ダウン
        BD_DEFFENCE_S = 97,     // 防御小ダウン
        BD_CRITICAL_S = 98,     // クリティカル小ダウン
        BD_DODGE_S = 99,      // 回避小ダウン
        BD_BLOCK_S = 100,    // ブロック小ダウン
        BD_PROVOK_S = 101,    // 挑発小ダウン
        BD_ATTACK_SS = 102,    // 攻撃極小ダウン
        BD_ATTACK_S = 103,    // 攻撃小ダウン
        BD_ATTACK_M = 104,    // 攻撃中ダウン
        BD_ATTACK_L = 105,    // 攻撃大ダウン
        BD_ATTACK_LL = 106,    // 攻撃極大ダウン
        BD_DEFENCE_SS = 107,    // 防御極小ダウン
        BD_DEFENCE_S = 108,    // 防御小ダウン
        BD_DEFENCE_M = 109,    // 防御中ダウン
        BD_DEFENCE_L = 110,    // 防御大ダウン
        BD_DEFENCE_LL = 111,    // 防御極大ダウン
        BD_DAMAGE_SS = 112,    // 被ダメージ極小ダウン
        BD_DAMAGE_S = 113,    // 被ダメージ小ダウン
        BD_DAMAGE_M = 114,    // 被ダメージ中ダウン
        BD_DAMAGE_L = 115,    // 被ダメージ大ダウン
        BD_DAMAGE_LL = 116,    // 被ダメージ極大ダウン
        BD_ADD_BLOCK_SS = 117,    // ブロック追加極小
        BD_ADD_BLOCK_S = 118,    // ブロック追加小
        BD_ADD_BLOCK_M = 119,    // ブロック追加中
        BD_ADD_BLOCK_L = 120,    // ブロック追加大
        BD_ADD_BLOCK_LL = 121,    // ブロック追加極大
        BD_ADD_CRITICAL_SS = 122,    // クリティカル追加極小
        BD_ADD_CRITICAL_S = 123,    // クリティカル追加小
        BD_ADD_CRITICAL_M = 124,    // クリティカル追加中
        BD_ADD_CRITICAL_L = 125,    // クリティカル追加大
        BD_ADD_CRITICAL_LL = 126,    // クリティカル追加極大
        BD_ADD_DODGE_SS = 127,    // 回避追加極小
        BD_ADD_DODGE_S = 128,    // 回避追加小
        BD_ADD_DODGE_M = 129,    // 回避追加中
        BD_ADD_DODGE_L = 130,    // 回避追加大
        BD_ADD_DODGE_LL = 131,    // 回避追加極大
        BD_STUN_PROB_SS = 132,    // スタンかかる率上昇極小
        BD_STUN_PROB_S = 133,    // スタンかかる率上昇小
        BD_STUN_PROB_M = 134,    // スタンかかる率上昇中
        BD_STUN_PROB_L = 135,    // スタンかかる率上昇大
        BD_STUN_PROB_LL = 136,    // スタンかかる率上昇極大
        BD_MP_DRAIN_S = 137,    // MPドレイン小
        BD_MP_DRAIN_M = 138,    // MPドレイン中
        BD_MP_DRAIN_L = 139,    // MPドレイン大
        BD_ATTACK_D_SS = 140,    // 攻撃極小ダウン継続
        BD_ATTACK_D_S = 141,    // 攻撃小ダウン継続
        BD_ATTACK_D_M = 142,    // 攻撃中ダウン継続
        BD_ATTACK_D_L = 143,    // 攻撃大ダウン継続
        BD_ATTACK_D_LL = 144,    // 攻撃極大ダウン継続
        BD_DEFENCE_D_SS = 145,    // 防御極小ダウン継続
        BD_DEFENCE_D_S = 146,    // 防御小ダウン継続
        BD_DEFENCE_D_M = 147,    // 防御中ダウン継続
        BD_DEFENCE_D_L = 148,    // 防御大ダウン継続
        BD_DEFENCE_D_LL = 149,    // 防御極大ダウン継続
        BD_BLOCK_SELF_BREAK = 150,      // ガード破りを受付状態にする
        BD_TAKEAWAY = 151,      // 相手のMP減少状態にする

        /// <summary>
        /// Values from 152 onward are set explicitly and must not be reused.
        /// </summary>
        BD_TURN = 152,      // ターン制限付きバフ
        BD_AUTO_HEAL = 153,         // 毎ターン回復状態
        BD_MP_HEAL_TURND = 154,         // MP回復

        // ギミックバフ
        BD_GRIFON_GIMMIK_A = 1000,     // グリフフォン空から攻撃
        BD_GOBLIN_GIMMIK_A = 1001,     // ゴブリン統率
        BD_GOBLIN_F_GIMMIK_A = 1002,     // アーチャーゴブリン統率
        BD_BIRD_GIMMIK_A = 1003,     // 鉄槌くちばし
        BD_BIRD_GIMMIK_B = 1004,     // 愛しい家族
        BD_KILLERWOLF_GIMMIK_A = 1005,     // 闇夜の怨嗟
        BD_KILLERWOLF_GIMMIK_B = 1006,     // ブレーキ靴
        BD_VULCAN_GIMMIK_A = 1007,     // 唸る火種
        BD_VULCAN_GIMMIK_B = 1008,     // 焼ける体
        BD_EVILWOLF_GIMMIK_A = 1009,     // 狡猾な自己防衛
        BD_EVILWOLF_GIMMIK_B = 1010,     // 生意気な撤退
        BD_FLOG_GIMMIK_A = 1011,     // 音速の弾機
        BD_FLOG_GIMMIK_B = 1012,     // 戦闘のシンボル
        BD_REGION_GIMMIK_A = 1013,     // 孤高の魔竜
        BD_REGION_GIMMIK_B = 1014,
        BD_REZARD_GIMMIK_A = 1015,     // 王者の気迫
        BD_REZARD_GIMMIK_B = 1016,     // いまだ健在
        BD_BIGGOBLIN_GIMMIK_A = 1017,     // 他称闇夜の怨嗟たち
        BD_BIGGOBLIN_GIMMIK_B = 1018,     // 王者の誓い
        BD_MONOEYE_GIMMIK_A = 1019,     // デカ偵察
        BD_MONOEYE_GIMMIK_B = 1020,          // 物理耐性弱体
        BD_DERIORA_GIMMIK_A = 1021,     // 遮蔽幕
        BD_DERIORA_GIMMIK_B = 1022,     // エンシェントシールド
        BD_DERIORA_GIMMIK_C = 1023,     // 属性軽減
        BD_DROMANIMA_GIMMIK_A = 1024,     // 上昇気流
        BD_DROMANIMA_GIMMIK_B = 1025,     // 膠着プレッシャー
        BD_DROMANIMA_GIMMIK_C = 1026,     // 風車
        BD_EVILOGUR_GIMMIK_A = 1027,     // 捨て身のカバー
        BD_EVILOGUR_GIMMIK_B = 1028,     // オグラファンネル
        BD_EVILOGUR_GIMMIK_C = 1029,     // オグラ斥候
        BD_BLTOGRIM_GIMMIK_A = 1030,     // 活性化
        BD_BLTOGRIM_GIMMIK_B = 1031,     // レグルスプレッシャー
        BD_BLTOGRIM_GIMMIK_C = 1032,     // コアブースター
        BD_ACNOROGIA_GIMMIK_A = 1033,     // リジェネレーション
        BD_ACNOROGIA_GIMMIK_B = 1034,     // 氷結の触腕
        BD_ACNOROGIA_GIMMIK_C = 1035,     // 氷結鱗
        BD_ACNOROGIA_GIMMIK_D = 1036,     // 氷の加護
        BD_LASTBOSS_GIMMIK_A = 1037,     // ESタイプ_攻撃アップ
        BD_LASTBOSS_GIMMIK_B = 1038,     // ESタイプ_肉体壁
        BD_LASTBOSS_GIMMIK_C = 1039,     // OSタイプ_生命レベル
        BD_LASTBOSS_GIMMIK_D = 1040,     // OSタイプ_契約印
        BD_LASTBOSS_GIMMIK_E = 1041,     // MSタイプ_青熱の陽火
        BD_LASTBOSS_GIMMIK_F = 1042,     // MSタイプ_赤冷の陽火
        BD_TRUELASTBOSS_GIMMIK_A = 1043,     // TrueESタイプ_攻撃アップ
        BD_TRUELASTBOSS_GIMMIK_B = 1044,     // TrueESタイプ_肉体壁
        BD_TRUELASTBOSS_GIMMIK_C = 1045,     // TrueOSタイプ_生命レベル
        BD_TRUELASTBOSS_GIMMIK_D = 1046,     // TrueOSタイプ_契約印
        BD_TRUELASTBOSS_GIMMIK_E = 1047,     // TrueMSタイプ_青熱の陽火
        BD_TRUELASTBOSS_GIMMIK_F = 1048,     // TrueMSタイプ_赤冷の陽火

        BD_EVILOGUR_SOLO_GIMMIK_A = 1049,    // 指示型輪唱
        BD_EVILOGUR_SOLO_GIMMIK_B = 1050,    // 指示型ニコイチ
        BD_EVILOGUR_SOLO_GIMMIK_C = 1051,    // 指示型歌詞回し
        BD_GOBLINE_ROGEU_GIMMIK_A = 1052,   // 後方ゴブリン攻撃型
        BD_GOBLINE_ROGEU_GIMMIK_B = 1053,   // 後方ゴブリン防御型
        BD_GOBLINE_ROGEU_GIMMIK_C = 1054,   // 後方ゴブリン攻防型
        BD_SELF_MAXBLOCK = 1055,  // 自分限定ブレイク限界値カット
        BD_SELF_REVENGE = 1056,     //自分限定リベンジ
        BD_SELF_CONVINATION_ATK = 1057, // 自分限定攻撃の誓い
        BD_SELF_CONVINATION_DEF = 1058, // 自分限定防御の誓い
        BD_SELF_READER = 1059,          // 自分限定リーダーはだれだろう

        BD_SELF_REVENGE_SOUL_GIMMIK_A = 1060, // 自分限定リベンジ死魂
        BD_SELF_CALL_GIMMIK_A = 1061, // 自分限定コール
        BD_SELF_BOMB_GIMMIK_A = 1062, // 自分限定ドーン
        BD_SELF_ATK_DOWN_GIMMIK_A = 1063, // 自分デバフATKダウン
        BD_SELF_DEF_DOWN_GIMMIK_A = 1064, // 自分デバフDEFダウン
        BD_SELF_POISON_GIMMIK_A = 1065, // 自分デバフ毒
        BD_ANTI_MAGIC   = 1066, // 魔封じ
        BD_POISON_STRONG = 1067,  // 強力毒付与
        BD_SELF_MAXBLOCK_SHORT = 1068,  // 自分限定HP80%以下ブレイク限界値カット(必殺回数制限なし)
        BD_ANTI_MAGIC_SHORT = 1069, // 魔封じ(必殺回数制限なし)
        BD_INJURY = 1070, // 凍結
        BD_RELOADZERO = 1071, // リローザロバフ
        BD_RELOADDOWN = 1072, // リローダウンバフ
        BD_CHAIN_UP     = 1073, // チェインアップ型バフ
        BD_CRITICAL_EFFECT_UP = 1074    ,// クリティカルエフェクトアップ型バフ
        BD_CHAIN_UP_S   = 1075, // チェインアップ型バフ(減少量2倍版)
        BD_CRITICAL_EFFECT_UP_S = 1076    ,// クリティカルエフェクトアップ型バフ(減少量2倍版)
        BD_WCAST        = 1077, // ウルウルカスト状態
        /// <summary>
        /// These four have no value, so they count up from BD_WCAST = 1077 and become 1078-1081.
        /// BD_LAVZERO = 1082 is fixed right after them, so inserting a member here would collide
        /// with it.
        /// </summary>
        BD_GATE_01, // ゲートステイタスアップ攻撃1
        BD_GATE_02, // ゲートステイタスアップ攻撃2
        BD_GATE_03, // ゲートステイタスアップ魔攻1
        BD_GATE_04, // ゲートステイタスアップ魔攻2
        BD_LAVZERO      = 1082, // アゲイト限定リローザロ型デバフ
        BD_BOSSRUSH     = 1083, // ボスラッシュ回数型のバフ
        BD_CARD_MASTER     = 1084, // カードマスター
        BD_MONSTER_MASTER     = 1085, // モンスターマスター
        BD_CHAIN_MASTER     = 1086, // チェイン・マスター
        BD_CHAIN_UP_SKILL_01 = 1087, // チェインアップ型バフ状態(スキル用)1
        BD_CHAIN_UP_SKILL_02 = 1088, // チェインアップ型バフ状態(スキル用)2
        BD_CHAIN_UP_01       = 1089, // チェインアップ型バフ状態1
        BD_CHAIN_UP_02       = 1090, // チェインアップ型バフ状態2
        BD_CHAIN_UP_03       = 1091, // チェインアップ型バフ状態3
        BD_CHAIN_UP_04       = 1092, // チェインアップ型バフ状態4
        BD_CRITICAL_EFFECT_UP_SKILL_01 = 1093,  // クリティカルエフェクトアップ型バフ状態(スキル用)1
        BD_CRITICAL_EFFECT_UP_SKILL_02 = 1094,  // クリティカルエフェクトアップ型バフ状態(スキル用)2
        BD_CRITICAL_EFFECT_UP_01       = 1095,  // クリティカルエフェクトアップ型バフ状態1
        BD_CRITICAL_EFFECT_UP_02       = 1096,  // クリティカルエフェクトアップ型バフ状態2
        BD_CRITICAL_EFFECT_UP_03       = 1097,  // クリティカルエフェクトアップ型バフ状態3
        BD_CRITICAL_EFFECT_UP_04       = 1098,  // クリティカルエフェクトアップ型バフ状態4






        // ギミックダミー
        BD_DUMMY_GIMMICK_A = 8000,     // 右手ダミー
        BD_DUMMY_GIMMICK_B = 8001,     // 左手ダミー
        BD_DUMMY_GIMMICK_C = 8002,     // 右足ダミー
        BD_DUMMY_GIMMICK_D = 8003,     // 左足ダミー
        DB_TERRAIN_EFFECT_ATK   = 8004, // 地形効果攻撃バフ
        DB_TERRAIN_EFFECT_DEF   = 8005, // 地形効果防御バフ
        DB_TERRAIN_EFFECT_CRITICAL   = 8006, // 地形効果クリティカルバフ
        DB_TERRAIN_EFFECT_POISON   = 8007, // 地形効果毒バフ
        /// <summary>
        /// The Ex entries run from 8008 to 8017, each set explicitly.
        /// </summary>
        BD_ExAries = 8008,
        BD_ExTaurus = 8009,
        BD_ExGemini = 8010,
        BD_ExCancer = 8011,
        BD_ExLeo = 8012,
        BD_ExBargo = 8013,
        BD_ExScorpion = 8014,
        BD_ExSajitarius = 8015,
        BD_ExAquarius = 8016,
        BD_ExCapricorn = 8017,
        BWD_STUN_PROB,
        BWD_STUN_PROB2,
        BWD_STUN_PROB3,
        BWD_STUN_PROB4,
        FWD_STUN_PROB,
        FWD_STUN_PROB2,
        FWD_STUN_PROB3,
        FWD_STUN_PROB4,
    }
}
