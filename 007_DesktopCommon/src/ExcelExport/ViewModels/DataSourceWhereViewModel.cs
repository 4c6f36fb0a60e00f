/*
 * Backs the filter page of an Excel export data source for item type TItem. It builds a
 * SimpleFilterViewModel for TItem and loads it with the data source's stored filter. A data source
 * without one gets an empty composite factory. IsDirty is passed through to the filter view, and
 * GetFilter packs the current filter factory with TItem for saving.
 */
using Frontend.WPF.ViewModel;
using Domain;
using Desktop.Common.Filter;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Filter.ViewModels;
using Languages;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;

namespace Desktop.Common.ExcelExport.ViewModels
{
    public class DataSourceWhereViewModel<TItem> : ViewModelBase, IPageWhere, ISaveable
        where TItem : DbParametricItem, new()
    {
        public DataSourceWhereViewModel(ExcelExportDataSource dataSource, IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            IsEditable = dataSource.IsEditable;
            var searchColumnDefinitionBuilder = Frontend.Infrastructure.DI.Container.Instance.Get<ISearchColumnDefinitionBuilder>();
            // TItem is offered as the only entity type, under the localized "more options" label.
            // Editing follows the data source's IsEditable flag.
            this.Filter = new SimpleFilterViewModel(
                new[]
                {
                    new EntityTypeWithName(typeof(TItem), Language.GetLang("LANG_MORE_OPTIONS"))
                },
                itemPropertyMapperFactory.Get<TItem>(),
                searchColumnDefinitionBuilder,
                itemPropertyMapperFactory,
                IsEditable);

            IFilterFactory filterFactory = CreateFilterFactory(dataSource);
            this.Filter.SetDbFilterFactory(filterFactory);
        }

        /// <summary>
        /// A null stored filter becomes an empty composite factory, so the view always has a
        /// factory to show. Otherwise the string is deserialized and turned into a factory with the
        /// legacy property mapper.
        /// </summary>
        private static IFilterFactory CreateFilterFactory(ExcelExportDataSource dataSource)
        {
            if (dataSource.Filter == null)
            {
                return new CompositeDbFilterFactory(new System.Collections.Generic.List<IFilterFactory>(), true);
            }

            var filter = SerializedFilter.FromString(dataSource.Filter);
            return filter.ToFactory(LegacyItemPropertyMapperFactory.Instance);
        }

        public bool IsEditable { get; }

        /// <summary>
        /// This page keeps no dirty state of its own: reads and writes go straight to the filter
        /// view.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return this.Filter.IsDirty;
            }

            set
            {
                this.Filter.IsDirty = value;
                this.Notify(() => this.IsDirty);
            }
        }

        public SimpleFilterViewModel Filter { get; }

        /// <summary>
        /// Pairs TItem with the filter view's current factory. The caller stores its string form on
        /// the data source.
        /// </summary>
        public SerializedFilter GetFilter()
        {
            return new SerializedFilter(typeof(TItem), this.Filter.GetDbFilterFactory());
        }
    }
}
