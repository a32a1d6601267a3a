/*
 * Holds a picker's outcome (a key, a mode and the selected items), which Clear resets to null and
 * the mode's default value.
 */
using System.Collections.Generic;

namespace Elverex.AnyMap
{
    public class PickerResult<TMode, TItem>
    {
        public void Clear()
        {
            Key = null;
            Selections = null;
            Mode = default(TMode);
        }

        #region Properties

        public string Key { get; set; }

        public TMode Mode { get; set; }

        public List<TItem> Selections { get; set; }

        #endregion
    }
}
