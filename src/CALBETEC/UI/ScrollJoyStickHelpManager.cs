/*
 * Moves a ScrollRect's scrollbar with a gamepad stick for the tutorial and reports to
 * TutorialManager when the stick is released. A per-frame stream built in Start applies the
 * movement. Update tracks whether the stick was moving so the stop is reported once.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Scripting;

namespace CALBETEC.UI
{
    public class ScrollJoyStickHelpManager : MonoBehaviour
    {
        [SerializeField] private UnityEngine.InputSystem.InputActionReference _stickAction;
        [SerializeField] private UnityEngine.UI.Scrollbar _scrollBar;
        [SerializeField] private float _sensitivity = 100f;

        private RectTransform _contentPanel;
        [SerializeField] Vector2 lastScrollPos;
        bool _move;


        public bool IsStop { get; set; }

        private void Start()
        {
            if (_scrollBar != null)
            {
                _contentPanel = transform.GetComponent<UnityEngine.UI.ScrollRect>().content;
            }
            // Frames pass only when the action is set, the scrollbar exists, is interactable and
            // enabled, and IsStop is false. The stick vector is read fresh each frame.
            this.UpdateAsObservable()
            .Where(_ => _stickAction != null)
            .Where(_ => _scrollBar?.IsInteractable() ?? false)
            .Where(_ => _scrollBar.enabled)
            .Where(_ => IsStop == false)
            .Select(_ => _stickAction.action.ReadValue<Vector2>())
            .Subscribe(vec2d =>
            {
                float viewH = _contentPanel.rect.height;
                if (viewH > 0)
                {
                    // Movement is scaled by content height, so taller content scrolls fewer
                    // scrollbar units per frame. y 1, sensitivity 100 and height 2000 give 0.05.
                    // The value is then held within 0..1.
                    float size = vec2d.y * _sensitivity / viewH;
                    _scrollBar.value -= size;
                    if(_scrollBar.value >= 1f)
                    {
                        _scrollBar.value = 1f;
                    }
                    else if(_scrollBar.value <= 0)
                    {
                        _scrollBar.value = 0;
                    }
                }
            }).AddTo(this);
        }

        void Update()
        {
            Vector2 scrollPos = default;
            float distance = Vector2.Distance(lastScrollPos, scrollPos);
            // Any non-zero stick input counts as movement and calls AwayPointer. The first zero
            // reading after movement calls SelectedScrollStop once.
            if (_stickAction.action.ReadValue<Vector2>() == Vector2.zero)
            {
                if (_move)
                {
                    _move = false;
                    Debug.Log("スクロールが停止しました。");
                    SingletonMonoBehaviour<TUT.TutorialManager>.Ins.SelectedScrollStop();

                }
            }
            else
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
                _move = true;
            }

            lastScrollPos = scrollPos;
        }
    }
}
