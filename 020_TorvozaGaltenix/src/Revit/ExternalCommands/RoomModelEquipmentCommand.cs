/*
 * Assembles the services, storages and sync pieces behind the room model equipment list and shows
 * that list in a WPF window. The command first rejects users whose equipment rights are too low.
 * It also needs an article attribute configuration before anything is built. Most collaborators
 * are created once and shared, such as the SQL executer, the persisters, the resolver and the
 * current user. Storages, syncers and matchers are handed to the view model as factory delegates,
 * so it can create them later for whichever configuration, filter or update mode it needs. The
 * grouping strategy depends on whether the plugin runs as MEP.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Infrastructure;
using Infrastructure.DI;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Ninject;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.WCF;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Services.Domain;
using Torvoza.Galtenix.ViewModel;
using System;
using AddIns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class RoomModelEquipmentCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Rights are compared as their integer value, so any level above 3 is refused; the
            // command returns Succeeded, so Revit does not treat the refusal as an error.
            if ((int)ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Succeeded;
            }

            IDefaultAttributeConfigurationProvider provider = Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
            IAttributeConfigurationExtended articleConfig = provider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));

            // A missing article configuration stops the command with Failed before any services or
            // windows are created.
            if (articleConfig == null)
                return Result.Failed;

            var configProvider = Container.Instance.Kernel.Get<IOccurrenceCategoryAttributeConfigurationProvider>();
            var configRepository = Container.Instance.Kernel.Get<IOccurrenceAttributeConfigurationRepository>();
            var storageProxyFactory = new PlannedArticleStorageProxyFactory();
            // This one executer, with errors routed to ErrorHandling.Write, is shared by the
            // mapper builders, both equipment list services, every storage created later and the
            // IFC GUID persister.
            var sqlExecutor = new SqlExecuter(ErrorHandling.Write);
            var builders = new DbItemMapperBuilderFactory(sqlExecutor, ProjectBase.CurrentInstance);

            User currentUser = ProjectBase.CurrentInstance.CurrentUser;

            // The resolver maps a planned occurrence back to its domain Occurrence by casting it
            // to OccurrenceSyncItem and reading Source; an item of any other type throws
            // InvalidCastException.
            var resolver = Resolver.Dummy<AddIns.IAmPlannedOccurrence, Domain.Occurrence>(x => ((OccurrenceSyncItem)x).Source);

            // persisterOccurrence is shared by the room service, every StorageOccurrence and every
            // sync manager built by the factories below.
            var persisterOccurrence = new DbItemPersister<Domain.Occurrence>(null);
            var persisterTemplate = new DbItemPersister<Domain.TemplateOccurrence>(null);
            var serviceCreateOccurrence = Container.Instance.Get<CreateOccurrenceService>();
            var serviceEquipmentList = new EquipmentListTypeService(sqlExecutor, ProjectBase.CurrentInstance.Cache);
            var serviceEquipmentListEntry = new Domain.Services.EquipmentLists.EquipmentListService(ProjectBase.CurrentInstance.Cache, sqlExecutor);
            var serviceAddToRoom = new OccurrenceRoomService(serviceEquipmentListEntry, persisterOccurrence);

            var readerOccurrence = builders.Get<Domain.Occurrence>();
            var mapperOccurrence = ItemPropertyMapperFactory.Create<Domain.Occurrence>();
            var reader = new ReaderOccurrence(readerOccurrence);
            // These delegates capture the shared locals, so every storage the view model creates
            // for a configuration and filter reuses the same reader, resolver, services, persister
            // and user.
            var storageFactory = new Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence>((config, filter) => new StorageOccurrence(reader, resolver, serviceCreateOccurrence, serviceAddToRoom, readerOccurrence, serviceEquipmentList, mapperOccurrence, persisterOccurrence, sqlExecutor, currentUser, filter, config));
            var storageRevitFactory = new Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel>(config => new StorageOccurrenceInRevit(resolver, new SyncManagerOccurrence(persisterOccurrence, currentUser, config), new OccurrenceIfcGuidPersister(sqlExecutor)));

            Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, ICanMatchOccurrences<RevitInstance>> matchers;

            IInstanceGrouper<RevitInstance, IAmPlannedOccurrence> instanceGrouper;

            // The grouper is chosen once here and captured by every matcher: a non-MEP session
            // groups instances by parameters, and an MEP session groups them by systems.
            if (!GaltenixRevitPlugin.IsMEP)
                instanceGrouper = new InstancesGrouperByParams<RevitInstance, IAmPlannedOccurrence>();
            else
                instanceGrouper = new InstancesGrouperBySystems<IAmPlannedOccurrence>();

            // Each call builds a fresh Matcher from the given configuration. The per-instance
            // configuration used for syncing comes from the supplied merged-configuration source.
            matchers = (instanceConfig, getMergedConfigImpl) => new OccurrenceMatcher<RevitInstance>(
                new Integration.Concepts.Syncing.Matcher<RevitInstance, IAmPlannedOccurrence>(instanceConfig) as IMatcher<RevitInstance, IAmPlannedOccurrence>,
                instance => getMergedConfigImpl.GetAttributeConfigurationForSyncing(instance)
                , instanceGrouper);

            // Each syncer builds a new SyncDataManager for each configuration it is given, passing
            // the updateDb flag through. The flag decides whether the database is written. No
            // template occurrence translator is supplied.
            var syncFactory = new Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>>((getMergedConfig, updateDb) => new RevitOccurrenceSyncer<RevitInstance>(getMergedConfig,
                    config => new SyncDataManager<Domain.AbstractOccurrence>(config, new SyncManagerAbstractOccurrence(persisterOccurrence, persisterTemplate, currentUser, config), updateDb),
                    resolver, Maybe<TemplateOccurrenceConfigurationTranslator>.Nothing));

            // Most remaining dependencies come from the container as Lazy values or injection
            // factories, so the view model decides when they are actually created.
            var viewModel = new RoomModelEquipmentListViewModel(data, GaltenixRevitPlugin.Plugin, articleConfig, provider, configProvider, configRepository, storageProxyFactory, storageFactory,
                storageRevitFactory, syncFactory,
                Container.Instance.Get<IInjectionFactory<IColumnBuilder<Domain.ClassificationEntry>>>(),
                Container.Instance.Get<IInjectionFactory<IColumnBuilder<Domain.Article>>>(),
                Container.Instance.Get<IInjectionFactory<IColumnBuilder<AggregateOccurrence.FakeAggregateOccurrence>>>(),
                Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(),
                Container.Instance.Get<IItemPropertyMapper<AggregateOccurrence.FakeAggregateOccurrence>>(),
                Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                Container.Instance.Get<Lazy<ICategorySelectionRegistryPersister>>(),
                Container.Instance.Get<Lazy<IAttributeConfigurationFactory>>(),
                Container.Instance.Get<IAttributeConfigurationGrouper>(),
                Container.Instance.Get<Lazy<Desktop.Common.Files.IFilePersisterServiceFactory>>(),
                Container.Instance.Get<IInjectionFactory<IItemCategoryAttributeConfigurationProvider>>(),
                Container.Instance.Get<IInjectionFactory<ICategoryConfigurationGroupFactory>>(),
                Container.Instance.Get<IInjectionFactory<IDocumentCategoryCache>>(),
                matchers);

            AddIns.Frontend.WPF.ModelEquipment.ModelEquipmentListView window = new ModelEquipmentListView();
            // The command returns Succeeded once Show returns, whatever the user did in the
            // window.
            DialogHelper.Show(window, viewModel, true);

            return Result.Succeeded;
        }
    }
}
