/*
 * Drives gamepad rumble. A keyed call looks up power and duration in VibrationSetting; the timed
 * overload sets the motors, waits the duration and stops them. Each new timed call cancels the
 * previous one through the shared _playingCancellation, and only the call whose source is still
 * stored there stops the motors and clears the field, so an older call does not cut off a newer
 * one. SetEnableVibration stops the motors before disabling the component, which also makes
 * isEnableVibration false.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using UniRx;
using UniRx.Triggers;
using static DebugLog;

namespace Common
{
    /// <summary>
    /// コントローラのバイブレーション管理クラス
    /// </summary>
    public class VibrationManager : SingletonMonoBehaviour<VibrationManager>
    {
        [SerializeField] private VibrationSetting _setting;
        /// <summary>
        /// Source of the timed vibration now playing; null when none is.
        /// </summary>
        private CancellationTokenSource _playingCancellation;

        /// <summary>
        /// Each read builds a new token that is cancelled when this object is destroyed.
        /// </summary>
        private CancellationToken onCancelDestroyThis =>
            this.OnDestroyAsObservable().ToUniTask().ToCancellationToken();

        /// <summary>
        /// Needs both a connected gamepad and this component enabled.
        /// </summary>
        private bool isEnableVibration => Gamepad.current != null && enabled;

        // Start is called before the first frame update
        private void Start()
        {
        }

        /// <summary>
        /// バイブレーションのオン/オフ切り替え
        /// </summary>
        /// <param name="enable"></param>
        public void SetEnableVibration(bool enable)
        {
            if (!enable)
            {
                // Runs before enabled is cleared, because afterwards isEnableVibration is false
                // and the stop call would return without zeroing the motors.
                StopVibration();
            }
            enabled = enable;
        }
        
        public UniTask StartVibration(string key, CancellationToken ct = default)
        {
            Log($"[VibrationManager.StartVibration] key: {key}");
            // An unknown key yields a default Settings with power 0 and duration 0, so the motors
            // get speed 0 and the wait ends at once.
            VibrationSetting.Settings settings = _setting.GetSetting(key);
            return StartVibration(settings.power, settings.duration, ct);
        }

        public async UniTask StartVibration(float power, float duration, CancellationToken ct = default)
        {
            // Any device name containing "Keyboard", in any letter case, skips vibration.
            if (SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("Keyboard", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            if (!isEnableVibration)
            {
                return;
            }
            
            // 前回のバイブレーション停止
            _playingCancellation?.Cancel();
            // Cancelled when the caller's token fires or this object is destroyed.
            var cancellation = CancellationTokenSource.CreateLinkedTokenSource(ct, onCancelDestroyThis);
            _playingCancellation = cancellation;
            
            StartVibration(power);

            // 待機
            try
            {
                // The true argument makes the delay ignore time scale. On cancellation the
                // exception reaches the caller, but the finally block still runs.
                await UniTask.Delay(TimeSpan.FromSeconds(duration), true, PlayerLoopTiming.Update, cancellation.Token);
            }
            finally
            {
                // If a newer call has replaced the field, the motors belong to it and are left
                // running.
                if (_playingCancellation == cancellation)
                {
                    // バイブレーション停止
                    StopVibration();
                    _playingCancellation = null;
                }
            }
        }

        public void StartVibration(float power)
        {
            if (!isEnableVibration)
            {
                return;
            }
            // For example, power 1.0 on a DualSense becomes 0.2.
            if (Gamepad.current.name.Contains(GameControllerIconsManager.dualSenceGamepadName))
            {
                //DualSenceの仕様上、上限20%で振動させる（ALWAYSで最大振動にしたとき）
                power *= 0.2f;
            }
            // Low- and high-frequency motors get the same speed.
            Gamepad.current.SetMotorSpeeds(power, power);
        }

        /// <summary>
        /// バイブレーションを止める
        /// </summary>
        public void StopVibration()
        {
            StartVibration(0.0f);
        }
    }   
}
