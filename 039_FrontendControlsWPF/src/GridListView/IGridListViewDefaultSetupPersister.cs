/*
 * Persists default column setups under a key and reads them back. The tag-based Load applies
 * defaults, together with the system defaults, to a column manager, and ResetToDefault restores
 * one column. CanSave and CanDelete report whether writes are allowed.
 */
using System.Collections.Generic;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;

namespace Frontend.Controls.WPF.GridListView
{
	public interface IGridListViewDefaultSetupPersister : IGridListViewSaver
	{
		bool CanSave { get; }
		bool CanDelete (string key);

		void Load (string tag, IColumnManager manager, IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumns);
		IEnumerable<IDefaultGridListViewColumnInfo> Load (string key);
		void Save (string key, IEnumerable<IDefaultGridListViewColumnInfo> defaults);
		void ResetToDefault (string tag, IGridListViewColumnDefinition column, IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumns);
	}
}
