using CHAR;
using COMDATA;
using MAGIC;
using System.Collections.Generic;
using UnityEngine.Events;

namespace MAGICSELECT
{
    /// <summary>
    /// Argument holder for the spell selection screen. EndEvent, EndEvent_UI and CancelEvent are
    /// documented as used only for paid selections, and enhanceData only for the level-up shop.
    /// </summary>
    public class MagicSelectManager_In
    {
        /// <summary>
        /// マジック
        /// </summary>
        public MagicReward magicReward;

        /// <summary>
        /// 購入完了時の処理（有料の場合）
        /// </summary>
        public UnityEvent EndEvent;

        /// <summary>
        /// 購入完了時の処理（UI再構築用）（有料の場合）
        /// </summary>
        public UnityEvent EndEvent_UI;

        /// <summary>
        /// キャンセル時の処理（有料の場合）
        /// </summary>
        public UnityEvent CancelEvent;

        /// <summary>
        /// マジック選択モード
        /// </summary>
        public ESELECTMAGICMODE eSELECTMAGICMODE;

        /// <summary>
        /// LvUpデータ（LvアップSHOPの場合に使用する）
        /// </summary>
        public EnhanceData enhanceData;

        /// <summary>
        /// 抽選のハズレ項目
        /// </summary>
        public List<DIFF.Singular> Singulars;

        /// <summary>
		/// マジック選択時の特殊モード(抽選画面)
		/// </summary>
		public ESELECTMAGICMODE_SUB eSELECTMAGICMODE_SUB;

        /// <summary>
		/// レアリティ
		/// </summary>
		public ERARITY eRARITY;

        /// <summary>
		/// マジックタイプ
		/// </summary>
		public EMAGICTYPE eMAGICTYPE;

        /// <summary>
        /// SHOPに表示される並び順（できるだけ順番固定にしたいので抽選画面で登録）
        /// </summary>
        public int SEQ;

        /// <summary>
        /// メモリー使用後のメモリー上書き対応用（リロード系のSHOP等で使用する）
        /// </summary>
        public bool ReplaceCard;
    }

    /// <summary>
    /// リワードの情報を格納する
    /// </summary>
    public class MagicReward
    {
        /// <summary>
        /// Slot data of the spell being offered, paired with the character it is for.
        /// </summary>
        public MagicSlotData magicSlotData;

        /// <summary>
        /// キャラID
        /// </summary>
        public ECHARAID eCHARAID;
    }

    /// <summary>
    /// 強化用データ
    /// </summary>
    [System.Serializable]
    public class EnhanceData
    {
        /// <summary>
        /// Costタイプ
        /// </summary>
        public ECOSTTYPE eCOSTTYPE;

        /// <summary>
        /// Costの値
        /// </summary>
        public int CostNum;

        /// <summary>
        /// 強化で付与する値
        /// </summary>
        public int Value;
    }

    /// <summary>
    /// 特殊抽選ズ
    /// </summary>
    [System.Serializable]
    public class SingularData
    {
        /// <summary>
        /// Serializable list of draw entries, so it can be edited in the Inspector.
        /// </summary>
        public List<DIFF.Singular> SINGULARS;
    }
}
