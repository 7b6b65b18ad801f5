/*
 * Defines two enums whose members take implicit sequential values from 0.
 */
namespace COMDATA
{
    /// <summary>
    /// SAVELOAD is 0 and so the default, and SELECT_LANG is last at 29.
    /// </summary>
    public enum ESCREEN
    {
        SAVELOAD,
        GUILD,
        DUGEON,
        BATTLE,
        REWARD,
        SELECTMAGIC,
        REST,
        CUT,
        RESULT,
        BOOKSHELF,
        CHARASELECT,
        AMULETSELECT,
        RANKBONUS,
        TITLE,
        OPTION,
        GUILDECUT,
        SELECTGUILD,
        CHARAINFO,
        AMULETINFO,
        ARCHIV,
        ITEM,
        TUTORIAL,
        CHARA_QUEST,
        CHARA_AMULET,
        CHARA_MULTI,
        INFO,
        LIBRARY,
        LOGO,
        BATTLE_MULTI,
        SELECT_LANG,
    }

    // カット絵用
    public enum ESCREENCUT
    {
        /// <summary>
        /// NONE is 0, so it is the default for an unassigned value.
        /// </summary>
        NONE,
        BONFIRE,
        SHOP,
        TIMING
    }
}
