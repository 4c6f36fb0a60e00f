/*
 * Converts between InclusionState and ListViewColumnIncludeOption in both directions using one
 * four-entry map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.AttributePicker;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public class IncludeOptionConverter
    {
        private readonly Dictionary<InclusionState, ListViewColumnIncludeOption> map = new Dictionary<InclusionState, ListViewColumnIncludeOption>
        {
            {InclusionState.Mandatory, ListViewColumnIncludeOption.MANDATORY},
            {InclusionState.MandatoryInternal, ListViewColumnIncludeOption.MANDATORY_INTERNAL},
            {InclusionState.OptionalDefaultOff, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF},
            {InclusionState.OptionalDefaultOn, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON},
        };

        public ListViewColumnIncludeOption Convert(InclusionState state)
        {
            // A state missing from the map throws KeyNotFoundException.
            return map[state];
        }

        public InclusionState Convert(ListViewColumnIncludeOption includeOption)
        {
            // The reverse map is rebuilt on every call; ToDictionary needs the map's values to be
            // distinct, which the four entries are.
            var reverseDictionary = map.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
            return reverseDictionary[includeOption];
        }
    }
}
