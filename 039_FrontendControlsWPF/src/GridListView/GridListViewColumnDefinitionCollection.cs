namespace Frontend.Controls.WPF.GridListView
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The column definitions of a grid list, in display order; the grid follows its changes.
    /// </summary>
    public class GridListViewColumnDefinitionCollection : ObservableCollection<IGridListViewColumnDefinition>
    {
        public GridListViewColumnDefinitionCollection()
        {
        }

        public GridListViewColumnDefinitionCollection(IEnumerable<IGridListViewColumnDefinition> columns)
            : base(columns)
        {
        }
    }
}
