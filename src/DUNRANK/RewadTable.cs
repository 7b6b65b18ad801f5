using AMULET;
using CHAR;
using GUILD;
using MAGIC;
using System;

namespace DUNRANK
{
    /// <summary>
    /// ダンジョンランク毎の排出物の設定
    /// </summary>
    [System.Serializable]
    public class RewadTable
    {
        /// <summary>
        /// ダンジョンランクのランク番号
        /// </summary>
        [UnityEngine.Range(1, 100)]
        public int RANK;
        /// <summary>
        /// ダンジョンランクの報酬カテゴリー
        /// </summary>
        public RANK_REWARD_TYPE rANK_REWARD_TYPEl;
        /// <summary>
        /// 排出アイテムID
        /// </summary>
        public EAMULETID eAMULETID;
        /// <summary>
        /// 排出マジックID
        /// </summary>
        public EMAGICID eMAGICID;
        /// <summary>
        /// 排出キャラクターID
        /// </summary>
        public ECHARAID eCHARAID;
        /// <summary>
        /// 排出ギルドID
        /// </summary>
        public EGUILDID eGUILDID;
    }
}
