/*
 * Builds the nodes of a lazy tree of database items. LazyDbParametricItemTreeViewModel calls Load
 * when it loads and Unload when it unloads, and it calls LoadAllItems before a search so that
 * every node can be populated.
 */
using Frontend.WPF.Visibility;

using Infrastructure.ORM;
namespace Frontend.Controls.WPF.LazyTreeView
{
    using System.Collections.Generic;


    public interface ILazyTreeViewItemFactory<in TConfigType> where TConfigType : DbParametricItemTreeViewConfig {
        #region METHODS

        IEnumerable<ILazyTreeViewItem> GetRootNodes();

        void LoadAllItems();

        void Unload();

        void Load(TConfigType config);

        void SetDefaultVisibilityTo(IEnumerable<DbParametricItem> items, ObjectVisibility visibility);

        #endregion
    }
}
