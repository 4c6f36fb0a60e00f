/*
 * Carries the outcome of the attribute picker dialog: whether the user confirmed it, and the
 * attributes that ended up chosen, both fixed at construction.
 */
using System.Collections.Generic;
using Frontend.Controls.WPF.AttributePicker;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public class AddRemoveColumnsDialogResultSet
    {
        internal AddRemoveColumnsDialogResultSet(bool userClickedOk, IEnumerable<IIncludedAttribute> usedColumns)
        {
            UserClickedOk = userClickedOk;
            UsedColumns = usedColumns;
        }

        internal bool UserClickedOk { get; }

        internal IEnumerable<IIncludedAttribute> UsedColumns { get; }
    }
}
