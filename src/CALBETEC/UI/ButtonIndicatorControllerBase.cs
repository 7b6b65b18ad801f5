/*
 * Connects a UI Button to an Input System action and keeps the button's glyph in step with the
 * active controller. Each frame while IsInputEnabled holds, a triggered action invokes the
 * button's onClick. The action's performed and canceled callbacks are passed on as observables,
 * behind the same gate. The current device layout name arrives from GameControllerIconsManager
 * into a reactive property. When that name changes to a non-empty value and icon change is
 * enabled, ChangeIcon resolves the action's binding to a control path and picks the sprite set for
 * PlayStation, Switch, generic gamepad or keyboard. Start performs all of this wiring.
 */
using Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Switch;
using UnityEngine.UI;

namespace CALBETEC.UI
{
    public abstract class ButtonIndicatorControllerBase : MonoBehaviour
    {
        /// <summary>
        /// Pressing this action clicks the button. The last '/'-separated segment of its ToString
        /// is compared against each binding's action name in GetControlPath.
        /// </summary>
        [SerializeField] protected InputActionReference _inputActionRef;
        [SerializeField] protected Button _button;
        [SerializeField] protected Image _iconImage;

        /// <summary>
        /// Extra gate read by IsInputEnabled. When false, it silences the per-frame click and the
        /// performed/canceled relays, while mouse clicks on the button still work.
        /// </summary>
        [SerializeField]
        bool _enableInputEvent = true;

        /// <summary>
        /// Latest device layout name. Start subscribes ChangeIcon to it, so writing a different
        /// value re-resolves the icon. Writing the same value again does not notify.
        /// </summary>
        StringReactiveProperty _deviceLayoutName = new StringReactiveProperty();

        /// <summary>
        /// When not None, GetControlPath returns this key's enum name directly and never reads the
        /// bindings.
        /// </summary>
        [SerializeField]
        protected ControllerObjectBase.ActionKeyName _overrideKey = ControllerObjectBase.ActionKeyName.None;

        //---------------------------------
        // Events.
        //---------------------------------
        Subject<Unit> _performed = new Subject<Unit>();
        Subject<Unit> _canceled = new Subject<Unit>();

        //---------------------------------
        // public methods.
        //---------------------------------
        public Button button => _button;
        public bool interactable { get => _button.IsInteractable(); set { _button.interactable = value; } }
        /// <summary>
        /// Is false whenever the reference or its action is null, instead of throwing.
        /// </summary>
        public bool isPressed => _inputActionRef?.action?.IsPressed() == true;
        /// <summary>
        /// Emits once per performed callback, but only while IsInputEnabled holds at that moment.
        /// </summary>
        public IObservable<Unit> peprformed => _performed;
        public IObservable<Unit> canceled => _canceled;

        public void RemoveCallback()
        {
            // Removes only listeners added at runtime. Persistent listeners set in the inspector
            // stay on the button.
            _button.onClick.RemoveAllListeners();
        }
        //---------------------------------
        // virtual methods.
        //---------------------------------
        protected virtual void SetupUpdateStream()
        {
            // triggered is true only in the frame the action performed, so polling it inside the
            // gated Update stream clicks the button once per press. AddTo ends the polling when
            // this component is destroyed.
            GetEnableUpdateStream()
                .Where(_ => _inputActionRef.action.triggered)
                .Subscribe(_ => _button.onClick?.Invoke())
                .AddTo(this)
                ;
        }

        /// <summary>
        /// Per-frame stream filtered by IsInputEnabled, so overrides of SetupUpdateStream can reuse
        /// the same gate.
        /// </summary>
        protected IObservable<Unit> GetEnableUpdateStream()
        {
            return this.UpdateAsObservable()
                .Where(_ => IsInputEnabled())
                ;
        }
        protected bool IsInputEnabled()
        {
            // All six conditions must hold. The (bool) casts use Unity's object check, so a
            // destroyed or unassigned Button or reference asset gives false instead of an
            // exception.
            return this.enabled
                && (bool)_button
                && _button.enabled
                && _button.IsInteractable()
                && (bool)_inputActionRef
                && _enableInputEvent == true;
        }

        protected virtual void Start()
        {
            // Per-frame polling is set up first. The immediate SetDeviceLayoutName call below
            // draws the icon for the device that is already active, before any change notification
            // arrives.
            SetupUpdateStream();
            if (_inputActionRef)
            {
                _inputActionRef.action.performed += OnActionPerformed;
                _inputActionRef.action.canceled += OnActionCanceled;

                // Unhooks the same handlers on destruction, so the InputAction stops calling into
                // this destroyed component.
                this.OnDestroyAsObservable().Subscribe(_ =>
                {
                    _inputActionRef.action.performed -= OnActionPerformed;
                    _inputActionRef.action.canceled -= OnActionCanceled;
                }
                );
                
            }
            // The icon-change flag is read when each value arrives, not when subscribing. Null or
            // empty names never reach ChangeIcon.
            _deviceLayoutName.Where(_ => SingletonMonoBehaviour<GameControllerIconsManager>.Ins.enableIconChange)
                .Where(x => !string.IsNullOrEmpty(x))
                .Subscribe(ChangeIcon);

            SetDeviceLayoutName(SingletonMonoBehaviour<GameControllerIconsManager>.Ins.DeviceLayoutName);

            // Later device changes only update the property, so ChangeIcon runs only when the name
            // actually differs.
            SingletonMonoBehaviour<GameControllerIconsManager>.Ins.onChangeIcon
                .Subscribe(SetDeviceLayoutName).AddTo(this);
        }

        void OnActionPerformed(InputAction.CallbackContext a)
        {
            // Input System callbacks fire whatever the component's state is, so the same gate as
            // the per-frame path is applied here.
            if (IsInputEnabled() == false) return;
            _performed.OnNext(Unit.Default);
        }
        void OnActionCanceled(InputAction.CallbackContext a)
        {
            if (IsInputEnabled() == false) return;
            _canceled.OnNext(Unit.Default);
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor. It fills _button
        /// from the same GameObject.
        /// </summary>
        void Reset()
        {
            _button = GetComponent<Button>();
        }

        /// <summary>
        /// 操作説明アイコンのコントローラータイプ
        /// </summary>
        private enum ControllerType
        {
            /// <summary>
            /// ChangeIcon chooses PS5 or PS4 within the DualShock branch. Keyboard switches
            /// GetControlPath to keyboard-group matching.
            /// </summary>
            PS4,
            PS5,
            Xbox,
            Switch,
            Keyboard
        }

        /// <summary>
        /// コントローラー種別からパス取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetControlPath(ButtonIndicatorControllerBase.ControllerType type)
        {
            //通常ボタンじゃない場合
            if (_overrideKey != ControllerObjectBase.ActionKeyName.None)
            {
                return _overrideKey.ToString();
            }
            if (_inputActionRef == null)
            {
                return "";
            }
            string controlPath = "";
            var splitedStr = _inputActionRef.ToString().Split('/');
            // The loop stops at the first binding that yields a path. If nothing matches, the
            // result stays "", which ChangeIcon turns into a hidden icon.
            foreach (InputBinding item in _inputActionRef.action.bindings)
            {
                var splitedStr2 = item.effectivePath.Split('/');
                //cancel特殊対応
                if (item.effectivePath.Contains("Cancel"))
                {
                    // A binding whose path contains "Cancel" is resolved by usage instead of by
                    // path, so the glyph shown is whichever control on the current device carries
                    // that usage.
                    if (type == ControllerType.Keyboard)
                    {
                        controlPath =  ConvertUsageName(Keyboard.current.allControls, "Cancel");
                        break;
                    }

                    string controllName = "Cancel";
                    // A Switch Pro controller searches the "Back" usage instead.
                    if (Gamepad.current is SwitchProControllerHID)
                    {
                        controllName = "Back";
                    }
                    // With no gamepad connected, the loop ends and returns "". The Switch test
                    // above is simply false in that case.
                    if(Gamepad.current == null)
                    {
                        break;
                    }
                    controlPath = ConvertUsageName(Gamepad.current.allControls, controllName);
                    break;
                }
                // Submit gets the same usage lookup. A Switch Pro controller uses "PrimaryAction".
                if(item.effectivePath.Contains("Submit"))
                {
                    if (type == ControllerType.Keyboard)
                    {
                        controlPath = ConvertUsageName(Keyboard.current.allControls, "Submit");
                        break;
                    }

                    string controllName = "Submit";
                    if (Gamepad.current is SwitchProControllerHID)
                    {
                        controllName = "PrimaryAction";
                    }
                    if (Gamepad.current == null)
                    {
                        break;
                    }
                    controlPath = ConvertUsageName(Gamepad.current.allControls, controllName);
                    break;

                }
                //キーボード
                if (type == ControllerType.Keyboard)
                {
                    // A binding counts only if its groups contain the keyboard group name and its
                    // action contains the action name. Both are substring tests, so an action
                    // whose name contains another's also matches.
                    if (item.groups.Contains(GameControllerIconsManager.keyboardName) && item.action.Contains(splitedStr.LastOrDefault()))
                    {
                        
                        // Takes the last path segment; for example "<Keyboard>/leftShift" gives
                        // "leftShift", which is then rewritten to "shift".
                        controlPath = splitedStr2.LastOrDefault();
                        //今テンキーの部分と共通になってしまっているため、shiftとctrlは個別使用に変えておく
                        if (controlPath.Contains("leftShift"))
                        {
                            controlPath = controlPath.Replace("leftShift", "shift");
                        }
                        if (controlPath.Contains("leftCtrl"))
                        {
                            controlPath = controlPath.Replace("leftCtrl", "ctrl");
                        }
                        break;
                    }
                }
                else
                {
                    // Gamepad types take the first action-matching binding whose path is exactly
                    // "OneModifier" (the binding's name is returned) or contains the gamepad
                    // layout name (the path goes through ConvertDirectionKeyPath).
                    if (item.action.Contains(splitedStr.LastOrDefault()))
                    {
                        if(item.effectivePath == "OneModifier")
                        {
                            controlPath = item.name;
                            break;
                        }
                        else if (item.effectivePath.Contains(GameControllerIconsManager.gamepadName))
                        {
                            //十字キーなら変換
                            controlPath = GameControllerIconsManager.ConvertDirectionKeyPath(item.effectivePath);
                            break;
                        }

                    }

                }
            }
            return controlPath;
        }

        /// <summary>
        /// Returns the name of the first control, in enumeration order, that carries the usage, or
        /// "" if no control has it.
        /// </summary>
        internal static string ConvertUsageName(IEnumerable<InputControl> controls, string usageName)
        {
            foreach (var control in controls)
            {
                foreach (var usage in control.usages)
                {
                    if (usage == usageName)
                        return control.name;
                }

            }

            return "";
        }


        /// <summary>
        /// コントローラー変更時に更新受け取り
        /// </summary>
        /// <param name="deviceLayoutName"></param>
        private void SetDeviceLayoutName(string deviceLayoutName)
        {
            _deviceLayoutName.Value = deviceLayoutName;
        }

        
        /// <summary>
        /// コントローラーアイコンを変更
        /// </summary>
        /// <param name="deviceLayoutName"></param>
        public void ChangeIcon(string deviceLayoutName)
        {
            
            // With no icon image assigned, nothing happens: neither the cursor nor
            // ShortCutIconManager is updated.
            if (!_iconImage)
                return;

            DebugLog.Log(string.Format("change!! {0} : {1}", gameObject.name, _deviceLayoutName), DebugLog.LogColors.cyan);
            // The branches are tested in order: DualShock-based layouts first (a DualSense name
            // inside them selects PS5), then Switch Pro, then any gamepad as Xbox, then keyboard.
            // The more specific layouts must come before the generic gamepad test. A layout that
            // matches none of them keeps its previous sprite and cursor state.
            if (InputSystem.IsFirstLayoutBasedOnSecond(deviceLayoutName, GameControllerIconsManager.dualShockGamepadName))
            {
                if (deviceLayoutName.Contains(GameControllerIconsManager.dualSenceGamepadName))
                {
                    // Gamepad branches hide the mouse cursor. The keyboard branch shows it.
                    Cursor.visible = false;
                    string path = GetControlPath(ControllerType.PS5);
                    //PS5
                    _iconImage.SetAlpha(string.IsNullOrEmpty(path) ? 0 : 1);
                    _iconImage.sprite = SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetPS5ICon(path);
                }
                else
                {
                    Cursor.visible = false;

                    string path = GetControlPath(ControllerType.PS4);
                    //PS4
                    _iconImage.SetAlpha(string.IsNullOrEmpty(path) ? 0 : 1);
                    _iconImage.sprite = SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetPS4ICon(path);
                }
            }
            else if (InputSystem.IsFirstLayoutBasedOnSecond(deviceLayoutName, GameControllerIconsManager.switchProConName))
            {
                Cursor.visible = false;

                string path = GetControlPath(ControllerType.Switch);
                //Switch
                _iconImage.SetAlpha(string.IsNullOrEmpty(path) ? 0 : 1);
                _iconImage.sprite = SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetSwitchIcon(path);
            }
            else if (InputSystem.IsFirstLayoutBasedOnSecond(deviceLayoutName, GameControllerIconsManager.gamepadName))
            {
                Cursor.visible = false;

                string path = GetControlPath(ControllerType.Xbox);
                //Xbox
                _iconImage.SetAlpha(string.IsNullOrEmpty(path) ? 0 : 1);
                _iconImage.sprite = SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetXboxICon(path);
            }
            else if (InputSystem.IsFirstLayoutBasedOnSecond(deviceLayoutName, GameControllerIconsManager.keyboardName))
            {
                Cursor.visible = true;

                string path = GetControlPath(ControllerType.Keyboard);
                //KeyBoaed
                _iconImage.SetAlpha(string.IsNullOrEmpty(path) ? 0 : 1);
                _iconImage.sprite = SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetKeyboardIcon(path);
            }

            // This runs separately from the icon branches. A ShortCutIconManager on this
            // GameObject receives true for keyboard layouts and false for every other layout,
            // including unrecognised ones.
            if (InputSystem.IsFirstLayoutBasedOnSecond(deviceLayoutName, GameControllerIconsManager.keyboardName) == true)
            {
                //対応するコンポーネントあったらキーボーど変更
                if (gameObject.GetComponent<ShortCutIconManager>() != null)
                {
                    gameObject.GetComponent<ShortCutIconManager>().ChangeBase(true);
                }
            }
            else
            {
                //対応するコンポーネントあったらキーボーど以外変更
                if (gameObject.GetComponent<ShortCutIconManager>() != null)
                {
                    gameObject.GetComponent<ShortCutIconManager>().ChangeBase(false);
                }
            }


          
        }
    }
}
