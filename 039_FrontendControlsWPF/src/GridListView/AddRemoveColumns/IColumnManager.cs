namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Controls.WPF.AttributePicker;

    /// <summary>
    /// Manages a grid's default and extra columns, header overrides, attribute filtering, sort
    /// persistence and the attribute picker.
    /// </summary>
    public interface IColumnManager {
        #region PROPERTIES

        GridListViewColumnDefinitionCollection ColumnCollection { get; }

        #endregion

        #region METHODS

        /// <summary>
        ///     shows a dialog containing all available columns; if the user adds or removes a column, the changes are applied
        ///     immediately to the attached column managers.
        /// </summary>
        AddRemoveColumnsResultSet ShowAddRemoveDialog();

        /// <summary>
        /// The result is typed by string id rather than by definition, so callers see the outcome
        /// per requested id.
        /// </summary>
        ColumnManagerResultSet<string> AddColumns(IEnumerable<string> stringIds);
        IGridListViewColumnDefinition GetColumnById(string stringId);

        /// <summary>
        ///     Registeres a func to determine if the dialog box should be displayed. If not, the button is disabled
        /// </summary>
        /// <param name="canOpenDialogCallback">The callback</param>
        void RegisterCanShowAddRemoveDialogCallback(Func<bool> canOpenDialogCallback);

        void Save();
        void RegisterDefaultColumn(IEnumerable<IDefaultGridListViewColumnInfo> defaultColumns);
        void RegisterPersisterKey(string key);
        IGridListViewColumnDefinition GetByBindingPath(string bindingPath);
        void RegisterExtraColumns(IEnumerable<IGridListViewColumnDefinition> extraColumnsToAdd);

        /// <summary>
        /// Maps a column key to the header text shown instead of the default one; compare
        /// IColumnBuilder.OverrideColumnHeader.
        /// </summary>
        void RegisterColumnHeaderOverrides(Dictionary<string, string> overrides);

        /// <summary>
        ///     Allows to filter the Attributes shown in the attribute picker
        /// </summary>
        /// <param name="isAvailableFunc">
        ///     a function that takes an attribute and returns true if the attribute should <b>not</b> be
        ///     filtered
        /// </param>
        void RegisterIsAvailableFunc(Func<global::Infrastructure.ORM.Attribute.IAttributeDescriptor, bool> isAvailableFunc);

        IEnumerable<IGridListViewColumnDefinition> GetExtraColumns();
        void Populate();
        void RemoveExtraColumns(IEnumerable<IGridListViewColumnDefinition> columns);
        void RemoveExtraColumn(IGridListViewColumnDefinition column);
        void AppendExtraColumns(IEnumerable<IGridListViewColumnDefinition> columnDefinitions);
        void AppendExtraColumn(IGridListViewColumnDefinition columnDefinition);
        void InsertExtraColumnAtDefaultPosition(IGridListViewColumnDefinition columnDefinition);
        IAttributeDataProvider GetAttributeDataProvider();
        /// <summary>
        /// Unlike IGridListViewSaver, neither a tag nor definitions are passed here, so the manager
        /// supplies its own.
        /// </summary>
        SortColumn LoadSortColumn();
        void SaveSortColumn(IGridListViewColumnDefinition colDef, ListSortDirection direction);

        #endregion
    }

    /// <summary>
    /// The new GetAttributeDataProvider hides the untyped one. Called through an IColumnManager
    /// reference, the untyped member runs instead.
    /// </summary>
    public interface IColumnManager<TEntityType> : IColumnManager where TEntityType : global::Infrastructure.ORM.DbParametricItem {
        new IAttributeDataProvider<TEntityType> GetAttributeDataProvider();
        void RegisterColumnFilterManager(ColumnFilters.IColumnFilterManager<TEntityType> newFilterManager);

        /// <summary>
        ///     Special Mode to use without the Attribute Picker for a virtualized ItemSource that does not know his columns
        ///     upfront.
        /// </summary>
        /// <param name="objectPath">
        ///     The object path to apply to the columns of this manager
        /// </param>
        void RegisterObjectPath(string objectPath);
    }
}
