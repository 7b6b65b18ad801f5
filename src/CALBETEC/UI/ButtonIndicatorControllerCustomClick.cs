/*
 * A tap-or-hold indicator. Pointer presses on the progress object are handled as in the other
 * custom indicator. A single per-frame stream adds deltaTime while a pointer or controller press
 * is active, and the hold check runs the hold action when the count reaches _holdTime. The release
 * stream decides whether a finished controller press was a tap. Frames count only while this
 * component and its button are enabled and the button is interactable.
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
    /// <summary>
    /// Same hold and release behaviour as ButtonIndicatorControllerCustom, except that a controller
    /// press begins with the started event and ends once the action is no longer pressed.
    /// </summary>
    public class ButtonIndicatorControllerCustomClick : ButtonIndicatorControllerBase
    {
        [SerializeField] [Min(0)] private float _holdTime = 1;

        private FloatReactiveProperty _elapsed = new();
        public IReadOnlyReactiveProperty<float> elapsed => _elapsed;
        public float holdTime => _holdTime;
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
            _inputActionRef.action.started += OnButtonDown;
        }

        private bool isButtonPressed = false; // ボタンが押されたかどうか
        private IObservable<Unit> GetEnableUpdateStream()
            => this.UpdateAsObservable().Where(_ => IsInputEnabled());

        /// <summary>
        /// Unity's object bool check makes a missing or destroyed _button count as disabled.
        /// </summary>
        private bool IsInputEnabled()
            => enabled && _button && _button.enabled && _button.IsInteractable();

        /// <summary>
        /// With no action set, this reports the action as not held instead of throwing.
        /// </summary>
        private bool IsActionHeld()
            => _inputActionRef != null && _inputActionRef.action != null && _inputActionRef.action.IsPressed();
        protected override void SetupUpdateStream()
        {
            bool isInvoked = false;

         
            // _elapsed grows from pointer presses and from a held controller action.
            GetEnableUpdateStream()
                .Subscribe(_ =>
                {
                    // Adds once per frame even if pointer and controller are both pressed. At 60
                    // fps with _holdTime 1, about 60 frames reach the hold.
                    if (_isPressing || (isButtonPressed && IsActionHeld()))
                        _elapsed.Value += Time.deltaTime;
                });
            // This fires once a started event or a hold has been seen, no pointer press is active,
            // and the action is no longer held.
            this.UpdateAsObservable()
                .Where(_ => isButtonPressed &&_isPressing == false && !IsActionHeld() && isButtonPressed)
                .Subscribe(_ =>
                {
                    Debug.Log($" => UpdateAsObservable");
                    // Example with _holdTime 1: a press released after 0.3 s runs the release
                    // action. After a hold, isInvoked is true unless in tutorial mode, so the same
                    // release only resets the state. In tutorial mode the reset count is below
                    // _holdTime, so the release action also runs.
                    if (isInvoked == false && _elapsed.Value < _holdTime)
                    {
                        Debug.Log("_onReleaseAction Invoke");
                        _onReleaseAction?.Invoke();
                    }

                    _elapsed.Value = 0f;
                    isInvoked = false;
                    isButtonPressed = false;
                });

            // A started press counts toward the hold without the action having to be pressed this
            // frame, though the count itself only grows while the action is held. With
            // _isTriggered on, a second hold waits until the release stream clears isInvoked.
            _elapsed
                .Where(x => (isButtonPressed || _isPressing) && x >= _holdTime)
                .Where(_ => !_isTriggered || !isInvoked)
                .Subscribe(_ =>
                {
                    // Set for pointer holds too. The flag set below then lets the release stream
                    // run on the next frame with no action held, which clears the state without a
                    // release action.
                    if (_TutorialSpFlg == false)
                        isInvoked = true;

                    Debug.Log("_onHoldAction Invoke");
                    _onHoldAction?.Invoke();
                    _elapsed.Value = 0f;
                    _isPressing = false;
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

            // Clears a trigger left by an earlier Init so handlers are not registered twice;
            // Unity's Destroy takes effect at the end of the frame.
            if (_progress.GetComponent<EventTrigger>() != null)
                GameObject.Destroy(_progress.GetComponent<EventTrigger>());


            var eventTrigger = _progress.AddComponent<EventTrigger>();
            eventTrigger.triggers.Add(eventBtDown);
            eventTrigger.triggers.Add(eventBtUp);
            eventTrigger.triggers.Add(eventClick);
            eventTrigger.triggers.Add(eventDrag);
        }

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
            // A pointer tap before _holdTime runs the release action. After a hold, _isPressing is
            // already false, so nothing runs.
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
            // Leaving the gauge cancels the pointer press and the count with no action.
            _isPressing = false;
            _elapsed.Value = 0;
        }

        /// <summary>
        /// クリック完了時に連打起動するための演出
        /// </summary>
        public void LongPressDisable()
        {
            // Expects an Image on the progress object; empties its fill and restarts the count.
            _progress.GetComponent<UnityEngine.UI.Image>().fillAmount = 0f;
            _isInvokedEvent = true;
            _elapsed.Value = 0f;
        }
    }
}
