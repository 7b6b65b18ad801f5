/*
 * Names the database table kinds, with NONE as default zero.
 */
namespace LIB
{
    /// <summary>
    ///図鑑のデータベースのテーブルの種類
    /// </summary>
    public enum ETABLE_TYPE
    {
        NONE,
        Magic,
        Ability,
        Enemy,
        Amulet,
        Item,
    }
}
