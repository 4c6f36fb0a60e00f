/*
 * Grid layout saver that also loads and saves default column infos per key. It gates saving
 * through CanSave and deletion through CanDelete, and can reset one column under a tag using the
 * system default columns passed in.
 */
namespace Frontend.Controls.WPF.GridListView
{
    #region USING

    using System.Collections.Generic;

    #endregion

    public interface IListSettingsDbPersister : IGridListViewSaver 
    {
        #region PROPERTIES

        bool CanSave { get; }

        #endregion

        #region METHODS

        bool CanDelete(string key);
        IEnumerable<IDefaultGridListViewColumnInfo> Load(string key);
        void Save(string key, IEnumerable<IDefaultGridListViewColumnInfo> defaults);

        void ResetToDefault(
            string tag,
            IGridListViewColumnDefinition column,
            IEnumerable<IDefaultGridListViewColumnInfo> systemDefaultColumns);

        #endregion
    }
}
