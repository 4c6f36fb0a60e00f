/*
 * Assembles the pipeline that imports Revit instances as planned occurrences. Create builds three
 * parts: a current-state provider that loads and matches instances, a preview provider that turns
 * matched instances into command requests, and an executor that validates and runs those requests.
 * It returns them bundled with a shared-parameters service, the occurrences manager and an
 * instance repository. The one OccurrencesManager made in Create is passed to the preview
 * providers and to every validator and executor that takes one, so they all work on the same
 * occurrence state. Injection factories and delegates are called inside Create or its helpers on
 * each call, while Lazy values resolve once and are reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Domain.Services.Systems;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Integration.Commands;
using Infrastructure.Integration.ExceptionHandling;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Grouping;
using Integration.Components.Loading;
using Integration.Components.Loading.Planned;
using Integration.Components.Matching;
using Integration.Concepts;
using Integration.Import;
using Integration.Import.Executors;
using Integration.Import.InitialState;
using Integration.Import.Providers;
using Integration.Import.Services;
using Integration.Import.Validators;
using Ninject.Parameters;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Components;
using static Torvoza.Galtenix.Revit.Scenarios;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Services.Domain;
using Occurrence = Domain.Occurrence;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public class ImportItemOccurrencesFactory
    {
        private readonly IInjectionFactory<IInstancesManager<IRevitInstance>> modelledInstanceFactory;
        private readonly IInjectionFactory<InstancesAndOccurrencesScopeInItemProvider> instancesAndOccurrencesInScopeItemProviderFactory;
        private readonly IInjectionFactory<IPlannedOccurrencesRepository<PlannedOccurrenceContainer>> plannedOccurrencesRepositoryFactory;
        private readonly IInjectionFactory<IPlannedRoomsRepository<PlannedRoomContainer>> plannedRoomsRepositoryFactory;
        private readonly IInjectionFactory<ILoadAndMatchInstancesWithRelatedItems> matcherFactory;
        private readonly IInjectionFactory<IModelNameFilter> modelNameFilterFactory;
        private readonly IInjectionFactory<IPlannedArticlesRepository<PlannedArticleContainer>> plannedArticlesRepositoryFactory;
        private readonly IInjectionFactory<IMergedOccurrenceConfigurationSelectorFactory> mergedOccurrenceConfigurationSelectorFactoryFactory;
        private readonly IInjectionFactory<IOccurrenceSettingsProvider> settingsProviderFactory;
        private readonly IInjectionFactory<IMultiDbItemPersisterFactory> multiDbItemPersisterFactoryFactory;
        private readonly IInjectionFactory<SqlExceptionHandler> sqlExceptionHandlerFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IModelledInstancesRepository modelledInstancesRepository;
        private readonly Lazy<IItemCache> itemsCache;
        private readonly Lazy<IProject> project;
        private readonly Lazy<IArticleSwapper> articleSwapper;
        /// <summary>
        /// The delegate is called twice per Create: once for the link-and-sync service in
        /// CreateExecutor and once for the service returned to the caller.
        /// </summary>
        private readonly Func<ICreateSharedParametersService> sharedParametersService;

        /// <summary>
        /// Only CreateOccurrenceService uses this persister. The other services get a
        /// DbItemPersister built in CreateExecutor from the executer.
        /// </summary>
        private readonly Lazy<IDbItemPersister<Occurrence>> occurrencePersister;
        private readonly Lazy<ISqlExecuter> executer;
        private readonly Lazy<ISwapArticleScenarioDetectionService> swapArticleDetectionService;
        private readonly Lazy<IUser> user;

        public ImportItemOccurrencesFactory(
            IInjectionFactory<IInstancesManager<IRevitInstance>> modelledInstanceFactory,
            IInjectionFactory<InstancesAndOccurrencesScopeInItemProvider>
                instancesAndOccurrencesInScopeItemProviderFactory,
            IInjectionFactory<IPlannedOccurrencesRepository<PlannedOccurrenceContainer>>
                plannedOccurrencesRepositoryFactory,
            IInjectionFactory<IPlannedRoomsRepository<PlannedRoomContainer>>
                plannedRoomsRepositoryFactory,
            IInjectionFactory<ILoadAndMatchInstancesWithRelatedItems> matcherFactory,
            IInjectionFactory<IModelNameFilter> modelNameFilterFactory,
            IInjectionFactory<IPlannedArticlesRepository<PlannedArticleContainer>>
                plannedArticlesRepositoryFactory,
            IInjectionFactory<IMergedOccurrenceConfigurationSelectorFactory>
                mergedOccurrenceConfigurationSelectorFactoryFactory,
            IInjectionFactory<IOccurrenceSettingsProvider> settingsProviderFactory,
            IInjectionFactory<IMultiDbItemPersisterFactory> multiDbItemPersisterFactoryFactory,
            IInjectionFactory<SqlExceptionHandler> sqlExceptionHandlerFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IModelledInstancesRepository modelledInstancesRepository,
            Lazy<IItemCache> itemsCache,
            Lazy<IProject> project,
            Lazy<IArticleSwapper> articleSwapper,
            Func<ICreateSharedParametersService> sharedParametersService,
            Lazy<IDbItemPersister<Occurrence>> occurrencePersister,
            Lazy<ISqlExecuter> executer,
            Lazy<ISwapArticleScenarioDetectionService> swapArticleDetectionService,
            Lazy<IUser> user
        )
        {
            this.modelledInstanceFactory = modelledInstanceFactory;
            this.instancesAndOccurrencesInScopeItemProviderFactory = instancesAndOccurrencesInScopeItemProviderFactory;
            this.plannedOccurrencesRepositoryFactory = plannedOccurrencesRepositoryFactory;
            this.plannedRoomsRepositoryFactory = plannedRoomsRepositoryFactory;
            this.matcherFactory = matcherFactory;
            this.modelNameFilterFactory = modelNameFilterFactory;
            this.plannedArticlesRepositoryFactory = plannedArticlesRepositoryFactory;
            this.mergedOccurrenceConfigurationSelectorFactoryFactory = mergedOccurrenceConfigurationSelectorFactoryFactory;
            this.settingsProviderFactory = settingsProviderFactory;
            this.multiDbItemPersisterFactoryFactory = multiDbItemPersisterFactoryFactory;
            this.sqlExceptionHandlerFactory = sqlExceptionHandlerFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.modelledInstancesRepository = modelledInstancesRepository;
            this.itemsCache = itemsCache;
            this.project = project;
            this.articleSwapper = articleSwapper;
            this.sharedParametersService = sharedParametersService;
            this.occurrencePersister = occurrencePersister;
            this.executer = executer;
            this.swapArticleDetectionService = swapArticleDetectionService;
            this.user = user;
        }


        /// <summary>
        /// Builds one import pipeline for the given command data and category owners. If
        /// shouldDeleteNotLinkedOccurrences is false, no delete requests are ever generated.
        /// </summary>
        public IImportItemOccurrences Create(
            IRevitCommandDataWrapper data,
            IEnumerable<IHaveCategory> categoryOwners,
            bool shouldDeleteNotLinkedOccurrences
        )
        {
            // Resets the static selection-change scope on Scenarios before any part of the
            // pipeline is created.
            Torvoza.Galtenix.Revit.Scenarios.ResetSelectionChangeScope();
            var mergedConfigSelectorFactory = this.mergedOccurrenceConfigurationSelectorFactoryFactory.Create();
            // To link or unlink Instances, we require the configurations of the Instances:
            var occurrenceConfiguration = SystemComponentsScenario.OccurrenceConfig;
            // This params service comes from the static OccurrenceConfig and the command data. It
            // is later injected into the shared-parameters service so that service can link or
            // unlink instances.
            var sharedParametersService = mergedConfigSelectorFactory.CreateParamsService(
                occurrenceConfiguration, data);

            // This repository goes into the returned import. CreateExecutor asks the factory for
            // another one, which the link executor uses.
            var modelledInstanceRepo = this.modelledInstanceFactory.Create();

            // To define if occurrence must be linked, we require the configurations of existing Occurrences:
            var additionalOccurrencesAttributes = mergedConfigSelectorFactory.AdditionalAttributesToLoad(categoryOwners);
            // The same extra attributes go to the matcher in CreateCurrentStateProvider. The final
            // true marks the Ninject parameter as inherited, so it also reaches dependencies
            // resolved while building the repository.
            var plannedOccurrenceRepository = this.plannedOccurrencesRepositoryFactory.Create(
                new Parameter("additionalOccurrenceAttributes", additionalOccurrencesAttributes, true));

            // Shared manager: the preview's delete provider, the components built in
            // MapToComponents, and the validators and executors all receive this instance.
            var occurrences = new OccurrencesManager(plannedOccurrenceRepository);

            var currentStateProvider = this.CreateCurrentStateProvider(additionalOccurrencesAttributes);
            var previewProvider = this.CreatePreviewProvider(occurrences, shouldDeleteNotLinkedOccurrences);
            var executor = this.CreateExecutor(occurrences, mergedConfigSelectorFactory);

            var sharedParamsService = this.sharedParametersService();
            // Wires the repository and params service into the freshly created service before it
            // is handed to the ImportItemOccurrences.
            sharedParamsService.InjectDependencies(modelledInstanceRepo, sharedParametersService);

            return new ImportItemOccurrences(
                currentStateProvider, previewProvider, executor, sharedParamsService,
                occurrences, modelledInstanceRepo);
        }

        /// <summary>
        /// Creates a matcher that loads the same additional occurrence attributes as the
        /// planned-occurrence repository. It pairs the matcher with a fresh scope provider.
        /// </summary>
        private CurrentStateProvider CreateCurrentStateProvider(IEnumerable<DbAttributeDefinition> attributesToLoad)
        {
            var matcher = this.matcherFactory.Create(new Parameter("additionalOccurrenceAttributes", attributesToLoad, true));
            var currentStateProvider = new CurrentStateProvider(
                this.instancesAndOccurrencesInScopeItemProviderFactory.Create(), matcher
            );
            return currentStateProvider;
        }

        /// <summary>
        /// Builds the preview side: a composite request provider plus a mapping that turns matched
        /// instances into ComponentToImport units. Each unit is offered to the providers.
        /// </summary>
        private ImportPreviewProvider CreatePreviewProvider(
            IOccurrencesManager occurrenceManager,
            bool shouldDeleteNotLinkedOccurrences
        )
        {
            var modelNameFilter = this.modelNameFilterFactory.Create();

            // The composite asks these providers in array order for each component. The delete
            // provider, when present, is appended last.
            var requestProviders = new IRequestProviderSingle<ComponentToImport>[] {
                new SwapArticleFromRequestProvider(this.swapArticleDetectionService.Value),
                new SwapArticleToRequestProvider(this.swapArticleDetectionService.Value),
                new CreateOccurrenceCommandProvider(),
                new LinkOccurrenceCommandProvider(this.modelledInstancesRepository),
                new ImportOccurrenceGuidsCommandProvider(),
                new SetOccurrenceRoomMembershipAsInModelCommandProvider(isMovingToAnotherRoomEnabled: true)
            };

            // Yield wraps the single delete provider in a one-element sequence, so both branches
            // concatenate the same way.
            var providers = shouldDeleteNotLinkedOccurrences
                ? new DeleteOccurrenceCommandProvider(occurrenceManager, modelNameFilter,
                    this.user.Value).Yield()
                : Enumerable.Empty<IRequestProviderSingle<ComponentToImport>>();

            var createProvider = new ImportComponentRequestProvider().ConsistsOf(requestProviders.Concat(providers));

            var grouper = new OccurrenceGrouper(new OccurrenceGroupFactory());
            // Instances whose planned occurrence id is Empty become one component each. The rest
            // are grouped by occurrence and article. Example: five instances, two with Empty ids
            // and three pointing to the same occurrence of one article, produce one three-instance
            // component plus two single ones, three in all.
            IEnumerable<ComponentToImport> MapToComponents(IEnumerable<LinkedInstanceOccurrence> linkedInstances)
            {
                var instancesWithoutOccurrence = linkedInstances.Where(i => i.Planned.Occurrence.Id == PlannedOccurrenceId.Empty);
                // Except compares LinkedInstanceOccurrence values with default equality and also
                // drops duplicates among the remaining instances.
                var rest = linkedInstances.Except(instancesWithoutOccurrence);

                var instanceGroups = grouper
                    .Group(rest, GroupBy.Occurrence | GroupBy.Article)
                    .Select(x => new ComponentToImport(x.Instances, occurrenceManager, null))
                    .ToList();

                var componentToLinkAndSyncIndividually = instancesWithoutOccurrence.Select(
                    x => new ComponentToImport(new[] { x }, occurrenceManager, null));
                // Union applies default equality to ComponentToImport and removes any duplicates.
                // The grouped list comes first, then the single-instance components.
                var componentsToImport = instanceGroups.Union(componentToLinkAndSyncIndividually);

                return componentsToImport;
            }

            return new ImportPreviewProvider(createProvider, MapToComponents);
        }


        /// <summary>
        /// Builds the execution side. A validator chain and an executor chain, both chains of
        /// responsibility linked with SetSuccessor, are wrapped in a command handler and an
        /// exception handler.
        /// </summary>
        private ImportExecutor CreateExecutor(
            IOccurrencesManager occurrenceManager,
            IMergedOccurrenceConfigurationSelectorFactory occurrenceConfigurationSelectorFactory
        )
        {
            var modelledInstanceRepo = this.modelledInstanceFactory.Create();
            var roomManager = new PlannedRoomsManager(this.plannedRoomsRepositoryFactory.Create());
            var plannedItemsManager = new PlannedItemsManager(this.plannedArticlesRepositoryFactory.Create());

            // To create and link Occurrences, we require the configurations of existing Instances/Occurrences:
            var occurrenceConfiguration = SystemComponentsScenario.OccurrenceConfig;
            var messageBoxService = new MessageBoxService();

            var executer = this.executer.Value;
            // One persister built on the shared executer is passed to the sync manager, link
            // service, room service and swap executors.
            var occurrencePersister = new DbItemPersister<Occurrence>(executer);
            var occurrenceSyncManager = new SyncManagerOccurrence(occurrencePersister, this.user.Value,
                messageBoxService, occurrenceConfiguration);
            // A new selector comes from the factory passed in by Create. The link service uses it
            // to pick the merged configuration per category.
            ICanGetMergedCondigurationForCategory mergedOccurrenceConfigurationSelector =
                occurrenceConfigurationSelectorFactory.Create();
            var occurrenceRevitLinkService = new LinkAndSyncMultiConfigService(
                mergedOccurrenceConfigurationSelector, occurrenceSyncManager,
                occurrencePersister, this.sharedParametersService(),
                messageBoxService, this.user.Value
            );
            var eqlTypeService = new EquipmentListTypeService(executer,
                this.itemPropertyMapperFactory, this.itemsCache.Value);
            var equipmentListService = new EquipmentListService(this.itemsCache.Value, executer);
            var occurrenceRoomService = new OccurrenceRoomService(equipmentListService, occurrencePersister);

            // Article lookups for new occurrences go through the planned-items manager created
            // above. That manager is also used by the swap executors.
            var createOccurrenceService = new CreateOccurrenceService(this.project.Value,
                this.settingsProviderFactory.Create(),
                this.occurrencePersister.Value, (internalId =>
                {
                    // The internal id is cast to int, formatted as a string and cast to
                    // PlannedArticleId. An internal id of 42 looks up the article with id "42".
                    var article = plannedItemsManager.GetById((PlannedArticleId)Convert.ToString((int)internalId));
                    return article;
                }));

            // Validators are linked in this order: swap-to, swap-from, create, link, GUID import,
            // room membership, delete.
            var occurrenceCommandValidator =
                new SwapArticleToThisOccurrenceValidator().SetSuccessor(
                    new SwapArticleFromThisOccurrenceValidator().SetSuccessor(
                        new CreateOccurrenceValidator().SetSuccessor(
                            new LinkOccurrenceValidator().SetSuccessor(
                                new ImportOccurrenceGuidsValidator()
                                    .SetSuccessor(new SetOccurrenceRoomMembershipAsInModelValidator(
                                        roomManager, occurrenceManager, eqlTypeService)
                                        .SetSuccessor(new DeleteOccurrenceValidator())))))
                );

            // Executors are linked in this order: swap-from, swap-to, create, link, GUID import,
            // room membership, delete. Swap-from comes before swap-to here, while the validator
            // chain lists swap-to first.
            var occurrenceCommandExecutor =
                new SwapArticleFromThisOccurrenceExecutor(occurrenceManager, plannedItemsManager,
                    articleSwapper.Value, occurrencePersister)
                    .SetSuccessor(new SwapArticleToThisOccurrenceExecutor(occurrenceManager,
                        plannedItemsManager, articleSwapper.Value, occurrencePersister)
                        .SetSuccessor(new CreateOccurrenceExecutor(createOccurrenceService, occurrenceManager)
                            .SetSuccessor(new LinkOccurrenceExecutor<INativeInstance>(
                                    occurrenceRevitLinkService, occurrenceManager, modelledInstanceRepo)
                                .SetSuccessor(
                                    new ImportOccurrenceGuidsExecutor(executer, occurrenceManager)
                                        .SetSuccessor(new SetOccurrenceRoomMembershipExecutor(roomManager,
                                            occurrenceManager, occurrenceRoomService)
                                            .SetSuccessor(
                                                new DeleteOccurrenceExecutor(
                                                    new DeleteComponentService(
                                                        this.multiDbItemPersisterFactoryFactory.Create()),
                                                    occurrenceManager))))
                            )
                        ));

            var sqlExceptionHandler = this.sqlExceptionHandlerFactory.Create();

            // SQL exceptions raised while commands run are passed to the SQL handler, and output
            // goes through OutputMethod.
            var exceptionHandler =
                new CommandExecutionExceptionHandler(sqlExceptionHandler, new OutputMethod());

            // The composite wraps a single basic handler that pairs the executor chain with the
            // validator chain.
            var occurrenceCommandHandler = new CommandHandlerComposite(
                new CommandHandlerBasic(occurrenceCommandExecutor, occurrenceCommandValidator));

            var occurrenceImporter = new ImportExecutor(occurrenceCommandHandler, exceptionHandler);
            return occurrenceImporter;
        }
    }
}
