namespace GIMMICK
{
    /// <summary>
    /// ギミックIDリスト
    /// </summary>
    public enum EGIMICKID
    {
        /// <summary>
        /// Members after this one take implicit values counting up from zero, so inserting or
        /// reordering a line shifts every later ID; anything stored or serialized as an integer
        /// would then point to a different gimmick.
        /// </summary>
        GIMMICK_NONE = 0,

        /// <summary>
        /// グリフォン:ギミックA
        /// </summary>
        GIMMICK_GRIFON_GIMMIK_A,

        /// <summary>
        /// ゴブリン:ギミックA
        /// </summary>
        GIMMICK_GOBLIN_GIMMIK_A,

        /// <summary>
        /// ゴブリンF:ギミックA
        /// </summary>
        GIMMICK_GOBLIN_F_GIMMIK_A,

        /// <summary>
        /// モアベビー:ギミックA
        /// </summary>
        GIMMICK_BIRD_GIMMIK_A,

        /// <summary>
        /// モアベビー:ギミックB
        /// </summary>
        GIMMICK_BIRD_GIMMIK_B,

        /// <summary>
        /// キラーウルフ:ギミックA
        /// </summary>
        GIMMICK_KILLERWOLF_GIMMIK_A,
        /// <summary>
        /// キラーウルフ:ギミックB
        /// </summary>
        GIMMICK_KILLERWOLF_GIMMIK_B,
        /// <summary>
        /// ヴァルカン:ギミックA
        /// </summary>
        GIMMICK_VULCAN_GIMMIK_A,
        /// <summary>
        /// ヴァルカン:ギミックB
        /// </summary>
        GIMMICK_VULCAN_GIMMIK_B,
        /// <summary>
        /// イビルウルフ:ギミックA
        /// </summary>
        GIMMICK_EVILWOLF_GIMMIK_A,
        /// <summary>
        /// イビルウルフ:ギミックB
        /// </summary>
        GIMMICK_EVILWOLF_GIMMIK_B,
        /// <summary>
        /// フロッグ:ギミックA
        /// </summary>
        GIMMICK_FLOG_GIMMIK_A,
        /// <summary>
        /// フロッグ:ギミックB
        /// </summary>
        GIMMICK_FLOG_GIMMIK_B,
        /// <summary>
        /// リージョン:ギミックA
        /// </summary>
        GIMMICK_REGION_GIMMIK_A,
        /// <summary>
        /// リージョン:ギミックB
        /// </summary>
        GIMMICK_REGION_GIMMIK_B,
        /// <summary>
        /// リザード:ギミックA
        /// </summary>
        GIMMICK_REZARD_GIMMIK_A,
        /// <summary>
        /// リザード:ギミックB
        /// </summary>
        GIMMICK_REZARD_GIMMIK_B,
        /// <summary>
        /// ビッグゴブリン:ギミックA
        /// </summary>
        GIMMICK_BIGGOBLIN_GIMMIK_A,
        /// <summary>
        /// ビッグゴブリン:ギミックB
        /// </summary>
        GIMMICK_BIGGOBLIN_GIMMIK_B,
        /// <summary>
        /// モノアイ:ギミックA
        /// </summary>
        GIMMICK_MONOEYE_GIMMIK_A,
        /// <summary>
        /// モノアイ:ギミックB
        /// </summary>
        GIMMICK_MONOEYE_GIMMIK_B,

        /// <summary>
        /// デリオラ:ギミックA
        /// </summary>
        GIMMICK_DERIORA_GIMMIK_A,
        /// <summary>
        /// デリオラ:ギミックB
        /// </summary>
        GIMMICK_DERIORA_GIMMIK_B,
        /// <summary>
        /// デリオラ:ギミックC
        /// </summary>
        GIMMICK_DERIORA_GIMMIK_C,
        /// <summary>
        /// ドロマニマ:ギミックA
        /// </summary>
        GIMMICK_DROMANIMA_GIMMIK_A,
        /// <summary>
        /// ドロマニマ:ギミックB
        /// </summary>
        GIMMICK_DROMANIMA_GIMMIK_B,
        /// <summary>
        /// ドロマニマ:ギミックC
        /// </summary>
        GIMMICK_DROMANIMA_GIMMIK_C,
        /// <summary>
        /// エビルオーガ:ギミックA
        /// </summary>
        GIMMICK_EVILOGUR_GIMMIK_A,
        /// <summary>
        /// エビルオーガ:ギミックB
        /// </summary>
        GIMMICK_EVILOGUR_GIMMIK_B,
        /// <summary>
        /// エビルオーガ:ギミックC
        /// </summary>
        GIMMICK_EVILOGUR_GIMMIK_C,
        /// <summary>
        /// ブルトグリム:ギミックA
        /// </summary>
        GIMMICK_BLTOGRIM_GIMMIK_A,
        /// <summary>
        /// ブルトグリム:ギミックB
        /// </summary>
        GIMMICK_BLTOGRIM_GIMMIK_B,
        /// <summary>
        /// ブルトグリム:ギミックC
        /// </summary>
        GIMMICK_BLTOGRIM_GIMMIK_C,
        /// <summary>
        /// アクノロギア:ギミックA
        /// </summary>
        GIMMICK_ACNOROGIA_GIMMIK_A,
        /// <summary>
        /// アクノロギア:ギミックB
        /// </summary>
        GIMMICK_ACNOROGIA_GIMMIK_B,
        /// <summary>
        /// アクノロギア:ギミックC
        /// </summary>
        GIMMICK_ACNOROGIA_GIMMIK_C,
        /// <summary>
        /// アクノロギア:ギミックD
        /// </summary>
        GIMMICK_ACNOROGIA_GIMMIK_D,

        /// <summary>
        /// ラスボス:ギミックA
        /// </summary>
        GIMMICK_LASTBOSS_GIMMIK_A,
        /// <summary>
        /// ラスボス:ギミックB
        /// </summary>
        GIMMICK_LASTBOSS_GIMMIK_B,
        /// <summary>
        /// ラスボス:ギミックC
        /// </summary>
        GIMMICK_LASTBOSS_GIMMIK_C,
        /// <summary>
        /// ラスボス:ギミックD
        /// </summary>
        GIMMICK_LASTBOSS_GIMMIK_D,
        /// <summary>
        /// ラスボス:ギミックE
        /// </summary>
        GIMMICK_LASTBOSS_GIMMIK_E,
        /// <summary>
        /// ラスボス:ギミックF
        /// </summary>
        GIMMICK_LASTBOSS_GIMMIK_F,

        /// <summary>
        /// 真ラスボス:ギミックA
        /// </summary>
        GIMMICK_TRUELASTBOSS_GIMMIK_A,
        /// <summary>
        /// 真ラスボス:ギミックB
        /// </summary>
        GIMMICK_TRUELASTBOSS_GIMMIK_B,
        /// <summary>
        /// 真ラスボス:ギミックC
        /// </summary>
        GIMMICK_TRUELASTBOSS_GIMMIK_C,
        /// <summary>
        /// 真ラスボス:ギミックD
        /// </summary>
        GIMMICK_TRUELASTBOSS_GIMMIK_D,
        /// <summary>
        /// 真ラスボス:ギミックE
        /// </summary>
        GIMMICK_TRUELASTBOSS_GIMMIK_E,
        /// <summary>
        /// 真ラスボス:ギミックF
        /// </summary>
        GIMMICK_TRUELASTBOSS_GIMMIK_F,

        /// <summary>
        /// エビルオーガソロ:ギミックA
        /// </summary>
        GIMMICK_EVILOGUR_SOLO_GIMMIK_A,
        /// <summary>
        /// エビルオーガソロ:ギミックB
        /// </summary>
        GIMMICK_EVILOGUR_SOLO_GIMMIK_B,
        /// <summary>
        /// エビルオーガソロ:ギミックC
        /// </summary>
        GIMMICK_EVILOGUR_SOLO_GIMMIK_C,

        /// <summary>
        /// ゴブリンローグ:ギミックA
        /// </summary>
        GIMMICK_GOBLINEROGUE_GIMMIK_A,
        /// <summary>
        /// ゴブリンローグ:ギミックB
        /// </summary>
        GIMMICK_GOBLINEROGUE_GIMMIK_B,
        /// <summary>
        /// ゴブリンローグ:ギミックC
        /// </summary>
        GIMMICK_GOBLINEROGUE_GIMMIK_C,

        /// <summary>
        /// ボム
        /// </summary>
        GIMMICK_GOBLINE_BOMB,

        /// <summary>
        /// The dummy entries sit at fixed values far above the implicit run, so they stay stable
        /// however many gimmicks are added above, as long as the list stays under 8000.
        /// </summary>
        GIMMICK_DUMMY_A = 8000,
        /// <summary>
        /// Explicit values must stay unique; a duplicate would compile but make the two names
        /// compare equal.
        /// </summary>
        GIMMICK_DUMMY_B = 8001,
    }

    /// <summary>
    /// 特殊攻撃のキャンセル条件
    /// </summary>
    public enum ESPATTACK_CANCELE_TYPE
    {
        /// <summary>
        /// Zero means no cancel condition, which is also the default value of an unset field of
        /// this type.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// These conditions take implicit values in order, so new ones belong at the end to keep
        /// stored integers meaning the same thing.
        /// </summary>
        DAMAGE,
        MAGIC_CHAIN,
        HIT_NUM,
        CARD_NUM,
        ELEMENT,
        MAX_MP_COST,
        MAX_CARD_DAMAGE,
    }
}
