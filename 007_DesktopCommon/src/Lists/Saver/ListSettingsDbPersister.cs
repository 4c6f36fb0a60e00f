/*
 * Stores and applies saved column layouts for grid lists: for each tag it keeps the ordered column
 * ids and their widths as one database row. A static dictionary keyed by tag caches these rows,
 * read through the item cache. GetSetting rebuilds the dictionary when it has not been built yet
 * or when a caller forces a reload. The save and delete paths keep the dictionary in step by
 * adding new settings and removing deleted ones. Writes go through a DbItemPersisterBase built
 * from the registered ListSetting mapper, and ResetToDefault uses a stored layout ahead of the
 * system defaults it is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView;
using Infrastructure.Preferences;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.Lists.Saver
{
    public class ListSettingsDbPersister : IListSettingsDbPersister
    {
        /// <summary>
        /// Binds ListSetting to the list_preference table, storing Columns as a string array column
        /// and Widths as an integer array column.
        /// </summary>
        public class ListSettingMapper : DbItemMapper<ListSetting>
        {
            public ListSettingMapper() : base("list_preference")
            {
                SerialId("id").BindTo(x => x.Id);
                Value("key").BindTo(x => x.Key);
                Value("name").BindTo(x => x.Name);
                Value("type").BindTo(x => x.Type);
                Value("columns").BindTo(x => x.Columns).WithAttributeType(new AttributeType(AttributeStorageType.Array,
                    AttributeDataType.String));
                Value("widths").BindTo(x => x.Widths).WithAttributeType(new AttributeType(AttributeStorageType.Array,
                    AttributeDataType.Integer));
                Value("username").BindTo(x => x.Username);
            }
        }

        /// <summary>
        /// Columns and Widths are parallel: the width at index i belongs to the column at index i,
        /// and Load and GetDefaultSettings read Widths by column index.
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

        /// <summary>
        /// Yes clears the ListSetting item cache and rebuilds the dictionary; No reuses the
        /// dictionary once it exists.
        /// </summary>
        private enum ForceToLoad
        {
            Yes, No
        }

        /// <summary>
        /// Static, so every instance shares it; it stays null until the first GetSetting call with
        /// a non-empty tag.
        /// </summary>
        private static Dictionary<string, ListSetting> listSettings;
        private readonly IUserPermission userPermission;
        private readonly Infrastructure.Data.ISqlExecuter executer;
        private readonly IUserPreferenceService userPreferences;
        private readonly IItemCache itemCache;

        public ListSettingsDbPersister(IUserPermission userPermission,
                                        Infrastructure.Data.ISqlExecuter executer,
                                        IUserPreferenceService userPreferences,
                                        IItemCache itemCache)
        {
            this.userPermission = userPermission;
            this.executer = executer;
            this.userPreferences = userPreferences;
            this.itemCache = itemCache;
        }

        public bool CanSave
        {
            get
            {
                return userPermission.IsAdmin;
            }
        }

        /// <summary>
        /// Looks the tag up without forcing a reload, so the answer reflects the dictionary as last
        /// loaded.
        /// </summary>
        public bool CanDelete(string key)
        {
            return GetSetting(key, ForceToLoad.No) != null && CanSave;
        }

        public void SaveColumnsAndWidth(string tag, IList<IGridListViewColumnDefinition> definitions)
        {
            var setting = GetSetting(tag, ForceToLoad.Yes);
            if (setting == null)
            {
                setting = new ListSetting() { Key = tag };
            }
            // Keeps only included columns, one per StringId (the first in list order), sorted by
            // current position. For example, included A at position 2, B at 1 and a second A at 3
            // gives B, A.
            var definitionsToPersist = (from d in definitions where d.IsIncluded group d by d.StringId into g select g.First()).OrderBy(d => d.CurrentPosition);
            // Columns reached through an object path are stored as "path.id", for example "Owner"
            // and "Name" give "Owner.Name"; ResetToDefault matches this form.
            setting.Columns = definitionsToPersist.Select(d => (d.HasObjectPath ? d.ObjectPath + "." : string.Empty) + d.StringId).ToArray();
            setting.Widths = definitionsToPersist.Select(d => d.CurrentWidth).ToArray();

            // Checked before Save, so only a setting created above is added to the dictionary; a
            // loaded one is already in it under its tag.
            if (setting.IsNew)
            {
                listSettings.Add(tag, setting);
            }
            var persister = new DbItemPersisterBase<ListSetting>(DbItemMapperManager.GetInstance<ListSetting>(), executer);
            persister.Save(setting);

            // After saving, the definitions are brought in line with the stored layout. Columns
            // shown by default (fixed) that were left out become optional (off by default).
            definitions.Where(d => d.IsIncluded == false && d.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON).ForEach(d => d.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF);

            // Materialised so the three updates that follow work on the same set of columns.
            var columnsToChange = definitions.Where(d => d.IsIncluded).AsList();
            // Included columns become fixed (on by default), and their current position and width become the new
            // defaults.
            columnsToChange.Where(d => d.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF).ForEach(d => d.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON);

            // The position and width just saved become the defaults the grid returns to.
            columnsToChange.ForEach(d => d.DefaultPosition = d.CurrentPosition);
            columnsToChange.ForEach(d => d.DefaultWidth = d.CurrentWidth);
        }


        public void SaveSortColumn(string tag, IGridListViewColumnDefinition definition, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        public SortColumn LoadSortColumn(string tag, IList<IGridListViewColumnDefinition> fromDefinitions)
        {
            throw new NotSupportedException();
        }

        public void Save(string key, IEnumerable<IDefaultGridListViewColumnInfo> defaults)
        {
            // Keeps the first entry per StringId, ordered by Position; unlike SaveColumnsAndWidth,
            // no object path prefix is added.
            var currentDefaultColumns = defaults.GroupBy(d => d.StringId).Select(d => d.First()).OrderBy(d => d.Position).ToList();
            // The forced load also builds the dictionary, which a new setting is added to below.
            var setting = GetSetting(key, ForceToLoad.Yes) ?? new ListSetting() { Key = key };

            setting.Columns = currentDefaultColumns.Select(d => d.StringId).ToArray();
            setting.Widths = currentDefaultColumns.Select(d => d.Width).ToArray();

            if (setting.IsNew)
            {
                listSettings.Add(key, setting);
            }
            var persister = new DbItemPersisterBase<ListSetting>(DbItemMapperManager.GetInstance<ListSetting>(), executer);
            persister.Save(setting);
        }

        public IEnumerable<IDefaultGridListViewColumnInfo> Load(string key)
        {
            var settings = GetSetting(key, ForceToLoad.Yes);
            if (settings == null)
            {
                return Enumerable.Empty<IDefaultGridListViewColumnInfo>();
            }
            // Keeps the first occurrence of each stored id and gives it a 1-based position. For
            // example, columns ["A","B"] with widths [100,80] give A at position 1, width 100, and
            // B at position 2, width 80.
            var result = settings.Columns.
                GroupBy(s => s).
                Select(g => g.First()).
                Select((s, i) => new DefaultGridListViewColumnInfo(s, i + 1, settings.Widths[i], null, ColumnDefaultValues.InclusionState)).
                Cast<IDefaultGridListViewColumnInfo>().
                ToList();
            return result;
        }

        public void ResetToDefault(string tag, IGridListViewColumnDefinition column, IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumns)
        {
            // Null only when there is neither a stored layout nor a system default list; the
            // column is then left untouched.
            var currentSettings = GetDefaultSettings(tag, systemDefaultColumns);
            if (currentSettings == null)
            {
                return;
            }
            // A column matches by its plain id or by its "path.id" form.
            var defColumnIndex = currentSettings.IndexOf(x => x.Item1 == column.StringId || (column.HasObjectPath && x.Item1 == column.ObjectPath + "." + column.StringId));
            if (defColumnIndex >= 0)
            {
                var defColumn = currentSettings[defColumnIndex];
                // The position in the layout is 0-based, so index 2 gives position 3.
                column.CurrentPosition = column.DefaultPosition = defColumnIndex + 1;
                column.IsIncluded = true;
                if (column.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF)
                {
                    column.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
                }
                // A stored width of 0 or less keeps the column's existing default width.
                var width = defColumn.Item2 > 0 ? defColumn.Item2 : column.DefaultWidth;
                column.CurrentWidth = column.DefaultWidth = width;
            }
            else
            {
                // A column missing from the layout only loses its on-by-default option; IsIncluded
                // is not changed here.
                if (column.IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON)
                    column.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF;
            }
        }

        public void DeleteColumnsAndWidth(string tag)
        {
            // Uses the dictionary as last loaded; a tag not found there is not deleted.
            var setting = GetSetting(tag, ForceToLoad.No);
            if (setting == null)
                return;
            var persister = new DbItemPersisterBase<ListSetting>(DbItemMapperManager.GetInstance<ListSetting>(), executer);
            persister.Delete(setting);
            // Removed after the database delete, so the dictionary does not keep a row that no
            // longer exists.
            listSettings.Remove(tag);
        }

        /// <summary>
        /// Returns (column id, width) pairs, taken from the stored layout when there is one.
        /// Otherwise it uses the system defaults: equal items are reduced to one, the rest are
        /// ordered by Position and cut to the user's maximum column count.
        /// </summary>
        private IList<Tuple<string, int>> GetDefaultSettings(string tag, IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumns)
        {
            var projectSettings = GetSetting(tag, ForceToLoad.No);
            if (projectSettings == null && systemDefaultColumns == null)
                return null;
            if (projectSettings != null)
            {
                return projectSettings.Columns.Select((t, index) => Tuple.Create(t, projectSettings.Widths[index])).ToList();
            }

            return systemDefaultColumns.
                GroupBy(s => s).
                Select(g => g.First()).
                OrderBy(c => c.Position).
                Select((c) => new Tuple<string, int>(c.StringId, c.Width)).
                Take(userPreferences.GetMaxListColumns()).
                ToList();
        }

        private ListSetting GetSetting(string tag, ForceToLoad forceToLoad)
        {
            // An empty tag returns null before the dictionary is touched, so it is not built in
            // that case.
            if (string.IsNullOrEmpty(tag))
                return null;
            if (listSettings == null || forceToLoad == ForceToLoad.Yes)
            {
                if (forceToLoad == ForceToLoad.Yes)
                    itemCache.ClearCache<ListSetting>();
                // ToDictionary throws if two cached rows share a key.
                listSettings = itemCache.Items<ListSetting>().ToDictionary(s => s.Key);
            }
            if (!listSettings.ContainsKey(tag))
                return null;
            return listSettings[tag];
        }
    }
}
