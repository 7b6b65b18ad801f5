/*
 * Hold-to-confirm button. While the controller action or a pointer press on the progress object is
 * held, _elapsed grows each frame. On reaching _holdTime the button's onClick fires, running the
 * callback from the inherited SetCallback. Releasing early fires nothing, and every frame with
 * neither input held resets the count and re-arms the hold. Each change of _elapsed is also
 * written to the debug log.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace CALBETEC.UI
{
    public class ButtonIndicatorHoldController : ButtonIndicatorController
    {
        [SerializeField] [Min(0)] private float _holdTime = 1;

        private FloatReactiveProperty _elapsed = new();
        public IReadOnlyReactiveProperty<float> elapsed => _elapsed;
        public float holdTime => _holdTime;
        [SerializeField] private bool _isTriggered = false;


        private GameObject _progress;
        private float _waitTime;
        private bool _isPressing = false;
        private bool _isInvokedEvent;
        private bool _isEnable = false;
        private float _time;

        /// <summary>
        /// 経過時間を0にする
        /// </summary>
        public void RestElpsed()
        {
            // Leaves isInvoked alone, so with _isTriggered on a still-held action will not fire
            // again.
            _elapsed.Value = 0;
        }

        protected override void SetupUpdateStream()
        {
            bool isInvoked = false;

            // ゲージ部分のUIを進める処理
            GetEnableUpdateStream()
                .Where(_ => _inputActionRef.action.IsPressed())
                .Subscribe(_ => { _elapsed.Value += Time.deltaTime; });

            // Counts pointer presses started by PressDown.
            GetEnableUpdateStream()
                .Subscribe(t =>
                {
                    if (_isPressing)
                        _elapsed.Value += Time.deltaTime;
                });
            // This is the only place isInvoked is cleared, so with _isTriggered on one hold fires
            // per press and the next hold needs a full release first.
            this.UpdateAsObservable()
                .Where(_ => !_inputActionRef.action.IsPressed() && !_isPressing)
                .Subscribe(_ =>
                {
                    _elapsed.Value = 0f;
                    isInvoked = false;
                });

            _elapsed.Subscribe(x => DebugLog.Log($"hold: {x}"));


            // Example with _holdTime 1: held for 3 s with _isTriggered on, it clicks once; with it
            // off, it clicks at about 1, 2 and 3 s. The reset inside emits 0, which fails the
            // filter.
            _elapsed.Where(x => (_inputActionRef.action.IsPressed() || _isPressing) && x >= _holdTime)
                .Where(_ => !_isTriggered || !isInvoked)
                .Subscribe(_ =>
                {
                    isInvoked = true;
                    _button.onClick?.Invoke();
                    _elapsed.Value = 0f;
                    // A pointer hold ends after one click; another needs a new pointer down.
                    _isPressing = false;
                });
        }

        /// <summary>
        /// Required for pointer input: attaches an EventTrigger to the progress object that routes
        /// pointer events to the handlers below.
        /// </summary>
        public void Init(GameObject Progress)
        {
            _progress = Progress;

            // Mouse入力時の通常処理
            EventTrigger.Entry eventBtDown = new EventTrigger.Entry();
            eventBtDown.eventID = EventTriggerType.PointerDown;
            eventBtDown.callback.AddListener((data) => { PressDown(); });

            EventTrigger.Entry eventBtUp = new EventTrigger.Entry();
            eventBtUp.eventID = EventTriggerType.PointerUp;
            eventBtUp.callback.AddListener((data) => { PressUp(); });

            EventTrigger.Entry eventClick = new EventTrigger.Entry();
            eventClick.eventID = EventTriggerType.PointerClick;
            eventClick.callback.AddListener((data) => { Click(); });

            //ゲージ外へポインタが出た時
            EventTrigger.Entry eventDrag = new EventTrigger.Entry();
            eventDrag.eventID = EventTriggerType.PointerExit;
            eventDrag.callback.AddListener((data) => { ExitOut(); });

            var eventTrigger = _progress.AddComponent<EventTrigger>();
            eventTrigger.triggers.Add(eventBtDown);
            eventTrigger.triggers.Add(eventBtUp);
            eventTrigger.triggers.Add(eventClick);
            eventTrigger.triggers.Add(eventDrag);
        }

        /// <summary>
        /// PointDown時に呼ぶ
        /// </summary>
        private void PressDown()
        {
            _progress.SetActive(true);
            _isPressing = true;
            _isInvokedEvent = false;
            _time = Time.time;
        }


        /// <summary>
        /// PointUp時に呼び出される
        /// </summary>
        private void PressUp()
        {
            // Unlike the custom indicators, an early pointer release runs nothing; it only
            // cancels.
            _isPressing = false;
            _elapsed.Value = 0f;
        }

        private void Click()
        {
            if (_isInvokedEvent) return;
        }

        /// <summary>
        /// 例外処理
        /// </summary>
        private void ExitOut()
        {
            _isPressing = false;
            _elapsed.Value = 0;
        }

        /// <summary>
        /// クリック完了時に連打起動するための演出
        /// </summary>
        public void LongPressDisable()
        {
            // Expects an Image on the progress object.
            _progress.GetComponent<UnityEngine.UI.Image>().fillAmount = 0f;
            _isInvokedEvent = true;
            _elapsed.Value = 0f;
        }
    }
}
