/*
 * Each frame, unless input is inhibited, this remembers the last non-null selection of the current
 * EventSystem and, when the selection becomes empty, selects that remembered object again. If the
 * restored object has a CustomButton, its OnSelect reaction is switched off around the
 * re-selection and switched back on afterward. SetInhibit sets the flag that makes Update skip all
 * of this.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static DebugLog;

namespace Common
{
    /// <summary>
    /// EventSystemを補強するクラス
    /// </summary>
    public class EventSystemCheckerManager : SingletonMonoBehaviour<EventSystemCheckerManager>
    {

        /// <summary>
        /// Colour passed to Log when a lost selection is restored.
        /// </summary>
        [SerializeField] private LogColors _logColor = LogColors.outgame;

        /// <summary>
        /// 入力を抑制するフラグ
        /// </summary>
        public bool Inhibit_flg = false;
        

        /// <summary>
        /// Last non-null selection seen; it stays set after that object loses selection, which is
        /// what allows the restore.
        /// </summary>
        public GameObject PreTarget;
        
        // Update is called once per frame
        private void Update()
        {
            //入力を抑制中なら処理を行わない
            if (Inhibit_flg)
            {
                return;
            }

            //イベントシステムにから以外の値が入っているなら、常に保管しておく
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                PreTarget = EventSystem.current.currentSelectedGameObject;
            }

            //もしイベントシステムが空になっていれば
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                //もしもPreTargetも空になっていたら処理終わり
                if (PreTarget == null)
                {
                    return;
                }
                else//PreTargetに入っている場合は、
                {
                    // GetComponent returns null when there is no CustomButton, so both
                    // EnableOnSelect calls are guarded.
                    CustomButton target = PreTarget.GetComponent<CustomButton>();
                    if (target != null)
                    {
                        //OnSelect処理が2回走るのを防ぐために、ここでは反応させない
                        target.EnableOnSelect(false);
                    }
                    Log("*イベントシステムが失われたので保管しました、意図しないタイミングなら要注意*", _logColor);
                    // Once this is selected, the next frame sees a non-null selection and just
                    // stores the same object in PreTarget again.
                    EventSystem.current.SetSelectedGameObject(PreTarget);
                    
                    if (target != null)
                    {
                        //渡したら再度有効にする
                        target.EnableOnSelect(true);
                    }
                }
            }
        }

        /// <summary>
        /// 役割：入力抑制のSetter
        /// </summary>
        /// <param name="flg"></param>
        public void SetInhibit(bool flg)
        {
            // While true, Update returns at once, so PreTarget is neither refreshed nor restored.
            Inhibit_flg = flg;
        }
    }
}
