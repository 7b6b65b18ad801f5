using COMDATA;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace CALBETEC.Option.Element
{
    /// <summary>
    /// Language dropdown. Entry i of the shown list matches _resoOptions[i], and the callback
    /// receives that index.
    /// </summary>
    public class OptionLanguageDropdownController : OptionDropdownController
    {
        private List<ELANG> _resoOptions;
        private List<string> _vs = new List<string>();

        public void SetOptions(IEnumerable<ELANG> options, ELANG initResolution, UnityAction<int> callback)
        {
            _vs.Clear();
            _resoOptions = options.ToList();
            // An empty list falls back to Japanese alone, so the dropdown always has at least one
            // entry.
            if (!_resoOptions.Any())
            {
                _resoOptions.Add(ELANG.JAPANESE);
            }

            foreach (var lang in _resoOptions)
            {
                _vs.Add(UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, StringKey(lang)));
            }

            // FindIndex gives -1 when the starting language is not in the list.
            var resoIndex = _resoOptions.FindIndex(x => x == initResolution);

            SetOptions(_vs, resoIndex, callback);
        }
        public string StringKey(ELANG eLANG)
        {
            return "SYSTEM_ELANG_" + eLANG.ToString();
        }

        public void SetValueWithoutNotify(ELANG resolution)
        {
            var index = _resoOptions.IndexOf(resolution);
            // A language not in the list leaves the current selection unchanged.
            if(index < 0)
            {
                return;
            }
            _dropdown.SetValueWithoutNotify(index);
        }
    }
}
