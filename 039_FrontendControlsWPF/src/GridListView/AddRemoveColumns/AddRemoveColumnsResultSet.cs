/*
 * Holds the outcome of an add or remove columns step: whether the user confirmed it, and the
 * column definitions to add and to remove.
 */
using System.Collections.Generic;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public class AddRemoveColumnsResultSet
    {
        internal AddRemoveColumnsResultSet(bool userClickedOk, IEnumerable<IGridListViewColumnDefinition> addedColumns, IEnumerable<IGridListViewColumnDefinition> removedColumns)
        {
            UserClickedOk = userClickedOk;
            AddedColumns = addedColumns;
            RemovedColumns = removedColumns;
        }

        internal bool UserClickedOk { get; }

        /// <summary>
        /// Whatever sequence was passed in is kept as given; it is not enumerated or checked for
        /// null here.
        /// </summary>
        internal IEnumerable<IGridListViewColumnDefinition> AddedColumns { get; }

        internal IEnumerable<IGridListViewColumnDefinition> RemovedColumns { get; }
    }
}
