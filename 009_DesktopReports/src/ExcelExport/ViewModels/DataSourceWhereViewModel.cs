/*
 * Builds the filter page for a data source: a SimpleFilterViewModel over the single entity type
 * TItem, loaded from the filter string stored on the source. A null string or a string that fails
 * to deserialize gives an empty composite factory, so the page opens with no conditions. GetFilter
 * and SetFilter convert between the page's factory and SerializedFilter, and dirty state is taken
 * entirely from the filter view model.
 */
using System.Collections.Generic;
using Desktop.Common.Filter;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.ViewModels;
using Domain;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Frontend.Infrastructure.DI;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using System.Runtime.Serialization;
using ISaveable = Desktop.Common.ViewModels.ISaveable;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public class DataSourceWhereViewModel<TItem> : ViewModelBase, IPageWhere, ISaveable where TItem : DbParametricItem, new()
    {
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public DataSourceWhereViewModel(ExcelExportDataSource dataSource, IItemPropertyMapperFactory itemPropertyMapperFactory,
            ValueSelectorFactory valueSelectorFactory)
        {
            propertyMapperFactory = itemPropertyMapperFactory;
            IsEditable = true;
            // The search column builder comes from the global container rather than through the
            // constructor.
            var searchBuilder = Container.Instance.Get<ISearchColumnDefinitionBuilder>();
            // Only TItem is offered as a filterable type, under a localized label.
            var entityTypes = new[]
            {
                new EntityTypeWithName(typeof (TItem), Languages.Language.GetLang("LANG_MORE_OPTIONS"))
            };
            Filter = new SimpleFilterViewModel(entityTypes, itemPropertyMapperFactory.Get<TItem>(), searchBuilder,
                itemPropertyMapperFactory, valueSelectorFactory, IsEditable);
            IFilterFactory filterFactory;
            try
            {
                // A null stored filter yields an empty composite factory; otherwise the string is
                // parsed and mapped to properties through the factory.
                filterFactory = dataSource.Filter == null
                    ? new CompositeDbFilterFactory(new List<IFilterFactory>(), true)
                    : SerializedFilter.FromString(dataSource.Filter)
                        .ToFactory(itemPropertyMapperFactory);
            }
            catch (SerializationException)
            {
                // Only a SerializationException falls back to the empty factory; any other
                // exception from parsing propagates out of the constructor.
                filterFactory = new CompositeDbFilterFactory(new List<IFilterFactory>(), true);
            }
            Filter.SetDbFilterFactory(filterFactory);
        }


        public bool IsEditable { get; }

        public bool IsDirty
        {
            get { return Filter.IsDirty; }
            set
            {
                Filter.IsDirty = value;
                Notify(() => IsDirty);
            }
        }

        public SimpleFilterViewModel Filter { get; }

        public SerializedFilter GetFilter()
        {
            // The current factory is wrapped together with TItem; the standard view model turns
            // this result into the string stored as the source's Filter.
            return new SerializedFilter(typeof (TItem), Filter.GetDbFilterFactory());
        }

        public void SetFilter(SerializedFilter filter)
        {
            // The mapper factory kept from the constructor is reused here, so a filter set later
            // is mapped the same way as the one first loaded.
            Filter.SetDbFilterFactory(filter.ToFactory(propertyMapperFactory));
        }
    }
}
