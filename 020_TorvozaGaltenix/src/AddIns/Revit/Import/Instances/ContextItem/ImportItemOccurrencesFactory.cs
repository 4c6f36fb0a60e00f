/*
 * Assembles an ICanImportItemOccurrences with all its collaborators, resolving repositories from
 * the DI containers and building the rest directly. The additional occurrence attributes chosen
 * for the category owners go to both the planned occurrence repository and the matcher, so loaded
 * and matched occurrences carry the same attributes. One OccurrencesManager is shared by the
 * preview part and the execution part. The request providers, validators and executors are set up
 * in the same order: create, link, import guids, room membership, delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtenix.Components;
using Domain.Services;
using Domain.Services.Components;
using Domain.Services.EquipmentLists;
using Infrastructure.DI;
using Infrastructure.Integration.Commands;
using Infrastructure.Integration.ExceptionHandling;
using Infrastructure.ORM.Attribute;
using Integration.Components;
using Integration.Components.Loading;
using Integration.Components.Loading.Planned;
using Integration.Concepts;
using Integration.Import;
using Integration.Import.Executors;
using Integration.Import.InitialState;
using Integration.Import.Providers;
using Integration.Import.Services;
using Integration.Import.Validators;
using Ninject;
using Ninject.Parameters;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ComponentLinking;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Services.Domain;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public static class ImportItemOccurrencesFactory
    {
        public static ICanImportItemOccurrences Create(
            IRevitCommandData data,
            IEnumerable<IHaveCategory> categoryOwners,
            bool shouldDeleteNotLinkedOccurrences)
        {
            // Resets the selection change scope before any import component is built.
            Scenarios.ResetSelectionChangeScope();

            var occurrenceConfigurationSelectorFactory =
                Container.Instance.Get<MergedOccurrenceConfigurationSelectorFactory>();

            // This parameter-creation service is run later by the preview's BeforeImport step.
            var createInstanceParametersService = occurrenceConfigurationSelectorFactory
                .CreateParamsService(Torvoza.Galtenix.Revit.Components.SystemComponentsScenario.OccurrenceConfig, data);
            var instanceManager = new InstancesManager(
                Container.Instance.Get<IModelledInstancesRepository<ModelledInstanceContainer>>());

            var attributesToLoad = occurrenceConfigurationSelectorFactory
                .AdditionalAttributesToLoad(categoryOwners);

            // A Ninject named constructor argument. The final true lets it flow to dependencies
            // resolved further down the chain.
            var repositoryPlanned = Torvoza.Galtenix.Revit.Configuration.ContainerCreator.Kernel
                .Get<IPlannedOccurrencesRepository<PlannedOccurrenceContainer>>(
                    new Parameter("additionalOccurrenceAttributes", attributesToLoad, true));

            // This manager is passed to both CreatePreviewProvider and CreateExecutor.
            var occurrenceManager = new OccurrencesManager(repositoryPlanned);

            var currentStateProvider = CreateCurrentStateProvider(attributesToLoad);

            // The flag only decides whether deletion requests are generated. The delete validator
            // and delete executor are chained either way.
            var previewProvider = CreatePreviewProvider(occurrenceManager, shouldDeleteNotLinkedOccurrences);

            var commandExecutor = CreateExecutor(occurrenceManager, occurrenceConfigurationSelectorFactory);

            return new ImportItemOccurrences(currentStateProvider,
                previewProvider,
                commandExecutor, 
                createInstanceParametersService,
                instanceManager,occurrenceManager);
        }

        private static CurrentStateProvider CreateCurrentStateProvider(
            IEnumerable<DbAttributeDefinition> attributesToLoad)
        {
            var matcher = Torvoza.Galtenix.Revit.Configuration.ContainerCreator.Kernel
                .Get<ILoadAndMatchInstancesWithRelatedItems>(
                    new Parameter("additionalOccurrenceAttributes", attributesToLoad, true));
            var scopeProvider = Container.Instance.Get<InstancesAndOccurrencesScopeInItemProvider>();
            var currentStateProvider = new CurrentStateProvider(scopeProvider, matcher);
            return currentStateProvider;
        }

        private static ImportPreviewProvider CreatePreviewProvider(IOccurrencesManager occurrenceManager,
            bool shouldDeleteNotLinkedOccurrences)
        {
            var itemOccurrencesRepository = Torvoza.Galtenix.Revit.Configuration.ContainerCreator.Kernel
                .Get<ICanCreateModelNameFilter>();

            // Providers are composed in a fixed order. When the flag is set, a delete provider
            // bound to the current user is appended last.
            var providerComposite = new ImportComponentRequestProvider()
                .ConsistsOf(new IRequestProviderSingle<ComponentToImport>[]
                    {
                        new CreateOccurrenceCommandProvider(),
                        new LinkOccurrenceCommandProvider(),
                        new ImportOccurrenceGuidsCommandProvider(),
                        new SetOccurrenceRoomMembershipAsInModelCommandProvider(alwaysForce: true)
                    }.Concat(shouldDeleteNotLinkedOccurrences
                        ? new[]
                        {
                            new DeleteOccurrenceCommandProvider(
                                occurrenceManager,
                                itemOccurrencesRepository,
                                ProjectBase.CurrentInstance.CurrentUser)
                        }
                        : Enumerable.Empty<IRequestProviderSingle<ComponentToImport>>()));

            // Wraps each linked instance–occurrence pair in its own ComponentToImport, so requests
            // are registered per pair. For example, three pairs produce three components.
            MapToComponentToImport result = linkedInstances =>
                linkedInstances.Select(x =>
                    new ComponentToImport(new[] { x }, occurrenceManager, null));

            return new ImportPreviewProvider(providerComposite, result);
        }

        private static ImportExecutor CreateExecutor(IOccurrencesManager occurrenceManager,
            MergedOccurrenceConfigurationSelectorFactory occurrenceConfigurationSelectorFactory)
        {
            // A separate InstancesManager over the same repository type as the one built in
            // Create.
            var instanceManager = new InstancesManager(
                Container.Instance.Get<IModelledInstancesRepository<ModelledInstanceContainer>>());

            var roomManager = new PlannedRoomsManager(
                Container.Instance.Get<IPlannedRoomsRepository<PlannedRoomContainer>>());

            var itemManager = new PlannedItemsManager(
                Container.Instance.Get<IPlannedArticlesRepository<PlannedArticleContainer>>());

            var occurrenceConfig = Torvoza.Galtenix.Revit.Components.SystemComponentsScenario.OccurrenceConfig;

            // One SQL executer, set to throw on error, backs the persister and every service built
            // below.
            var dataSource = new SqlExecuter(ErrorHandling.Throw);
            var persister = new DbItemPersister<Domain.Occurrence>(dataSource);

            var user = ProjectBase.CurrentInstance.CurrentUser;
            // The sync manager, the link service and the room service all share the same
            // persister.
            var occurrencesSyncManager = new SyncManagerOccurrence(persister, user, occurrenceConfig);

            var mergedConfigSelector = occurrenceConfigurationSelectorFactory.Create();

            var linkService = new LinkAndSyncMultiConfigService(
                mergedConfigSelector,
                occurrencesSyncManager,
                persister,
                user);

            var componentInfoService = new EquipmentListTypeService(
                dataSource,
                ProjectBase.CurrentInstance.Cache);

            var componentService = new EquipmentListService(
                ProjectBase.CurrentInstance.Cache,
                dataSource);

            var setOccurrenceRoomMembershipService = new OccurrenceRoomService(
                componentService,
                persister);

            // The lookup casts the internal id to int and then converts it to a string. An
            // internal id of 42 becomes "42" for PlannedItemsManager.GetByID.
            var createComponentService = new CreateOccurrenceService(
                dataSource,
                ProjectBase.CurrentInstance,
                Container.Instance.Get<IOccurrenceSettingsProvider>(),
                internalId => itemManager.GetByID(Convert.ToString((int)internalId)));

            // Validators are chained through SetSuccessor in the same order as the request
            // providers.
            var importValidator = new CreateOccurrenceValidator().SetSuccessor(
                    new LinkOccurrenceValidator().SetSuccessor(
                        new ImportOccurrenceGuidsValidator().SetSuccessor(
                            new SetOccurrenceRoomMembershipAsInModelValidator(roomManager, occurrenceManager,
                                componentInfoService)
                                .SetSuccessor(new DeleteOccurrenceValidator()))));

            // Executors are linked through SetSuccessor in the same order as the validators, with
            // the delete executor last.
            var importExecutor = new CreateOccurrenceExecutor(createComponentService, occurrenceManager)
                .SetSuccessor(new LinkOccurrenceExecutor<RevitInstance>(linkService, occurrenceManager, instanceManager)
                    .SetSuccessor(new ImportOccurrenceGuidsExecutor(dataSource, occurrenceManager)
                        .SetSuccessor(new SetOccurrenceRoomMembershipExecutor(roomManager, occurrenceManager,
                                setOccurrenceRoomMembershipService)
                            .SetSuccessor(new DeleteOccurrenceExecutor(new DeleteComponentService(dataSource),
                                    occurrenceManager)))));

            var outputMethod = new OutputMethod();
            // SQL errors are handled against the current project connection and reported through
            // OutputMethod.
            var errorHandler = new SqlExceptionHandler(
                ProjectBase.CurrentInstance.Connection);
            var exceptionHandler = new CommandExecutionExceptionHandler(errorHandler, outputMethod);

            // The basic handler pairs the executor chain with the validator chain. The composite
            // wraps just this one handler.
            var executeHandler = new CommandHandlerComposite(
                new CommandHandlerBasic(importExecutor, importValidator));

            return new ImportExecutor(executeHandler, exceptionHandler);
        }
    }
}
