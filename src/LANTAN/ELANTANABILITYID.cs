/*
 * Declares ability identifiers, with NONE as the default zero value.
 */
namespace LANTAN
{
    public enum ELANTANABILITYID
    {
        NONE,
        ID0001,
        ID0002,
        ID0003,
        ID0004,
        ID0005,

    }
}
