/*
 * Persists grid column layouts under a settable Key. The current column state goes to the
 * registry, defaults go to the database, and system defaults are available alongside database
 * defaults. The interface also compares a layout with the default, resets single columns,
 * maintains extra system default columns, and loads and saves the sort column.
 */
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Infrastructure.Notification;
using Infrastructure.ORM.Attribute;

namespace Frontend.Controls.WPF.GridListView
{
	public interface IColumnPersisterManager
	{
		string Key { get; }
		bool HasLoadedDefaults { get; }
		void SaveToRegistry(IList<IGridListViewColumnDefinition> columnState);
		void SaveToDb(IEnumerable<IDefaultGridListViewColumnInfo> defaults);
        void SaveToDb(IList<IGridAttributeDefinition> columnState);
        bool IsDifferentFromDefault(IList<IGridAttributeDefinition> columnState);
        bool CanSaveDbDefault();
        bool CanDeleteDbDefault();
        void DeleteDbDefault();
        void ResetToDbDefault(IGridAttributeDefinition def);
        IEnumerable<IDefaultGridListViewColumnInfo> GetSystemDefaults();
		IEnumerable<IDefaultGridListViewColumnInfo> LoadDefault();
		IEnumerable<IDefaultGridListViewColumnInfo> LoadDbOrSystemDefault();
        void AddSystemDefaultColumns(IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumnsToAdd);
        void AddExtraSystemDefaultColumn(IDefaultGridListViewColumnInfo columnInfo);
        void RemoveExtraSystemDefaultColumnById(IEnumerable<string> stringIds);
		void SetKey(string key);
		/// <summary>
		/// Resolves the saved sort column against the column definitions currently available.
		/// </summary>
		SortColumn LoadSortColumn(IList<IGridListViewColumnDefinition> availableColumnDefinitions);
		void SaveSortColumn(IGridListViewColumnDefinition colDef, ListSortDirection direction);
    }
}
