/*
 * Drives an option row made of a slider, a numeric label and left and right step buttons. Setup
 * clears earlier listeners and applies the range and start value. It then mirrors every value into
 * the label and forwards it to the caller's callback. The arrow buttons step by one between 0 and
 * the maximum. Select moves focus to the slider one frame after the base class selects the row's
 * button.
 */
using System;
using Cysharp.Threading.Tasks;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace CALBETEC.Option.Element
{
    public class OptionSliderController : OptionElementControllerBase
    {
        [SerializeField]private Slider _slider;
        [SerializeField]private TextMeshProUGUI _sliderValueText;
        [SerializeField]private Button _leftButton;
        [SerializeField]private Button _rightButton;

        public override void Select ()
        {
            base.Select();
            UniTask.Void(async () =>
            {
                // Waiting one frame lets the base class's button selection happen first before
                // focus moves to the slider. The null check covers the slider being destroyed in
                // the meantime.
                await UniTask.Yield();
                if(_slider) _slider.Select();
            });
        }

        public void Setup(SetupData data)
        {
            _slider.onValueChanged.RemoveAllListeners();
            _leftButton.onClick.RemoveAllListeners();
            _rightButton.onClick.RemoveAllListeners();
            // maxValue is set before the value, so an init value above the previous maximum is not
            // clamped by the slider.
            _slider.maxValue =  data.maxValue;
            // The start value is assigned before the new listeners are attached, so it does not
            // reach data.onValueChange.
            _slider.value = data.initValue;

            // UniRx's slider observable emits the current value on subscribe, so the label shows
            // the start value at once.
            _slider.OnValueChangedAsObservable()
                .Subscribe(x =>
                {
                    _sliderValueText.text = $"{x}";
                });
            _slider.onValueChanged.AddListener(x =>
            {
                data.onValueChange?.Invoke(x);
            });

            _leftButton.onClick.AddListener(()=>
            {
                ChangeSliderValue(-1);
            });
            _rightButton.onClick.AddListener(()=>
            {
                ChangeSliderValue(+1);
            });
        }

        private void ChangeSliderValue(float change)
        {
            // For example, with a maximum of 10 at value 10, the right button gives 11, which is
            // clamped to 10; at value 0, the left button stays at 0. The lower bound is fixed at 0
            // rather than the slider's minValue.
            _slider.value = Mathf.Clamp(_slider.value + change, 0, _slider.maxValue);
            // Raising onValueChanged directly makes the label and callback run even when the clamp
            // leaves the value unchanged.
            _slider.onValueChanged.Invoke(_slider.value);
        }

        protected override void Reset ()
        {
            base.Reset();
            _slider = GetComponentInChildren<Slider>();
        }

        public class SetupData
        {
            public float initValue;
            public float maxValue;
            public Action<float> onValueChange;
        }
    }
}
