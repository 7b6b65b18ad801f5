/*
 * Checks the EventSystem's selected GameObject once per frame and logs each change in the chosen
 * color. Changes are dropped while _enableLog is off, so switching the flag takes effect on the
 * next change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace CALBETEC
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(EventSystem))]
    public class EventSystemSelectedObjLogger : MonoBehaviour
    {
        [SerializeField]
        private bool _enableLog;
        [SerializeField]
        private DebugLog.LogColors _logColor = DebugLog.LogColors.yellow;
        [SerializeField]
        private EventSystem _target;

        private void Start()
        {
            // ObserveEveryValueChanged also emits the starting value, so the selection present at
            // Start is logged too when logging is on.
            _target.ObserveEveryValueChanged(x => x.currentSelectedGameObject)
                .Where(_ => _enableLog)
                .Subscribe(x => DebugLog.Log($"EventSystem Selected: {x}", _logColor));
        }
        
        private void Reset()
        {
            TryGetComponent(out _target);
        }
    }
}
