using COMDATA;
using ENEMY;
using UnityEngine.Events;

namespace LIB
{
    /// <summary>
    /// 引数格納クラス
    /// </summary>
    public class LibEnemyNamePanelManager_In
    {
        /// <summary>
        /// 敵ID
        /// </summary>
        public EENEMYID eENEMYID;

        /// <summary>
        /// タッチ時の処理
        /// </summary>
        public UnityAction TouchEvent_Lib;

        /// <summary>
        /// 図鑑が読まれているかどうか
        /// </summary>
        public ELIBREAD eLIBREAD;

        /// <summary>
        /// どこの列にいる敵か
        /// </summary>
        public int Column;
    }
}
