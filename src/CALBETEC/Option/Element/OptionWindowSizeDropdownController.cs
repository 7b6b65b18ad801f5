/*
 * Resolution dropdown that offers only those requested window sizes whose pixel count fits within
 * at least one resolution the monitor reports. Each entry is labelled "width x height", and sizes
 * are mapped back to indices for silent updates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace CALBETEC.Option.Element
{

    public class OptionWindowSizeDropdownController : OptionDropdownController
    {
        private List<Vector2Int> _resoOptions;

        public void SetOptions(IEnumerable<Vector2Int> options, Vector2Int initResolution, UnityAction<int> callback)
        {
            var monitorResolutions = Screen.resolutions.Select(r => new Vector2Int(r.width, r.height));
            // Compares pixel area rather than each side. A 2560x1000 option is kept on a monitor
            // that reports 1920x1440, because 2,560,000 is not more than 2,764,800, even though
            // the option is wider.
            _resoOptions = options
                .Where(option => monitorResolutions.Any(r => option.x * option.y <= r.x * r.y))
                .ToList();
            if (!_resoOptions.Any())
            {
                // When no size fits, 1920x1080 is offered alone. An initResolution that is not in
                // the filtered list gives index -1.
                _resoOptions.Add(new Vector2Int(1920, 1080));
            }

            SetOptions(_resoOptions.Select(r => $"{r.x} x {r.y}"), _resoOptions.IndexOf(initResolution), callback);
        }
        public void SetValueWithoutNotify(Vector2Int resolution)
        {
            var index = _resoOptions.IndexOf(resolution);
            if(index < 0)
            {
                return;
            }
            _dropdown.SetValueWithoutNotify(index);
        }

    }
}
