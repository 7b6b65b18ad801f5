namespace ICON
{
    /// <summary>
    /// This mirrors the button status enum member for member, but the two are distinct types and
    /// need an explicit cast to convert.
    /// </summary>
    public enum EICONSTATUS
    {
        NONE,       //所属外は非表示
        LOCKED,     //未解放状態
        OPEND,      //解放済み
        EARNED,     //獲得済み
    }
}
