namespace CHAR
{
    /// <summary>
    /// Tracks how much damage this fighter can take on for others; Init clears all three fields
    /// together.
    /// </summary>
    public class BlockPrm
    {
        /// <summary>
        /// 肩代わりできるダメージ値
        /// </summary>
        public int BlockValue;

        /// <summary>
        /// ブロックフラグ
        /// </summary>
        public bool BlockFlg;

        /// <summary>
        /// ブロック値を使うか
        /// </summary>
        public bool BlockValueFlg;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            BlockValue = 0;
            BlockFlg = false;
            BlockValueFlg = false;
        }
    }
}
