/*
 * Builds SyncFilterResultViewModelBase instances for a pair of types: an external element type and
 * a database item type. The non-generic factory takes the item builder, the matcher and the
 * database column builder factory on each call, so one instance serves any type pair. The generic
 * factory fixes the builder and the column builder factory for one pair when it is constructed.
 * Both pass in the external-only column builder factory they were constructed with and forward the
 * remaining arguments unchanged.
 */
namespace Desktop.Common.Sync
{
    using Frontend.Controls.WPF.GridListView.Builders;
    using Frontend.Infrastructure;
    using Infrastructure.ORM;
    using Integration.Concepts;
    using Integration.Concepts.Model;
    using System.Collections.Generic;

    public class SyncFilterResultViewModelFactory : ISyncFilterResultViewModelFactory
    {
        /// <summary>
        /// Shared by every view model this factory creates, whatever the type pair.
        /// </summary>
        private readonly IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory;
        public SyncFilterResultViewModelFactory(IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory)
        {
            this.externalOnlyColumnBuilderFactory = externalOnlyColumnBuilderFactory;
        }

        /// <summary>
        /// The where clauses limit external elements to reference types implementing IExternalItem,
        /// and database items to DbParametricItem types with a parameterless constructor.
        /// </summary>
        public SyncFilterResultViewModelBase<TExternalElement, TDbItem> CreateViewModel<TExternalElement, TDbItem>(
            IMatcher<TExternalElement, TDbItem> matcher,
            IDbItemBuilder<TDbItem> dbItemBuilder,
            IAttributeConfiguration attributeConfiguration,
            IEnumerable<TExternalElement> externalElements,
            IList<string> defaultDbItemAttributeIds,
            IList<string> defaultExternalAttributeIds,
            string saveLayoutKey,
            DbFilter itemFilter,
            string externalApplicationName,
            IInjectionFactory<IColumnBuilder<TDbItem>> dbItemColumnBuilderFactory,
            IExternalAttributeManager externalAttributeManager,
            bool isOneToManyAllowed = false)
            where TExternalElement : class, IExternalItem
            where TDbItem : DbParametricItem, new()
        {
            // Arguments are reordered to match the constructor: attribute configuration first,
            // then matcher, external elements and builder. isOneToManyAllowed stays false unless
            // the caller sets it.
            return new SyncFilterResultViewModelBase<TExternalElement, TDbItem>(
                attributeConfiguration,
                matcher,
                externalElements,
                dbItemBuilder,
                defaultDbItemAttributeIds,
                defaultExternalAttributeIds,
                externalAttributeManager,
                saveLayoutKey,
                itemFilter,
                externalApplicationName,
                dbItemColumnBuilderFactory,
                externalOnlyColumnBuilderFactory,
                isOneToManyAllowed);
        }
    }

    public class SyncFilterResultViewModelFactory<TExternalElement, TDbItem> : ISyncFilterResultViewModelFactoryT<TExternalElement, TDbItem>
       where TExternalElement : class, IExternalItem
       where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// Fixed for this type pair, so every view model from this instance shares the same
        /// builder.
        /// </summary>
        private readonly IDbItemBuilder<TDbItem> dbItemBuilder;
        private readonly IInjectionFactory<IColumnBuilder<TDbItem>> dbItemsColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory;

        public SyncFilterResultViewModelFactory(IDbItemBuilder<TDbItem> dbItemBuilder,
            IInjectionFactory<IColumnBuilder<TDbItem>> dbItemsColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory)
        {
            this.dbItemBuilder = dbItemBuilder;
            this.dbItemsColumnBuilderFactory = dbItemsColumnBuilderFactory;
            this.externalOnlyColumnBuilderFactory = externalOnlyColumnBuilderFactory;
        }

        public SyncFilterResultViewModelBase<TExternalElement, TDbItem> CreateViewModel(
            IAttributeConfiguration attributeConfiguration,
            IEnumerable<TExternalElement> externalElements,
            IList<string> defaultDbItemAttributeIds,
            IList<string> defaultExternalAttributeIds,
            string saveLayoutKey,
            DbFilter itemFilter,
            string externalApplicationName,
            IMatcher<TExternalElement, TDbItem> matcher,
            IExternalAttributeManager externalAttributeManager,
            bool isOneToManyAllowed = false)
        {
            // Same argument mapping as the non-generic factory, with the stored builder and column
            // builder factory taking the place of the per-call arguments.
            return new SyncFilterResultViewModelBase<TExternalElement, TDbItem>(
                attributeConfiguration,
                matcher,
                externalElements,
                dbItemBuilder,
                defaultDbItemAttributeIds,
                defaultExternalAttributeIds,
                externalAttributeManager,
                saveLayoutKey,
                itemFilter,
                externalApplicationName,
                dbItemsColumnBuilderFactory,
                externalOnlyColumnBuilderFactory,
                isOneToManyAllowed);
        }
    }
}
