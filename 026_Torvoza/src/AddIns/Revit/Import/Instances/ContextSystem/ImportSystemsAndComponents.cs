/*
 * Imports the chosen Revit systems and their components into the project database, showing a
 * progress window on its own thread. ImportChosenSystems opens that window, runs
 * DoImportChosenSystems and closes the window even when the import throws. The import builds its
 * repositories, managers and services, reads the current state of the chosen equipment, and turns
 * it into a preview of command requests and failures. It then creates shared parameters in Revit
 * transactions and runs every command through one validator chain and one executor chain inside a
 * single transaction. UpdateProgress is called between stages and relies on StartProgress having
 * created the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using AddIns.Revit.Import.Instances.ContextItem;
using Autodesk.Revit.DB;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Integration.Commands;
using Infrastructure.Integration.ExceptionHandling;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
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
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Occurrence = Domain.Occurrence;
using Action = System.Action;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.ComponentLinking;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Components;
using Torvoza.Galtenix.Revit.Configuration;
using static Torvoza.Galtenix.Revit.GaltenixRevitPlugin;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Galtenix.Services.Domain;
using Parameter = Ninject.Parameters.Parameter;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    // 061's global VO ProgressDialog would hide the plug-in's window from the usings above.
    using ProgressDialog = Torvoza.Galtenix.Revit.Views.ProgressDialog;

    /// <summary>
    /// Holds the background progress dialog while one import runs, so the calls on an instance must
    /// go StartProgress, any UpdateProgress, then CloseProgress.
    /// </summary>
    public class ImportSystemsAndComponents
    {
        /// <summary>
        /// Static, so it is shared by every instance; StartProgress publishes the event here so the
        /// dialog thread can signal that its window is shown.
        /// </summary>
        internal static EventWaitHandle progressWindowWaitHandle;
        /// <summary>
        /// Set on the dialog thread in ShowProgWindow and read from the calling thread; every
        /// access goes through the dialog's Dispatcher.
        /// </summary>
        private ProgressDialog backgroundProgressDialog;

        /// <summary>
        /// Returns Nothing when the command transaction fails and is handled; exceptions thrown
        /// outside that handler reach the caller after the progress window is closed.
        /// </summary>
        public Maybe<ImportResult> ImportChosenSystems(IEnumerable<ModelledSystemGroupWithBaseComponentWithClassification> baseEquipment, IRevitCommandData data, IAttributeConfigurationExtended attributeConfigOverload, Discipline attributeConfigOverloadDiscipline)
        {
            // Assigned inside the lambda, so the value returned is whatever DoImportChosenSystems
            // produced before ExecuteShowingProgress returned.
            var result = Maybe<ImportResult>.Nothing;
            ExecuteShowingProgress(() => result = DoImportChosenSystems(baseEquipment, data, attributeConfigOverloadDiscipline, attributeConfigOverload));

            return result;
        }

        /// <summary>
        /// Runs on the calling thread while the progress window lives on its own thread, reporting
        /// each stage through UpdateProgress.
        /// </summary>
        private Maybe<ImportResult> DoImportChosenSystems(IEnumerable<ModelledSystemGroupWithBaseComponentWithClassification> baseEquipment, IRevitCommandData data, Discipline configDiscipline, IAttributeConfigurationExtended attributeConfigurationOverload )
        {
            UpdateProgress(Languages.Language.GetLang("LANG_LOADING_DEPENDENCIES_AND_SETTINGS"));

            // Gives the overload only for the discipline it was supplied for and null for the
            // others, so the null-coalescing below falls back to the plugin's current
            // configuration.
            IAttributeConfigurationExtended IAttributeConfigurationGetter(Discipline discipline) => discipline == configDiscipline ? attributeConfigurationOverload : null;

            Torvoza.Galtenix.Revit.Scenarios.StartNewSystemComponentsScenario(data);

            var linkedSystemProvider = Container.Instance.Get<ILinkedSystemsProvider>();
            var modelledInstancesLoader = Container.Instance.Get<IModelledInstancesLoader<IModelledInstanceContainer>>();
            var modelledInstancesRepository = Container.Instance.Get<IModelledInstancesRepository<IModelledInstanceContainer>>();
            var modelledInstancesManager = new ModelledInstancesManager(modelledInstancesRepository);
            var plannedSystemsManager = new PlannedSystemsManager(Container.Instance.Get<IPlannedSystemsRepository<PlannedSystemContainer>>());
            var plannedRoomsManager = new PlannedRoomsManager(Container.Instance.Get<IPlannedRoomsRepository<PlannedRoomContainer>>());
            var modelledSystemsManager = new ModelledSystemsManager(Container.Instance.Get<IModelledSystemsRepository<IModelledSystemContainer>>());
            var plannedArticlesRepository = Container.Instance.Get<IPlannedArticlesRepository<PlannedArticleContainer>>();
            var plannedItemsManager = new PlannedItemsManager(plannedArticlesRepository);

            var occurrenceConfig = SystemComponentsScenario.OccurrenceConfig;
            // Example: with configDiscipline Piping and a non-null overload, Piping uses the
            // overload while Mechanical and Electrical use Plugin's current configurations; a null
            // overload makes all three fall back.
            var systemConfigurations = new SystemConfigurations(new Dictionary<Discipline, IAttributeConfigurationExtended>
            {
                {Discipline.Mechanical, IAttributeConfigurationGetter(Discipline.Mechanical) ?? Plugin.GetCurrentMechanicalSystemConfiguration(data)},
                {Discipline.Piping, IAttributeConfigurationGetter(Discipline.Piping) ?? Plugin.GetCurrentPipingSystemConfiguration(data)},
                {Discipline.Electrical, IAttributeConfigurationGetter(Discipline.Electrical) ?? Plugin.GetCurrentElectricalSystemConfiguration(data)}
            });
            var sqlExecuter = new SqlExecuter(ErrorHandling.UI);
            var plannedOccurrencesPersister = new DbItemPersister<Occurrence>(sqlExecuter);
            // ResolveItemIdToObject is a local function declared further down; it can be passed
            // here because local functions are usable anywhere in the method, and it captures
            // plannedItemsManager, which is already assigned.
            var createOccurrenceService = new CreateOccurrenceService(ProjectBase.CurrentInstance, Container.Instance.Get<IOccurrenceSettingsProvider>(), plannedOccurrencesPersister, ResolveItemIdToObject);
            var equipmentListTypeService = new EquipmentListTypeService(sqlExecuter, LegacyItemPropertyMapperFactory.Instance, ProjectBase.CurrentInstance.Cache);
            var equipmentListService = new EquipmentListService(ProjectBase.CurrentInstance.Cache, sqlExecuter);
            var occurrenceRoomService = new OccurrenceRoomService(equipmentListService, plannedOccurrencesPersister);
            var systemService = new SystemService(sqlExecuter, ProjectBase.CurrentInstance);
            var globalParametersSyncer = new RevitSystemSyncer(systemConfigurations);
            var defaultCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
            var configuredSyncerFactory = Container.Instance.Get<MergedOccurrenceConfigurationSelectorFactory>();
            UpdateProgress(Languages.Language.GetLang("LANG_LOADING_AND_ANALYZING_DATA"));

            IMessageBoxService userInterfaceService = Container.Instance.Get<IMessageBoxService>();
            User user = ProjectBase.CurrentInstance.CurrentUser;
            var revitSyncManager = new SyncManagerOccurrence(plannedOccurrencesPersister, user, userInterfaceService, occurrenceConfig);
            ICanGetMergedCondigurationForCategory configGetter = configuredSyncerFactory.Create();
            var linkSyncOccurrenceService = new LinkAndSyncMultiConfigService(configGetter, revitSyncManager, plannedOccurrencesPersister, new CreateSharedParametersService(), userInterfaceService, user);

            // For each group, the Maybe base component becomes a sequence of zero or one element
            // and is unioned with every system's components, so an instance listed both ways in
            // the same group appears once; duplicates across groups are kept.
            var instancesTasSelected = baseEquipment.SelectMany(b => b.ModelledBaseComponent.Take(x => Enumerable.Repeat(x, 1)).Else(() => Enumerable.Empty<IAmInModelComponent>()).Union(b.ModelledSystems.SelectMany(s => s.Components)))
                .Select(x => x.Revit).ToList();
            var revitInstances = instancesTasSelected.Select(x => new RevitInstance(x)).ToList();
            // Attributes that the configured syncers need beyond the defaults, computed from the
            // selected instances and handed to both loaders below.
            var additionalOccurrenceAttributesToLoad = configuredSyncerFactory.AdditionalAttributesToLoad(revitInstances);
            // The Ninject Parameter supplies the constructor argument named
            // additionalOccurrenceAttributes, and its third argument true lets it flow into nested
            // resolutions as well.
            var instancesAndOccurrencesLoader = ContainerCreator.Kernel.Get<ILoadAndMatchInstancesWithRelatedItems>(new Parameter("additionalOccurrenceAttributes", additionalOccurrenceAttributesToLoad, true));
            var plannedOccurrencesManager = new OccurrencesManager(ContainerCreator.Kernel.Get<IPlannedOccurrencesRepository<PlannedOccurrenceContainer>>(new Parameter("additionalOccurrenceAttributes", additionalOccurrenceAttributesToLoad, true)));
            var occurrenceConfigurationSwapper = Container.Instance.Get<IArticleSwapper>();
            var swapArticleScenarioDetectionService = Container.Instance.Get<ISwapArticleScenarioDetectionService>();
            var instancesAndOccurrencesScopeInSystemProvider = Container.Instance.Get<InstancesAndOccurrencesScopeInSystemProvider>();
            UpdateProgress(Languages.Language.GetLang("LANG_PREPARING_FOR_IMPORT"));
            // Component request providers are combined with the system request providers, so one
            // preview covers occurrences, links, GUIDs, room membership and system changes.
            var commandRequestProvider = new ImportComponentRequestProvider()
                .ConsistsOf(new SwapArticleFromRequestProvider(swapArticleScenarioDetectionService), new SwapArticleToRequestProvider(swapArticleScenarioDetectionService), new CreateOccurrenceCommandProvider(), new SetComponentMembershipAsInModelCommandProvider(Container.Instance.Get<FindPreviousSystemMembershipService>()), new LinkOccurrenceCommandProvider(Container.Instance.Get<IModelledInstancesRepository>()), new ImportOccurrenceGuidsCommandProvider(), new SetOccurrenceRoomMembershipAsInModelCommandProvider(true))
                .SupplementedWith(new ImportSystemRequestProvider().ConsistsOf(new CreateSystemCommandProvider(), new DetachComponentFromSystemCommandProvider(), new SetSystemComponentCommandProvider(), new SetSystemClassificationCommandProvider(), new LinkSystemCommandProvider())
                    );
         
            // The id arrives boxed as an Int32, is turned into its decimal string and converted to
            // PlannedArticleId; for example 42 becomes "42", and any boxed type other than Int32
            // throws InvalidCastException at the cast.
            Article ResolveItemIdToObject(Object internalId) => plannedItemsManager.GetById((PlannedArticleId)Convert.ToString((Int32) internalId));
            
            // The query is an identity Select over GetCurrentState, so the state is enumerated
            // only when GetPreview consumes it.
            var equipment = from e in new CurrentStateProvider(instancesAndOccurrencesScopeInSystemProvider, instancesAndOccurrencesLoader, plannedOccurrencesManager, plannedSystemsManager,
                linkedSystemProvider, data, modelledInstancesLoader).GetCurrentState(baseEquipment)
                select e;

            // Item1 holds the requests to run and Item2 the requests that could not be made into
            // commands; both are reported in the ImportResult.
            System.Tuple<IEnumerable<ICommandRequest>, IEnumerable<ICommandRequestFailure>> importPreview =
                new PreviewProvider(commandRequestProvider).GetPreview(equipment);

            // Both lists are materialized once, so the command count, the handling loop and the
            // failure check all see the same items.
            var commands = importPreview.Item1.ToList();
            var failures = importPreview.Item2.ToList();
           
            // Groups the chosen systems by MEP discipline, drops disciplines with no
            // configuration, and keeps each discipline's Revit categories distinct by category id,
            // so a shared parameter is created once per category.
            var systemDisciplines = baseEquipment
                .SelectMany(b => b.ModelledSystems)
                .GroupBy(s => MEPDisciplines.GetSystemType(s.Revit))
                .Where(g => systemConfigurations.SupportedDisciplines.Contains(g.Key))
                .Select(g => new { Configuration = systemConfigurations.GetApplicableTo(g.Key), Categories = g.Select(s => ((Element)s.Revit).Category).DistinctByOrEmpty(c => c.Id.IntegerValue).ToList() })
                .ToList();

            UpdateProgress(Languages.Language.GetLang("LANG_CREATING_EXTRA_PARAMETERS_FOR_SYSTEMS"));
            // All system shared parameters are created in one transaction, before the commands
            // that write system values run.
            RevitTaskExecutor.ExecuteInTransaction(Languages.Language.GetLang("LANG_IMPORTING_SYSTEMS_SYSTEM_PARAMETERS"), () =>
                systemDisciplines.ForEach(x => x.Categories.ForEach(c => x.Configuration.CreateInstanceSharedParameters(c, data.Document))), data);

            UpdateProgress(Languages.Language.GetLang("LANG_CREATING_EXTRA_PARAMETERS_FOR_INSTANCES"));
            // The service receives a callback instead of a transaction, so each body it passes is
            // wrapped in its own transaction named for instance parameters.
            ICanCreateMissingSharedParameters canCreateMissingSharedParameters = configuredSyncerFactory.CreateParamsService(occurrenceConfig, new RevitCommandDataWrapper(data));
            canCreateMissingSharedParameters.CreateParameters(instancesTasSelected, body =>
                RevitTaskExecutor.ExecuteInTransaction(Languages.Language.GetLang("LANG_IMPORTING_SYSTEMS_INSTANCE_PARAMETERS"), body, data));
      
            // The localized format string receives the number of commands about to be applied.
            UpdateProgress(string.Format(Languages.Language.GetLang("LANG_APPLYING_COMMANDS"), commands.Count));

            // Validators are linked through SetSuccessor into one chain of responsibility, in the
            // order written here.
            ICommandValidator commandValidator =
                new SwapArticleToThisOccurrenceValidator().SetSuccessor(
                new SwapArticleFromThisOccurrenceValidator().SetSuccessor(
                    new CreateOccurrenceValidator().SetSuccessor(
                        new LinkOccurrenceValidator().SetSuccessor(
                            new CreateSystemValidator().SetSuccessor(
                                new LinkSystemAsInModelValidator().SetSuccessor(
                                    new ImportOccurrenceGuidsValidator().SetSuccessor(
                                        new DetachComponentFromSystemValidator().SetSuccessor(
                                            new SetSystemComponentToNewSystemValidator().SetSuccessor(
                                                new SetSystemClassificationValidator().SetSuccessor(
                                                    new SetOccurrenceRoomMembershipAsInModelValidator(plannedRoomsManager, plannedOccurrencesManager,
                                                        equipmentListTypeService).SetSuccessor(
                                                            new CreateSystemMembershipNewSystemAndNewOccurrenceValidator().SetSuccessor(new SetSystemClassificationValidator()))))))))))));

            // Executors are linked the same way; swaps and occurrence creation come before
            // linking, system creation and membership, and room membership is last in the chain.
            ICommandExecutor commandExecutor =
               new SwapArticleFromThisOccurrenceExecutor(plannedOccurrencesManager, plannedItemsManager, occurrenceConfigurationSwapper, plannedOccurrencesPersister).SetSuccessor(
                   new SwapArticleToThisOccurrenceExecutor(plannedOccurrencesManager, plannedItemsManager, occurrenceConfigurationSwapper, plannedOccurrencesPersister).SetSuccessor(
                new CreateOccurrenceExecutor(createOccurrenceService, plannedOccurrencesManager).SetSuccessor(
                    new LinkOccurrenceExecutor<INativeInstance>(linkSyncOccurrenceService, plannedOccurrencesManager, modelledInstancesManager).SetSuccessor(
                        new CreateSystemExecutor(systemService, plannedSystemsManager).SetSuccessor(
                            new LinkSystemExecutor(globalParametersSyncer, plannedSystemsManager, modelledSystemsManager, sqlExecuter, ProjectBase.CurrentInstance).SetSuccessor(
                                new DetachComponentFromSystemExecutor(plannedOccurrencesManager, plannedSystemsManager, sqlExecuter).SetSuccessor(
                                    new SetSystemComponentToNewSystemExecutor(systemService).SetSuccessor(
                                        new SetSystemClassificationExecutor(systemService).SetSuccessor(
                                            new CreateSystemMembershipExecutor(plannedOccurrencesManager, plannedSystemsManager, sqlExecuter).SetSuccessor(
                                                new ImportOccurrenceGuidsExecutor(sqlExecuter, plannedOccurrencesManager).SetSuccessor(
                                                    new SetOccurrenceRoomMembershipExecutor(plannedRoomsManager, plannedOccurrencesManager, occurrenceRoomService))))))))))));
            
            // Pairs the executor chain with the validator chain, so every command passes through
            // both.
            ICommandHandlerComposite handler = new CommandHandlerComposite(new CommandHandlerBasic(commandExecutor, commandValidator));

            UpdateProgress(Languages.Language.GetLang("LANG_IMPORTING_TO_GALTENIX"));

            IList<ICompositeCommandResult> results = new List<ICompositeCommandResult>();
            // One execution context is shared by all commands of this import.
            var executionContext = new CommandExecutionContextProvider();

            var outputMethod = new OutputMethod();
            var sqlExceptionHandler = new SqlExceptionHandler(ProjectBase.CurrentInstance.Connection, sqlExecuter);
            var commandExecutionExceptionHandler = new CommandExecutionExceptionHandler(sqlExceptionHandler, outputMethod);

            // ToList forces every command to be handled inside the transaction; a lazy Select
            // would defer the work until after the transaction had ended.
            bool wasSuccessful = commandExecutionExceptionHandler.ExecuteAndHandle(() =>
                RevitTaskExecutor.ExecuteInTransaction(Languages.Language.GetLang("LANG_IMPORTING_SYSTEMS"), () =>
                {
                    results = commands.Select(c => handler.Handle(c, executionContext)).ToList();
                }, data));

            // A handled failure of the command transaction is reported as Nothing, and any partial
            // results are discarded.
            if (!wasSuccessful) return Maybe<ImportResult>.Nothing;
            bool noFailures = !failures.Any();
            bool isSuccessfull = results.All(r => r.IsSuccessful);
            // Example: all results successful and no preview failures gives LANG_END, all
            // successful with some failures gives LANG_DONE_ACTIONS_SKIPPED, and any unsuccessful
            // result gives LANG_COMPLETED_WITH_ERRORS.
            UpdateProgress(isSuccessfull ? noFailures ? Languages.Language.GetLang("LANG_END") : Languages.Language.GetLang("LANG_DONE_ACTIONS_SKIPPED") : Languages.Language.GetLang("LANG_COMPLETED_WITH_ERRORS"));
            return new ImportResult(results, failures);
        }

        /// <summary>
        /// The finally block closes the dialog even when the action throws, so the window is never
        /// left on screen after a failed import.
        /// </summary>
        private void ExecuteShowingProgress(Action executeShowingProgress)
        {
            StartProgress();
            try
            {
                executeShowingProgress();
            }
            finally
            {
                CloseProgress();
            }
        }
        /// <summary>
        /// Blocks the caller until the dialog thread has shown its window, so UpdateProgress cannot
        /// run while backgroundProgressDialog is still null.
        /// </summary>
        private void StartProgress()
        {
            using(var handle = new AutoResetEvent(false))
            {
                // Published before the thread starts, because ShowProgWindow reads the static
                // field to signal back.
                progressWindowWaitHandle = handle;
                var t = new Thread(ShowProgWindow);
                // WPF windows require a single-threaded apartment thread.
                t.SetApartmentState(ApartmentState.STA);
                // A background thread does not keep the process alive if its dispatcher is still
                // running.
                t.IsBackground = true;
                t.Start();
                // Released by the Set queued in ShowProgWindow; the using block then disposes the
                // event, while the static field still refers to it.
                handle.WaitOne();
            }
        }
        /// <summary>
        /// Runs on the new STA thread, which becomes the owner thread of the dialog and its
        /// Dispatcher.
        /// </summary>
        private void ShowProgWindow()
        {
            backgroundProgressDialog = new ProgressDialog(Languages.Language.GetLang("LANG_IMPORTING_TO_GALTENIX")) { WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen };
            backgroundProgressDialog.Show();
            // Sets the dialog's owner from the current process after it is shown.
            OwnerHelper.SetOwnerFromProcess(backgroundProgressDialog);
            // Queued rather than called directly, so the caller is released only once
            // Dispatcher.Run is pumping messages and Invoke calls from other threads can be
            // served; Func<bool> matches the bool returned by Set.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Func<bool>(progressWindowWaitHandle.Set));
            // Blocks this thread processing the dialog's messages; closing the window alone does
            // not end this loop.
            Dispatcher.Run();

        }
        private void CloseProgress()
        {
            // Invoke is synchronous, so the caller waits until the window has closed on its own
            // thread.
            backgroundProgressDialog.Dispatcher.Invoke(() => backgroundProgressDialog.Close(), DispatcherPriority.Background);
        }

        /// <summary>
        /// Public, but valid only between StartProgress and CloseProgress; the caller waits until
        /// the text is set at Background priority.
        /// </summary>
        public void UpdateProgress(string message)
        {
            //updating window is only possible on thread that created it
            backgroundProgressDialog.Dispatcher.Invoke(new Action<string>(m => backgroundProgressDialog.SetProgressText(m)), DispatcherPriority.Background, message);
        }
    }
}
