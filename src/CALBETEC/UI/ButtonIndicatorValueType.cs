/*
 * Each enabled frame reads the action's current value as T and hands it to the callback from
 * SetCallback. With _isCheckTriggered set, only frames where the action triggered pass, and frames
 * driven by a mouse control are always dropped.
 */
using System;
using UniRx;

namespace CALBETEC.UI
{
    public abstract class ButtonIndicatorValueType<T> : ButtonIndicatorControllerBase where T : struct
    {
        private Action<T> _action;

        [UnityEngine.SerializeField] private bool _isCheckTriggered = false;

        protected override void SetupUpdateStream()
        {
            GetEnableUpdateStream()
                .Where(_ => _isCheckTriggered
                            ? _inputActionRef.action.triggered
                            : true)
                .Where(_ => _inputActionRef.action.activeControl?.device is not UnityEngine.InputSystem.Mouse)
                .Select(_ => _inputActionRef.action.ReadValue<T>())
                .Subscribe(x => { _action?.Invoke(x); });
        }

        /// <summary>
        /// アクションが実行された時に呼びだされるコールバック関数を登録する
        /// </summary>
        public void SetCallback(Action<T> action)
        {
            _action = action;
        }
    }
}
