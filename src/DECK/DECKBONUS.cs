/*
 * Deck bonus ids and bonus kinds. The five DC_ATK ids sit at 3 to 7, while the type list has a
 * single POWER entry.
 */
using UnityEngine;

namespace DECK
{
    public enum EDECKBONUSID
    {
        DC_NONE = 0,

        DC_HP,
        DC_MP,
        DC_ATK_N,
        DC_ATK_L,
        DC_ATK_G,
        DC_ATK_E,
        DC_ATK_W,
        DC_RELOAD,
        DC_CHAIN,
    }

    public enum EDECKBONUSTYPE
    {
        NONE = 0,

        HP,
        MP,
        POWER,
        RELOAD,
        CHAIN,
    }
}
