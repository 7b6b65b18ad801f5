/*
 * Combines a positive and a negative button into one callback that receives 1 or -1. Each frame it
 * checks both buttons. Pressing both at once makes both non-interactable, and once neither is
 * pressed they become interactable again after a UniTask.Yield. Values are passed on only while
 * this component is enabled.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace CALBETEC.UI
{
    public class ButtonIndicatorPosiNegaGroup : MonoBehaviour
    {
        [SerializeField] private ButtonIndicatorController _positiveButton;
        [SerializeField] private ButtonIndicatorController _negativeButton;

        private Action<int> _action;

        private void Awake()
        {
            // 前状態
            var released = new BoolReactiveProperty(true);
            // 前前状態
            var wasPressedBoth = new BoolReactiveProperty(false);

            var cts = new CancellationTokenSource();
            // BoolReactiveProperty only emits when its value changes, so this runs once per return
            // to the released state, including once at start for the initial true.
            released
                .Where(x => x)
                .Subscribe(async _ =>
                {
                    // Awaitを入れないとキャンセルされてしまう
                    await UniTask.Yield(cts.Token);
                    _positiveButton.interactable = true;
                    _negativeButton.interactable = true;
                });
            wasPressedBoth
                .Where(x => x)
                .Subscribe(_ =>
                {
                    // Cancels a pending re-enable, so a release followed by a press of both in the
                    // next frame cannot turn the buttons back on.
                    cts.Cancel();
                    cts = new CancellationTokenSource();

                    _positiveButton.interactable = false;
                    _negativeButton.interactable = false;
                });
            this.UpdateAsObservable()
                .Subscribe(_ =>
                {
                    var pressedPositive = _positiveButton.isPressed;
                    var pressedNegative = _negativeButton.isPressed;
                    released.Value = !(pressedPositive || pressedNegative);
                    wasPressedBoth.Value = pressedPositive && pressedNegative;
                });

            Subject<int> subject = new();

            _positiveButton.SetCallback(() => { subject.OnNext(1); });
            _negativeButton.SetCallback(() => { subject.OnNext(-1); });
            // SetActive toggles the child buttons, not this component, so it does not affect this
            // filter.
            subject
                .Where(_ => enabled)
                .Subscribe(x => { _action?.Invoke(x); })
                .AddTo(this);
        }

        public void SetCallback(Action<int> action)
        {
            _action = action;
        }

        public void SetActive(bool value)
        {
            _positiveButton.enabled = value;
            _negativeButton.enabled = value;
        }

        public void RemoveCallback()
        {
            _positiveButton.RemoveCallback();
            _negativeButton.RemoveCallback();
        }
    }
}
