/*
 * Imports the chosen Revit systems and their components into the project database while a progress
 * dialog runs on its own UI thread. ImportChosenSystems wraps the work in ExecuteShowingProgress,
 * which starts an STA thread with its own dispatcher, blocks until the dialog is shown, and closes
 * it in a finally block. The import resolves managers and services from the containers, turns the
 * current state into a preview of commands and failures, and creates shared parameters in Revit
 * transactions. It then runs every command through a validator chain and an executor chain inside
 * one transaction. UpdateProgress and CloseProgress need the dialog that StartProgress created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure.Data;
using Infrastructure.Framework.Configuration;
using Infrastructure.Integration.Commands;
using Infrastructure.Integration.ExceptionHandling;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Import.Providers;
using Integration.Import.Services;
using Integration.Import.Validators;
using Integration.Revit;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.Components;
using Torvoza.Galtenix.Revit.Configuration;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Language;
using Galtenix.Components;
using Ninject;
using Ninject.Parameters;
using System.Threading;
using System.Windows;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
	public class ImportSystemsAndComponents
	{
		/// <summary>
		/// Created on the background thread, so UpdateProgress and CloseProgress reach it only
		/// through its Dispatcher, as WPF objects may be touched only from their owning thread.
		/// </summary>
		private Torvoza.Galtenix.Revit.Views.ProgressDialog backgroundProgressDialog;
		/// <summary>
		/// Static, so it is shared by every instance; the window thread sets it once the dialog is
		/// shown, and StartProgress blocks on it until then.
		/// </summary>
		internal static EventWaitHandle progressWindowWaitHandle;

		/// <summary>
		/// Each tuple holds an optional component, an optional classification entry and a list of
		/// systems. Returns Nothing when the import transaction reported failure; an exception
		/// thrown during preparation propagates after the dialog has been closed.
		/// </summary>
		public Infrastructure.Syntax.Maybe<ImportResult> ImportChosenSystems(
			IEnumerable<Tuple<Infrastructure.Syntax.Maybe<IAmInModelComponent>, Infrastructure.Syntax.Maybe<Domain.ClassificationEntry>, List<IAmInModelSystem>>> baseEqmnt,
			IRevitCommandData data,
			ExternalCommandData commandData)
		{
			// Assigned inside the lambda, which ExecuteShowingProgress runs synchronously on this
			// thread, so the value is final by the return.
			Infrastructure.Syntax.Maybe<ImportResult> result = 
				Infrastructure.Syntax.Maybe<ImportResult>.Nothing;
			ExecuteShowingProgress(() =>
			{
				result = DoImportChosenSystems(baseEqmnt, data, commandData);
			});
			return result;
		}

		private Infrastructure.Syntax.Maybe<ImportResult> DoImportChosenSystems(IEnumerable<Tuple<Infrastructure.Syntax.Maybe<IAmInModelComponent>, Infrastructure.Syntax.Maybe<Domain.ClassificationEntry>, List<IAmInModelSystem>>> baseEqmnt, IRevitCommandData data, ExternalCommandData commandData)
		{
			UpdateProgress(Language.GetLang("LANG_LOADING_DEPENDENCIES_AND_SETTINGS"));
			// The scenario is started first; the base configuration read from
			// SystemComponentsScenario a few steps later comes after it.
			Scenarios.StartNewSystemComponentsScenario(data, commandData.Application.ActiveUIDocument);
			var linkedSystemsProvider = Configure.Instance.Container.Get<ILinkedSystemsProvider>();
			var instancesManager = new InstancesManager(Configure.Instance.Container.Get<Integration.Components.IModelledInstancesRepository<ModelledInstanceContainer>>());
			var plannedSystemsManager = new PlannedSystemsManager(Configure.Instance.Container.Get<IPlannedSystemsRepository<Integration.Components.Loading.Planned.PlannedSystemContainer>>());
			var plannedRoomsManager = new PlannedRoomsManager(Configure.Instance.Container.Get<IPlannedRoomsRepository<Integration.Components.Loading.Planned.PlannedRoomContainer>>());
			var modelledSystemsManager = new ModelledSystemsManager(Configure.Instance.Container.Get<IModelledSystemsRepository<ModelledSystemContainer>>());
			var plannedItemsManager =
				new PlannedItemsManager(
					Configure.Instance.Container.Get<IPlannedArticlesRepository<Integration.Components.Loading.Planned.PlannedArticleContainer>>());

			var baseConfiguration = SystemComponentsScenario.OccurrenceConfig;
			// Only Mechanical, Piping and Electrical get a configuration; systemDisciplines below
			// keeps only the system groups whose discipline SystemConfigurations reports as
			// supported.
			var systemConfigurations = new SystemConfigurations(
				new Dictionary<Discipline, IAttributeConfigurationPersisted>
				{
					{
						Discipline.Mechanical,
						Plugin.GetCurrentMechanicalSystemConfiguration(data)
					},
					{
						Discipline.Piping,
						Plugin.GetCurrentPipingSystemConfiguration(data)
					},
					{
						Discipline.Electrical,
						Plugin.GetCurrentElectricalSystemConfiguration(data)
					}
				});

			// One SqlExecuter is shared by the occurrence, room and system services and by several
			// executors.
			var sqlExecuter = new SqlExecuter(ErrorHandling.Nothing);

			// The lookup delegate turns a numeric id into a string article id, e.g. 42 becomes
			// "42", and asks the planned items manager for it.
			var createOccurrenceService = new Domain.Services.Occurrences.CreateOccurrenceService(
				sqlExecuter,
				OccurrenceSettingsProvider.Create(ProjectBase.CurrentInstance, sqlExecuter),
				id => plannedItemsManager.GetByID((PlannedArticleId)Convert.ToString((int)id))
				);

			var roomService = new OccurrenceRoomService(sqlExecuter);
			var systemService = new SystemService(sqlExecuter, ProjectBase.CurrentInstance);

			var revitSystemSyncer = new RevitSystemSyncer(systemConfigurations);
			// Ninject fills the constructor parameter named dialogContext with
			// DialogContexts.ImportSystems.
			var selectableAttributeNameProvider =
				Configure.Instance.Container.Get<IOccurrenceCategoryAttributeConfigurationProvider>(
					new ConstructorArgument(
						"dialogContext",
						DialogContexts.ImportSystems));

			var attributeConfigurationGrouper = Configure.Instance.Container.Get<IAttributeConfigurationGrouper>();
			var selectedCategories = Configure.Instance.Container.Get<ICategorySelectionRegistryPersister>();

			var defaultCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
			var articleManager = new RevitExternalInstanceAttributeManager(data, defaultCategories);
			var builder = new OccurrenceAttributeConfigurationBuilder();
			var attributeConfigurationTranslator =
				new OccurrenceAttributeConfigurationTranslator((IItemPropertyMapper)ItemPropertyMapperFactory.Create<Domain.Occurrence>());

			var categoryConfigurationGroupFactory = Configure.Instance.Container.Get<ICategoryConfigurationGroupFactory>();

			var getConfigAttributesToLoad =
				new GetConfigAttributesToLoadImpl(builder, categoryConfigurationGroupFactory, articleManager);

			var mergedConfigurationSelectorFactory = new MergedConfigurationSelectorFactory(
				selectableAttributeNameProvider,
				attributeConfigurationGrouper,
				selectedCategories,
				articleManager,
				builder,
				attributeConfigurationTranslator,
				getConfigAttributesToLoad);
			UpdateProgress(Language.GetLang("LANG_LOADING_AND_ANALYZING_DATA"));
			// The selector ignores its argument, so every occurrence is synced with the base
			// configuration.
			var instanceSyncManager =
				new InstanceSyncManager<IArticleOccurrence>(
					baseConfiguration,
					x => baseConfiguration);

			var getConfiguration = mergedConfigurationSelectorFactory.Create();

			var linkAndSyncMultiService = new LinkAndSyncMultiConfigService(
				getConfiguration,
				instanceSyncManager,
				sqlExecuter);

			// The same attribute list goes to the loader and the planned occurrence repository;
			// the true flag makes Ninject pass the parameter on to nested resolutions too.
			var allProps = mergedConfigurationSelectorFactory.AllAttributesToLoad();
			var occurrenceLoader = ContainerCreator.Kernel
				.Get<Integration.Import.InitialState.ILoadAndMatchInstancesWithRelatedItems>(new Ninject.Parameters.Parameter("additionalOccurrenceAttributes", allProps, true));

			var plannedOccurrenceProvider = ContainerCreator.Kernel.Get<IPlannedOccurrencesRepository<Integration.Components.Loading.Planned.PlannedOccurrenceContainer>>(new Ninject.Parameters.Parameter("additionalOccurrenceAttributes", allProps, true));
			var occurrencesManager = new OccurrencesManager(plannedOccurrenceProvider);

			var sharedObjectProvider = Configure.Instance.Container.Get<InstancesAndOccurrencesScopeInSystemProvider>();

			UpdateProgress(Language.GetLang("LANG_PREPARING_FOR_IMPORT"));

			// Component commands come first and are supplemented by the system commands.
			var requestProviders = new ImportComponentRequestProvider()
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

			var currentState = new CurrentStateProvider(
					sharedObjectProvider,
					occurrenceLoader,
					occurrencesManager,
					plannedSystemsManager,
					linkedSystemsProvider)

				.GetCurrentState(baseEqmnt);

			// Item1 holds the commands to run and Item2 the failures; both are materialised so the
			// count and the checks below do not enumerate again.
			var resultable = new PreviewProvider(requestProviders)
				.GetPreview(currentState);
				
			var commands = resultable.Item1.ToList();
			var failures  = resultable.Item2.ToList();

			// Systems are grouped by discipline, and for each supported group the distinct
			// categories are collected by Id.IntegerValue. Example: two duct systems in one
			// category and one pipe system give two entries, each with one category.
			var systemDisciplines =
				baseEqmnt.SelectMany(b => b.Item3)
					.GroupBy(s => MEPDisciplines.GetSystemType(s.Revit))
					.Where(g => systemConfigurations.SupportedDisciplines.Contains(g.Key))
					.Select(g =>
						new
						{
							Configuration = systemConfigurations.GetApplicableTo(g.Key),
							Categories =
								g.Select(s => s.Revit.Category)
									.Distinct(c => c.Id.IntegerValue)
									.ToList()
						})
					.ToList();

			UpdateProgress(Language.GetLang("LANG_CREATING_EXTRA_PARAMETERS_FOR_SYSTEMS"));

			//System shared parameters
			RevitTaskExecutor.ExecuteInTransaction(
				Language.GetLang("LANG_IMPORTING_SYSTEMS_SYSTEM_PARAMETERS"),
				() =>
				{
					// All shared parameters for every supported discipline and category are
					// created in this single transaction.
					systemDisciplines.ForEach(x =>
					{
						x.Categories.ForEach(c =>
						{
							x.Configuration.CreateInstanceSharedParameters(c, data.Document);
						});
					});
				},
				data);

			UpdateProgress(Language.GetLang("LANG_CREATING_EXTRA_PARAMETERS_FOR_INSTANCES"));
			//Instance shared parameters
			var componentElements = baseEqmnt.SelectMany(b => (b.Item1.Take(x => Enumerable.Repeat(x, 1)).Else(Enumerable.Empty<IAmInModelComponent>())).Union(b.Item3.SelectMany(s => s.Components))).Select(x => x.Revit).ToList();
			var createMissing = mergedConfigurationSelectorFactory.CreateParamsService(baseConfiguration, data);
			// The callback wraps each parameter-creation body it receives in its own transaction.
			createMissing.CreateParameters(componentElements, body =>
				RevitTaskExecutor.ExecuteInTransaction(
					Language.GetLang("LANG_IMPORTING_SYSTEMS_INSTANCE_PARAMETERS"),
					body,
					data));
			// The message is formatted with the number of commands about to run.
			UpdateProgress(string.Format(Language.GetLang("LANG_APPLYING_COMMANDS"), commands.Count));

			// Each validator hands a command it does not handle on to its successor; the handler
			// below pairs this chain with the executor chain.
			var commandValidator = new CreateOccurrenceValidator()
				.SetSuccessor(new LinkOccurrenceValidator()
					.SetSuccessor(new CreateSystemValidator()
						.SetSuccessor(new LinkSystemAsInModelValidator()
							.SetSuccessor(new ImportOccurrenceGuidsValidator()
								.SetSuccessor(new DetachComponentFromSystemValidator()
									.SetSuccessor(new SetSystemComponentToNewSystemValidator()
										.SetSuccessor(new SetSystemClassificationValidator()
											.SetSuccessor(new SetOccurrenceRoomMembershipAsInModelValidator(plannedRoomsManager, occurrencesManager, roomService)
												.SetSuccessor(new CreateSystemMembershipNewSystemAndNewOccurrenceValidator()
													.SetSuccessor(new SetSystemClassificationValidator()))))))))));

			// Each executor receives the managers and services it updates and hands unhandled
			// commands to its successor.
			var executor = new Integration.Import.Executors.CreateOccurrenceExecutor(createOccurrenceService, occurrencesManager)
				.SetSuccessor(new Integration.Import.Executors.LinkOccurrenceExecutor<RevitInstance>(linkAndSyncMultiService, occurrencesManager, instancesManager)
					.SetSuccessor(new Integration.Import.Executors.CreateSystemExecutor(systemService, plannedSystemsManager)
						.SetSuccessor(new Integration.Import.Executors.LinkSystemExecutor(revitSystemSyncer, plannedSystemsManager, modelledSystemsManager, sqlExecuter, ProjectBase.CurrentInstance)
							.SetSuccessor(new Integration.Import.Executors.DetachComponentFromSystemExecutor(occurrencesManager, plannedSystemsManager, sqlExecuter)
								.SetSuccessor(new Integration.Import.Executors.SetSystemComponentToNewSystemExecutor(systemService)
									.SetSuccessor(new Integration.Import.Executors.SetSystemClassificationExecutor(systemService)
										.SetSuccessor(new Integration.Import.Executors.CreateSystemMembershipExecutor(occurrencesManager, plannedSystemsManager, sqlExecuter)
											.SetSuccessor(new Integration.Import.Executors.ImportOccurrenceGuidsExecutor(sqlExecuter, occurrencesManager)
												.SetSuccessor(new Integration.Import.Executors.SetOccurrenceRoomMembershipExecutor(plannedRoomsManager, occurrencesManager, roomService))))))))));
				
			// The basic handler validates and executes each command, and the composite wraps it.
			var commandHandler = new CommandHandlerComposite(new CommandHandlerBasic(executor, commandValidator));

			UpdateProgress(Language.GetLang("LANG_IMPORTING_TO_GALTENIX"));
			var results = new List<ICompositeCommandResult>();
			var executionContext = new CommandExecutionContextProvider();
			var exceptionHandler = new CommandExecutionExceptionHandler(
				new SqlExceptionHandler(ProjectBase.CurrentInstance.Connection),
				new OutputMethod());
			// All commands run in one transaction. results is replaced only after every command
			// has been handled, so if an exception is handled it stays empty, success is false and
			// Nothing is returned.
			var success = exceptionHandler.ExecuteAndHandle(() =>
				RevitTaskExecutor.ExecuteInTransaction(
					Language.GetLang("LANG_IMPORTING_SYSTEMS"),
					() =>
						results = commands.Select(c => commandHandler.Handle(c, executionContext)).ToList(),
					data));

			if (!success)
				return Infrastructure.Syntax.Maybe<ImportResult>.Nothing;

			// All commands succeeding with no preview failures gives the end message; success with
			// preview failures reports skipped actions; any failed command reports errors whatever
			// the failures.
			var failfreeCompletion = !failures.Any();
			var allSuccesfull = results.All(r => r.IsSuccessful);

			UpdateProgress(allSuccesfull
				? failfreeCompletion
					? Language.GetLang("LANG_END")
					: Language.GetLang("LANG_DONE_ACTIONS_SKIPPED")
				: Language.GetLang("LANG_COMPLETED_WITH_ERRORS"));

			return new ImportResult(results, failures);
		}
		

		/// <summary>
		/// The finally block closes the dialog even when the work throws.
		/// </summary>
		private void ExecuteShowingProgress(Action executeShowingProgress)
		{
			StartProgress();
			try
			{
				executeShowingProgress.Invoke();
			}
			finally
			{
				CloseProgress();
			}
		}
		private void StartProgress()
		{
			// The handle is disposed after WaitOne returns, by which point the window thread has
			// already called Set.
			using (progressWindowWaitHandle = new AutoResetEvent(false))
			{
				//Thread that loads new window
				var loadNewProgressWindowThread = new Thread(ShowProgWindow);
				// WPF windows need an STA thread; marking it as background keeps it from holding
				// the process open.
				loadNewProgressWindowThread.SetApartmentState(ApartmentState.STA);
				loadNewProgressWindowThread.IsBackground = true;
				loadNewProgressWindowThread.Start();
				progressWindowWaitHandle.WaitOne();
			}
		}
		/// <summary>
		/// Runs on the new thread. Set is queued through BeginInvoke, so it runs only once
		/// Dispatcher.Run starts pumping, after the shown dialog's queued work; the
		/// Func&lt;bool&gt; cast is there because Set returns bool.
		/// </summary>
		private void ShowProgWindow()
		{
			backgroundProgressDialog = new ProgressDialog(Language.GetLang("LANG_IMPORTING_TO_GALTENIX")) { WindowStartupLocation = WindowStartupLocation.CenterScreen };

			backgroundProgressDialog.Show();
			Frontend.WPF.Dialogs.OwnerHelper.SetOwnerFromProcess(backgroundProgressDialog);
			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke((Func<bool>)progressWindowWaitHandle.Set);
			System.Windows.Threading.Dispatcher.Run();
		}
		/// <summary>
		/// Invoke blocks the calling thread until Close has run on the dialog thread at Background
		/// priority.
		/// </summary>
		private void CloseProgress()
		{
			backgroundProgressDialog.Dispatcher.Invoke(() =>
			{
				backgroundProgressDialog.Close();
			}, System.Windows.Threading.DispatcherPriority.Background);
		}
		/// <summary>
		/// Invoke is synchronous, so the import thread waits until the text is set; Background
		/// priority lets higher-priority work already queued on the dialog thread run first.
		/// </summary>
		public void UpdateProgress(string message)
		{
			backgroundProgressDialog.Dispatcher.Invoke((Action<string>)delegate(string m)
			{
				backgroundProgressDialog.SetProgressText(m);
			}, System.Windows.Threading.DispatcherPriority.Background, message);
		}
	}
}
