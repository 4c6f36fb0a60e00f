/*
 * Contract for persisting a grid layout under a tag: the column set with its widths, and the sort
 * column with its direction. LoadSortColumn receives the current definitions to pick the sort
 * column from, and DeleteColumnsAndWidth drops the stored layout.
 */
namespace Frontend.Controls.WPF.GridListView
{
    #region USING

    using System.Collections.Generic;
    using System.ComponentModel;

    #endregion

    public interface IGridListViewSaver
    {
        #region METHODS

        void SaveColumnsAndWidth(string tag, IList<IGridListViewColumnDefinition> definitions);

        void SaveSortColumn(string tag, IGridListViewColumnDefinition definition, ListSortDirection direction);

        SortColumn LoadSortColumn(string tag, IList<IGridListViewColumnDefinition> fromDefinitions);

        void DeleteColumnsAndWidth(string tag);
        #endregion
    }
}
