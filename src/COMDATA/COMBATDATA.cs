/*
 * Holds combat codes for character side, book and command direction, element, weapon hit type,
 * dash size and guard range.
 */
namespace COMDATA
{
    /// <summary>
    /// キャラの種類
    /// </summary>
    public enum ECHARATYPE
    {
        /// <summary>
        /// PLAYER is 0, so an unset field defaults to PLAYER rather than NONE, which is 2.
        /// </summary>
        PLAYER = 0,
        ENEMY,
        NONE,
        FIELD,
    }

    /// <summary>
    /// 本の移動タイプ
    /// </summary>
    public enum EBOOKPOS
    {
        NONE,
        TOP,
        BOTTOM,
        LEFT,
        RIGHT
    }


    /// <summary>
    /// コマンドの方向
    /// </summary>
    public enum COMMANDID
    {
        /// <summary>
        /// Directions run clockwise from TOP as 1 to 4. In EBOOKPOS, BOTTOM is 2 and LEFT is 3, so
        /// the same name has a different number in each enum.
        /// </summary>
        NONE,
        TOP,
        RIGHT,
        BOTTOM,
        LEFT,
    }

    /// <summary>
    /// 属性
    /// </summary>
    public enum EELEMENT
    {
        NONE,
        DRAGON_FIRE,
        DRAGON_ARK,
        ICEMAKE,
        THENIGHT,
        STAR,
        OTHER,
        MAGE,
        ALL,
    }

    /// <summary>
    /// 武器による攻撃のタイプ
    /// </summary>
    public enum ECRUSH
    {
        NONE,
        SLASH,
        STRIKE,
        THRUST,
    }

    /// <summary>
    /// ダッシュタイプ
    /// </summary>
    public enum EDASHTYPE
    {
        S,
        M,
        L,
        M2,
    }

    /// <summary>
    /// ガードエフェクトの範囲
    /// </summary>
    public enum EGUARDEFFECTRANGE
    {
        NONE = 0,
        SOLOGUARD,
        MULUTGUARD,
    }
}
