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

        // Names of the export attributes (003 ExportAttribute, 060's exporters) and other lists for the same options:
        /// <summary>Shown on default, removable (= OPTIONAL_DEFAULT_ON).</summary>
        Default = OPTIONAL_DEFAULT_ON,
        /// <summary>Not shown on default, can be added (= OPTIONAL_DEFAULT_OFF).</summary>
        Exclude = OPTIONAL_DEFAULT_OFF,
        /// <summary>Always included (= MANDATORY).</summary>
        Include = MANDATORY,
        /// <summary>Used internally, never shown (= MANDATORY_INTERNAL).</summary>
        RequiredMetadata = MANDATORY_INTERNAL
    }
}
