/*
 * Builds and shows the room equipment list window for a Revit document. Execute first refuses
 * users without editing rights or a current article configuration, then sets up resolvers that
 * unwrap planned occurrences, picks an instance grouper by discipline, and passes a set of factory
 * lambdas into RoomEquipmentListViewModel. The view model builds storages, Revit-side storages,
 * syncers and matchers from these factories per configuration, so the injected dependencies reach
 * them only through those closures. Each injected dependency is stored unchanged by the
 * constructor and read only inside Execute.
 */
using System;
using AddIns;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.Dialogs;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrence;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.InstanceImageImport;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Services.Domain;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ExternalCommands {
    public class OpenEquipment {

        private readonly IOccurrenceCategoryAttributeConfigurationProvider provider;
        private readonly IOccurrenceAttributeConfigurationRepository repository;
        private readonly IDefaultAttributeConfigurationProvider configurationProvider;
        private readonly ISqlExecuter sqlExecutor;
        private readonly ReaderOccurrence reader;
        private readonly IDbItemMapperBuilder<Occurrence> readerOccurrence;
        private readonly TemplateOccurrenceConfigurationTranslator translatorTemplateConfig;
        private readonly IDbItemMapperBuilder<TemplateOccurrence> readerTemplateOccurrence;
        private readonly IUserPermission currentUser;
        private readonly IItemPropertyMapper<Occurrence> mapperOccurrence;
        private readonly IItemPropertyMapper<TemplateOccurrence> mapperTemplateOccurrence;
        private readonly IOccurrenceRoomService serviceAddToRoom;
        private readonly ICreateOccurrenceService serviceCreateOccurrence;
        private readonly EquipmentListTypeService serviceEquipmentList;
        private readonly IDbItemPersister<Occurrence> persisterOccurrence;
        private readonly IDbItemPersister<TemplateOccurrence> persisterTemplate;
        private readonly IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder> columnBuilderFactory;
        private readonly IItemPropertyMapper<FakeAggregateOccurrence> aggregateOccurrencePropertyMapper;
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
        private readonly Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister;
        private readonly Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory;
        private readonly IAttributeConfigurationGrouper attributeConfigurationGrouper;
        private readonly Lazy<Desktop.Common.Files.IFilePersisterServiceFactory> filePersisterServiceFactory;
        private readonly IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider;
        private readonly IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory;
        private readonly IInjectionFactory<IDocumentCategoryCache> categoryCache;
        private readonly ICreateTemplateOccurrenceService serviceCreateTemplateOccurrence;

        /// <summary>
        /// Only copies each argument into its field; nothing is checked for null, so a missing
        /// dependency shows up later as a failure inside Execute or inside a factory lambda.
        /// </summary>
        public OpenEquipment(IOccurrenceCategoryAttributeConfigurationProvider provider, IOccurrenceAttributeConfigurationRepository repository,
            IDefaultAttributeConfigurationProvider configurationProvider, ISqlExecuter sqlExecuter, ReaderOccurrence reader,
            IDbItemMapperBuilder<Occurrence> readerOccurrence, TemplateOccurrenceConfigurationTranslator translatorTemplateConfig,
            IDbItemMapperBuilder<TemplateOccurrence> readerTemplateOccurrence, IUserPermission currentUser,
            IItemPropertyMapper<Occurrence> mapperOccurrence, IItemPropertyMapper<TemplateOccurrence> mapperTemplateOccurrence,
            IOccurrenceRoomService serviceAddToRoom, ICreateOccurrenceService serviceCreateOccurrence,
            EquipmentListTypeService serviceEquipmentList, IDbItemPersister<Occurrence> persisterOccurrence,
            IDbItemPersister<TemplateOccurrence> persisterTemplate, 
            IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory, IInjectionFactory<IColumnBuilder> columnBuilderFactory,
            IItemPropertyMapper<FakeAggregateOccurrence> aggregateOccurrencePropertyMapper, Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister, Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory,
            IAttributeConfigurationGrouper attributeConfigurationGrouper, Lazy<Desktop.Common.Files.IFilePersisterServiceFactory> filePersisterServiceFactory,
            IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider, IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
            IInjectionFactory<IDocumentCategoryCache> categoryCache, ICreateTemplateOccurrenceService serviceCreateTemplateOccurrence)
        {
            this.provider = provider;
            this.repository = repository;
            this.configurationProvider = configurationProvider;
            this.sqlExecutor = sqlExecuter;
            this.reader = reader;
            this.readerOccurrence = readerOccurrence;
            this.translatorTemplateConfig = translatorTemplateConfig;
            this.readerTemplateOccurrence = readerTemplateOccurrence;
            this.currentUser = currentUser;
            this.mapperOccurrence = mapperOccurrence;
            this.mapperTemplateOccurrence = mapperTemplateOccurrence;
            this.serviceAddToRoom = serviceAddToRoom;
            this.serviceCreateOccurrence = serviceCreateOccurrence;
            this.serviceEquipmentList = serviceEquipmentList;
            this.persisterOccurrence = persisterOccurrence;
            this.persisterTemplate = persisterTemplate;
            this.classificationEntryColumnBuilderFactory = classificationEntryColumnBuilderFactory;
            this.articleColumnBuilderFactory = articleColumnBuilderFactory;
            this.columnBuilderFactory = columnBuilderFactory;
            this.aggregateOccurrencePropertyMapper = aggregateOccurrencePropertyMapper;
            this.configEditorViewModelFactory = configEditorViewModelFactory;
            this.categorySelectionRegistryPersister = categorySelectionRegistryPersister;
            this.attributeConfigurationFactory = attributeConfigurationFactory;
            this.attributeConfigurationGrouper = attributeConfigurationGrouper;
            this.filePersisterServiceFactory = filePersisterServiceFactory;
            this.mergedConfigProvider = mergedConfigProvider;
            this.categoryConfigurationGroupFactory = categoryConfigurationGroupFactory;
            this.categoryCache = categoryCache;
            this.serviceCreateTemplateOccurrence = serviceCreateTemplateOccurrence;
        }

        /// <summary>
        /// Returns false when access is refused or no article configuration exists, and true once
        /// the equipment window has been shown; room may be null, in which case the window opens
        /// without room initialisation.
        /// </summary>
        public bool Execute(IRevitCommandData data, SpatialElement room) {
            // Permission levels are compared by enum order, so any EquipmentRights value ordered
            // above EditRights is refused, with a dialog explaining why.
            if (currentUser.EquipmentRights > EquipmentEditingPermission.EditRights) {
                TaskDialog.Show(Language.Language.GetLang("LANG_INSUFICIENT_PERMISSION"), Language.Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_ACCESS_THIS_FUNCTION"));
                return false;
            }

            // A null configuration ends the command with false and no message to the user.
            var configuration = configurationProvider.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(data));
            if (configuration == null) {
                return false;
            }

            // These resolvers unwrap a planned occurrence with direct casts, so a value of the
            // wrong wrapper type throws InvalidCastException. resolverTemplate expects a
            // TemplateOccurrenceContainer and resolver an OccurrenceSyncItem.
            var resolverTemplate = Resolver.Dummy<IAmPlannedOccurrence, TemplateOccurrence>(x => ((TemplateOccurrenceContainer)x).Source);
            // Chooses the wrapper by Host: a non-default host means a template container,
            // otherwise a sync item, and either source is returned as AbstractOccurrence.
            var resolverAny = Resolver.Dummy<IAmPlannedOccurrence, AbstractOccurrence>(x => x.Host != default(OccurrenceHost) ? (AbstractOccurrence)((TemplateOccurrenceContainer)x).Source : ((OccurrenceSyncItem)x).Source);
            var resolver = Resolver.Dummy<IAmPlannedOccurrence, Occurrence>(x => ((OccurrenceSyncItem)x).Source);

            // MEP sessions group instances by systems, others by parameters; the explicit cast
            // gives both branches of the conditional the same interface type. The one grouper
            // chosen here is captured and shared by every matcher the view model builds.
            Addins.OccurrenceSync.Model.IInstanceGrouper<RevitInstance, IAmPlannedOccurrence> instsGrouper = !GaltenixRevitPlugin.IsMEP
                ? new Addins.OccurrenceSync.Model.InstancesGrouperByParams<RevitInstance, IAmPlannedOccurrence>()
                : (Addins.OccurrenceSync.Model.IInstanceGrouper<RevitInstance, IAmPlannedOccurrence>) new InstancesGrouperBySystems<IAmPlannedOccurrence>();

            // The lambdas below are not run here; the view model calls them with its own
            // configuration, filter and merge callbacks, and each call builds new storage objects.
            var viewModel = new Revit.ViewModel.RoomEquipmentListViewModel(
                data, 
                configuration, 
                configurationProvider, 
                provider, 
                repository, 
                new PlannedArticleStorageProxyFactory(),
                (config, filter) =>
                {
                    // Database storage for placed occurrences, built from the per-call filter and
                    // config together with the injected readers, services, mapper and persister.
                    var souce = new StorageOccurrence(reader, resolver, serviceCreateOccurrence, serviceAddToRoom, readerOccurrence, serviceEquipmentList, mapperOccurrence, persisterOccurrence, sqlExecutor, currentUser, filter, config);
                    // The template configuration is translated lazily, so the translation runs
                    // only if the template storage actually reads it, and at most once per factory
                    // call.
                    var translatedConfig = new Lazy<IAttributeConfiguration>(() => translatorTemplateConfig.Translate(config));
                    var templateOccurrence = new StorageTemplateOccurrence(readerTemplateOccurrence, serviceCreateTemplateOccurrence, serviceEquipmentList, persisterTemplate, mapperTemplateOccurrence, resolverTemplate, currentUser, filter, translatedConfig);
                    // Combines placed and template occurrence storage so the view model handles
                    // both through one object.
                    return new StorageAnyOccurrence(souce, templateOccurrence);
                },
                config =>
                {
                    // Revit-side storage for placed occurrences, syncing through a manager bound
                    // to the given config.
                    var occurrenceRevitSourceManager = new SyncManagerOccurrence(persisterOccurrence, currentUser, config);
                    var storageOccurrence = new StorageOccurrenceInRevit(resolver, occurrenceRevitSourceManager, new OccurrenceIfcGuidPersister(new SqlExecuter()));
                    // The template sync manager is wrapped in Lazy, so the config is translated
                    // and the manager created only when template occurrences are first synced.
                    var templateOccurrenceRevitSourceManager = new Lazy<SyncManagerTemplateOccurrence>(() => new SyncManagerTemplateOccurrence(persisterTemplate, currentUser, translatorTemplateConfig.Translate(config)));
                    var templateOccurrence = new StorageTemplateOccurrenceInRevit(resolverTemplate, templateOccurrenceRevitSourceManager);
                    return new StorageAnyOccurrenceInRevit(storageOccurrence, templateOccurrence);
                },
                (getMergedConfig, updateDb) => new Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.RevitOccurrenceSyncer<RevitInstance>(
                    getMergedConfig,
                    config => new SyncDataManager<AbstractOccurrence>(config,
                        new SyncManagerAbstractOccurrence(persisterOccurrence,persisterTemplate,currentUser, config), updateDb
                    ),
                    resolverAny,
                    translatorTemplateConfig
                ),
                classificationEntryColumnBuilderFactory,
                articleColumnBuilderFactory,
                columnBuilderFactory,
                aggregateOccurrencePropertyMapper,
                configEditorViewModelFactory,
                categorySelectionRegistryPersister,
                attributeConfigurationFactory,
                attributeConfigurationGrouper,
                filePersisterServiceFactory,
                mergedConfigProvider,
                categoryConfigurationGroupFactory,
                categoryCache,
                (config, getMergedConfigImpl) =>
                {
                    // Builds a matcher for one config; the per-instance lambda asks
                    // getMergedConfigImpl for that instance's syncing configuration each time it
                    // is called, and the shared grouper from above groups the instances.
                    var matcher = new Addins.OccurrenceSync.Model.MatcherAnyOccurrence<RevitInstance>(config, translatorTemplateConfig);
                    return new Addins.OccurrenceSync.Model.OccurrenceMatcher<RevitInstance>(matcher, instance => getMergedConfigImpl.GetAttributeConfigurationForSyncing(instance), instsGrouper);
                });

            // Without a room the view model is not initialised with room data before the window
            // opens.
            if (room != null) {
                viewModel.Init(data, room);
            }

            DialogHelper.Show(new EquipmentListWindow(), viewModel);
            return true;
        }

    }
}
