/*
 * Stores and applies per-list default column layouts (column ids with widths) in the database, for
 * grid list views. The layouts are cached in a static dictionary shared by every instance, keyed
 * by list tag. Save calls reload that cache before they change a setting, and then write it
 * through a database persister. Load calls fill column definitions or a column manager from the
 * stored setting. When there is no stored setting, some of them fall back to system defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.GridListView;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.Preferences;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Tuple=System.Tuple;

namespace Desktop.Common.Lists.Saver
{
	public class GridListViewDefaultSetupPersister : IGridListViewDefaultSetupPersister, IGridListViewSaver
	{
		private readonly IUserPermission userPermission;

		private readonly ISqlExecuter executer;

		private readonly IUserPreferenceService userPreferences;
		private readonly IItemCache itemCache;

		/// <summary>
		/// Shared across all instances and filled on first use by GetSetting; a null value means
		/// nothing has been loaded yet.
		/// </summary>
		private static Dictionary<string, ListSetting> listSettings;

		public GridListViewDefaultSetupPersister(IUserPermission userPermission, ISqlExecuter executer, IUserPreferenceService userPreferences, IItemCache itemCache)
		{
			this.userPermission = userPermission;
			this.executer = executer;
			this.userPreferences = userPreferences;
			this.itemCache = itemCache;
		}

		/// <summary>
		/// Only administrators may save defaults; CanDelete also depends on this.
		/// </summary>
		public bool CanSave => userPermission.IsAdmin;

		public bool CanDelete(string key)
		{
			// Uses the cached settings without a reload, so a setting saved by another process may
			// not be seen here.
			return GetSetting(key, ForceToLoad.No) != null && CanSave;
		}

		public void SaveColumnsAndWidth(string tag, IList<IGridListViewColumnDefinition> definitions)
		{
			// The default ForceToLoad.Yes clears the item cache and rebuilds the dictionary, so
			// the setting is edited against fresh data.
			var setting = GetSetting(tag) ?? new ListSetting { Key = tag };
			// Only included columns are kept, in their on-screen order; Columns and Widths below
			// are parallel arrays built from this same ordering.
			var filteredDefinitions = definitions.Where(d => d.IsIncluded).OrderBy(d => d.CurrentPosition);
			// A column with an object path is stored in prefixed form, e.g. ObjectPath "Address"
			// and StringId "City" give "Address.City".
			setting.Columns = filteredDefinitions
				.Select(d => (d.HasObjectPath ? d.ObjectPath + "." : string.Empty) + d.StringId)
				.ToArray();
			setting.Widths = filteredDefinitions.Select(d => d.CurrentWidth).ToArray();

			if (setting.IsNew) // new entries are only put in the cache when this function is called!
			{
				listSettings.Add(tag, setting);
			}

			var mapper = DbItemMapperManager.GetInstance<ListSetting>();
			var persister = new DbItemPersisterBase<ListSetting>(mapper, executer);
			persister.Save(setting);
			// After saving, the include options are flipped so they match the new default:
			// excluded FixedNotIncluded columns become IncludedByUser, and included IncludedByUser
			// columns become FixedNotIncluded.
			definitions
				.Where(d => !d.IsIncluded && d.IncludeOption == ListViewColumnIncludeOption.FixedNotIncluded)
				.ForEach(d => d.IncludeOption = ListViewColumnIncludeOption.IncludedByUser);
			var defaultIncluded = definitions.Where(d => d.IsIncluded);
			var allIncluded = defaultIncluded.AsList();
			allIncluded.Where(d => d.IncludeOption == ListViewColumnIncludeOption.IncludedByUser)
				.ForEach(d => d.IncludeOption = ListViewColumnIncludeOption.FixedNotIncluded);
			// The current layout becomes the baseline that later resets return to.
			allIncluded.ForEach(d => d.DefaultPosition = d.CurrentPosition);
			allIncluded.ForEach(d => d.DefaultWidth = d.CurrentWidth);
		}

		public void Save(string key, IEnumerable<IDefaultGridListViewColumnInfo> defaults)
		{
			// Columns are sorted by Position before storing, so the stored array index is the
			// column's order.
			var columns = defaults.OrderBy(d => d.Position).ToList();
			var setting = GetSetting(key) ?? new ListSetting { Key = key };
			setting.Columns = columns.Select(d => d.StringId).ToArray();
			setting.Widths = columns.Select(d => d.Width).ToArray();

			if (setting.IsNew) // new entries are only put in the cache when this function is called!
			{
				listSettings.Add(key, setting);
			}

			var mapper = DbItemMapperManager.GetInstance<ListSetting>();
			var persister = new DbItemPersisterBase<ListSetting>(mapper, executer);
			persister.Save(setting);
		}

		public IEnumerable<IDefaultGridListViewColumnInfo> Load(string key)
		{
			var settings = GetSetting(key);
			if (settings == null)
			{
				return Enumerable.Empty<IDefaultGridListViewColumnInfo>();
			}
			// Positions are rebuilt 1-based from the array index, and each width is read from the
			// same index of Widths.
			return settings.Columns
				.Select((stringId, i) => new DefaultGridListViewColumnInfo(stringId, i+1, settings.Widths[i]))
				.Cast<IDefaultGridListViewColumnInfo>()
				.ToList();
		}

		public void LoadColumnsAndWidth(string tag, IList<IGridListViewColumnDefinition> fromDefinitions)
		{
			var settings = GetSetting(tag, ForceToLoad.No);
			if (settings == null)
			{
				return;
			}
			foreach (var def in fromDefinitions)
			{
				// A stored id matches either the bare StringId or the ObjectPath-prefixed form.
				// With Columns ["Name","Address.City"], a column "City" with path "Address"
				// matches index 1 and gets position 2.
				var positionIndex = Array.FindIndex(
					settings.Columns,
					s => s.Equals(def.StringId) || s.Equals((def.HasObjectPath ? def.ObjectPath + "." : string.Empty) + def.StringId));
				if (positionIndex >= 0)
				{
					def.CurrentPosition = def.DefaultPosition = positionIndex + 1;
					def.IsIncluded = true;
					if (def.IncludeOption == ListViewColumnIncludeOption.IncludedByUser)
					{
						def.IncludeOption = ListViewColumnIncludeOption.FixedNotIncluded;
					}
					def.CurrentWidth = def.DefaultWidth = settings.Widths[positionIndex];
				}
				else
				{
					// Columns absent from the stored setting are hidden.
					def.IsIncluded = false;
					if (def.IncludeOption == ListViewColumnIncludeOption.FixedNotIncluded)
					{
						def.IncludeOption = ListViewColumnIncludeOption.IncludedByUser;
					}
				}
			}
		}

		public void Load(string tag, IColumnManager manager, IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumns)
		{
			var defaultSettings = GetDefaultSettings(tag, systemDefaultColumns);
			if (defaultSettings == null)
			{
				return;
			}
			// Every column is hidden first, so only the default columns end up visible.
			foreach (var d in manager.ColumnCollection)
			{
				d.IsIncluded = false;
				if (d.IncludeOption == ListViewColumnIncludeOption.FixedNotIncluded)
				{
					d.IncludeOption = ListViewColumnIncludeOption.IncludedByUser;
				}
			}
			var positionCounter = 1;
			// Columns named in the defaults are handed to the manager before GetColumnById looks
			// them up.
			manager.AddColumns(defaultSettings.Select(setting => setting.Item1));
			foreach (var setting in defaultSettings)
			{
				var defaultColumn = setting.Item1;
				var column = manager.GetColumnById(defaultColumn);
				if (column == null)
				{
					continue;
				}
				// The counter only advances for columns that resolve, so positions stay
				// consecutive even when an id is skipped.
				column.CurrentPosition = column.DefaultPosition = positionCounter++;
				column.IsIncluded = true;
				if (column.IncludeOption == ListViewColumnIncludeOption.IncludedByUser)
				{
					column.IncludeOption = ListViewColumnIncludeOption.FixedNotIncluded;
				}
				// A stored width of zero or less leaves the column's own width unchanged.
				if (setting.Item2 > 0)
				{
					column.CurrentWidth = column.DefaultWidth = setting.Item2;
				}
			}
		}

		public void ResetToDefault(string tag, IGridListViewColumnDefinition column, IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumns)
		{
			var defaultSettings = GetDefaultSettings(tag, systemDefaultColumns);
			if (defaultSettings == null)
			{
				return;
			}
			// Matches the bare StringId or the ObjectPath-prefixed form, as LoadColumnsAndWidth does.
			var index = defaultSettings.IndexOf(x => x.Item1 == column.StringId || (column.HasObjectPath && x.Item1 == column.ObjectPath + "." + column.StringId));
			if (index >= 0)
			{
				var defaultColumn = defaultSettings[index];
				column.CurrentPosition = column.DefaultPosition = index + 1;
				column.IsIncluded = true;
				if (column.IncludeOption == ListViewColumnIncludeOption.IncludedByUser)
				{
					column.IncludeOption = ListViewColumnIncludeOption.FixedNotIncluded;
				}
				// A non-positive stored width falls back to the column's current DefaultWidth.
				var width = defaultColumn.Item2 > 0 ? defaultColumn.Item2 : column.DefaultWidth;
				column.CurrentWidth = column.DefaultWidth = width;
			}
			else if (column.IncludeOption == ListViewColumnIncludeOption.FixedNotIncluded)
			{
				column.IncludeOption = ListViewColumnIncludeOption.IncludedByUser;
			}
		}

		/// <summary>
		/// Returns ordered (column id, width) pairs, or null when there is neither a stored setting
		/// nor system defaults.
		/// </summary>
		private IList<Tuple<string, int>> GetDefaultSettings(string tag, IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumns)
		{
			var projectSettings = GetSetting(tag, ForceToLoad.No);
			if (projectSettings == null && systemDefaultColumns == null)
			{
				return null;
			}
			// A stored project setting always takes precedence over the system defaults.
			if (projectSettings != null)
			{
				return projectSettings.Columns.Select((t, index) => new Tuple<string, int>(t, projectSettings.Widths[index])).ToList();
			}
			// System defaults are ordered by Position and capped at the user's maximum column
			// count. With a maximum of 3 and five defaults, only the first three by position are
			// returned.
			return systemDefaultColumns.OrderBy(c => c.Position).Select(c => new Tuple<string, int>(c.StringId, c.Width)).Take(userPreferences.GetMaxListColumns()).ToList();
		}

		/// <summary>
		/// The sort column is kept per user in the registry (ColumnPersisterManager saves and loads
		/// it there), not in the database defaults; as ListSettingsDbPersister.
		/// </summary>
		public void SaveSortColumn(string tag, IGridListViewColumnDefinition definition, System.ComponentModel.ListSortDirection direction)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Sort columns are not stored here, so loading one is not supported either.
		/// </summary>
		public SortColumn LoadSortColumn(string tag, IList<IGridListViewColumnDefinition> fromDefinitions)
		{
			throw new NotSupportedException();
		}

		public void DeleteColumnsAndWidth(string tag)
		{
			// If there is no cached setting for the tag, nothing is deleted.
			var setting = GetSetting(tag, ForceToLoad.No);
			if (setting == null)
			{
				return;
			}
			var mapper = DbItemMapperManager.GetInstance<ListSetting>();
			var persister = new DbItemPersisterBase<ListSetting>(mapper, executer);
			persister.Delete(setting);
			// The entry is removed from the shared cache as well, so later cached lookups do not
			// return the deleted row.
			listSettings.Remove(tag);
		}

		/// <summary>
		/// Tells GetSetting whether to discard the item cache and reload, or reuse the dictionary
		/// when it is already loaded.
		/// </summary>
		private enum ForceToLoad
		{
			Yes,
			No
		}

		private ListSetting GetSetting(string tag, ForceToLoad forceToLoad = ForceToLoad.Yes)
		{
			// An empty or null tag never touches the cache and yields no setting.
			if (string.IsNullOrEmpty(tag))
			{
				return null;
			}
			if (listSettings == null || forceToLoad == ForceToLoad.Yes)
			{
				if (forceToLoad == ForceToLoad.Yes)
				{
					itemCache.ClearCache<ListSetting>();
				}
				// ToDictionary throws if two stored settings share a key.
				listSettings = itemCache.Items<ListSetting>().ToDictionary(s => s.Key);
			}
			return listSettings.ContainsKey(tag) ? listSettings[tag] : null;
		}

		/// <summary>
		/// Maps ListSetting to the "list_preference" table; Columns is stored as a text array and
		/// Widths as an integer array.
		/// </summary>
		public class ListSettingMapper : DbItemMapper<ListSetting>
		{
			public ListSettingMapper()
				: base("list_preference")
			{
				SerialId("id").BindTo(x => x.Id);
				Value("key").BindTo(x => x.Key);
				Value("name").BindTo(x => x.Name);
				Value("type").BindTo(x => x.Type);
				Value("columns").BindTo(x => x.Columns).WithAttributeType(new AttributeType(AttributeStorageType.Array, AttributeDataType.Text));
				Value("widths").BindTo(x => x.Widths).WithAttributeType(new AttributeType(AttributeStorageType.Array, AttributeDataType.Integer));
				Value("username").BindTo(x => x.Username);
			}
		}

		/// <summary>
		/// One stored default layout per Key. Columns and Widths are parallel arrays, and readers
		/// index Widths with Columns positions.
		/// </summary>
		public class ListSetting : DbParametricItem
		{
			public int Id { get; set; }
			public string Key { get; set; }
			public string Name { get; set; }
			public string Type { get; set; }
			public string[] Columns { get; set; }
			public int[] Widths { get; set; }
			public string Username { get; set; }
		}
	}
}
