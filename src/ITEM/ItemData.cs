/*
 * Declares how items may be used, whom they target, and their numeric item identifiers. The
 * identifiers carry explicit integers grouped into separate blocks starting at 0, 100 and 300, so
 * reordering or adding members never changes a stored value.
 */
using UnityEngine;

namespace ITEM
{
    //アイテムの使われ方の種類列挙
    [System.Serializable]
    public enum EITEMTYPE
    {
        /// <summary>
        /// ALLUSE takes the implicit value 0, so a field of this type left unset reads as usable
        /// outside battle.
        /// </summary>
        ALLUSE,         //非戦闘時仲間一人に使用可
        BATTLE_ONLY,    //戦闘時仲間一人に使用可
        DUNGEON_ONLY,   //ダンジョン中に使用可
        EVENT_ITEM,     //イベントアイテム
    }

    //アイテムの使用対象種列挙
    [System.Serializable]
    public enum ETARGET
    {
        /// <summary>
        /// PALYER is pinned to 0, so an uninitialized target field defaults to allies.
        /// </summary>
        PALYER = 0, //味方のみ
        ENEMY,      //敵のみ
        OTHER,      //3つ以上は未実装
    }

    /// <summary>
    /// アイテムID
    /// </summary>
    public enum EITEMID
    {
        /// <summary>
        /// The first block runs contiguously from 0 to 10. Casting an integer from a gap such as
        /// 11–99 or 132–299 produces a value with no named member, so a switch over this type falls
        /// to its default branch.
        /// </summary>
        IT_Recoveryagents_not_use = 0,          // 回復剤
        IT_Magicalmedicine_not_use = 1,         // 魔法薬
        IT_Resuscitation_not_use = 2,           // 蘇生
        IT_Detoxification_not_use = 3,          // 解毒剤
        IT_Ichien_not_use = 4,                  // 一縁
        IT_Sacrificedrug_not_use = 5,           // 命を対価とした禁断の薬
        IT_Enhancement_not_use = 6,             // 増強剤
        IT_Curingdrug_not_use = 7,              // 治癒剤
        IT_Quickmedicine_not_use = 8,           // 早合点
        IT_Goodluck_not_use = 9,                // 幸
        IT_Healingsword_not_use = 10,           // 治癒の剣

        /// <summary>
        /// The second block starts at 100 and continues without a gap through 131.
        /// </summary>
        IT_featherfish = 100,      // フェザーフィッシュ
        IT_firepasta = 101,        // ファイアパスタ
        IT_Polysicamedicine = 102,        // ポリシモ鉱石
        IT_Wildmushrooms = 103,        // ワイルドマッシュ
        IT_painreliefparfum = 104,        // 鎮痛の香水
        IT_parfumofpower = 105,        // 力の香水
        IT_labyrinthfish = 106,        // ラビリンスフィッシュ
        IT_shriveledlabyrinthfish = 107,        // 萎びたラビリンスフィッシュ
        IT_silverlabyrinthfish = 108,        // 銀色のラビリンスフィッシュ
        IT_goldenlabyrinthfish = 109,        // 金色のラビリンスフィッシュ
        IT_rainbowlabyrinthfish = 110,        // 虹色のラビリンスフィッシュ
        IT_labyrinthmushroom = 111,        // ラビリンスマッシュ
        IT_Shriveledlabyrinthmushroom = 112,        // 萎びたラビリンスマッシュ
        IT_silverlabyrinthmushroom = 113,        // 銀色のラビリンスマッシュ
        IT_goldenlabyrinthmushroom = 114,        // 金色のラビリンスマッシュ
        IT_rainbowlabyrinthmushroom = 115,        // 虹色のラビリンスマッシュ
        IT_Flamesealingsword = 116,        // 炎封の剣
        IT_airgun = 117,        // エアガン

        /// <summary>
        /// Each kind comes in S, M, L order on consecutive values, e.g. RecoverymedicineS 118, M
        /// 119, L 120.
        /// </summary>
        IT_RecoverymedicineS = 118,
        IT_RecoverymedicineM = 119,
        IT_RecoverymedicineL = 120,
        IT_EnhanceddrugS = 121,
        IT_EnhanceddrugM = 122,
        IT_EnhanceddrugL = 123,
        IT_HoldingdrugS = 124,
        IT_HoldingdrugM = 125,
        IT_HoldingdrugL = 126,

        IT_Exball = 127,
        IT_Resurrection = 128,  //死ぬとその場でHP回復して一回だけ視野狭窄から抜け出す
        IT_EscapeWand = 129,    //ダンジョン脱出
        IT_AutoHeal = 130,    //毎ターンHPをちょっとだけ回復
        IT_ClearDebuff = 131,    //1以上あるデバフを全て消す

        /// <summary>
        /// The third block starts at 300 and repeats the S, M, L pattern, e.g. ATKPowder_S 303, M
        /// 304, L 305.
        /// </summary>
        IT_HealPowder_S = 300,
        IT_HealPowder_M = 301,
        IT_HealPowder_L = 302,
        IT_ATKPowder_S = 303,
        IT_ATKPowder_M = 304,
        IT_ATKPowder_L = 305,
        IT_DEFPowder_S = 306,
        IT_DEFPowder_M = 307,
        IT_DEFPowder_L = 308,
        IT_ClearDebuffPowder = 309,
        IT_Apple = 310,

    }

}
