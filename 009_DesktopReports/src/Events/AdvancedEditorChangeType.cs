/*
 * Flags for which exports an advanced editor change touched; values combine, so 1|4 gives 5.
 */
using System;

namespace Desktop.Reports.Events
{
    [Flags]
    public enum AdvancedEditorChangeType
    {
        None = 0,
        CurrentExportChanged = 1,
        CurrentExportDeleted = 2,
        AnotherExportAddedChangedOrDeleted = 4
    }
}
