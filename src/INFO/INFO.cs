
namespace INFO
{
    public enum EINFO_TYPE
    {
        /// <summary>
        /// Zero is the default, so a notice whose type is never set reads as no notice.
        /// </summary>
        NONE = 0,
        ADD_CHARA,    //キャラ追加
        ADD_AMULET,   //アミュレット追加
        ADD_QUEST,   //クエスト追加
        ADD_DIFFICULTY,   //難易度追加
        ADD_MAGIC,    //魔法追加
        ADD_GUILD,      //ギルド追加
        ADD_AMULET_SLOT,      //アミュレットスロット
    }
    /// <summary>
    /// The inner type also starts at zero for none and counts up, so appending keeps existing
    /// values stable.
    /// </summary>
    public enum EINFO_IN_TYPE
    {
        NONE = 0,
        RANKBOUNUS,   //各ギルドランクボーナス獲得
        ACHIEVE,    //各ギルドランク獲得
    }
}
