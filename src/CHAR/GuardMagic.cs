/*
 * One guard effect placed on a character: the magic ID granting it, its strength, an accumulated
 * count, the caster's sequence number and an effect range. initializeGuardMagic returns it to the
 * empty state, and Validation says whether a given guard is active.
 */
using UnityEngine;

namespace CHAR
{
    /// <summary>
    /// 敵や味方に施す保護壁。
    /// </summary>
    public class GuardMagic
    {
        // 標的のキャラのシーケンスに指定したもの
        public MAGIC.EMAGICID ID = MAGIC.EMAGICID.NONE;    // 付与された保護壁のマジックID値
        public int GuardPrm = 0;        // 保護効果の数値
        public int GuardCount = 0;      // 保護効果の累積攻撃(蓄えたターン数)
        public int GuardSeq;        // この保護を仕掛けたキャラのシーケンス
        public COMDATA.EGUARDEFFECTRANGE eGUARDEFFECTRANGE;  // 保護効果影響値

        /// <summary>
        /// Leaves GuardPrm unchanged; GuardSeq -1 marks that no caster is set.
        /// </summary>
        public void initializeGuardMagic()
        {
            ID = MAGIC.EMAGICID.NONE;
            GuardCount = 0;
            GuardSeq = -1;
            eGUARDEFFECTRANGE = COMDATA.EGUARDEFFECTRANGE.NONE;
        }

        // 保護条件の簡易検証
        public bool Validation(int TargetSEQ, GuardMagic guardMagic)
        {
            // Gives true only when guardMagic has an ID other than NONE and a GuardCount above
            // zero, so a freshly reset guard (NONE, 0) gives false.
            if (guardMagic.ID != MAGIC.EMAGICID.NONE)
            {
                if (guardMagic.GuardCount > 0 )
                {
                    return true;
                }
            }

            return false;
        }
    }
}
