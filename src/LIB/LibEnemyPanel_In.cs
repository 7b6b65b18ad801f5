using COMDATA;
using ENEMY;

namespace LIB
{
    /// <summary>
    /// Argument holder for one bestiary enemy panel. eLIBREAD decides whether the picture and hit
    /// points are shown.
    /// </summary>
    public class LibEnemyPanel_In
    {
        /// <summary>
        /// 敵ID
        /// </summary>
        public EENEMYID eENEMYID;

        /// <summary>
        /// 図鑑に登録されているかどうか
        /// </summary>
        public ELIBREAD eLIBREAD;
    }
}
