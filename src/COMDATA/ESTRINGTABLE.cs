/*
 * Defines an enum with fixed, gapped values, so 3 to 9 name nothing.
 */
namespace COMDATA
{
    public enum ESTRINGTABLE
    {
        SYS,
        INPUT = 1,
        MAGIC = 2,
        ABILITY_NAME = 10,
        ABILITY_DESCRIPTION = 11,
        TUTORIAL_NAME = 50,
        TUTORIAL_DESCRIPTION = 51
    }
}
