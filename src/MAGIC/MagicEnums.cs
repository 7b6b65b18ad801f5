/*
 * Declares the enumerations for magic strength, buff commands, enemy actions, damage reactions,
 * effect placement, targeting and screen fades. Most members take implicit consecutive values, so
 * inserting one mid-list shifts every later value, which matters wherever a value is stored by
 * number.
 */
using UniRx;
namespace MAGIC
{
    // 魔法によるステータスの変更幅
    [System.Serializable]
    public enum EASSISTPROB
    {
        NONE = 0,
        VERYSMALL,
        SMALL,
        MEDIUM,
        EXTRALARGE, // 特大s
        EXTREME,    //特大
        ULTRALARGE,
        MAXIMUM
    }
    /// <summary>
    /// バフコマンドの種類
    /// </summary>
    [System.Serializable]
    public enum EBUFFCOMMANDID
    {
        NONE = 0,
        VALUE,
        ACTION,
        CHANGE,
    }
    //モンスターの行動パターン[AだったらA_1みたいな]
    [System.Serializable]
    public enum EENEMYACTIONSEQTYPE
    {
        /// <summary>
        /// SUB_JUMP is 3, added after RETURN although its comment pairs it with A-2, so these
        /// values do not follow animation order.
        /// </summary>
        MAIN,   //アニメーションA-1
        SUB,    //アニメーションA-2
        RETURN,    //アニメーションA-3（正式な動きなら、これでreturn）
        SUB_JUMP,    //アニメーションA-2
    }
    /// <summary>
    /// 敵の行動の種類
    /// </summary>
    [System.Serializable]
    public enum EENEMYACTIONTYPE
    {
        NONE = 0,       //無し
        JUMP,           //ジャンプ
        MOVE_JUMP,
        DIVE,           //急降下
        MOVE_DIVE,
        FLY,            //空中
        MOVE_FLY,
        CHARGE,         //突進

        /// <summary>
        /// CUSTOM is fixed at 100, leaving room after CHARGE (7) for more preset actions without
        /// moving it.
        /// </summary>
        CUSTOM = 100,   //カスタム　実装時に細かく設定する
    }
    [System.Serializable]
    public enum EENEMYACTION_OFFSETPOS
    {
        NONE,
        SELF,
        TARGET,
        DEFAULT,
        JUMP,

    }
    public enum ECALCTYPE
    {
        NONE = 0,
        /// <summary>
        /// Explicit values stop at FieldMagic 4; ATK, OVER and UNDER continue implicitly as 5, 6
        /// and 7.
        /// </summary>
        PowerAddition = 1,    //攻力UP/DOWN
        PowerDoubling = 2,    //攻撃力2倍ダウン
        MpCostSubtraction = 3,  //MP消費を抑えるもの
        FieldMagic = 4,  //戦場魔法
        ATK,
        OVER,
        UNDER,

    }
    /// <summary>
    /// ヒットリアクションタイプ
    /// </summary>
    public enum EDAMGETYPE
    {
        /// <summary>
        /// NONE, meaning no reaction, is 12 rather than 0, so a default-initialized value is NOMAL.
        /// </summary>
        NOMAL = 0,
        MIDDLE,
        DOWN,
        DEBUFF,
        GURD,
        SHAGAMI,
        KIRIMOMI,
        FUTTOBI,
        LOW,
        LOW_UP,
        SHOOTING,
        MINI,
        NONE, //何もしない
        DODGE,
    }
    // 拡大縮小の種類
    [System.Serializable]
    public enum ECRACKTYPE
    {
        NO = 0,
        S,
        M
    }
    /// <summary>
    /// エフェクトの位置
    /// </summary>
    public enum EFXPOS
    {
        SELF = 0,      // 自分 
        NEAR,           // 自分と相手の間らへん
        TARGET,         // 相手
        SELF_LEFT,        // 自分の左
        SELF_RIGHT,        // 自分の右
        SELF_OVER,        // 自分の上
        SELF_UNDER,        // 自分の下
        SELF_HEAD,        // 自分の頭
        SELF_FOOT,        // 自分の足
        SELF_STAY,        // 自分のStay
        SELF_FOOT_STAY,        // 自分，足元のstay
        NEAR_STAY,          //    自分と相手の間らへん
        RANGE,          //        3x3
        TARGET_OVER,          //ターゲットの上
        SELF_RANGE,     //味方複数
        TARGET_RANDOM,     //ターゲットランダム
        SELF_TO_TARGET,        //自分から対象にむかって行く,
        TARGET_WITH,        // ターゲットに触れたら再生
        SELF_TO_TARGET_HORMING,        //自分から対象にむかって行くがホーミング
        SELF_WITH,          //自分に接触
    }
    // 召喚する時の敵の出現レベル
    public enum ELEVEL
    {
        /// <summary>
        /// Each value is one less than the level in its name: Lv3 is 2.
        /// </summary>
        Lv1 = 0,
        Lv2,
        Lv3
    }
    /// <summary>
    /// ターゲットの方向強制指定
    /// </summary>
    public enum EFORCETARGET
    {
        NONE = 0,            //デフォルト。指定なし
        FORCEPARTYTARGET,    //味方を指定する
        FORCEENEMYTARGET,    //敵を指定する
        FORCESELFTARGET,     //自分を指定する
    }


    public enum ECARD_EEFFECT_VIEW
    {
        NONE        = 0,
        NO_VIEW        ,
        UNKNOWN_VIEW  ,
    }





    /// <summary>
    /// 特殊カードのタイプのenum
    /// </summary>
    public enum EEXACTION
    {
        NONE    = 0,
        NORMAL      ,
        BLOCK       ,
        MAGIC       ,
        MAGE        ,
        STAR        ,
    }


    /// <summary>
    /// There is no NONE member, so a default value of this type is POWERUP.
    /// </summary>
    public enum ECMD_FIELD_MAGIC_TYPE {
        POWERUP,
        CMF_ALL,
    }




    /// <summary>
    /// 画面が切り替わる際のエフェクトのタイプ
    /// </summary>
    public enum EFADEEFFECT
    {
        /// <summary>
        /// NONE is 0, so an unset fade type means no effect; SPECIAL_ENEMY_Lav ends the list at 13.
        /// </summary>
        NONE = 0, 
        NOMAL, 
        SPECIAL, 
        SPECIAL_FIRE, 
        SPECIAL_ICE, 
        SPECIAL_STAR, 
        SPECIAL_WATER, 
        SPECIAL_WIND, 
        SPECIAL_SOWRD , 
        SPECIAL_THUNDER,
        SPECIAL_LIGHT, 
        SPECIAL_ENEMY, 
        SPECIAL_ENEMY_Daiagonal, 
        SPECIAL_ENEMY_Lav, 
    }
}
