/*
 * Base classes for list panes over database items. The two-parameter class adds an item builder
 * factory on top of ListViewModelBase. GetBuilder returns the builder for TItem from that factory.
 * The one-parameter class fixes the row view model to ParametricItemListItemViewModel and passes
 * every dependency through unchanged.
 */
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Desktop.Common.MainViews;
using Infrastructure.ORM;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Desktop.Common.PaneTitles;
using Languages;
using Frontend.Controls.WPF.Lists;

namespace Desktop.Common.Lists
{
    /// <summary>
    /// Shortcut for lists whose rows use the standard row view model, so subclasses name only the
    /// item type.
    /// </summary>
    public abstract class ListViewModel<TItem> : ListViewModel<TItem, ParametricItemListItemViewModel<TItem>>
        where TItem : DbParametricItem, new()
    {
        protected ListViewModel(Mediator scope, 
            ParametricItemListConfiguration configuration, 
            Domain.IProject project, 
            IPerspectiveModule module, 
            IDbItemBuilderFactory itemMapperBuilderFactory, 
            IColumnBuilder<TItem> columnBuilder, 
            ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<TItem, ParametricItemListItemViewModel<TItem>> viewModelFactory,
            IListExporter listExporter) 
            : base(scope, configuration, project, module, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, viewModelFactory, listExporter)
        {
        }
    }

    /// <summary>
    /// All constructor arguments except the builder factory go to ListViewModelBase; this class
    /// keeps the factory for itself.
    /// </summary>
    public abstract class ListViewModel<TItem, TVmItem> : ListViewModelBase<TItem, TVmItem>
        where TItem : DbParametricItem, new()
        where TVmItem : ParametricItemListItemViewModelBase<TItem>
    {
        protected ListViewModel(Mediator scope,
        ParametricItemListConfiguration configuration,
        Domain.IProject project,
        IPerspectiveModule perspectiveModule,
        IDbItemBuilderFactory itemMapperBuilderFactory,
        IColumnBuilder<TItem> columnBuilder, 
        ITitleGenerationRules titleGenerationRules,
        IParametricItemViewModelFactory<TItem, TVmItem> viewModelFactory,
        IListExporter listExporter)
            : base(scope, configuration, project, perspectiveModule, columnBuilder, titleGenerationRules, viewModelFactory, listExporter)
        {
            // Stored before any call to GetBuilder, which depends on it.
            ItemMapperBuilderFactory = itemMapperBuilderFactory;
        }

        protected IDbItemBuilderFactory ItemMapperBuilderFactory { get; }
        /// <summary>
        /// A new builder is requested from the factory on each call; nothing is cached here.
        /// </summary>
        protected override DbItemBuilder<TItem> GetBuilder()
        {
            return ItemMapperBuilderFactory.Get<TItem>();
        }
    }
}
