/*
 * Difficulty ids in five groups of four (Default, EASY, NOMAL, HARD) for S, M, G, A and B;
 * DF_S_Default is 1 and DF_B_HARD is 20.
 */
using System;
using UnityEngine;

namespace DIFF
{
    [Serializable]
    public enum EDEFFID
    {
        DF_NONE = 0,
        DF_S_Default,
        DF_S_EASY,
        DF_S_NOMAL,
        DF_S_HARD,
        DF_M_Default,
        DF_M_EASY,
        DF_M_NOMAL,
        DF_M_HARD,
        DF_G_Default,
        DF_G_EASY,
        DF_G_NOMAL,
        DF_G_HARD,
        DF_A_Default,
        DF_A_EASY,
        DF_A_NOMAL,
        DF_A_HARD,
        DF_B_Default,
        DF_B_EASY,
        DF_B_NOMAL,
        DF_B_HARD

    }
}
