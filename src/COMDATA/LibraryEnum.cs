/*
 * Defines two enums that are numbered implicitly by position.
 */
namespace COMDATA
{
    /// <summary>
    /// DF_UNDER is 0 and so the default, and NONE is 33; inserting a member shifts every later
    /// stored value.
    /// </summary>
    [System.Serializable]
    public enum EPOS
    {
        DF_UNDER,
        DF_CENTER,
        DF_OVER,
        MD_UNDER,
        MD_CENTER,
        MD_OVER,
        FW_UNDER,
        FW_CENTER,
        FW_OVER,
        MD_DF_OVER,
        MD_DF_UNDER,
        MD_FW_OVER,
        MD_FW_UNDER,
        PT_ONLY,
        PT_2_1,
        PT_2_2,
        PT_3_1,
        PT_3_2,
        PT_3_3,
        PT_CUT_FRONT_CENTER,
        LAV,
        AEGIS,
        GB_CENTER_BACK,
        GB_CENTER_OVER,
        GB_CENTER_DOWN,
        GB_CENTER,
        GB_CENTER_BACK_OVER,
        GB_CENTER_BACK_DOWN,
        AG_OVER,
        AG_UNDER,
        LV_OVER,
        LV_UNDER,
        S_CENTER,
        NONE,
    }
    
    public enum ELIBREAD
    {
        /// <summary>
        /// NONE is 0, so it is the default.
        /// </summary>
        NONE,  READ , NO_READ
    }
}
