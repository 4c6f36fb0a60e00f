using Infrastructure.Extensions;
namespace Frontend.Controls.WPF.GridListView {
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;

    using Frontend.Controls.WPF.AttributePicker;
    using Frontend.Controls.WPF.GridListView.AddRemoveColumns;


    /// <summary>
    /// Facilitates querying for and persisting column defaults for a given key
    /// </summary>
    public class ColumnPersisterManager : IColumnPersisterManager
    {
        // this dictionary represents all "system defaults" - for attributes that have an extract method - i.e. GridListViewColumns specified by the developer
        // the SimpleOrderedDictionary is used to keep the columns sorted in order to return defaults in columnposition order
        private readonly SimpleOrderedDictionary<IDefaultGridListViewColumnInfo> systemDefaultColumns;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnPersisterManager"/> class.
        /// </summary>
        /// <param name="defaultPersister">The default persister.</param>
        /// <param name="userPersister">The user persister.</param>
        public ColumnPersisterManager(IListSettingsDbPersister defaultPersister, IListSettingsRegistryPersister userPersister)
        {
            this.DefDbPersister = defaultPersister;
            this.DefRegPersister = userPersister;
            // Entries are ordered by Position and looked up by StringId, so GetSortedValues always
            // yields the system defaults in column position order.
            this.systemDefaultColumns = new SimpleOrderedDictionary<IDefaultGridListViewColumnInfo>(i => i.Position, i => i.StringId);
        }

        /// <summary>
        /// Gets the name of grid.
        /// </summary>
        /// <value>The name of the key.</value>
        public string Key { get; private set; }

        /// <summary>
        /// Gets the default persister.
        /// </summary>
        /// <value>The default persister.</value>
        public IListSettingsDbPersister DefDbPersister { get; }

        /// <summary>
        /// Gets the user persister.
        /// </summary>
        /// <value>The user persister.</value>
        public IListSettingsRegistryPersister DefRegPersister { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has loaded defaults.
        /// </summary>
        /// <value><c>true</c> if this instance has loaded defaults; otherwise, <c>false</c>.</value>
        public bool HasLoadedDefaults { get; set; }

        /// <summary>
        /// Sets the name of grid.
        /// </summary>
        /// <param name="key">The name.</param>
        public void SetKey(string key)
        {
            this.Key = key;
        }

        /// <summary>
        /// Gets the system defaults.
        /// </summary>
        /// <returns>IEnumerable&lt;IDefaultGridListViewColumnInfo&gt;.</returns>
        public IEnumerable<IDefaultGridListViewColumnInfo> GetSystemDefaults()
        {
            return this.systemDefaultColumns.GetSortedValues();
        }

        /// <summary>
        /// Loads default for the specified key
        /// </summary>
        /// <returns>IEnumerable&lt;IDefaultGridListViewColumnInfo&gt;.</returns>
        public IEnumerable<IDefaultGridListViewColumnInfo> LoadDefault()
        {
            // The user's layout from the registry wins over the database and system defaults. Only
            // an empty registry result falls through to them.
            var registryColumnValues = this.DefRegPersister.LoadDefaults(this.Key).ToList();

            if (registryColumnValues.Any())
            {
                var defaultsToReturn = new List<IDefaultGridListViewColumnInfo>();

                // Positions are renumbered from the registry order as index plus one. Three saved
                // columns get positions 1, 2 and 3, whatever positions they were stored with.
                registryColumnValues.ForEach((registryColumnValue, index) =>
                    {
                        // Id and width come from the registry, and the inclusion state comes from
                        // the matching system default. A saved column with no system default entry
                        // is built as Excluded.
                        var matchingExtractMethod = this.systemDefaultColumns.GetByIdOrDefault(registryColumnValue.StringId);
                        defaultsToReturn.Add(
                            new DefaultGridListViewColumnInfo(
                                registryColumnValue.StringId,
                                index + 1,
                                registryColumnValue.Width,
                                this.GetCustomDataTemplateForStringId(registryColumnValue.StringId),
                                matchingExtractMethod != null ? matchingExtractMethod.State : InclusionState.Excluded));
                    });

                // now if there's any mandatory system columns that are missing, enforce them
                foreach (var mandatoryColumn in this.systemDefaultColumns.GetSortedValues().Where(c => c.State == InclusionState.Mandatory || c.State == InclusionState.MandatoryInternal))
                {
                    // A mandatory column missing from the saved layout is appended after the saved
                    // columns. It keeps its own system Position and is not renumbered.
                    if (!defaultsToReturn.Select(d => d.StringId).Contains(mandatoryColumn.StringId))
                    {
                        defaultsToReturn.Add(mandatoryColumn);
                    }
                }

                return defaultsToReturn;
            }

            // An empty registry result falls back to the database default, and then to the system
            // defaults.
            return this.LoadDbOrSystemDefault();
        }

        /// <summary>
        /// Loads the db default.
        /// </summary>
        /// <returns>IEnumerable&lt;IDefaultGridListViewColumnInfo&gt;.</returns>
        public IEnumerable<IDefaultGridListViewColumnInfo> LoadDbOrSystemDefault()
        {
            // Custom templates are defined only on the system defaults, so columns loaded from the
            // database get them reattached here.
            var loaded = this.DefDbPersister.Load(this.Key).ToList();

            if (loaded.Any())
            {
                foreach (var iDefaultGridListViewColumnInfo in loaded)
                {
                    // This is overwritten to null when no system default has this id.
                    iDefaultGridListViewColumnInfo.CustomTemplate = this.GetCustomDataTemplateForStringId(iDefaultGridListViewColumnInfo.StringId);
                }

                // The same mandatory enforcement as the registry path, so a database layout can
                // never drop a Mandatory or MandatoryInternal column.
                foreach (var mandatoryColumn in this.systemDefaultColumns.GetSortedValues().Where(c => c.State == InclusionState.Mandatory || c.State == InclusionState.MandatoryInternal))
                {
                    if (!loaded.Select(d => d.StringId).Contains(mandatoryColumn.StringId))
                    {
                        loaded.Add(mandatoryColumn);
                    }
                }

                return loaded;
            }

            // Both registry and database came back empty, so the system defaults are returned in
            // position order.
            return this.systemDefaultColumns.GetSortedValues();
        }

        /// <summary>
        /// Adds an additional column to the hardcoded system defaults.
        /// This is useful if a column is going to be used in the normal list flow and not within an attribute picker
        /// </summary>
        /// <param name="columnInfo">column to add</param>
        public void AddExtraSystemDefaultColumn(IDefaultGridListViewColumnInfo columnInfo)
        {
            this.systemDefaultColumns.Add(columnInfo, NotUniqueHandling.Ignore);
        }

        /// <summary>
        /// Removes extra columns
        /// </summary>
        /// <param name="stringIds">specifies the columns to remove</param>
        public void RemoveExtraSystemDefaultColumnById(IEnumerable<string> stringIds)
        {
            // grab the currently sorted columns, clear the dictionary and then re-add them in their sorted order
            // since they position number could be out of sort with the index from removal

            foreach (var stringId in stringIds)
            {
                this.systemDefaultColumns.Remove(stringId);
            }

            // The snapshot is materialized before Clear so that it survives the clearing.
            var sorted = this.systemDefaultColumns.GetSortedValues().ToList();
            this.systemDefaultColumns.Clear();
            // Re-adding renumbers positions to a gapless 1..n sequence. Positions 1, 2, 3, 4 with
            // 2 removed become 1, 2, 3.
            sorted.OrderBy(d => d.Position).ForEach((defaultInfo, i) => this.systemDefaultColumns.Add(new DefaultGridListViewColumnInfo(defaultInfo.StringId, i + 1, defaultInfo.Width, defaultInfo.CustomTemplate, defaultInfo.State), NotUniqueHandling.Ignore));
        }

        /// <summary>
        /// Adds additional column to the hardcoded system defaults
        /// This is useful if a column is going to be used in the normal list flow and not within an attribute picker
        /// </summary>
        /// <param name="systemDefaultColumnsToAdd">The additional column infos.</param>
        public void AddSystemDefaultColumns(IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumnsToAdd)
        {
            this.systemDefaultColumns.AddRange(systemDefaultColumnsToAdd, NotUniqueHandling.Ignore);
        }

        /// <summary>
        /// Saves a new default given the key, columns and width onto grid name
        /// </summary>
        /// <param name="defaults">list of default column infos to save grid name, column/width state</param>
        public void SaveToDb(IEnumerable<IDefaultGridListViewColumnInfo> defaults)
        {
            // When the persister cannot save, the call silently does nothing.
            if (this.DefDbPersister.CanSave)
            {
                this.DefDbPersister.Save(this.Key, defaults);
            }
        }

        /// <summary>
        /// Saves a new default given the key, columns and width onto grid name
        /// </summary>
        /// <param name="editorState">list of column state in unsorted order</param>
        public void SaveToDb(IList<IGridAttributeDefinition> editorState)
        {
            // Only grid column definitions are persisted. Any other attribute definitions in the
            // editor state are dropped.
            var grid = editorState.OfType<IGridListViewColumnDefinition>().ToList();

            // we don't want to accidentally wipe them all in the DB
            if (string.IsNullOrEmpty(this.Key))
            {
                return;
            }

            this.DefDbPersister.SaveColumnsAndWidth(this.Key, grid);
        }

        /// <summary>
        /// Saves a user default to the registry.
        /// </summary>
        /// <param name="columnState">State of the column.</param>
        public void SaveToRegistry(IList<IGridListViewColumnDefinition> columnState)
        {
            // Without a key there is nowhere to store the layout, so the user's change is silently
            // not persisted.
            if (string.IsNullOrEmpty(this.Key))
            {
                return;
            }

            this.DefRegPersister.SaveColumnsAndWidth(this.Key, columnState);
        }

        /// <summary>
        /// Deletes a default given the specified key
        /// </summary>
        public void DeleteDbDefault()
        {
            if (string.IsNullOrEmpty(this.Key))
            {
                return;
            }

            this.DefDbPersister.DeleteColumnsAndWidth(this.Key);
        }

        /// <summary>
        /// Reset column and width to default - for specified key
        /// </summary>
        /// <param name="def"></param>
        public void ResetToDbDefault(IGridAttributeDefinition def)
        {
            var col = def as IGridListViewColumnDefinition;
            if (col == null)
            {
                return;
            }

            // The system defaults are passed so the reset can fall back to them for this column.
            this.DefDbPersister.ResetToDefault(this.Key, col, this.systemDefaultColumns.GetSortedValues());
        }

        /// <summary>
        /// Determines whether this instance [can save default]
        /// </summary>
        /// <returns><c>true</c> if this instance [can save default]; otherwise, <c>false</c>.</returns>
        public bool CanSaveDbDefault()
        {
            // Saving needs both a key and a persister that allows saving.
            return string.IsNullOrEmpty(this.Key) == false && this.DefDbPersister.CanSave;
        }

        /// <summary>
        /// Determines whether this instance [can remove default]
        /// </summary>
        /// <returns><c>true</c> if this instance [can remove default]; otherwise, <c>false</c>.</returns>
        public bool CanDeleteDbDefault()
        {
            // An empty key always yields false, without asking the persister.
            return !string.IsNullOrEmpty(this.Key) && this.DefDbPersister.CanDelete(this.Key);
        }

        /// <summary>
        /// Determines whether the specified columns are different from default, a user has made a change if any column
        /// does not match the default
        /// </summary>
        /// <param name="columnState">State of the column.</param>
        /// <returns><c>true</c> if ... different from default; otherwise, <c>false</c>.</returns>
        public bool IsDifferentFromDefault(IList<IGridAttributeDefinition> columnState)
        {
            // True as soon as one column differs. An empty list yields false.
            return columnState.Any(IsAttributeDifferentFromDefault);
        }

        /// <summary>
        /// Saves the sort column and direction
        /// </summary>
        /// <param name="colDef">The column def.</param>
        /// <param name="direction">The direction.</param>
        public void SaveSortColumn(IGridListViewColumnDefinition colDef, ListSortDirection direction)
        {
            if (string.IsNullOrEmpty(this.Key))
            {
                return;
            }

            this.DefRegPersister.SaveSortColumn(this.Key, colDef, direction);
        }

        /// <summary>
        /// Loads the sort column and direction
        /// It will return null in case the previous sortcolumn is missing from the given lists
        /// </summary>
        /// <param name="availableColumnDefinitions">The available column definitions.</param>
        /// <returns>Return SortColumn.</returns>
        public SortColumn LoadSortColumn(IList<IGridListViewColumnDefinition> availableColumnDefinitions)
        {
            // will return null in case the previous sortcolumn is missing from the given lists
            return this.DefRegPersister.LoadSortColumn(this.Key, availableColumnDefinitions);
        }

        /// <summary>
        /// Determines whether the specified attribute definition is different from default.
        /// </summary>
        /// <param name="attributeDefinition">The attribute definition.</param>
        /// <returns><c>true</c> if [is attribute different from default] [the specified attribute definition]; otherwise, <c>false</c>.</returns>
        private static bool IsAttributeDifferentFromDefault(IGridAttributeDefinition attributeDefinition)
        {
            // if included and inclusion option is default off, it has changed
            var includedThoughDefaultOff = attributeDefinition.IsIncluded && attributeDefinition.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF;

            // An excluded column whose option is default-on also counts as a change.
            var excludedThoughDefaultOn = !attributeDefinition.IsIncluded && attributeDefinition.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;

            // if inclusion option is neither default on or default off - the position is not checked because the list will put it at the end by default
            // it does not change if user had moved it to the end
            // if it's already included it matches the default - if not compare position cannot be maintained - if user had move this column
            // this scenario will return as changed but will match the default settings - which is ok - since the record of the changed is not kept
            // user can always remove this column and reset to default to bring it back to original default position
            var includedAtOtherPosition = attributeDefinition.IsIncluded && attributeDefinition.CurrentPosition != attributeDefinition.DefaultPosition;

            // A default-off column that is included, a default-on column that is excluded, or an
            // included column at position 4 whose default is 2 each yield true.
            return includedThoughDefaultOff || excludedThoughDefaultOn || includedAtOtherPosition;
        }

        /// <summary>
        /// Throws an exception if using a new column manager for a grid that already has system defaults.
        /// Setting them twice most likely indicates a programming error as this object is reused while not designed for this purpose
        /// </summary>
        [Conditional("DEBUG")]
        private void ThrowIfSystemColumnsSetAlready()
        {
            if (this.systemDefaultColumns != null && this.systemDefaultColumns.Any())
            {
                // should probably build a new instance instead
                throw new System.InvalidOperationException("System default columns already set - setting them twice indicates that this instance is reused in a way it wasn't built to do");
            }
        }

        /// <summary>
        /// Gets the custom template for an attribute (as designated by developer in XAML, etc.)
        /// </summary>
        /// <param name="stringId">The string identifier.</param>
        /// <returns>DataTemplate.</returns>
        private DataTemplate GetCustomDataTemplateForStringId(string stringId)
        {
            var attribute = this.systemDefaultColumns?.GetByIdOrDefault(stringId);
            return attribute?.CustomTemplate;
        }
    }
}
