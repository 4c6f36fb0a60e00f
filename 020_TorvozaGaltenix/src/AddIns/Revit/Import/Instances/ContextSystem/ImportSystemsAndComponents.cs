/*
 * Imports the chosen modelled systems and their components from the Revit model into the project
 * database while a progress window runs on its own STA thread. ImportChosenSystems runs
 * DoImportChosenSystems inside ExecuteShowingProgress, which opens the window first and closes it
 * in a finally block. The import builds repositories and services, reads the current state of the
 * selection, turns it into a preview of commands plus failures, and creates missing shared
 * parameters. It then runs each command through a chain of validators and executors inside one
 * Revit transaction. UpdateProgress sends text to the window's dispatcher, so StartProgress must
 * have run before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Autodesk.Revit.UI;
using Domain;
using Domain.Services;
using Domain.Services.EquipmentLists;
using Galtenix.Components;
using Frontend.WPF.Dialogs;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Integration.Commands;
using Infrastructure.Integration.ExceptionHandling;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Planned;
using Integration.Concepts;
using Integration.Import.Executors;
using Integration.Import.InitialState;
using Integration.Import.Providers;
using Integration.Import.Services;
using Integration.Import.Validators;
using Ninject;
using Ninject.Parameters;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.ComponentLinking.Services;
using Torvoza.Galtenix.Revit.Components;
using Torvoza.Galtenix.Revit.Configuration;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Services.Domain;
using DI = Frontend.Infrastructure.DI;

namespace AddIns.Revit.Import.Instances.ContextSystem {

	public class ImportSystemsAndComponents {

		/// <summary>
		/// Returns Nothing when command execution threw and the exception was handled; otherwise an
		/// ImportResult with the per-command results and the preview failures. The closure captures
		/// the result because the Action given to ExecuteShowingProgress cannot return a value.
		/// </summary>
		public Maybe<ImportResult> ImportChosenSystems(IEnumerable<ModelledSystemGroupWithBaseComponentWithClassification> baseEqmnt, IRevitCommandData data,
			ExternalCommandData commandData) {
			Maybe<ImportResult> result = Maybe<ImportResult>.Nothing;
			ExecuteShowingProgress(() => {
				result = DoImportChosenSystems(baseEqmnt, data, commandData);
			});
			return result;
		}
		/// <summary>
		/// Runs on the caller's thread while the progress window runs on its own thread, so every
		/// UpdateProgress call here blocks until the window has shown the text.
		/// </summary>
		Maybe<ImportResult> DoImportChosenSystems(IEnumerable<ModelledSystemGroupWithBaseComponentWithClassification> baseEqmnt, IRevitCommandData data,
			ExternalCommandData commandData) {

			UpdateProgress(Language.GetLang("LANG_LOADING_DEPENDENCIES_AND_SETTINGS"));

			Scenarios.StartNewSystemComponentsScenario(data);
			var plannedArticles = DI.Container.Instance.Get<ILinkedSystemsProvider>();
			var modelledSystemsLoader = DI.Container.Instance.Get<IModelledInstancesLoader<ModelledInstanceContainer>>();
			var instancesManager = new InstancesManager(DI.Container.Instance.Get<IModelledInstancesRepository<ModelledInstanceContainer>>());
			var plannedSystemsManager = new PlannedSystemsManager(DI.Container.Instance.Get<IPlannedSystemsRepository<PlannedSystemContainer>>());
			var plannedRoomsManager = new PlannedRoomsManager(DI.Container.Instance.Get<IPlannedRoomsRepository<PlannedRoomContainer>>());
			var modelledSystemsManager = new ModelledSystemsManager(DI.Container.Instance.Get<IModelledSystemsRepository<ModelledSystemContainer>>());
			var plannedItemsManager = new PlannedItemsManager(DI.Container.Instance.Get<IPlannedArticlesRepository<PlannedArticleContainer>>());

			// Turns an internal id into a planned article lookup: an id of 42 is cast to int,
			// becomes the string "42", is converted to a PlannedArticleId and is passed to
			// plannedItemsManager.GetByID.
			ResolveItemIdToObject resolveItemId = objInternalId => plannedItemsManager.GetByID((PlannedArticleId)Convert.ToString((int)objInternalId));

			var occurrenceConfig = SystemComponentsScenario.OccurrenceConfig;
			// One attribute configuration per discipline; systems of any other type are dropped
			// when systemDisciplines is built further down.
			var systemConfigurations = new SystemConfigurations(
				new Dictionary<Discipline, IAttributeConfigurationExtended> {
					{Discipline.Mechanical, Plugin.GetCurrentMechanicalSystemConfiguration(data)},
					{Discipline.Piping, Plugin.GetCurrentPipingSystemConfiguration(data)},
					{Discipline.Electrical, Plugin.GetCurrentElectricalSystemConfiguration(data)}
				});

			// This single executor is shared by every service, persister and executor built below.
			var sqlExecuter = new SqlExecuter(ErrorHandling.WillBeHandled);

			var createOccurrenceService = new CreateOccurrenceService(sqlExecuter, ProjectBase.CurrentInstance, DI.Container.Instance.Get<IOccurrenceSettingsProvider>(),
				resolveItemId);

			var dbOccurrencePersister =
				new DbItemPersister<Occurrence>(sqlExecuter);
			var eqmntListTypeService = new EquipmentListTypeService(sqlExecuter, ProjectBase.CurrentInstance.Cache);
			var eqmntListManager = new EquipmentListService(ProjectBase.CurrentInstance.Cache, sqlExecuter);
			var occurrenceRoomService = new OccurrenceRoomService(eqmntListManager, dbOccurrencePersister);

			var systemService = new SystemService(sqlExecuter, ProjectBase.CurrentInstance);

			var revitSystemSyncer = new RevitSystemSyncer(systemConfigurations);

			var categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);

			var occurrenceConfigResolver = DI.Container.Instance.Get<MergedOccurrenceConfigurationSelectorFactory>();

			UpdateProgress(Language.GetLang("LANG_LOADING_AND_ANALYZING_DATA"));
			var currentUser = ProjectBase.CurrentInstance.CurrentUser;
			var syncManager = new SyncManagerOccurrence(dbOccurrencePersister, currentUser, occurrenceConfig);
			var instancesLinker = new LinkAndSyncMultiConfigService(occurrenceConfigResolver.Create(), syncManager, dbOccurrencePersister, currentUser);
			// For each group, the optional base component is mapped to a one-element sequence, or
			// an empty one, and unioned with the components of all its modelled systems before
			// projecting to the Revit element. A group with base component B and systems holding
			// {B, C} and {D} yields B, C, D, because Union drops duplicates by the components'
			// equality.
			var plannedComponents = baseEqmnt.SelectMany(b => b.ModelledBaseComponent.Take(x => Enumerable.Repeat(x, 1)).Else(() => Enumerable.Empty<IAmInModelComponent>()).Union(b.ModelledSystems.SelectMany(s => s.Components))).Select(x => x.Revit).ToList();
			var instances = plannedComponents.Select(x => new RevitInstance(x)).ToList();
			// These extra occurrence attributes reach both the loader and the repository as the
			// named constructor argument "additionalOccurrenceAttributes"; the true flag lets
			// Ninject pass the parameter on to dependencies it resolves for them.
			var instancesOccurrenceFilter = occurrenceConfigResolver.AdditionalAttributesToLoad(instances);
			var instancesLoaderAndMatcher = ContainerCreator.Kernel.Get<ILoadAndMatchInstancesWithRelatedItems>(new Parameter("additionalOccurrenceAttributes", instancesOccurrenceFilter, true));
			var occurrencesManager = new OccurrencesManager(ContainerCreator.Kernel.Get<IPlannedOccurrencesRepository<PlannedOccurrenceContainer>>(new Parameter("additionalOccurrenceAttributes", instancesOccurrenceFilter, true)));
			var categoryToIdsProvider = DI.Container.Instance.Get<InstancesAndOccurrencesScopeInSystemProvider>();

			UpdateProgress(Language.GetLang("LANG_PREPARING_FOR_IMPORT"));
			// Component commands come from the first set of providers and are supplemented with
			// the system commands from the nested provider.
			var commandProvider = new ImportComponentRequestProvider()
				.ConsistsOf(
					new CreateOccurrenceCommandProvider(),
					new SetComponentMembershipAsInModelCommandProvider(),
					new LinkOccurrenceCommandProvider(),
					new ImportOccurrenceGuidsCommandProvider(),
					new SetOccurrenceRoomMembershipAsInModelCommandProvider(true)
				)
				.SupplementedWith(
					new ImportSystemRequestProvider()
						.ConsistsOf(
							new CreateSystemCommandProvider(),
							new DetachComponentFromSystemCommandProvider(),
							new SetSystemComponentCommandProvider(),
							new SetSystemClassificationCommandProvider(),
							new LinkSystemCommandProvider()
						)
				);
			// The current state of the selected groups is turned into a preview: Item1 holds the
			// commands to run, Item2 the failures, which are not executed but are returned in the
			// result and change the final progress message.
			var currentStateProvider = new CurrentStateProvider(categoryToIdsProvider, instancesLoaderAndMatcher, occurrencesManager, plannedSystemsManager, plannedArticles, data, modelledSystemsLoader);
			var currentState = currentStateProvider.GetCurrentState(baseEqmnt);
			var previewProvider = new PreviewProvider(commandProvider);
			var preview = previewProvider.GetPreview(currentState);
			var commands = preview.Item1.ToList();
			var failures = preview.Item2.ToList();

			// Groups the selected systems by system type, keeps the supported disciplines and
			// collects each group's distinct Revit categories by integer id. Three duct systems in
			// two categories give one entry with two categories, so each category receives its
			// shared parameters once.
			var systemDisciplines = baseEqmnt
				.SelectMany(b => b.ModelledSystems)
				.GroupBy(s => s.Revit.GetSystemType())
				.Where(g => systemConfigurations.SupportedDisciplines.Contains(g.Key))
				.Select(g => new {Configuration = systemConfigurations.GetApplicableTo(g.Key), Categories = g.Select(s => s.Revit.Category).DistinctByOrEmpty(c => c.Id.IntegerValue).ToList()}).ToList();
			UpdateProgress(Language.GetLang("LANG_CREATING_EXTRA_PARAMETERS_FOR_SYSTEMS"));
			// System parameters are created in their own transaction, before the transaction that
			// runs the commands.
			RevitTaskExecutor.ExecuteInTransaction(Language.GetLang("LANG_IMPORTING_SYSTEMS_SYSTEM_PARAMETERS"), () => {
				systemDisciplines.ForEach(x => {
					x.Categories.ForEach(c =>
						x.Configuration.CreateInstanceSharedParameters(c, data.Document));
				});
			}, data);
			UpdateProgress(Language.GetLang("LANG_CREATING_EXTRA_PARAMETERS_FOR_INSTANCES"));
			var createMissingParametersService = occurrenceConfigResolver.CreateParamsService(occurrenceConfig, data);
			// The service receives a callback that wraps a body in a transaction, so it decides
			// which work runs inside one.
			createMissingParametersService.CreateParameters(plannedComponents, body => RevitTaskExecutor.ExecuteInTransaction(Language.GetLang("LANG_IMPORTING_SYSTEMS_INSTANCE_PARAMETERS"), body, data));
			UpdateProgress(string.Format(Language.GetLang("LANG_APPLYING_COMMANDS"), commands.Count));
			// Validators are linked through SetSuccessor into a single chain that the handler
			// below pairs with the executor chain.
			var validator = new CreateOccurrenceValidator().SetSuccessor(
				new LinkOccurrenceValidator().SetSuccessor(
					new CreateSystemValidator().SetSuccessor(
						new LinkSystemAsInModelValidator().SetSuccessor(
							new ImportOccurrenceGuidsValidator().SetSuccessor(
								new DetachComponentFromSystemValidator().SetSuccessor(
									new SetSystemComponentToNewSystemValidator().SetSuccessor(
										new SetSystemClassificationValidator().SetSuccessor(
											new SetOccurrenceRoomMembershipAsInModelValidator(plannedRoomsManager, occurrencesManager, eqmntListTypeService).SetSuccessor(
												new CreateSystemMembershipNewSystemAndNewOccurrenceValidator().SetSuccessor(
													new SetSystemClassificationValidator()
												)
											)
										)
									)
								)
							)
						)
					)
				)
			);
			// The executors form a second chain in the same way; several share occurrencesManager,
			// plannedSystemsManager and sqlExecuter, so they work on the same managers and
			// database executor.
			var commandExecutor = new CreateOccurrenceExecutor(createOccurrenceService, occurrencesManager).SetSuccessor(
				new LinkOccurrenceExecutor<RevitInstance>(instancesLinker, occurrencesManager, instancesManager).SetSuccessor(
					new CreateSystemExecutor(systemService, plannedSystemsManager).SetSuccessor(
						new LinkSystemExecutor(revitSystemSyncer, plannedSystemsManager, modelledSystemsManager, sqlExecuter, ProjectBase.CurrentInstance).SetSuccessor(
							new DetachComponentFromSystemExecutor(occurrencesManager, plannedSystemsManager, sqlExecuter).SetSuccessor(
								new SetSystemComponentToNewSystemExecutor(systemService).SetSuccessor(
									new SetSystemClassificationExecutor(systemService).SetSuccessor(
										new CreateSystemMembershipExecutor(occurrencesManager, plannedSystemsManager, sqlExecuter).SetSuccessor(
											new ImportOccurrenceGuidsExecutor(sqlExecuter, occurrencesManager).SetSuccessor(
												new SetOccurrenceRoomMembershipExecutor(plannedRoomsManager, occurrencesManager, occurrenceRoomService)
											)
										)
									)
								)
							)
						)
					)
				)
			);
			// The basic handler pairs the executor chain with the validator chain and is wrapped
			// in a composite handler.
			var handler = new CommandHandlerComposite(new CommandHandlerBasic(commandExecutor, validator));
			UpdateProgress(Language.GetLang("LANG_IMPORTING_TO_GALTENIX"));

			// Stays empty if the transaction body never runs, in which case the All check below
			// yields true.
			IList<ICompositeCommandResult> results = new List<ICompositeCommandResult>();
			var executionContext = new CommandExecutionContextProvider();
			OutputMethod exceptionHandler = new OutputMethod();
			SqlExceptionHandler sqlExceptionHandler = new SqlExceptionHandler(ProjectBase.CurrentInstance.Connection);
			CommandExecutionExceptionHandler commandExceptionHandler = new CommandExecutionExceptionHandler(sqlExceptionHandler, exceptionHandler);
			// ExecuteAndHandle reports false when an exception was caught and passed to the SQL
			// and output handlers. ToList forces the lazy Select while the transaction is open, so
			// every command is handled inside it.
			bool succesfulExecution = commandExceptionHandler.ExecuteAndHandle(() => {
				RevitTaskExecutor.ExecuteInTransaction(Language.GetLang("LANG_IMPORTING_SYSTEMS"),
					() => results = commands.Select(c => handler.Handle(c, executionContext)).ToList(), data);
			});
			if (!succesfulExecution) {
				return Maybe<ImportResult>.Nothing;
			}

			bool isAnyFailureFound = failures.Any();
			bool areAllCommandSucessful = results.All(r => r.IsSuccessful);

			// All commands succeeded with no failures gives the end message, all succeeded with
			// some failures gives the skipped message, and any failed command gives the
			// completed-with-errors message.
			UpdateProgress(areAllCommandSucessful ? (isAnyFailureFound ? Language.GetLang("LANG_DONE_ACTIONS_SKIPPED") : Language.GetLang("LANG_END")) : Language.GetLang("LANG_COMPLETED_WITH_ERRORS"));
			return new ImportResult(results, failures);
		}

		#region Show progress per process

		// Manages the progress window
		internal static EventWaitHandle progressWindowWaitHandle;

		/// <summary>
		/// Created on the progress thread, so it is only touched through its own Dispatcher.
		/// </summary>
		private ProgressDialog backgroundProgressDialog;

		/// <summary>
		/// The finally block closes the window even when the work throws.
		/// </summary>
		void ExecuteShowingProgress(Action executeShowingProgress) {
			StartProgress();
			try {
				executeShowingProgress();
			}
			finally {
				CloseProgress();
			}
		}

		void StartProgress() {
			// The caller blocks on the handle until the progress thread signals that the dialog
			// exists; the handle is disposed only after WaitOne returns, so Set has already been
			// called by then.
			using(progressWindowWaitHandle = new AutoResetEvent(false)) {
				// A background thread does not keep the process alive, and WPF windows need an STA
				// thread.
				Thread thread = new Thread(ShowProgWindow) {
					IsBackground = true
				};
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				progressWindowWaitHandle.WaitOne();
			}
		}

		void ShowProgWindow() {
			backgroundProgressDialog = new ProgressDialog(Language.GetLang("LANG_IMPORTING_TO_GALTENIX")) {
				WindowStartupLocation = WindowStartupLocation.CenterScreen
			};
			backgroundProgressDialog.Show();
			OwnerHelper.SetOwnerFromProcess(backgroundProgressDialog);
			// Set is queued on this thread's dispatcher, so it runs only once Dispatcher.Run
			// starts pumping, after the window has been shown; Func<bool> matches the return type
			// of EventWaitHandle.Set.
			Dispatcher.CurrentDispatcher.BeginInvoke(new Func<bool>(progressWindowWaitHandle.Set), System.Array.Empty<object>());
			// Blocks this thread and pumps the messages that keep the dialog responsive and run
			// the Invoke calls from the import thread.
			Dispatcher.Run();
		}

		void CloseProgress() {
			// Invoke is synchronous, so the caller waits until the close has been processed on the
			// window's thread.
			backgroundProgressDialog.Dispatcher.Invoke(
				new Action(() => {
					backgroundProgressDialog.Close();
				}),
				DispatcherPriority.Background);
		}

		public void UpdateProgress(string message) {
			// The message is passed as an Invoke argument and set on the window's thread; the
			// caller waits until it has been applied.
			backgroundProgressDialog.Dispatcher.Invoke((Action<string>)(m => {
				backgroundProgressDialog.SetProgressText(m);
			}), DispatcherPriority.Background, message);
		}
		#endregion
	}
}
