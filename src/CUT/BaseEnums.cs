/*
 * Shared game enums for object identity and kind, environment smoke, speech-bubble styles,
 * tutorial progress, weather and touch input. Each is a plain int-backed list, and several rely on
 * implicit consecutive numbering, so inserting a member mid-list shifts every later value.
 */
using System;
using UnityEngine;

namespace CUT
{
    /// <summary>
    /// NONE is 4, not 0, so a default or zeroed EOBJIDTYPE reads as PLAYER rather than NONE; CHARA,
    /// PLAYER_EARLY and PLAYER_UNEMO follow as 5, 6 and 7.
    /// </summary>
    [Serializable]
    public enum EOBJIDTYPE
    {
        PLAYER = 0,

        ENEMY,

        OBJECT,

        FX,

        NONE,
        CHARA,
        PLAYER_EARLY,
        PLAYER_UNEMO,
    }

    [Serializable]
    public enum EOBJTYPE
    {
        SPRITE = 0,
        PARTICLE,
        PARTICLE_ONESHOT,
    }

    public enum EOBJECTTYPE
    {
        CHARA = 0,
        OBJ,
        FX,
    }

    [Serializable]
    public enum EENVIROMENTFX
    {
        NONE = 0,
        SMOKE,
        SMOKE_DB,                   // 暗闇館モザイク（崩壊ゲージ）
        SMOKE_SNOW,
        SMOKE_FLAME,
        SMOKE_PARPLE,
        SMOKE_VOLT,
    }

    /// <summary>
    /// From S onward the members come in groups of four sizes S, M, L, X: S to X take 5 to 8, the
    /// _R set 9 to 12, _TOGE 13 to 16, _TELCK 17 to 20, _MIND 21 to 24, and the OBJ set starts at
    /// 25.
    /// </summary>
    [Serializable]
    public enum ETALKFUKIDASHITYPE
    {
        NORMAL = 0,
        ROUND,
        TOGE,
        PSY,
        MIND,

        S,                      //<<< 出現チャット

        M,
        L,

        X,
        S_R,

        M_R,                    //<<< リアクション用チャット

        L_R,

        X_R,

        S_TOGE,

        M_TOGE,

        L_TOGE,

        X_TOGE,

        S_TELCK,

        M_TELCK,

        L_TELCK,

        X_TELCK,

        S_MIND,
        M_MIND,
        L_MIND,
        X_MIND,

        OBJ,
        OBJ_MI,
        OBJ_HEAL,
        OBJ_WEAPON,
        OBJ_ARMMOR,
        OBJ_ACCE,
        OBJ_ITEM,
        OBJ_SHOP,
        OBJ_ARTS,
    };

    /// <summary>
    /// Steps sit ten apart, with sub-steps at +1 to +4 such as STEP21_1 at 221; 200 is skipped, so
    /// from STEP20 on a step's value is one ten above its number, STEP20 being 210 and STEP32 being
    /// 330.
    /// </summary>
    public enum ETUTORIALSTEP
    {
        NONE                        = 0,
        STEP01                      = 10,   // カード状態を選択してください
        STEP02                      = 20,   // 対象のカードを選択してください
        STEP03                      = 30,   // 対象のカードを選択してください
        STEP04                      = 40,   // 対象のカードを選択してください

        STEP05                      = 50,   //	終了004
        STEP05_1                    = 51,   // レベルアップ
        STEP06                      = 60,
        STEP07                      = 70,
        STEP08                      = 80,

        STEP09                      = 90,   // 合魂を行ってください

        STEP10                      = 100,  // 成長ダンジョンへ移動後チュートリアル有効
        STEP11                      = 110,  // 全て終了
        STEP11_1                    = 111,  // 戦闘
        STEP12                      = 120,

        STEP13                      = 130,  // チュートリアルクリア＋シュレ
        STEP14                      = 140,
        STEP15                      = 150,
        STEP16                      = 160,
        STEP17                      = 170,

        STEP18                      = 180,  // 試練①

        STEP19                      = 190,  // 試練②

        //----

        STEP20                      = 210,  // 試練④

        STEP21                      = 220,  // 試練⑤
        STEP21_1                    = 221,  // バトルではネクタール選択表示
        STEP21_2                    = 222,  //  ネクタール表示終わり
        STEP21_3                    = 223,  //  バトルではネクタール選択表示
        STEP21_4                    = 224,  //  ネクタール表示終わり

        STEP22                      = 230,

        STEP23                      = 240,  // 試練⑧

        STEP24                      = 250,

        STEP25                      = 260,

        STEP26                      = 270,

        STEP27                      = 280,
        STEP28                      = 290,
        STEP29                      = 300,

        STEP30                      = 310,
        STEP31                      = 320,  // END
        STEP32                      = 330   // END
    }

    /// <summary>
    /// There is no NONE member, so a default EWEATHER is SUNNY at 0.
    /// </summary>
    [Serializable]
    public enum EWEATHER   // 天候
    {
        SUNNY,          // 晴れ
        RAIN,           // 雨
        SNOW,           // 雪
        FOG,            // 霧
    }

    /// <summary>
    /// NONE is 0, so an unset input state reads as no interaction.
    /// </summary>
    public enum EINTERFACE
    {
        NONE = 0,
        PRESS,              // まずは普通に触った
        LONG_PRESS,         // 一瞬長押ししたら
        LEFT_CLICK,         // 触ってスッと離す
        RIGHT_CLICK,        // 右クリックした
        LONG_LEFT_CLICK,    // 触ってから数秒経過
    }
}
