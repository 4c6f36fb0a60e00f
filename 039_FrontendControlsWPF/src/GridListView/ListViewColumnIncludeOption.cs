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
        IncludedByUser = OPTIONAL_DEFAULT_OFF,
        // 007's sync lists give it to every external attribute column, both the defaults and the
        // extras offered in the picker; only OPTIONAL_DEFAULT_OFF columns may be absent from the
        // default collection (ColumnManager), which the extras are.
        UserEditable = OPTIONAL_DEFAULT_OFF,
        // 007's log list sets it on two of its default columns, which otherwise take
        // OPTIONAL_DEFAULT_ON: of the other options only MANDATORY keeps a column visible.
        VisibleAndExcelExportable = MANDATORY,
        // 011's components list: its expand-and-icon column "may be excluded only explicitly" (by
        // the user), its system label column "is always excluded" (kept for internal use).
        ExplicitExclude = OPTIONAL_DEFAULT_ON,
        AlwaysExclude = MANDATORY_INTERNAL,
        // The inclusion new columns get (ColumnDefaultValues.IncludeOption; 010's rule result list).
        Default = OPTIONAL_DEFAULT_ON,
        // 026 ArticleSyncViewModel's default family columns: shown until the user's saved layout leaves them out.
        PreviouslySelected = OPTIONAL_DEFAULT_ON,
        // 010's room level and room group lists give the space count column no option (None) or "in the
        // list" (InList), where the other model columns are Optional: an option left unset, MANDATORY.
        None = MANDATORY,
        InList = MANDATORY,
        // 021's room level area list: the columns always in its Excel export stay visible (only
        // MANDATORY does), those exported only if shown are the ones a user may hide.
        AlwaysIncludeInExport = MANDATORY,
        OnlyIncludeInExportIfShown = OPTIONAL_DEFAULT_ON,
        // 015's model equipment list: the ArchiCAD object attribute columns (named by the attribute's
        // technical id) are extras offered in the picker, which only OPTIONAL_DEFAULT_OFF columns are.
        TechnicalPropertyName = OPTIONAL_DEFAULT_OFF,
        // The zone type lists' count and area columns: shown when the page loads (014
        // ZoneTypeDetailViewModel).
        OnPageLoad = OPTIONAL_DEFAULT_ON
    }
}
