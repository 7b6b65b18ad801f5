namespace LA
{
    public enum ELACRIMAID
    {
        /// <summary>
        /// Values are explicit and run from zero to five with no gaps, so they can serve as indices
        /// into a six-entry table.
        /// </summary>
        LIFE = 0,           //ライフ
        MAGIC = 1,          //マナ
        RED = 2,            //赤のラクリマ
        BLUE = 3,           //青のラクリマ
        GREEN = 4,          //緑のラクリマ
        YELLOW = 5,         //黄色のラクリマ
    }
    /// <summary>
    /// ラクリマ種別
    /// </summary>
    [System.Serializable]
    public enum ELACRIMATYPE
    {
        /// <summary>
        /// Zero is the default, so an unset type reads as the status kind.
        /// </summary>
        STATUS = 0,     //HP,MP増減ラクリマ
        OTH,            //以下その他制作時に追加
    }
}
