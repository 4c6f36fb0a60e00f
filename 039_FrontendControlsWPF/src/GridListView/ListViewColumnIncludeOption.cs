using System.Linq;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// MANDATORY is 0, so an option left unset makes a column mandatory. Append new members to keep
    /// stored ordinals stable.
    /// </summary>
    public enum ListViewColumnIncludeOption {
        /// <summary>
        /// Column is always visible and may never be removed from the grid
        /// e.g.: ID
        /// </summary>
        MANDATORY,
        /// <summary>
        /// Column is used internally an never visible to the user
        /// e.g.: ID for child grids
        /// </summary>
        MANDATORY_INTERNAL,
        /// <summary>
        /// Column is visible on default and can be removed by the user
        /// </summary>
        OPTIONAL_DEFAULT_ON,
        /// <summary>
        /// Column is not Visible on default but can be chosen in type settings
        /// </summary>
        OPTIONAL_DEFAULT_OFF,

        // The names the list-layout persisters give the same two states (007's
        // GridListViewDefaultSetupPersister and ListSettingsDbPersister turn a column left out of
        // the saved default layout from the first into the second, an included one back): shown
        // by default / can be chosen.
        Fixed = OPTIONAL_DEFAULT_ON,
        FixedNotIncluded = OPTIONAL_DEFAULT_ON,
        Optional = OPTIONAL_DEFAULT_OFF,
        IncludedByUser = OPTIONAL_DEFAULT_OFF
    }
}
