using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Frontend.Controls.WPF.Lists;
using Desktop.Common.MainViews;

namespace Desktop.Common.Lists
{
    /// <summary>
    /// Fixes the item view model to ParametricItemListItemViewModel, so derived lists name only the
    /// item type.
    /// </summary>
    public abstract class ListViewModelBase<TItem>
        : ListViewModelBase<TItem, ParametricItemListItemViewModel<TItem>>
        where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Passes every dependency to the two-parameter base unchanged, in the same order; it adds
        /// no behaviour of its own.
        /// </summary>
        protected ListViewModelBase(
            Mediator scope,
            ParametricItemListConfiguration configuration,
            IProject project,
            IPerspectiveModule module,
            IColumnBuilder<TItem> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<TItem, ParametricItemListItemViewModel<TItem>> viewModelFactory, 
            IListExporter listExporter)
            : base(scope,
                  configuration,
                  project,
                  module,
                  columnBuilder,
                  titleGenerationRules,
                  viewModelFactory,
                  listExporter)
        {
        }
    }
}
