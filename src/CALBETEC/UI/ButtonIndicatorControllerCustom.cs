/*
 * Drives a tap-or-hold indicator from two inputs: a controller action, and pointer events on the
 * progress object passed to Init. Held seconds build up in _elapsed each frame. Reaching _holdTime
 * runs the hold action and restarts the count, while letting go earlier runs the release action.
 * The streams share a local isInvoked flag with the fields _isPressing (pointer) and
 * isButtonPressed (set by the started event hooked in SetAction), and their filters read
 * _inputActionRef.action every frame.
 */
using System;
using Cysharp.Threading.Tasks;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace CALBETEC.UI
{
    public class ButtonIndicatorControllerCustom : ButtonIndicatorControllerBase
    {
        [SerializeField] [Min(0)] private float _holdTime = 1;

        private FloatReactiveProperty _elapsed = new();
        public IReadOnlyReactiveProperty<float> elapsed => _elapsed;
        public float holdTime => _holdTime;
        /// <summary>
        /// When set, a controller hold fires once per press instead of again every _holdTime
        /// seconds. It has no effect in tutorial mode.
        /// </summary>
        [SerializeField] private bool _isTriggered = false;
        private System.Action _onHoldAction;

        private bool _TutorialSpFlg = false;
        private System.Action _onReleaseAction;

        private GameObject _progress;
        private float _waitTime;
        private bool _isPressing = false;
        private bool _isInvokedEvent;
        private bool _isEnable = false;
        private float _time;

        /// <summary>
        /// Passing TutorialSp as true stops a controller hold from marking the press as used, so
        /// holds can repeat and the release after a hold can still run the release action.
        /// </summary>
        public void RegisterHoldAction(Action onHoldAction, bool TutorialSp = false)
        {
            _onHoldAction = onHoldAction;
            _TutorialSpFlg = TutorialSp;
        }

        public void RegisterReleaseAction(Action onReleaseAction)
        {
            _onReleaseAction = onReleaseAction;
        }

        public void SetAction(InputActionReference action)
        {
            _inputActionRef = action;
            ChangeIcon(GameControllerIconsManager.Ins.DeviceLayoutName);
            // The started event is what flags a controller press; without it the release and hold
            // filters below never pass for controller input.
            _inputActionRef.action.started += OnButtonDown;
        }

        protected override void SetupUpdateStream()
        {
            // Shared by the streams below. It is set once a controller hold fires, so the release that
            // follows does not also count as a short press.
            bool isInvoked = false;

            GetEnableUpdateStream()
                .Where(_ => _inputActionRef.action.IsPressed())
                .Subscribe(_ => { _elapsed.Value += Time.deltaTime; });

            GetEnableUpdateStream()
                .Subscribe(_ =>
                {
                    if (_isPressing)
                        _elapsed.Value += Time.deltaTime;
                });


            // Controller release: this fires on the first frame after a started press where the
            // action is up, no pointer press is active and some time was counted. Example with
            // _holdTime 1: released after 0.4 s, elapsed is 0.4, so the release action runs; then
            // elapsed, isInvoked and isButtonPressed are cleared for the next press.
            this.UpdateAsObservable()
                .Where(_ => !_inputActionRef.action.IsPressed() && isButtonPressed &&_isPressing == false && _elapsed.Value != 0f && isButtonPressed)
                .Subscribe(_ =>
                {
                    Debug.Log($" => UpdateAsObservable");
                    if (isInvoked == false && _elapsed.Value < _holdTime)
                    {
                        Debug.Log("_onReleaseAction Invoke");
                        _onReleaseAction?.Invoke();
                    }

                    _elapsed.Value = 0f;
                    isInvoked = false;
                    isButtonPressed = false;
                });

            // Runs on each change of _elapsed, and the reset inside emits 0, which fails the
            // filter. Example with _holdTime 1 and _isTriggered off: a controller held for 2.5 s
            // fires the hold at about 1 s and 2 s.
            _elapsed
                .Where(x => (_inputActionRef.action.IsPressed() && isButtonPressed || _isPressing) && x >= _holdTime)
                .Where(_ => !_isTriggered || !isInvoked)
                .Subscribe(_ =>
                {
                    // Pointer holds leave isInvoked clear; because _isPressing is cleared below,
                    // PressUp then skips the release action anyway.
                    if (_TutorialSpFlg == false && !_isPressing)
                        isInvoked = true;

                    Debug.Log("_onHoldAction Invoke");
                    _onHoldAction?.Invoke();
                    _elapsed.Value = 0f;
                    _isPressing = false;
                    // Keeps isButtonPressed set so the release stream can close the press and
                    // clear the flags once the action is up.
                    isButtonPressed = true;
                });
        }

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

        private bool isButtonPressed = false; // ボタンが押されたかどうか

        private void OnButtonDown(InputAction.CallbackContext context)
        {
            Debug.Log("Button Down");
            isButtonPressed = true; // ボタンが押されたフラグを立てる
        }

        /// <summary>
        /// PointDown時に呼ぶ
        /// </summary>
        private void PressDown()
        {
            Debug.Log(" PressDown");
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
            Debug.Log(" PressUp");
            // A pointer released before _holdTime counts as a tap. After a hold, _isPressing is
            // already false, so no release action runs.
            if (_elapsed.Value < _holdTime && _isPressing)
            {
                _onReleaseAction?.Invoke();
            }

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
            // A pointer leaving the gauge cancels the press with no action and restarts the count.
            _isPressing = false;
            _elapsed.Value = 0;
        }

        /// <summary>
        /// クリック完了時に連打起動するための演出
        /// </summary>
        public void LongPressDisable()
        {
            // Expects an Image on the progress object. Empties its fill and restarts the count;
            // _isInvokedEvent is read only by Click.
            _progress.GetComponent<UnityEngine.UI.Image>().fillAmount = 0f;
            _isInvokedEvent = true;
            _elapsed.Value = 0f;
        }
    }
}
