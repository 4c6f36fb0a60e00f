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

namespace Desktop.Common.Lists
{
    /// <summary>
    /// The desktop's list pane: a parametric item list in a perspective, joined to the
    /// perspective's scope; its items come from the builder the derived list gives.
    /// </summary>
    public abstract class ListViewModelBase<TItem, TVmItem> : ParametricItemListViewModelBase<TItem, TVmItem>
        where TItem : DbParametricItem, new()
        where TVmItem : ParametricItemListItemViewModelBase<TItem>
    {
        protected ListViewModelBase(
            Mediator scope,
            ParametricItemListConfiguration configuration,
            IProject project,
            IPerspectiveModule module,
            IColumnBuilder<TItem> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<TItem, TVmItem> viewModelFactory,
            IListExporter listExporter)
            : base(configuration, columnBuilder, viewModelFactory, listExporter)
        {
            Scope = scope;
            Project = project;
            Module = module;
            TitleGenerationRules = titleGenerationRules;
        }

        public Mediator Scope { get; }

        protected IProject Project { get; }

        protected IPerspectiveModule Module { get; }

        protected ITitleGenerationRules TitleGenerationRules { get; }

        /// <summary>The builder the list's items are read with.</summary>
        protected abstract DbItemBuilder<TItem> GetBuilder();

        protected override IItemsProvider<TItem> CreateItemsProvider()
        {
            return CreateDbItemsProvider(GetBuilder());
        }
    }
}
