/*
 * Manages the wait state of the turn-pass effect queue. TurnBosFxInitter clears the wait flag and
 * empties onFxList. TurnBosFxListUpdater, run as a coroutine, removes played entries one frame
 * later and then releases the flag.
 */
using System.Collections;
using UnityEngine;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// ターン経過演出の待機状態を初期化する
        /// </summary>
        private void TurnBosFxInitter()
        {
            _battleActionManagerVariable.TurnEffectFuchiFlg = false;
            _battleActionManagerVariable.onFxList.Clear();
        }

        /// <summary>
        /// 再生済みのターン経過演出(先頭からcount件)を次のフレームで一覧から外し、次の演出の待機を解く
        /// </summary>
        private IEnumerator TurnBosFxListUpdater(int count)
        {
            yield return null;
            // Mathf.Min keeps the range inside the list: a count of 3 with 2 entries left removes
            // 2.
            _battleActionManagerVariable.onFxList.RemoveRange(0, Mathf.Min(count, _battleActionManagerVariable.onFxList.Count));
            _battleActionManagerVariable.TurnEffectFuchiFlg = false;
        }
    }
}
