namespace COMDATA
{
    /// <summary>
    /// ボード
    /// </summary>
    public enum EBOARD
    {
        /// <summary>
        /// Board ids are written explicitly and run from 0 to 8 without gaps.
        /// </summary>
        ITEM = 0,                   // アイテム
        ABILITY = 1,                   // アビリティ
        MAGIC = 2,                   // 魔法
        BOOK = 3,                   // 本
        AMULET = 4,                   // アミュレット
        OTHER = 5,                   // その他
        QUEST = 6,                   // クエスト
        DETAIL = 7,                   // 詳細情報
        AMULET_MULTI = 8,                   // アミュレット複数
    }

    /// <summary>
    /// 言語
    /// </summary>
    public enum ELANG
    {
        /// <summary>
        /// The initial value is NONE (-1). A default-initialised field is 0, which reads as
        /// JAPANESE, so assign NONE explicitly where no language has been chosen.
        /// </summary>
        NONE = -1, // 初期値はNONE
        JAPANESE = 0,
        ENGLISH = 1,
        CHINESE_SIMPLIFIED = 2,
        CHINESE_TRADITIONAL = 3,
        FRENCH = 4,
        KOREAN = 5,
        THAI = 6
    }
}
