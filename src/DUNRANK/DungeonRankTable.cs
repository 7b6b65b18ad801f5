using System;
using UnityEngine;

namespace DUNRANK
{
    /// <summary>
    /// ダンジョンランクのテーブル
    /// </summary>
    [System.Serializable]
    public class DungeonRankTable
    {
        /// <summary>
        /// ダンジョンランク番号 ダンジョン内の敵レベル強化率(+10%)に影響
        /// </summary>
        [Range(1, 99)]
        public int RANK;
        /// <summary>
        /// 必要Dポイント
        /// </summary>
        public int DCost;
    }
}
