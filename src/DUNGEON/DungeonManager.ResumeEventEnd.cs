/*
 * Ends an event that was resumed from a save by running DungeonManager's Event_End coroutine.
 */
using UnityEngine;

namespace DUNGEON
{
    public partial class DungeonManager : SingletonMonoBehaviour<DungeonManager>
    {
        /// <summary>
        /// 中断から再開したイベントの終了（通常のイベント終了と同じくEvent_Endを通してダンジョン画面に戻る）
        /// </summary>
        private void ResumeEvent_End()
        {
            Debug.Log("=> Call ResumeEvent_End");
            // Event_End is a coroutine, so it runs only through StartCoroutine.
            StartCoroutine(Event_End());
        }
    }
}
