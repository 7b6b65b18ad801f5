/*
 * Wraps a button indicator whose click runs one caller-supplied callback and then logs the
 * object's name. Invoke fires the same listeners without any input. Changing the action or the
 * override key redraws the icon for the device layout that GameControllerIconsManager currently
 * reports.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace CALBETEC.UI
{
    public class ButtonIndicatorController : ButtonIndicatorControllerBase
    {
        /// <summary>
        /// アクションが実行された時に呼びだされるコールバック関数を登録する
        /// </summary>
        public void SetCallback(Action callback)
        {
            _button.RemoveAllAndAddListener(() => { callback?.Invoke(); });
            // This listener is added after the callback, so on each click the log line comes after
            // the callback has run.
            _button.onClick.AddListener(() =>
            {
                DebugLog.Log("Click called " + gameObject.name, DebugLog.LogColors.cyan);
            });
        }

        /// <summary>
        /// ボタンを押したかのように振る舞う
        /// </summary>
        public void Invoke()
        {
            // Runs the listeners set up by SetCallback just as a real click would.
            _button.onClick?.Invoke();
        }

        /// <summary>
        /// アイコンを非表示にする
        /// </summary>
        public void HideIcon()
        {
            _iconImage.enabled = false;
        }

        public InputActionReference GetAction()
        {
            return _inputActionRef;
        }

        public Controller.ControllerObjectBase.ActionKeyName GetOverRideKey()
        {
            return _overrideKey;
        }

        public void SetAction(InputActionReference action)
        {
            _inputActionRef = action;
            ChangeIcon(GameControllerIconsManager.Ins.DeviceLayoutName);
        }

        public void SetOverRideKey(Controller.ControllerObjectBase.ActionKeyName key)
        {
            _overrideKey = key;
            ChangeIcon(GameControllerIconsManager.Ins.DeviceLayoutName);
        }
    }
}
