/*
 * Keeps one grid list's column definitions, tracks which are visible, and feeds their default
 * layout to a GridListViewColumnPersisterManager built from the same key. Columns come either from
 * explicit definitions, whose mandatory and default-on entries are also registered as system
 * defaults, or from caller-supplied functions that list available columns and resolve a column by
 * id. Every constructor except the parameterless one ends by calling Load. Load runs after the
 * columns and system defaults are registered, so persister.Load sees both. The editor's list of
 * available columns comes from the supplied function, or else is the live ColumnCollection itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView
{
    public class GridListViewColumnDefinitionsManager : IGridListViewColumnDefinitionsManager
    {
        /// <summary>
        /// Returns the columns offered in the editor; the key-only constructor points it at
        /// ColumnCollection, so there the editor lists exactly the current columns.
        /// </summary>
        private readonly Func<IList<IGridListViewColumnDefinition>> getAllAvailableAttributesFunc;
        /// <summary>
        /// Resolves an id into a column, given the current collection; it is null unless the
        /// four-argument constructor set it, and then AddColumnColumnById can only return columns
        /// already present.
        /// </summary>
        private readonly Func<string, IEnumerable<IGridListViewColumnDefinition>, IGridListViewColumnDefinition> getColumnByIdFunc;
        private readonly GridListViewColumnPersisterManager persister;

        public GridListViewColumnDefinitionsManager(string key) 
        {
            ColumnCollection = new GridListViewColumnDefinitionCollection();
            persister = new GridListViewColumnPersisterManager(key);
            getAllAvailableAttributesFunc = () => ColumnCollection;
        }

        /// <summary>
        /// The null key is passed straight to the persister.
        /// </summary>
        public GridListViewColumnDefinitionsManager() : this(null) { }

        public GridListViewColumnDefinitionsManager(IEnumerable<IGridListViewColumnDefinition> defs, string key) 
            : this(key)
        {
            AddRangeUnique(defs);
            Load();
        }

        /// <summary>
        /// Does not chain to the key constructor, so it builds the collection and persister itself;
        /// the given defaults reach the persister before Load, and ColumnCollection starts empty.
        /// </summary>
        public GridListViewColumnDefinitionsManager(IEnumerable<IDefaultGridListViewColumnInfo> defaultColumns, string key,
            Func<IList<IGridListViewColumnDefinition>> getAllAvailableColumnsFunc,
            Func<string, IEnumerable<IGridListViewColumnDefinition>, IGridListViewColumnDefinition> getColumnByIdFunc)
        {
            this.getAllAvailableAttributesFunc = getAllAvailableColumnsFunc;
            this.getColumnByIdFunc = getColumnByIdFunc;
            ColumnCollection = new GridListViewColumnDefinitionCollection();
            persister = new GridListViewColumnPersisterManager(key);
            persister.AddSystemDefaultColumns(defaultColumns);
            Load();
        }

        public GridListViewColumnDefinitionCollection ColumnCollection { get; set; }

        public IGridListViewColumnDefinitionsStatePersister Persister
        {
            get { return persister; }
        }

        public IGridListViewColumnDefinition this[string bindingPath]
        {
            // Returns the first column whose BindingPath matches, or null if none does.
            get { return ColumnCollection.FirstOrDefault(d => d.BindingPath == bindingPath); }
        }

        public IList<IAttributeDefinition> GetAllAvailableAttributesForEditor()
        {
            // Cast requires each column to implement IAttributeDefinition; the result is a new
            // list.
            return GetAllAvailableColumnsForEditor().Cast<IAttributeDefinition>().ToList();
        }

        public IList<IGridListViewColumnDefinition> GetAllAvailableColumnsForEditor()
        {
            return getAllAvailableAttributesFunc.Invoke();
        }

        /// <summary>
        /// Tries three lookups in order: exact StringId, then ObjectPath plus "." plus StringId,
        /// then the resolver function. For example, id "Order.Number" matches a column with
        /// ObjectPath "Order" and StringId "Number".
        /// </summary>
        public IGridListViewColumnDefinition AddColumnColumnById(string id)
        {
            var existing = ColumnCollection.FirstOrDefault(c => c.StringId == id);
            if (existing != null)
            {
                return existing;
            }
            existing = ColumnCollection.FirstOrDefault(c => c.ObjectPath + "."  + c.StringId == id);
            if (existing != null)
            {
                return existing;
            }

            if(getColumnByIdFunc == null)
                return null;

            var column = getColumnByIdFunc.Invoke(id, ColumnCollection);
            // A resolved column equal to one already present is not added again, but the resolved
            // instance is still returned.
            if (column != null && !ColumnCollection.Any(c => c.Equals(column)))
            {
                ColumnCollection.Add(column);
            }

            return column;
        }
        
        public IList<IGridListViewColumnDefinition> GetCurrentVisibleColumns()
        {
            return ColumnCollection.Where(c => c.IsIncluded).ToList();
        }

        public void Add(IGridListViewColumnDefinition columnDefinition)
        {
            AddRangeUnique(new[] {columnDefinition});
        }

        public void Remove(IGridListViewColumnDefinition columnDefinition)
        {
            // Only the collection changes; system default info already given to the persister
            // stays.
            ColumnCollection.Remove(columnDefinition);
        }

        public void AddRangeUnique(IEnumerable<IGridListViewColumnDefinition> columnDefinitions)
        {
            ColumnCollection.AddRangeUnique(columnDefinitions);
            // Default info is built from every definition passed in, including any that the
            // collection skipped as duplicates.
            AddSystemDefaultInfoFromColumns(columnDefinitions);
        }

        public void Save(IList<IGridListViewColumnDefinition> columnState)
        {
            // Stores the caller's list, which need not be ColumnCollection.
            persister.Save(columnState);
        }

        public void Load()
        {
            persister.Load(this);
        }

        private void AddSystemDefaultInfoFromColumns(IEnumerable<IGridListViewColumnDefinition> columnDefinitions)
        {
            // Only the mandatory (the default option) and OPTIONAL_DEFAULT_ON columns count toward the
            // system default layout.
            var extendedCols = columnDefinitions.Where(def => def.IncludeOption == ListViewColumnIncludeOption.MANDATORY
                || def.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON);
            // If no column qualifies, the persister is not called at all.
            if (!extendedCols.Any()) return;

            var defaultColumnList = extendedCols.Select(def =>
                new DefaultGridListViewColumnInfo(def.StringId, def.DefaultPosition, def.DefaultWidth, def.CustomTemplate)).ToList();
            persister.AddSystemDefaultColumns(defaultColumnList);
        }
    }
}
