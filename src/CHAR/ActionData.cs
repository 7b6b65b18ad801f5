/*
 * Per-combatant set of battle evaluation flags with two reset points. WaveStartInit clears every
 * flag at the start of a wave. ActionStartInit, run at each action start, clears all of them
 * except BattleStartFlg.
 */
using UnityEngine;

namespace CHAR
{
    public class ActionData
    {
        /// <summary>
        /// 戦闘中のみのちょっとした評価用フラグ
        /// </summary>
        public void WaveStartInit()
        {
            this.BlockFlg = false;
            this.BlockBreakFlg = false;
            this.CombChainFlg = false;
            // BattleStartFlg is cleared only here and not in ActionStartInit, so once set it lasts
            // until the next wave reset.
            this.BattleStartFlg = false;
            this.DodgeFlg = false;
            this.CriticalFlg = false;
            this.PoisonFlg = false;
        }

        /// <summary>
        /// アクション開始毎にリセットされるアクション時のみ使われるフラグ
        /// </summary>
        public void ActionStartInit()
        {
            // BattleStartFlg is not reset here, so its value carries over from one action to the
            // next within a wave.
            this.BlockFlg = false;
            this.BlockBreakFlg = false;
            this.CombChainFlg = false;
            this.DodgeFlg = false;
            this.CriticalFlg = false;
            this.PoisonFlg = false;
        }

        /// <summary>
        /// 防御が発動したかどうか
        /// </summary>
        public bool BlockFlg;

        /// <summary>
        /// 防御で敵もしくは味方をガードしたとき
        /// </summary>
        public bool BlockBreakFlg;

        /// <summary>
        /// 敵もしくは味方の特殊魔法発動回数
        /// </summary>
        public bool CombChainFlg;

        /// <summary>
        /// 戦闘開始時から誰か一人が戦闘不能になったか最初
        /// </summary>
        public bool BattleStartFlg;

        /// <summary>
        /// 回避ターンを選んだ場合
        /// </summary>
        public bool DodgeFlg;

        /// <summary>
        /// クリティカルが発動した場合
        /// </summary>
        public bool CriticalFlg;

        /// <summary>
        /// 毒系にかけている敵がいて、味方が毒系魔法を使う
        /// </summary>
        public bool PoisonFlg;
    }
}
