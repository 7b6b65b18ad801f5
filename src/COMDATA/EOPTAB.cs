/*
 * Defines a three-member enum, valued implicitly from GENERAL 0 to KEYCONFIG 2.
 */
namespace COMDATA
{
    public enum EOPTAB
    {
        GENERAL, LANGUAGE, KEYCONFIG,
    }
}
