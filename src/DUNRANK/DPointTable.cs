/*
 * Builds a per-category point counter from a table entry. DCounterInit copies the ID, POINT and
 * failure flag from the table passed in, looks up the localized name and unit using the ID's enum
 * text as the key, and starts Num at zero. Clone then makes further copies of a counter.
 */
using COMDATA;
using UnityEngine;

namespace DUNRANK
{
    /// <summary>
    /// 空けた椅子の数のテーブルを作る
    /// </summary>
    [System.Serializable]
    public class DPointTable
    {
        public EGUNGEONPOINTID ID;
        public string NAME;
        public int POINT;
        public string UNIT;
        /// <summary>
        /// true:の時失敗ではカテゴリーカウントはされない（バトルトウ）falseの時失敗でもカテゴリーカウントされる(バトルなど)
        /// </summary>
        public bool DO_NOT_COUNT_FAILUER_FLG = false;

        /// <summary>
        /// 初期化 BattleDirに入る前の画面で毎回走る初期化。⇨表示が一度始まれば停止出来ない
        /// </summary>
        public DPointCountr DCounterInit(DPointTable dPointTable)
        {   // idとポイントは最初から決まってるのでそれを設定
            // 名前はテーブル名(国語テーブルのinputサイドに追加する)//ユニットは固定

            DPointCountr DPC = new DPointCountr
            {
                ID = dPointTable.ID,
                NAME = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, dPointTable.ID.ToString()),
                POINT = dPointTable.POINT,
                UNIT = UtilityManager.Ins.GetString_U(ESTRINGTABLE.INPUT, dPointTable.ID.ToString()),
                Num = 0,
                DO_NOT_COUNT_FAILUER_FLG = dPointTable.DO_NOT_COUNT_FAILUER_FLG,
            };

            return DPC;
        }

    }

    public class DPointCountr : DPointTable
    {
        // カウンター部分

        /// <summary>
        /// 数
        /// </summary>
        public int Num;

        /// <summary>
        /// 複製
        /// </summary>
        public DPointCountr Clone()
        {
            // MemberwiseClone is shallow: Num and every other field are copied as they stand. A
            // clone keeps the current count, and later changes to either object's Num leave the
            // other unchanged.
            return (DPointCountr)MemberwiseClone();
        }
    }
}
