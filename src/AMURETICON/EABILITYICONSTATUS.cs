/*
 * Numbers an icon's five display states from 0 to 4.
 */
namespace AMURETICON
{
    /// <summary>
    /// アイコンの状態
    /// </summary>
    public enum EABILITYICONSTATUS
    {
        NONE = 0,
        LOCKED = 1,
        OPEND = 2,
        EARNED = 3,
        CLOSED = 4,
    }
}
