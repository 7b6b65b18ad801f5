/*
 * An option row that shows one line of text on its button: either the entry of a string list at
 * the current index, or the localized name of a language together with a click action supplied by
 * the caller. Selection state and the animator's Selected and Interactable bools come from the
 * base class.
 */
using System;
using System.Collections.Generic;
using COMDATA;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace CALBETEC.Option.Element
{
    public class OptionButtonController : OptionElementControllerBase
    {
        [SerializeField]TMPro.TextMeshProUGUI _optionText;
        string[] _strings                           = Array.Empty<string>();
        IntReactiveProperty _currentIndex           = new ();

        Action<int> _onVauleChanged;

        protected override void Start ()
        {
            base.Start();
        }

        public override void Select ()
        {
            base.Select();

            _isSelected.Value = true;
            _button.Select();
        }

        public override void Deselect ()
        {
            base.Deselect();
        }

        /// <summary>
        /// Copies the sequence into an array, so later changes to the caller's collection do not
        /// reach it. If the current index is past the end, ElementAtOrDefault yields null and the
        /// label is cleared instead of throwing.
        /// </summary>
        public void SetStringList ( IEnumerable<string> options )
        {
            _strings = options.ToArray();
            _optionText.text = _strings.ElementAtOrDefault(_currentIndex.Value);
        }

        public void SetOptions ( ELANG x, UnityEngine.Events.UnityAction action )
        {
            // Reads the label from the INPUT string table under the key built by StringKey; for
            // example, ELANG.JAPANESE looks up SYSTEM_ELANG_JAPANESE.
            _optionText.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, StringKey(x));
            _button.RemoveAllAndAddListener(action);
        }

        private void SelectButton ()
        {
            _button.Select();
        }

        string StringKey ( ELANG eLANG )
        {
            return "SYSTEM_ELANG_" + eLANG.ToString();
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
