/*
 * Keeps the grid's column collection in step with three sources: attribute descriptors, extra
 * columns supplied by the host, and defaults stored by the column persister. Populate reads the
 * stored defaults in position order and builds a column for each one. It uses a registered extra
 * column when the ids match and otherwise builds one from an attribute descriptor.
 * ShowAddRemoveDialog passes the visible columns to the attribute data provider as in use and
 * shows the picker. It then removes, adds and repositions columns to match the user's choice and
 * saves the result. Extra columns are kept in a local list and also registered with the provider
 * as custom unused attributes, so the picker can offer them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.GridListView.ColumnFilters;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
	public class ColumnManager : IColumnManager
	{
        /// <summary>
        /// The live column set that every add, remove, insert and save works on; CurrentPosition
        /// and DefaultPosition values in it are 1-based.
        /// </summary>
        public GridListViewColumnDefinitionCollection ColumnCollection { get; } = new GridListViewColumnDefinitionCollection();
	    /// <summary>
	    /// Maps a descriptor StringId to a header label; CreateColumnFromDescriptor uses it in
	    /// place of the descriptor's own label.
	    /// </summary>
	    protected Dictionary<string, string> ColumnHeaderOverrides { get; } = new Dictionary<string, string>();

		private readonly IColumnPersisterManager persisterManager;
		private readonly IAttributePickerService attributePickerService;
		private readonly IDefaultAttributesManager defaultsManager;
		private readonly IncludeOptionConverter converter;
		private readonly IAttributeDataProvider attributeDataProvider;
		private readonly ColumnToInUseFactory columnToInUseFactory;
		/// <summary>
		/// Host-supplied columns that are looked up by StringId when no attribute descriptor exists
		/// for an id.
		/// </summary>
		private readonly List<IGridListViewColumnDefinition> extraColumns = new List<IGridListViewColumnDefinition>();
		/// <summary>
		/// Null means the add/remove dialog may always be opened.
		/// </summary>
		private Func<bool> canOpenDialogCallback;

		public ColumnManager(IColumnPersisterManager persisterManager, IAttributeDataProvider attributeDataProvider, IAttributePickerService attributePickerService)
		{
			this.persisterManager = persisterManager;
			this.attributePickerService = attributePickerService;
			this.attributeDataProvider = attributeDataProvider;
			// The defaults manager shares the same persister and is registered with the provider
			// before any columns are built.
			defaultsManager = new GridListViewDefaultAttributesManager(this.persisterManager);
			this.attributeDataProvider.RegisterDefaultsManager(defaultsManager);
			columnToInUseFactory = new ColumnToInUseFactory(this.attributeDataProvider);
			converter = new IncludeOptionConverter();
		}

		public void RegisterIsAvailableFunc(Func<IAttributeDescriptor, bool> isAvailable)
		{
			attributeDataProvider.RegisterIsAvailableAttributeFilter(isAvailable);
		}

		public IAttributeDataProvider GetAttributeDataProvider() =>  attributeDataProvider;

		public SortColumn LoadSortColumn() => persisterManager.LoadSortColumn(ColumnCollection);

		public void SaveSortColumn(IGridListViewColumnDefinition colDef, System.ComponentModel.ListSortDirection direction)
		{
			persisterManager.SaveSortColumn(colDef, direction);
		}

		public AddRemoveColumnsResultSet ShowAddRemoveDialog()
		{
			// A false answer ends the call with an empty, not-OK result and leaves the columns
			// untouched.
			if (canOpenDialogCallback != null && !canOpenDialogCallback())
			{
				return new AddRemoveColumnsResultSet(false, Enumerable.Empty<IGridListViewColumnDefinition>(),Enumerable.Empty<IGridListViewColumnDefinition>());
			}
			// The picker starts from the visible columns ordered by CurrentPosition, so it shows
			// the current selection in display order.
			attributeDataProvider.SetUsedAttributes(columnToInUseFactory.Translate(GetCurrentVisibleColumns()));

			AddRemoveColumnsDialogResultSet resultSet = attributePickerService.ShowDialog(attributeDataProvider);
			if (!resultSet.UserClickedOk)
			{
				return new AddRemoveColumnsResultSet(false, Enumerable.Empty<IGridListViewColumnDefinition>(), Enumerable.Empty<IGridListViewColumnDefinition>());
			}

			// Cast throws if the picker returns a used column that is not an
			// IIncludedGridAttribute.
			List<IIncludedGridAttribute> usedColumns = resultSet.UsedColumns.Cast<IIncludedGridAttribute>().ToList();

			// Columns are removed first, so FindColumnsToAdd only compares against columns the
			// user kept. Positions are applied last, after the new columns exist in the
			// collection.
			List<IGridListViewColumnDefinition> columnsToRemove = FindColumnsToRemove(usedColumns);
			RemoveUnusedColumns(columnsToRemove);
			List<IGridListViewColumnDefinition> newColumns = AddNewColumns(FindColumnsToAdd(usedColumns));
			UpdateColumnPositions(usedColumns);

			Save();
			return new AddRemoveColumnsResultSet(resultSet.UserClickedOk, newColumns, columnsToRemove);
		}

		public void RegisterExtraColumns(IEnumerable<IGridListViewColumnDefinition> extraColumnsToAdd)
		{
			// Extra columns are not added to ColumnCollection here. They are only made available
			// to Populate, AddColumns and the picker.
			extraColumns.AddRange(extraColumnsToAdd);
			attributeDataProvider.RegisterCustomUnusedAttributes(extraColumnsToAdd.ToCustomAttributes(), ClearExisting.No);
		}
        
        public void RegisterColumnHeaderOverrides(Dictionary<string, string> overrides)
        {
            // Dictionary.Add throws if a key is already registered, so overriding the same
            // StringId twice fails.
            overrides.ForEach(kvp => ColumnHeaderOverrides.Add(kvp.Key, kvp.Value));
        }

        public IEnumerable<IGridListViewColumnDefinition> GetExtraColumns()
		{
			return extraColumns.AsList();
		}
		
		public void RegisterCanShowAddRemoveDialogCallback(Func<bool> canOpenDialogCallback)
		{
			this.canOpenDialogCallback = canOpenDialogCallback;
		}

		public void Save()
		{
			this.persisterManager.SaveToRegistry(ColumnCollection);
		}

		public void RegisterDefaultColumn(IEnumerable<IDefaultGridListViewColumnInfo> defaultColumns)
		{
			persisterManager.AddSystemDefaultColumns(defaultColumns);
		}

		public void RegisterPersisterKey(string key)
		{
			persisterManager.SetKey(key);
			// The defaults manager reloads only after the new key is set, so it reads the store
			// for that key.
			defaultsManager.PopulateFromPersister();
		}

		public void Populate()
		{
			// Ordering by Position adds the columns in display order.
			IOrderedEnumerable<IDefaultGridListViewColumnInfo> sortedDefaults = this.persisterManager.LoadDefault().OrderBy(col => col.Position);
			ColumnManagerResultSet<IDefaultGridListViewColumnInfo> resultSet = AddColumns(sortedDefaults);
            if (!resultSet.Succeeded)
			{
				resultSet.Failed.ForEach(columnInfo =>
				{
				});
			}

		}

		public void AppendExtraColumns(IEnumerable<IGridListViewColumnDefinition> columnDefinitions)
		{
			// Positions are 1-based. For example, with 5 columns the appended ones are numbered
			// from 6.
			int nextAvailablePositionNumber = ColumnCollection.Count + 1;
			IEnumerable<IGridListViewColumnDefinition> columnsToAdd = columnDefinitions.UpdateDefaultPositionsStartingFrom(nextAvailablePositionNumber);
			attributeDataProvider.RegisterCustomUnusedAttributes(columnsToAdd.ToCustomAttributes(), ClearExisting.No);
			ColumnCollection.AddRangeUnique(columnsToAdd);
		}

		public void AppendExtraColumn(IGridListViewColumnDefinition columnDefinition)
		{
			AppendExtraColumns(new[]{columnDefinition});
		}

		public void InsertExtraColumnAtDefaultPosition(IGridListViewColumnDefinition columnDefinition)
		{
			// DefaultPosition is 1-based and is used as the insert index minus one, so values
			// below 1 are rejected.
			if (columnDefinition.DefaultPosition < 1)
			{
				throw new ArgumentException($"The column {columnDefinition.StringId} needs a default position > 0. Current is {columnDefinition.DefaultPosition}");
			}

			attributeDataProvider.RegisterCustomUnusedAttributes(new[] {columnDefinition.ToCustomAttribute()}, ClearExisting.No);
			// Only Optional_Default_Off columns can be absent from the default collection
			if (columnDefinition.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF || columnDefinition.IncludeOption == ListViewColumnIncludeOption.MANDATORY_INTERNAL)
			{
				IIncludedAttribute newCustomAttribute = columnToInUseFactory.Translate(columnDefinition);
				// Add To DefaultCollection
				defaultsManager.AddToDefaultCollection(newCustomAttribute);
				columnDefinition.DefaultPosition = newCustomAttribute.DefaultPosition;
			}

			// A CurrentPosition more than one past the end is replaced. For example, with 4
			// columns, 9 > 5, so FindFirstUnusedValueHigherThan(1) picks a value from the existing
			// current positions.
			if (columnDefinition.CurrentPosition > ColumnCollection.Count + 1)
			{
				columnDefinition.CurrentPosition = ColumnCollection.Select(c => c.CurrentPosition).FindFirstUnusedValueHigherThan(1);
			}
			// Makes room at the chosen CurrentPosition before the new column is inserted.
			ColumnCollection.IncreaseCurrentPositionWithOneIfOver(columnDefinition.CurrentPosition);
			// DefaultPosition 3 inserts at index 2.
			ColumnCollection.Insert(columnDefinition.DefaultPosition - 1, columnDefinition);
			// Renumbers default positions 1..n in DefaultPosition order, so the insert leaves no
			// gaps or duplicates.
			ColumnCollection.OrderBy(c => c.DefaultPosition).UpdateDefaultPositionsStartingFrom(1);
		}

		public void RemoveExtraColumns(IEnumerable<IGridListViewColumnDefinition> extraColumnsToRemove)
		{
			attributeDataProvider.UnRegisterCustomUnusedAttribute(extraColumnsToRemove.ToCustomAttributes());

			// Only these two options were added to the defaults collection on insert, so only they
			// are removed from it.
			var optionalColumns = extraColumnsToRemove.Where(col => col.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF || col.IncludeOption == ListViewColumnIncludeOption.MANDATORY_INTERNAL).ToList();
			if (optionalColumns.Any())
			{
				defaultsManager.RemoveFromDefaultCollection(optionalColumns.Select(c => c.StringId));
			}
			ColumnCollection.RemoveWhere(col => extraColumnsToRemove.Contains(col));
			// After removal, both default and current positions are renumbered from 1 to close the
			// gaps.
			ColumnCollection.OrderBy(c => c.DefaultPosition).UpdateDefaultPositionsStartingFrom(1);
			ColumnCollection.EnsureSequentialCurrentPositionsStartingFromOne();
		}

		public void RemoveExtraColumn(IGridListViewColumnDefinition column)
		{
			RemoveExtraColumns(new[] {column});
		}

		public IGridListViewColumnDefinition GetByBindingPath(string bindingPath)
		{
			// Returns null when no column matches.
			return ColumnCollection.FirstOrDefault(col => col.BindingPath.TechnicalEquals(bindingPath));
		}

		/// <summary>
		/// For each id, a descriptor is tried first, then every extra column with that id is added
		/// and marked included. Ids matched by neither are returned in Failed.
		/// </summary>
		public ColumnManagerResultSet<string> AddColumns(IEnumerable<string> stringIds)
		{
			var failedIds = new List<string>();
			foreach (var stringId in stringIds)
			{
				IGridListViewColumnDefinition columnToAdd;
				if (!TryAddFromDescriptor(stringId, out columnToAdd))
				{
					var extraColumnsMatching = extraColumns.Where(col => col.StringId.TechnicalEquals(stringId)).AsList();
					if (extraColumnsMatching.Any())
					{
						foreach(IGridListViewColumnDefinition col in extraColumnsMatching)
						{
							ColumnCollection.Add(col);
						}
						extraColumnsMatching.ForEach(col => col.IsIncluded = true);
					}
					else
					{
						failedIds.Add(stringId);
					}
				}
			}
			ColumnManagerResultSet<string> res = new ColumnManagerResultSet<string>(failedIds);
			return res;
		}

		public IGridListViewColumnDefinition GetColumnById(string stringId)
		{
			// First tries a plain StringId match. If that fails, tries ObjectPath + "." + StringId
			// with ordinary string equality, so "Order.Number" matches a column with ObjectPath
			// "Order" and StringId "Number".
			IGridListViewColumnDefinition foundColumn = ColumnCollection.FirstOrDefault(col => col.StringId.TechnicalEquals(stringId));
			if(foundColumn != null)
				return foundColumn;

			foundColumn = ColumnCollection.FirstOrDefault(c => c.ObjectPath + "." + c.StringId == stringId);

			return foundColumn;
		}

		/// <summary>
		/// The base keeps the stored id unchanged; derived managers can map it to a descriptor id.
		/// </summary>
		protected virtual string GetStringId(IDefaultGridListViewColumnInfo defaultInfo)
		{
			return defaultInfo.StringId;
		}

		protected virtual IGridListViewColumnDefinition CreateColumnFromDescriptor(IAttributeDescriptor descriptor)
		{
			// The base creates columns with an empty object path and no filters factory.
			var columnDefinition = new AttributeGridListViewColumnDefinition(descriptor, string.Empty, null);
			if (ColumnHeaderOverrides.ContainsKey(descriptor.StringId))
			{
				columnDefinition.Label = ColumnHeaderOverrides[descriptor.StringId];
			}
			return columnDefinition;
		}

		private static void ClearFiltersIfAny(IGridListViewColumnDefinition column)
		{
			// Filters are cleared only when a filters view model exists and is active, so a
			// removed column keeps no hidden filtering.
			if (column.FiltersViewModel != null && column.FiltersViewModel.IsActive)
			{
				IEnumerable<IColumnFilterViewModel> filters = column.FiltersViewModel.Filters;
				filters?.ForEach(filter => filter.Clear(true));
			}
		}

		private static void CopyDefaultValuesIfAny(List<IDefaultGridListViewColumnInfo> defaults, IGridListViewColumnDefinition newColumn)
		{
			// SingleOrDefault throws if two defaults share the id. Only the width is copied.
			IDefaultGridListViewColumnInfo defaultInfo = defaults.SingleOrDefault(def => def.StringId.TechnicalEquals(newColumn.StringId));
			if (defaultInfo != null)
			{
				newColumn.CurrentWidth = defaultInfo.Width;
			}
		}

		private static void CopyProperties(IGridListViewColumnDefinition column, IDefaultGridListViewColumnInfo defaultInfo)
		{
			// Breaks into the debugger before a column's existing template is overwritten with
			// null from the defaults.
			if (column.CustomTemplate != null && defaultInfo.CustomTemplate == null)
			{
				Debugger.Break();
			}
			column.CustomTemplate = defaultInfo.CustomTemplate;
			column.CurrentWidth = defaultInfo.Width;
		}

		[Conditional("DEBUG")]
		private static void ThrowIfDuplicateColumnsInDebug(List<IGridListViewColumnDefinition> fromExtraColumns)
		{
			if (fromExtraColumns.Distinct().Count() != fromExtraColumns.Count)
			{
				throw new ArgumentException("Duplicate columns found", nameof(fromExtraColumns));
			}
		}

		/// <summary>
		/// Extra columns matched by id take their include option, inclusion and both positions from
		/// the stored default. Other ids go through GetStringId and the descriptor path, and their
		/// template and width are copied. Defaults with neither are returned in Failed.
		/// </summary>
		private ColumnManagerResultSet<IDefaultGridListViewColumnInfo> AddColumns(IEnumerable<IDefaultGridListViewColumnInfo> defaultInfoObjects)
		{
			List<IDefaultGridListViewColumnInfo> couldNotAdd = new List<IDefaultGridListViewColumnInfo>();
			foreach (var defaultInfo in defaultInfoObjects)
			{
				IGridListViewColumnDefinition extraColumn = extraColumns.FirstOrDefault(col => col.StringId.TechnicalEquals(defaultInfo.StringId));
				if (extraColumn != null)
				{
					ColumnCollection.Add(extraColumn);

					extraColumn.IncludeOption = converter.Convert(defaultInfo.State);
					extraColumn.IsIncluded = true;
					extraColumn.CurrentPosition = defaultInfo.Position;
					extraColumn.DefaultPosition = defaultInfo.Position;
				}
				else
				{
					string id = GetStringId(defaultInfo);

					IGridListViewColumnDefinition column;
					if (TryAddFromDescriptor(id, out column))
					{
						CopyProperties(column, defaultInfo);
					}
					else
					{
						couldNotAdd.Add(defaultInfo);
					}
				}
			}
			return new ColumnManagerResultSet<IDefaultGridListViewColumnInfo>(couldNotAdd);
		}

		private IList<IGridListViewColumnDefinition> GetCurrentVisibleColumns()
		{
			return ColumnCollection.Where(c => c.IsIncluded).OrderBy(c => c.CurrentPosition).ToList();
		}

		/// <summary>
		/// Columns absent from the picker's list keep their current position.
		/// </summary>
		private void UpdateColumnPositions(List<IIncludedGridAttribute> usedAttributes)
		{
			foreach (var column in ColumnCollection)
			{
				IIncludedGridAttribute usedAttributeForColumn = usedAttributes.FirstOrDefault(ua => ua.StringId.TechnicalEquals(column.StringId));
				if (usedAttributeForColumn != null)
				{
					column.CurrentPosition = usedAttributeForColumn.CurrentPosition;
				}
			}
		}

		private List<IIncludedGridAttribute> FindColumnsToAdd(List<IIncludedGridAttribute> usedAttributes)
		{
			// A used attribute is new when no included column has its StringId, compared with
			// plain string equality.
			return usedAttributes.Where(ua => !ColumnCollection.Where(col => col.IsIncluded).Select(col => col.StringId).Contains(ua.StringId)).ToList();
		}

		private List<IGridListViewColumnDefinition> AddNewColumns(IList<IIncludedGridAttribute> columnsToAdd)
		{
			// Defaults are loaded once up front, so their widths can be applied to each added
			// column.
			List<IDefaultGridListViewColumnInfo> defaults = this.persisterManager.LoadDefault().ToList();
			var added = new List<IGridListViewColumnDefinition>();
			// Failures from AddColumns are ignored here; ids still missing are handled by the
			// lookup below.
			AddColumns(columnsToAdd.Select(col => col.StringId));
			foreach (IIncludedGridAttribute usedAttributeToAdd in columnsToAdd)
			{
				IGridListViewColumnDefinition attributOrColumnDefinition = GetColumnById(usedAttributeToAdd.StringId);

				if (attributOrColumnDefinition == null)
				{
					// Single throws unless exactly one custom attribute in the provider has the
					// id.
					IGridCustomAttribute unusedAttribute = attributeDataProvider.GetCustomAttributes().Cast<IGridCustomAttribute>().Single(customAttribute => customAttribute.StringId.TechnicalEquals(usedAttributeToAdd.StringId));
					attributOrColumnDefinition = new GridListColumnDefinition(unusedAttribute.StringId, unusedAttribute.Label, unusedAttribute.DataFormat, unusedAttribute.Width, ColumnIncludeOptionMap.Instance.InverseMapping[unusedAttribute.State]);
					attributOrColumnDefinition.ThrowIfNull("newColumn");
					ColumnCollection.Add(attributOrColumnDefinition);
				}

				// A stored default width overrides the width the column was built with.
				CopyDefaultValuesIfAny(defaults, attributOrColumnDefinition);

				attributOrColumnDefinition.IsIncluded = true;
				added.Add(attributOrColumnDefinition);
			}
			return added;
		}

		private void RemoveUnusedColumns(IEnumerable<IGridListViewColumnDefinition> columnsToRemove)
		{
			foreach (var column in columnsToRemove)
			{
				// Each column is marked not included and removed, then its filters are cleared.
				column.IsIncluded = false;
				ColumnCollection.Remove(column);
				ClearFiltersIfAny(column);
			}
		}

		private List<IGridListViewColumnDefinition> FindColumnsToRemove(List<IIncludedGridAttribute> usedAttributes)
		{
			// Every column whose StringId the picker did not return is removed, whether or not it
			// was included.
			List<IGridListViewColumnDefinition> unusedColumns = ColumnCollection.Where(col => !usedAttributes.Select(uc => uc.StringId).Contains(col.StringId)).ToList();
			return unusedColumns;
		}

		private bool TryAddFromDescriptor(string stringId, out IGridListViewColumnDefinition column)
		{
			// Columns built from a descriptor are always included and OPTIONAL_DEFAULT_ON, and are
			// added straight to the collection.
			var descriptor = attributeDataProvider.DescriptorBuilder.GetAttributeDescriptorByStringId(stringId);
			if (descriptor != null)
			{
				column = CreateColumnFromDescriptor(descriptor);
				column.IsIncluded = true;
				column.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
				ColumnCollection.Add(column);
				return true;
			}
			column = null;
			return false;
		}        
	}

	public class ColumnManagerResultSet<T>
	{
		public ColumnManagerResultSet(IEnumerable<T> failed)
		{
			Failed = failed;
		}

		public IEnumerable<T> Failed { get; }

		/// <summary>
		/// Succeeded is true only when no item failed.
		/// </summary>
		public bool Succeeded => Failed.Empty();
	}
}
