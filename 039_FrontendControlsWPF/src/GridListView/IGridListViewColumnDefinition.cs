namespace Frontend.Controls.WPF.GridListView {
    #region USING

    using System.Windows;

    using Frontend.Controls.WPF.GridListView.ColumnFilters;

    #endregion

    /// <summary>
    /// Definition of one grid column. Only CurrentWidth, DefaultWidth and CustomTemplate are
    /// writable through this interface; everything else is fixed once the definition exists.
    /// </summary>
    public interface IGridListViewColumnDefinition : IGridAttributeDefinition {
        #region PROPERTIES

        string StringId { get; }

        string SortStringId { get; }

        /// <summary>
        ///     The member path to bind the column to.
        ///     Be aware to choose a value include option for this GridListViewColumnDefinition
        ///     that always includes the BindingPath in the data queries !
        /// </summary>
        string BindingPath { get; }

        /// <summary>
        /// MethodName and MethodParameter match the parameters of IColumnValueExtractor.GetValue,
        /// which takes the row object, a method name and a parameter.
        /// </summary>
        string MethodName { get; }
        object MethodParameter { get; }

        /// <summary>
        ///     The path of the object to call the method on (or take property from).
        /// </summary>
        string ObjectPath { get; }

        GridListDisplayFunc Function { get; }
        int CurrentWidth { get; set; }
        int DefaultWidth { get; set; }
        string VisibilityPath { get; }
        string ColumnHelpText { get; }
        ListViewColumnDataFormat DataFormat { get; }

        DataTemplate CustomTemplate { get; set; }

        FiltersViewModel FiltersViewModel { get; }

        bool HasFilters { get; }

        bool HasObjectPath { get; }

        #endregion
    }
}
