/*
 * Singleton component that owns the main PlayerInput and EventSystem and lets other code switch
 * the action map or enable and disable either one, or both together. Awake logs every change of
 * the two enabled flags. When the serialized swap flag is set, Awake also remaps actions bound to
 * Submit onto Cancel and the reverse. A separate conditional method rebinds the gamepad select
 * button to the DualShock touchpad button.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using System.Diagnostics;

namespace LorsaVia
{
    public class InputInteractiveManager : SingletonMonoBehaviour<InputInteractiveManager>
    {
        // 入力系の状態
        // PlayerInputでのEnableWithMouse時にスティックがマウスに切り替わったりすると、EventSystemのプロパティがfalseになったが戻らなくなるので注意！
        // (マウスと重要なとなるキーは検知しなくし、マウス操作を無効にする方法が有効かもしれない。)
        public enum InputActionMaps
        {
            /// <summary>
            /// ChangePlayerInputActionMap passes these names through ToString, so each member must
            /// match an action map name in the PlayerInput asset exactly.
            /// </summary>
            UI, InGame
        }

        [SerializeField]
        private PlayerInput _mainPlayerInput;
        public PlayerInput playerInput => _mainPlayerInput;

        [SerializeField]
        private EventSystem _mainEventSystem;
        public EventSystem eventSystem => _mainEventSystem;

        [SerializeField]
        private bool _isSwapSubmit; // 即答QTE等のキャンセルと決定が逆になっている問題を解消する為の変数

        /// <summary>
        /// Input System path syntax: any device, and any control whose usage is Submit or Cancel.
        /// </summary>
        private const string SubmitActionName = "*/{Submit}";
        private const string CancelActionName = "*/{Cancel}";

        protected override void Awake()
        {
            base.Awake();

            // ObserveEveryValueChanged polls the flag each frame, so a log line appears whenever
            // the component is toggled by any code, not only by this class.
            _mainPlayerInput.ObserveEveryValueChanged(x => x.enabled)
                .Subscribe(x => DebugLog.Log($"Enable PlayerInput: {x}"));
            _mainEventSystem.ObserveEveryValueChanged(x => x.enabled)
                .Subscribe(x => DebugLog.Log($"Enable EventSystem: {x}"));

            CheckAndSwapSubmit();
        }

        public void ChangePlayerInputActionMap(InputActionMaps map)
        {
            _mainPlayerInput.SwitchCurrentActionMap(map.ToString());
        }

        #region 外部公開メソッド
        public void Enable()
        {
            SetEnable(true);
        }
        public void Disable()
        {
            SetEnable(false);
        }
        public void EnableInput()
        {
            SetEnableInput(true);
        }
        public void DisableInput()
        {
            SetEnableInput(false);
        }
        public void EnableEventSystem()
        {
            SetEnableEventSystem(true);
        }
        public void DisableEventSystem()
        {
            SetEnableEventSystem(false);
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// Input is switched before the EventSystem; both always end up with the same state.
        /// </summary>
        private void SetEnable(bool enable)
        {
            SetEnableInput(enable);
            SetEnableEventSystem(enable);
        }
        private void SetEnableInput(bool enable)
        {
            _mainPlayerInput.enabled = enable;
        }
        private void SetEnableEventSystem(bool enable)
        {
            _mainEventSystem.enabled = enable;
        }
        #endregion

        /// <summary>
        /// An action with a Submit usage binding gets its binding path overridden to the Cancel
        /// usage, and one with a Cancel usage binding gets the Submit usage. An action that already
        /// references both usages is left unchanged.
        /// </summary>
        private void CheckAndSwapSubmit()
        {
            if (_isSwapSubmit)
            {
                _mainPlayerInput.actions.ForEach(action =>
                {
                    if (action.bindings.Any(x => x.path.Contains(SubmitActionName)))
                    {
                        if (action.bindings.Any(x => x.path.Contains(CancelActionName)))
                        {
                            // This return leaves only the lambda for the current action, so the
                            // loop moves on to the next action.
                            return;
                        }
                        
                        action.ApplyBindingOverride(CancelActionName);
                    }
                    else if (action.bindings.Any(x => x.path.Contains(CancelActionName)))
                    {
                        if (action.bindings.Any(x => x.path.Contains(SubmitActionName)))
                        {
                            return;
                        }
                        
                        action.ApplyBindingOverride(SubmitActionName);
                    }
                });
            }
        }
        
        // このファイルではPlatform:PS4-PLAYSTATION（使っているinputdeviceが設定値）で記述していると、PS4でpluginがPlatformをPLAYSTATIONに更新する前にビルドエラーになるのでPS4とPS5のみで実行する時に使うように
        [Conditional("__PS4_OR_PS5_ONLY__")]
        private void ReplaceSelectToShareButton()
        {
            _mainPlayerInput.actions.ForEach(action =>
            {
                if (action.bindings.Any(x => x.path.Contains("<Gamepad>/select")))
                {
                    action.ApplyBindingOverride("<DualShockGamepad>/touchpadButton");
                }
            });
        }
    }
}
