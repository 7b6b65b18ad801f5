/*
 * Screen kinds and shortcut layout positions; TITLE and TOP_L are 0, so unset fields read as
 * those.
 */
using UnityEngine;

namespace CALBETEC
{
    public enum ESCREENTYPE
    {
        TITLE = 0,
        TITLE_OPTION,
        OTHER
    }
}

namespace CALBETEC.UI
{
    /// <summary>
    /// FTDのショートカットのアレンジのレイアウト
    /// </summary>
    public enum ESHORTCUTLAYOUT
    {
        TOP_L,
        TOP_R,
        BOTTOM_L,
        BOTTOM_R,
        OPTION,
        TALK
    }
}
