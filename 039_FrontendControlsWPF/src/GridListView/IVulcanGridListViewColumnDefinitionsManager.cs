/*
 * Contract for keeping a grid's column collection and its layout persistence. RegisterKey names
 * the stored layout, Load and Save sit next to a PersisterManager, and Add, Remove and
 * AddRangeUnique edit ColumnCollection. AddColumnById and GetByBindingPath return single
 * definitions.
 */
namespace Frontend.Controls.WPF.GridListView {
    #region USING

    using System;
    using System.Collections.Generic;

    #endregion

    public interface IVulcanGridListViewColumnDefinitionsManager {
        #region PROPERTIES

        GridListViewColumnDefinitionCollection ColumnCollection { get; }

        IColumnPersisterManager PersisterManager { get; }

        #endregion

        #region METHODS

        IGridListViewColumnDefinition AddColumnById(string id);
        IList<IGridListViewColumnDefinition> GetCurrentVisibleColumns();
        void Load();
        void Save(IList<IGridListViewColumnDefinition> columnState);
        void Add(IGridListViewColumnDefinition column);
        void Remove(IGridListViewColumnDefinition column);
        void AddRangeUnique(IEnumerable<IGridListViewColumnDefinition> columnDefinitions);

        /// <summary>
        /// The callback takes an id and a set of definitions and returns one definition, the shape
        /// of a find-or-create step for a column id.
        /// </summary>
        void RegisterCreateOrFindCreateColumnCallback(
            Func<string, IEnumerable<IGridListViewColumnDefinition>, IGridListViewColumnDefinition> callback);

        void RegisterKey(string key);

        IGridListViewColumnDefinition GetByBindingPath(string bindingPath);

        #endregion
    }
}
