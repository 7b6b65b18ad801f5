namespace CHAR
{
    /// <summary>
    /// 回避のプロパティ
    /// </summary>
    public class DodgePrm
    {
        public bool DodgeFlg;
    }
}
