/*
 * Lists step kinds, valued MOVE 0 through GETABILITY 5 by declaration order.
 */
using UnityEngine;

public enum ESTEPTYPE
{
    MOVE,
    BATTLE,    
    GETREWARD,
    TIMEUPEVENT,
    USEITEM,
    GETABILITY,
}
