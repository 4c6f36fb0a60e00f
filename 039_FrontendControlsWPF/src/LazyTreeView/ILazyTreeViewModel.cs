/*
 * View model of a lazy tree, typed on its configuration class. Load takes a config and Config
 * exposes it, selection and double clicks arrive through weak events, and whole sets of entities
 * can be shown or hidden.
 */
using Infrastructure.Notification;
using Infrastructure.ORM;
namespace Frontend.Controls.WPF.LazyTreeView
{
    #region USING

    using System.Collections.Generic;

    using Infrastructure.Notification;

    #endregion

    public interface ILazyTreeViewModel<TConfig> where TConfig : LazyTreeViewConfiguration
    {
        #region PROPERTIES

        WeakEvent<ILazyTreeViewItem> OnSelectionChanged { get; set; }
        WeakEvent<ILazyTreeViewItem> OnDoubleClicked { get; set; }
        TConfig Config { get; }

        #endregion

        #region METHODS

        /// <summary>
        /// TEntity must be a DbParametricItem, the same type that ILazyTreeViewItem.Item holds.
        /// </summary>
        void ShowTreeViewItemsFor<TEntity>(IEnumerable<TEntity> items) where TEntity : DbParametricItem;

        void HideTreeViewItemsFor<TEntity>(IEnumerable<TEntity> items) where TEntity : DbParametricItem;

        void Load(TConfig config);
        void Unload();

        #endregion
    }
}
