/*
 * Plain data holder pairing an effect timing with an integer count.
 */
using COMDATA;
using UnityEngine;

namespace AMULET
{
    public class AmuletEffect_return
    {
        public EEFFECT_TIMING eFFECTTIMING;
        public int GetNum;
    }
}
