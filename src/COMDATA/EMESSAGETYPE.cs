/*
 * Defines a six-member enum, valued implicitly from 0 to 5.
 */
namespace COMDATA
{
    public enum EMESSAGETYPE
    { 
        READY,
        BATTLE,
        ENEMY,
        ASSIST,
        OTHER,
        ABILITY
    }
}
