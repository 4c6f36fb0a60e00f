/*
 * Grid layout saver that also loads RegistryColumnValue defaults for a tag.
 */
namespace Frontend.Controls.WPF.GridListView
{
    #region USING

    using System.Collections.Generic;

    #endregion

    public interface IListSettingsRegistryPersister : IGridListViewSaver 
    {
        #region METHODS

        IEnumerable<RegistryColumnValue> LoadDefaults(string tag);
        #endregion
    }
}
