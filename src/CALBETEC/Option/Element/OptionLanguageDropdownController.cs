/*
 * Turns a list of ELANG values into localized names from the INPUT table and hands them to the
 * base dropdown. It keeps the language list so that languages can be mapped back to dropdown
 * indices.
 */
using COMDATA;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace CALBETEC.Option.Element
{
    /// <summary>
    /// Language dropdown. Entry i of the shown list matches _languageOptions[i], and the callback
    /// receives that index.
    /// </summary>
    public class OptionLanguageDropdownController : OptionDropdownController
    {
        private List<ELANG> _languageOptions;
        private List<string> _languageNames = new List<string>();

        public void SetOptions(IEnumerable<ELANG> options, ELANG initLanguage, UnityAction<int> callback)
        {
            _languageNames.Clear();
            _languageOptions = options.ToList();
            // An empty input falls back to a single Japanese entry, so the dropdown always has at
            // least one item.
            if (!_languageOptions.Any())
            {
                _languageOptions.Add(ELANG.JAPANESE);
            }

            foreach (var lang in _languageOptions)
            {
                _languageNames.Add(UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, StringKey(lang)));
            }

            // FindIndex gives -1 when initLanguage is not in the list, and that -1 is passed on to
            // the base SetOptions unchanged.
            var initIndex = _languageOptions.FindIndex(x => x == initLanguage);

            SetOptions(_languageNames, initIndex, callback);
        }
        public string StringKey(ELANG eLANG)
        {
            return "SYSTEM_ELANG_" + eLANG.ToString();
        }

        public void SetValueWithoutNotify(ELANG language)
        {
            // A language that is not in the current list is ignored, and the dropdown keeps its
            // value.
            var index = _languageOptions.IndexOf(language);
            if(index < 0)
            {
                return;
            }
            _dropdown.SetValueWithoutNotify(index);
        }
    }
}
