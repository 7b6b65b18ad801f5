/*
 * A left and right switch that cycles through a list of strings, shows the current string and
 * reports index changes to a callback. The current index is a reactive property. One subscription
 * writes the matching string to the label, and another forwards each later change to the stored
 * callback. Setup and ChangeValueWithoutNotify change the index while the callback field is null,
 * which keeps them from notifying. The arrow buttons act only while the row is selected.
 */
using System;
using System.Collections.Generic;
using COMDATA;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

using TMPro;
using CALBETEC.UI;

namespace CALBETEC.Option.Element
{
    public class OptionSwitchController : OptionElementControllerBase
    {
        [SerializeField]TextMeshProUGUI _optionText;
        [SerializeField] ButtonIndicatorController _leftButton;
        [SerializeField] ButtonIndicatorController _rightButton;
        string[] _strings                           = Array.Empty<string>();
        IntReactiveProperty _currentIndex           = new ();

        Action<int> _onVauleChanged;

        protected override void Start ()
        {
            base.Start();

            // Skips the value present at subscription, so Start itself does not report an index
            // change.
            _currentIndex.SkipLatestValueOnSubscribe()
                .Subscribe (x =>
                {
                    _onVauleChanged?.Invoke(x);
                });

            _currentIndex.Subscribe (x =>
                {
                    // An index outside the list shows null instead of throwing.
                    _optionText.text = _strings.ElementAtOrDefault(x);
                });

            _leftButton.SetCallback(() => OnValueChanged(-1));
            _rightButton.SetCallback(() => OnValueChanged(1));
        }

        public void SetStringList ( IEnumerable<string> options )
        {
            _strings = options.ToArray();
            _optionText.text = _strings.ElementAtOrDefault(_currentIndex.Value);
        }

        public void Setup(SetupData data)
        {
            _strings      = data.options.ToArray();

            // With the callback cleared, setting the initial index updates only the label, and the
            // new callback is stored afterwards. If Start has not run yet, nothing is subscribed,
            // and the label is filled when Start subscribes.
            _onVauleChanged = null;
            {
                _currentIndex.Value = data.initIndex;
            }
            _onVauleChanged = data.callback;
        }

        public void ChangeValueWithoutNotify(int index)
        {
            var callback = _onVauleChanged;
            _onVauleChanged = null;
            // Clamps the index into the list: with 3 strings, 5 becomes 2 and -1 becomes 0. An
            // empty list clamps to 0.
            _currentIndex.Value = Mathf.Clamp(index, 0, Mathf.Max(0, _strings.Length - 1));
            _onVauleChanged = callback;
        }

        private void OnValueChanged(int add)
        {
            // Presses on a row that is not selected are ignored.
            if (!_isSelected.Value) return;
            if (!_strings.Any()) return;
            // Wraps in both directions: with 3 strings, index 2 plus 1 gives 0, and index 0 minus
            // 1 gives 2.
            _currentIndex.Value = (int)Mathf.Repeat(_currentIndex.Value + add, _strings.Length);
        }

        [Serializable]
        public class OptionData
        {
            public ESYSTEM_TEXT_LOCALIZATION_KEY localizedText;
        }

        public class SetupData
        {
            public IEnumerable<string>  options;
            public Action<int>          callback;
            public int                  initIndex;
        }

    }
}
