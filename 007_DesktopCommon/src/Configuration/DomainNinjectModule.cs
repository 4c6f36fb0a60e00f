/*
 * Registers dependency-injection bindings. Item property mappers come from the legacy factory
 * singleton. The list settings persisters, the occurrence filter group provider and the
 * classification tree menu items provider are mapped to their implementations.
 */
using Desktop.Common.Classification;
using Desktop.Common.Lists.Saver;
using Domain;
using Domain.Services.FilterConditions.Providers;
using Frontend.Controls.WPF.GridListView;
using Frontend.Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Ninject.Modules;

namespace Desktop.Common.Configuration
{
    public class DomainNinjectModule : NinjectModule
    {
	        public override void Load()
        {
            // ToMethod runs its lambda on each resolution. Occurrence is also bound as the
            // concrete ItemPropertyMapper class, and the cast throws InvalidCastException if the
            // factory returns a different mapper type.
            Bind<ItemPropertyMapper<Occurrence>>()
                .ToMethod(context =>
                {
                    return (ItemPropertyMapper<Occurrence>)LegacyItemPropertyMapperFactory.Instance.Get<Occurrence>();
                })
; Bind<IItemPropertyMapper<Occurrence>>()
                .ToMethod(context => LegacyItemPropertyMapperFactory.Instance.Get<Occurrence>());

// Open generic binding. A request for IItemPropertyMapper of some X passes X, read from the first
// generic argument, to the factory's non-generic Get.
Bind(typeof(IItemPropertyMapper<>))
                .ToMethod<IItemPropertyMapper>(context => LegacyItemPropertyMapperFactory.Instance.Get(context.GenericArguments[0]));

            Bind<IItemPropertyMapper<Article>>()
                .ToMethod(context => LegacyItemPropertyMapperFactory.Instance.Get<Article>());

            Bind<IItemPropertyMapper<Room>>()
                .ToMethod(context => LegacyItemPropertyMapperFactory.Instance.Get<Room>());

            Bind<IListSettingsDbPersister>().To<ListSettingsDbPersister>();
            Bind<IListSettingsRegistryPersister>().To<ListSettingsRegistryPersister>();
            Bind<IFilterGroupProvider<Occurrence>>().To<OccurrenceFilterGroupProvider>();
            Bind<IClassificationTreeContextMenuItemsProvider>().To<ClassificationTreeContextMenuItemsProvider>();
        }
    }
}
