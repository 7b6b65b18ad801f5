/*
 * Extension methods that set explicit keyboard and gamepad navigation links between Unity UI
 * Selectables in the order given. They can build a row, a column, a grid filled row by row, or no
 * links at all. Neighbor indices come from GetIndex, which either clamps at the ends or wraps
 * around.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace CALBETEC
{
    public static class SelectableUtility
    {
        public enum SelectionWrapMode
        {
            Clamp,
            Repeat,
        }
    
        /// <summary>
        /// Example with 3 items, offset 1 and Clamp: item 0's left link is Clamp(-1)=0, which is
        /// itself, and item 2's right link is Clamp(3)=2. With Repeat, item 0's left link is
        /// Repeat(-1,3)=2.
        /// </summary>
        public static void SetHorizontalNavigation(this IEnumerable<Selectable> selectables, SelectionWrapMode wrapMode = SelectionWrapMode.Clamp, int offset = 1)
        {
            // Count and each ElementAt walk the sequence again. An empty sequence sets nothing.
            var len = selectables.Count();
            selectables.AsIndexed().ForEach(x =>
            {
                var navigation = x.Item1.navigation;
                navigation.mode = Navigation.Mode.Explicit;
                navigation.selectOnLeft = selectables.ElementAt(GetIndex(x.Item2 - offset, len, wrapMode));
                navigation.selectOnRight = selectables.ElementAt(GetIndex(x.Item2 + offset, len, wrapMode));
                x.Item1.navigation = navigation;
            });
        }
    
        public static void SetVerticalNavigation(this IEnumerable<Selectable> selectables, SelectionWrapMode wrapMode = SelectionWrapMode.Repeat, int offset = 1)
        {
            var len = selectables.Count();
            selectables.AsIndexed().ForEach(x =>
            {
                var navigation = x.Item1.navigation;
                navigation.mode = Navigation.Mode.Explicit;
                navigation.selectOnUp = selectables.ElementAt(GetIndex(x.Item2 - offset, len, wrapMode));
                navigation.selectOnDown = selectables.ElementAt(GetIndex(x.Item2 + offset, len, wrapMode));
                x.Item1.navigation = navigation;
            });
        }

        /// <summary>
        /// First links every element left and right as one long row, so a row's last element leads
        /// to the next row's first. Then it splits the items into rows of verticalOffset and links
        /// up and down to the same column in the adjacent row. Example: 5 items with verticalOffset
        /// 3 give rows [0,1,2] and [3,4], and down from item 2 falls back to item 4.
        /// </summary>
        public static void SetGridNavigationSideToSide(this IEnumerable<Selectable> selectables, int verticalOffset, SelectionWrapMode wrapMode = SelectionWrapMode.Clamp)
        {
            SetHorizontalNavigation(selectables, wrapMode);
            var chunk = selectables.Chunk(verticalOffset).ToArray();
            var chunkCount = chunk.Length;
            // With one row, or none, only the horizontal links are set.
            if (chunkCount <= 1)
            {
                return;
            }
        
            chunk.ForEach((horizontals, vi) =>
            {
                horizontals.ForEach((hElm, hi) =>
                {
                    var navigation = hElm.navigation;
                    navigation.mode = Navigation.Mode.Explicit;
                    // Under Clamp, the first row's up index clamps to row 0, so up points to the
                    // element itself. The last row's down works the same way.
                    var previous = chunk.ElementAtOrDefault(GetIndex(vi - 1, chunkCount, wrapMode));
                    // ElementAtOrDefault gives null when the neighbor row is shorter, and the
                    // fallback then picks that row's last element.
                    navigation.selectOnUp = previous?.ElementAtOrDefault(hi) ?? previous?.LastOrDefault();
                    var next = chunk.ElementAtOrDefault(GetIndex(vi + 1, chunkCount, wrapMode));
                    navigation.selectOnDown = next?.ElementAtOrDefault(hi) ?? next?.LastOrDefault();

                    hElm.navigation = navigation;
                });
            });
        }

        /// <summary>
        /// All four links are cleared while the mode stays Explicit, so none of these elements can
        /// be left by directional input.
        /// </summary>
        public static void SetCleanNavigation(this IEnumerable<Selectable> selectables)
        {
            var len = selectables.Count();
            selectables.AsIndexed().ForEach(x =>
            {
                var navigation = x.Item1.navigation;
                navigation.mode = Navigation.Mode.Explicit;
            
                navigation.selectOnLeft = null;
                navigation.selectOnRight = null;
                navigation.selectOnUp = null;
                navigation.selectOnDown = null;

                x.Item1.navigation = navigation;
            });
        }

        /// <summary>
        /// Clamp keeps i within 0..len-1. Repeat wraps negatives too: i=-1 with len 4 gives 3. Any
        /// other mode value wraps as well.
        /// </summary>
        private static int GetIndex(int i, int len, SelectionWrapMode mode)
        {
            switch (mode)
            {
                case SelectionWrapMode.Clamp:
                    return Mathf.Clamp(i, 0, len - 1);
                case SelectionWrapMode.Repeat:
                default:
                    return (int)Mathf.Repeat(i, len);
            }
        }
    }
}
