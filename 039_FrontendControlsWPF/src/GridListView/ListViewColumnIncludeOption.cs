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
        OPTIONAL_DEFAULT_OFF
    }
}
