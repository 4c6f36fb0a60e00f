/*
 * Opens the model equipment list window after checking the user's equipment rights and the current
 * article attribute configuration. The method wires up database access, occurrence storage,
 * model-side storage, instance matching and syncing, mostly as factory delegates. It passes them,
 * with many container-resolved services, to SpaceModelEquipmentListViewModel, which decides when
 * and with which configuration each factory runs. The delegates capture one shared set of
 * persisters, readers, services, resolver and user, so every storage, matcher or syncer built from
 * them works on those same instances.
 */
namespace Torvoza.Galtenix.Revit.ExternalCommands {
    using Language = Languages.Language;
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.Exceptions;
    using Autodesk.Revit.UI;
    using Classes;
    using Torvoza.Galtenix.Addins;
    using Torvoza.Galtenix.Addins.OccurrenceSync;
    using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
    using Torvoza.Galtenix.Addins.Repositories;
    using Torvoza.Galtenix.Addins.Syncing;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Library;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.Galtenix.Revit.RevitServices;
    using Torvoza.Galtenix.Revit.ViewModel;
    using Torvoza.Galtenix.ViewModel;
    using Autodesk.Revit.DB;
    using Torvoza.Galtenix.Services.Domain;
    using Desktop.Common;
    using Desktop.Common.Files;
    using Frontend.WPF.Dialogs;
    using Integration.Concepts;
    using Integration.Concepts.Syncing;
    using Frontend.WPF.ViewModel;
    using Infrastructure;
    using Infrastructure.Syntax;
    using Infrastructure.Data;
    using Infrastructure.ORM.Property;
    using Ninject;
    using AddIns;
    using Infrastructure.ORM;
    using IApplication = Integration.Concepts.IApplication;
    using Infrastructure.ORM.Property.Mapper;
    using Domain;
    using Domain.Services;
    using Domain.Services.EquipmentLists;
    using Frontend.Controls.WPF.GridListView.Builders;
    using Language;
    using Integration.Concepts.AggregateOccurrence;
    using DI = Frontend.Infrastructure.DI;

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class SpaceModelEquipmentCommand : GaltenixCommand {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData) {
            // Rights are compared by enum order, and any value ordered above CanEdit is refused
            // with a dialog. The refusal still returns Succeeded, so Revit adds no failure report
            // of its own.
            if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights > UserPermission.CanEdit) {
                TaskDialog.Show(Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return Result.Succeeded;
            }

            IDefaultAttributeConfigurationProvider provider = DI.Container.Instance.Get<IDefaultAttributeConfigurationProvider>();

            IAttributeConfigurationExtended articleConfig = provider.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data));

            // A missing article configuration ends the command as Failed without a dialog, before
            // any database objects are created.
            if (articleConfig == null) {
                return Result.Failed;
            }

            IOccurrenceCategoryAttributeConfigurationProvider configurationProvider = DI.Container.Instance.Kernel.Get<IOccurrenceCategoryAttributeConfigurationProvider>();

            IOccurrenceAttributeConfigurationRepository repoOccurrenceConfig = DI.Container.Instance.Kernel.Get<IOccurrenceAttributeConfigurationRepository>();
            // This executor reports errors as dialogs. It backs the mapper builder factory, both
            // equipment list services and every StorageOccurrence the storage factory builds.
            SqlExecuter sqlExecutor = new SqlExecuter(ErrorHandling.Dialog);
            var mapBuilderFactory = new DbItemMapperBuilderFactory(sqlExecutor, ProjectBase.CurrentInstance);
            var plannedArticleStorageProxyFactory = new PlannedArticleStorageProxyFactory();

            User user = ProjectBase.CurrentInstance.CurrentUser;

            var createOccurrenceService = DI.Container.Instance.Get<CreateOccurrenceService>();
            var serviceEquipmentList = new EquipmentListTypeService(sqlExecutor, ProjectBase.CurrentInstance.Cache);
            // One resolver instance is shared by the storage, in-model storage and syncer
            // factories. It casts each planned occurrence to OccurrenceSyncItem, so any other
            // implementation makes it throw.
            var dummyResolver = Resolver.Dummy<IAmPlannedOccurrence, Occurrence>(x => ((OccurrenceSyncItem)x).Source);
            var persisterOccurrence = new DbItemPersister<Occurrence>();
            var persisterTemplate = new DbItemPersister<TemplateOccurrence>();
            var serviceEquipment = new EquipmentListService(ProjectBase.CurrentInstance.Cache, sqlExecutor);
            var serviceAddToRoom = new OccurrenceRoomService(serviceEquipment, persisterOccurrence);
            var readerOccurrence = mapBuilderFactory.Get<Occurrence>();
            var mapperOccurrence = ItemPropertyMapperFactory.Create<Occurrence>();
            var instanceReader = new ReaderOccurrence(readerOccurrence);
            // Each call builds a new StorageOccurrence for the given configuration and filter. The
            // reader, persister, services, executor and user stay the ones captured here.
            Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> storageFactory = (config, filter) => new StorageOccurrence(
                instanceReader,
                dummyResolver,
                createOccurrenceService,
                serviceAddToRoom,
                readerOccurrence,
                serviceEquipmentList,
                mapperOccurrence,
                persisterOccurrence,
                sqlExecutor,
                user,
                filter,
                config
            );
            // Each call builds a new SyncManagerOccurrence bound to the given configuration. The
            // IFC GUID persister gets its own executor, which logs errors instead of showing
            // dialogs.
            Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> storageInModelFactory = config => new StorageOccurrenceInRevit(
                dummyResolver,
                new SyncManagerOccurrence(persisterOccurrence, user, config),
                new OccurrenceIfcGuidPersister(new SqlExecuter(ErrorHandling.Log))
            );
            // Chosen once per command: instances are grouped by systems when
            // GaltenixRevitPlugin.IsMEP is true, and by parameters otherwise. Every matcher from
            // getMatcherFactory shares this grouper.
            IInstanceGrouper<RevitInstance, IAmPlannedOccurrence> instanceGrouper = GaltenixRevitPlugin.IsMEP ? (IInstanceGrouper<RevitInstance, IAmPlannedOccurrence>)new InstancesGrouperBySystems<IAmPlannedOccurrence>() : new InstancesGrouperByParams<RevitInstance, IAmPlannedOccurrence>();
            // The matcher compares instances using instanceConfig. The configuration used for
            // syncing is looked up per instance, at match time, through getMergedConfigImpl.
            Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, ICanMatchOccurrences<RevitInstance>> getMatcherFactory = (instanceConfig, getMergedConfigImpl) => {
                return new OccurrenceMatcher<RevitInstance>(
                    new Matcher<RevitInstance, IAmPlannedOccurrence>(instanceConfig),
                    instance => getMergedConfigImpl.GetAttributeConfigurationForSyncing(instance),
                    instanceGrouper
                );
            };

            // updateDb is passed into every SyncDataManager the syncer creates.
            // SyncManagerAbstractOccurrence receives both persisters, so occurrences of either
            // kind go through the same pair. No template configuration translator is supplied.
            Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getSyncerFactory = (getMergedConfig, updateDb) => new Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.RevitOccurrenceSyncer<RevitInstance>(
                getMergedConfig,
                config => new SyncDataManager<AbstractOccurrence>(config, new SyncManagerAbstractOccurrence(persisterOccurrence, persisterTemplate, user, config), updateDb),
                dummyResolver,
                Maybe<TemplateOccurrenceConfigurationTranslator>.Nothing
            );

            // The view model receives factories rather than finished storages and matchers, so it
            // picks configurations and filters itself. The remaining services come from the DI
            // container.
            SpaceModelEquipmentListViewModel viewModel = new SpaceModelEquipmentListViewModel(
                data,
                GaltenixRevitPlugin.Plugin,
                articleConfig,
                provider,
                configurationProvider,
                repoOccurrenceConfig,
                plannedArticleStorageProxyFactory,
                storageFactory,
                storageInModelFactory,
                getSyncerFactory,
                DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<ClassificationEntry>>>(),
                DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<Article>>>(),
                DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>>>(),
                DI.Container.Instance.Get<IInjectionFactory<IColumnBuilder>>(),
                DI.Container.Instance.Get<IItemPropertyMapper<FakeAggregateOccurrence>>(),
                DI.Container.Instance.Get<Lazy<IAttributeConfigurationEditViewModelFactory>>(),
                DI.Container.Instance.Get<Lazy<Addins.Syncing.ICategorySelectionRegistryPersister>>(),
                DI.Container.Instance.Get<Lazy<Integration.Concepts.Configurations.IAttributeConfigurationFactory>>(),
                DI.Container.Instance.Get<Revit.ViewModel.AttributeConfiguration.IAttributeConfigurationGrouper>(),
                DI.Container.Instance.Get<Lazy<IFilePersisterServiceFactory>>(),
                DI.Container.Instance.Get<IInjectionFactory<IItemCategoryAttributeConfigurationProvider>>(),
                DI.Container.Instance.Get<IInjectionFactory<ICategoryConfigurationGroupFactory>>(),
                DI.Container.Instance.Get<IInjectionFactory<RevitServices.IDocumentCategoryCache>>(),
                getMatcherFactory
            );

            // Succeeded is returned once DialogHelper.Show returns, whatever was done in the
            // window.
            var window = new ModelEquipmentListView();
            DialogHelper.Show(window, viewModel);

            return Result.Succeeded;
        }
    }
}
