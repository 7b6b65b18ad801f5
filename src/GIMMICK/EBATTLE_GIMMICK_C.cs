/*
 * Battle gimmick kinds; NONE is 0, so an unset field reads as no gimmick.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace GIMMICK
{
    public enum EBATTLE_GIMMICK_C
    {
        NONE = 0,

        GIMMICK_OK,         // 正解数値計算
        GIMMICK_NG,         // 不正解数値計算
        G_BARRIER,
        G_BUFFDEBUFF,
    }
}
