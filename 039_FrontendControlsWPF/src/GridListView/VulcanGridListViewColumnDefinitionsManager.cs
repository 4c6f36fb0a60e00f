using System;
using System.Collections.Generic;
using System.Linq;

using Infrastructure.Extensions;

using JetBrains.Annotations;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// Holds the column definitions of one grid and hands saving off to an IColumnPersisterManager.
    /// </summary>
    public class VulcanGridListViewColumnDefinitionsManager : IVulcanGridListViewColumnDefinitionsManager
    {
        /// <summary>
        /// This field stays null until RegisterCreateOrFindCreateColumnCallback is called.
        /// AddColumnById checks for that before calling it.
        /// </summary>
        [NotNull] [ItemNotNull]
        private Func<string, IEnumerable<IGridListViewColumnDefinition>, IGridListViewColumnDefinition> getColumnByIdFunc;
        
        /// <summary>
        /// Instantiate a new ColumnRegistry.
        /// </summary>
        /// <param name="persisterManager">The <see cref="IColumnPersisterManager"/> that should be used to persist
        /// ColumnDefinitions's</param>
        public VulcanGridListViewColumnDefinitionsManager([NotNull] IColumnPersisterManager persisterManager)
        {
            ColumnCollection = new GridListViewColumnDefinitionCollection();
            PersisterManager = persisterManager;
        }
        
        public GridListViewColumnDefinitionCollection ColumnCollection { get; set; }

        /// <summary>
        /// The persist manager for this column registry. The manager is used to save and load users' column customizations.
        /// </summary>
        public IColumnPersisterManager PersisterManager { get; }
        
        [CanBeNull]
        public IGridListViewColumnDefinition GetByBindingPath([NotNull] string bindingPath)
        {
            // Returns the first match, or null if no definition binds to this path.
            return ColumnCollection.FirstOrDefault(d => d.BindingPath == bindingPath);
        }

        /// <summary>
        /// Registers the given key to be used when saving or loading columns from the helper.
        /// </summary>
        /// <param name="key">Key to distinguish the columns. This allows for multiple columns that live in memory to be save and loaded.</param>
        public void RegisterKey([NotNull] string key)
        {
            // The key sets which saved column set the persister works on. Set it before Save so
            // different grids do not overwrite each other.
            PersisterManager.SetKey(key);
        }

        /// <summary>
        /// Registers the given callback to be used when CreateOrFindCreateColumn is called. This allows the ColumnRegistry
        /// to create an IColumnDefinition for that type if it is not already registered.
        /// </summary>
        /// <param name="callback">The callback to create an IColumnDefinition. It accepts two parameters. 1) An ID for the
        /// column and 2) an IEnumerable of IColumnDefinition's currently in this ColumnRegistry.</param>
        public void RegisterCreateOrFindCreateColumnCallback([NotNull] Func<string,
            IEnumerable<IGridListViewColumnDefinition>, IGridListViewColumnDefinition> callback)
        {
            getColumnByIdFunc = callback;
        }

        /// <summary>
        /// Adds a column to this
        /// <see cref="VulcanGridListViewColumnDefinitionsManager"/>
        /// by the given ID. The column with this ID needs to be:
        ///    -Already added with Add()
        ///    -Created through the callback give to RegisterCreateOrFindCreateColumn()
        /// If the column does not exist, returns null.
        /// </summary>
        /// <param name="id">ID for the column</param>
        /// <returns>The IColumnDefinition that was found in the ColumnRegistry</returns>
        [CanBeNull]
        public IGridListViewColumnDefinition AddColumnById([NotNull] string id)
        {
            // The lookup order is: plain StringId, then ObjectPath + "." + StringId, then the
            // callback. An existing definition always wins over creating a new one.
            var column = ColumnCollection.FirstOrDefault(c => c.StringId == id);
            if (column != null)
            {
                return column;
            }

            // Matches qualified ids. For example, ObjectPath "Block" with StringId "Name" matches
            // the id "Block.Name".
            column = ColumnCollection.FirstOrDefault(c => c.ObjectPath + "." + c.StringId == id);
            if (column != null)
            {
                return column;
            }

            if (getColumnByIdFunc == null)
            {
                return null;
            }

            column = getColumnByIdFunc(id, ColumnCollection);
            // The callback can return a definition that is already in the collection, so it is
            // added only if it is not already there. It is still returned either way.
            if (column != null && !ColumnCollection.Any(c => c.Equals(column)))
            {
                ColumnCollection.Add(column);
            }

            return column;
        }

        /// <summary>
        /// Gets the current visible columns sorted by their position
        /// </summary>
        public IList<IGridListViewColumnDefinition> GetCurrentVisibleColumns()
        {
            // Hidden columns are left out. Columns with equal positions keep the order they have
            // in the collection, because OrderBy is stable.
            return ColumnCollection.Where(c => c.IsIncluded)
                .OrderBy(c => c.CurrentPosition)
                .ToList();
        }

        public void Add(IGridListViewColumnDefinition columnDefinition)
        {
            // Add goes through the unique path, so adding the same definition twice leaves one
            // entry.
            AddRangeUnique(new[] {columnDefinition});
        }

        public void Remove(IGridListViewColumnDefinition columnDefinition)
        {
            ColumnCollection.Remove(columnDefinition);
        }

        public void AddRangeUnique(IEnumerable<IGridListViewColumnDefinition> columnDefinitions)
        {
            ColumnCollection.AddRangeUnique(columnDefinitions);
        }
        /// <summary>
        /// Signals the manager to save the column definitions
        /// </summary>
        /// <param name="columnState">Column definitions with their updated states (current position and whether they are included)</param>
        public void Save(IList<IGridListViewColumnDefinition> columnState)
        {
            // The persister receives the state exactly as passed in. ColumnCollection is not
            // updated here.
            PersisterManager.SaveToRegistry(columnState);
        }

        /// <summary>
        /// Signals the manager to load the column definitions
        /// </summary>
        public void Load()
        {
        }
    }
}
