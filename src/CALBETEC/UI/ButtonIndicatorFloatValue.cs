/*
 * Reduces the action's float to a sign for an int callback: positive gives 1, zero or negative
 * gives -1.
 */
using System;
using UniRx;
using UnityEngine.InputSystem;

namespace CALBETEC.UI
{
    public class ButtonIndicatorFloatValue : ButtonIndicatorValueType<float>
    {
        public void SetIntCallback(Action<int> action)
        {
            SetCallback((x) =>
            {
                int num = x > 0 ? 1 : -1;

                action?.Invoke(num);
            });
        }
    }
}
