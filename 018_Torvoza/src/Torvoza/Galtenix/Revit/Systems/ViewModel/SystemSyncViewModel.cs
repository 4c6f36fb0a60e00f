/*
 * Matches the MEP systems in the open Revit model with System records in the database, and shows
 * them as three lists: database-only, model-only and linked. The selected system category
 * (mechanical, electrical or piping) decides which Revit element class is collected and how each
 * element is wrapped. Assigning SelectedAttributeConfiguration rebuilds the shared sync manager
 * and refreshes all three lists, so that setter drives every reload. Commands link one pair,
 * unlink, create database records for model systems, or push data into linked systems, each inside
 * a Revit transaction, and they move items between the lists only after the work succeeds.
 * Selection and collection events re-raise CanExecute so the buttons follow the lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AddIns.Revit.Import;
using AddIns.Revit.Import.Instances;
using AddIns.Revit.Import.Instances.ContextSystem;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Concepts;
using Ninject;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.Galtenix.Revit.Systems.View;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using SYVARO.Views.Classification;
using Domain;
using Electrical = Autodesk.Revit.DB.Electrical;
using MechanicalSystem = Autodesk.Revit.DB.Mechanical.MechanicalSystem;
using PipingSystem = Autodesk.Revit.DB.Plumbing.PipingSystem;
using RevitSystem = Torvoza.Galtenix.Revit.Classes.RevitSystem;

namespace Torvoza.Galtenix.Revit.Systems.ViewModel
{
	using System = Domain.System;

	/// <summary>
	/// The view model has to be wired in a set order. The constructor builds the three list view
	/// models first, and OnInit then sets the configuration, which runs the first refresh. Any path
	/// that refreshes before the lists exist would pass null lists to RefreshList.
	/// </summary>
	public class SystemSyncViewModel : ViewModelBase<SystemSyncWindow>
	{
		#region Redefined

		/// <summary>
		/// Raised after each category refresh, because every category built in SystemCategories
		/// gets OnItemsLoaded as its callback.
		/// </summary>
		public event Action ItemsLoaded;

		protected virtual void OnItemsLoaded()
		{
			// The delegate is copied into a local first, so a subscriber removed between the null
			// check and the call cannot cause a null invocation.
			Action handler = ItemsLoaded;
			if (handler != null) handler();
		}
		#endregion

		#region Nested types

		/// <summary>
		/// The per-discipline contract. The view model only talks to categories through this
		/// interface, so a new discipline needs a new implementation plus an entry in
		/// SystemCategories.
		/// </summary>
		public interface ISystemCategory
		{
			string CategoryName { get; }
			ShowConfigOptions ConfigurationType { get; }
			Discipline Discipline { get; }
			IAttributeConfigurationPersisted GetCurrentConfiguration(IRevitCommandData data);

			void RefreshList(IRevitCommandData data, RevitSystemSyncManager syncManager,
				GaltenixItemsListViewModel dbItemsList,
				ModelItemsListViewModel modelItemsList, LinkedItemsListViewModel linkedItemsList);
		}

		/// <summary>
		/// Template for a category. RefreshList holds the shared matching logic, and subclasses
		/// supply model collection and wrapping. The MEPSystem constraint lets RevitSystem wrap
		/// each element. The casts back to TSystem hold because every model element came from this
		/// category's own GetSystemsFromModel.
		/// </summary>
		public abstract class SystemCategory<TSystem> : ISystemCategory where TSystem : MEPSystem
		{
			public abstract string CategoryName { get; }
			public abstract ShowConfigOptions ConfigurationType { get; }
			public abstract Discipline Discipline { get; }
			/// <summary>
			/// In this file every category receives the view model's GetSystemsFromDb. So the
			/// database side does not depend on the discipline, only on the attributes loaded for
			/// the current configuration.
			/// </summary>
			private readonly Func<IEnumerable<System>> getSystemsFromDbMethod;

			protected SystemCategory(Func<IEnumerable<System>> getSystemsMethod)
			{
				this.getSystemsFromDbMethod = getSystemsMethod;
			}

			public abstract IAttributeConfigurationPersisted GetCurrentConfiguration(IRevitCommandData data);
			protected abstract IEnumerable<TSystem> GetSystemsFromModel(IRevitCommandData data);
			protected abstract ISystemContainer WrapUnlinkedSystem(IRevitCommandData data, TSystem unlinkedSystem);
			protected abstract LinkedSystemViewModel WrapLinkedSystem(IRevitCommandData data, System systemInDb, TSystem systemInModel);

			private Action onItemsLoaded;

			/// <summary>
			/// The getter replaces a missing callback with a no-op, so RefreshList can call it
			/// without a null check. Setting null just brings the no-op back.
			/// </summary>
			public Action OnItemsLoaded
			{
				get { return onItemsLoaded ?? (onItemsLoaded = () => { }); }
				set { onItemsLoaded = value; }
			}

			public void RefreshList(IRevitCommandData data, RevitSystemSyncManager syncManager,
										GaltenixItemsListViewModel dbItemsList,
										ModelItemsListViewModel modelItemsList, LinkedItemsListViewModel linkedItemsList)
			{
				// Materialized so the matcher works on one fixed set of database items. Each item
				// is wrapped with a fresh SqlExecuter and the current project.
				var systemsFromDb = this.getSystemsFromDbMethod().Select(s => new SystemSyncItem(s, new SqlExecuter(), ProjectBase.CurrentInstance)).ToList();
				var systemsFromModel = this.GetSystemsFromModel(data).Select(system => new RevitSystem(system));

				// SyncMatch splits both sides into database-only, model-only and linked groups,
				// using the manager built for the current attribute configuration.
				var syncResult = syncManager.SyncMatch(systemsFromDb, systemsFromModel);

				// Each list gets a new collection rather than having the old one cleared, so all
				// earlier items and selections are replaced.
				dbItemsList.ListItems = new ObservableCollection<System>(syncResult.AllOnlyGaltenix.Select(dbItem => dbItem.Item));
				modelItemsList.ListItems = new ObservableCollection<ISystemContainer>(syncResult.AllOnlyExternalApplication.Select(modelItem => this.WrapUnlinkedSystem(data, (TSystem)modelItem.RevitElement)));
				linkedItemsList.ListItems = new ObservableCollection<LinkedSystemViewModel>(syncResult.Linked.Select(linkedItem => WrapLinkedSystem(data, linkedItem.GaltenixItem.Item, (TSystem)linkedItem.ExternalElement.RevitElement)));

				// Fired only after all three lists are assigned, so handlers see a consistent
				// state.
				this.OnItemsLoaded();
			}
		}

		/// <summary>
		/// Collects MechanicalSystem elements from the document and resolves each element's
		/// MechanicalSystemType through its type id.
		/// </summary>
		private class MechanicalSystemCategory : SystemCategory<MechanicalSystem>
		{
			public MechanicalSystemCategory(Func<IEnumerable<System>> getSystemsMethod)
				: base(getSystemsMethod)
			{ }

			public override string CategoryName
			{
				get { return Language.Language.GetLang("LANG_MECHANICAL_SYSTEMS"); }
			}

			public override ShowConfigOptions ConfigurationType
			{
				get { return ShowConfigOptions.ShowMechanicalSystemConfigs; }
			}

			public override Discipline Discipline
			{
				get { return Discipline.Mechanical; }
			}

			public override IAttributeConfigurationPersisted GetCurrentConfiguration(IRevitCommandData data)
			{
				return Plugin.GetCurrentMechanicalSystemConfiguration(data);
			}

			protected override IEnumerable<MechanicalSystem> GetSystemsFromModel(IRevitCommandData data)
			{
				// OfClass filters in Revit, and OfType then gives the typed sequence the base
				// class needs.
				var systems = new FilteredElementCollector(data.Document).OfClass(typeof(MechanicalSystem));
				return systems.OfType<MechanicalSystem>();
			}

			protected override ISystemContainer WrapUnlinkedSystem(IRevitCommandData data, MechanicalSystem unlinkedSystem)
			{
				// `as` yields null when the type element is not a MechanicalSystemType, and that
				// null is handed to the container.
				var systemType = data.Document.GetElement(unlinkedSystem.GetTypeId()) as MechanicalSystemType;
				return new MechanicalPipingSystemContainer<MechanicalSystem, MechanicalSystemType>(unlinkedSystem, systemType);
			}

			protected override LinkedSystemViewModel WrapLinkedSystem(IRevitCommandData data, System systemInDb, MechanicalSystem systemInModel)
			{
				var systemType = data.Document.GetElement(systemInModel.GetTypeId()) as MechanicalSystemType;
				return new LinkedMechanicalPipingSystemViewModel<MechanicalSystem, MechanicalSystemType>(systemInDb, systemInModel, systemType);
			}
		}

		/// <summary>
		/// Same pattern as the mechanical category, but for PipingSystem elements and
		/// PipingSystemType.
		/// </summary>
		private class PipingSystemCategory : SystemCategory<PipingSystem>
		{
			public PipingSystemCategory(Func<IEnumerable<System>> getSystemsMethod)
				: base(getSystemsMethod)
			{ }

			public override string CategoryName
			{
				get { return Language.Language.GetLang("LANG_PIPING_SYSTEMS"); }
			}
			public override ShowConfigOptions ConfigurationType
			{
				get { return ShowConfigOptions.ShowPipingSystemConfigs; }
			}
			public override Discipline Discipline
			{
				get { return Discipline.Plumbing; }
			}

			public override IAttributeConfigurationPersisted GetCurrentConfiguration(IRevitCommandData data)
			{
				return Plugin.GetCurrentPipingSystemConfiguration(data);
			}

			protected override IEnumerable<PipingSystem> GetSystemsFromModel(IRevitCommandData data)
			{
				var systems = new FilteredElementCollector(data.Document).OfClass(typeof(PipingSystem));
				return systems.OfType<PipingSystem>();
			}

			protected override ISystemContainer WrapUnlinkedSystem(IRevitCommandData data, PipingSystem unlinkedSystem)
			{
				var systemType = data.Document.GetElement(unlinkedSystem.GetTypeId()) as PipingSystemType;
				return new MechanicalPipingSystemContainer<PipingSystem, PipingSystemType>(unlinkedSystem, systemType);
			}

			protected override LinkedSystemViewModel WrapLinkedSystem(IRevitCommandData data, System systemInDb, PipingSystem systemInModel)
			{
				var systemType = data.Document.GetElement(systemInModel.GetTypeId()) as PipingSystemType;
				return new LinkedMechanicalPipingSystemViewModel<PipingSystem, PipingSystemType>(systemInDb, systemInModel, systemType);
			}
		}

		/// <summary>
		/// Electrical systems are wrapped without any system type lookup, unlike the other two
		/// categories.
		/// </summary>
		private class ElectricalSystemCategory : SystemCategory<Electrical.ElectricalSystem>
		{
			public ElectricalSystemCategory(Func<IEnumerable<System>> getSystemsMethod)
				: base(getSystemsMethod)
			{ }

			public override string CategoryName
			{
				get { return Language.Language.GetLang("LANG_ELECTRICAL_SYSTEMS"); }
			}

			public override ShowConfigOptions ConfigurationType
			{
				get { return ShowConfigOptions.ShowElectricalSystemConfigs; }
			}
			public override Discipline Discipline
			{
				get { return Discipline.Electrical; }
			}

			public override IAttributeConfigurationPersisted GetCurrentConfiguration(IRevitCommandData data)
			{
				return Plugin.GetCurrentElectricalSystemConfiguration(data);
			}

			protected override IEnumerable<Electrical.ElectricalSystem> GetSystemsFromModel(IRevitCommandData data)
			{
				var systems = new FilteredElementCollector(data.Document).OfClass(typeof(Electrical.ElectricalSystem));
				return systems.OfType<Electrical.ElectricalSystem>();
			}

			protected override ISystemContainer WrapUnlinkedSystem(IRevitCommandData data, Electrical.ElectricalSystem unlinkedSystem)
			{
				return new ElectricalSystemContainer(unlinkedSystem);
			}

			protected override LinkedSystemViewModel WrapLinkedSystem(IRevitCommandData data, System systemInDb, Electrical.ElectricalSystem systemInModel)
			{
				return new LinkedElectricalSystemViewModel(systemInDb, systemInModel);
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Wraps the Revit command context. It supplies the document for collectors and shared
		/// parameters, and it is passed to every transaction.
		/// </summary>
		private readonly IRevitCommandData data;
		/// <summary>
		/// Only used when component import is handed the raw external command data.
		/// </summary>
		private readonly ExternalCommandData commandData;
		/// <summary>
		/// Rebuilt every time SelectedAttributeConfiguration is set, and null until the first
		/// assignment during OnInit.
		/// </summary>
		private RevitSystemSyncManager syncManager;
		private RevitDelegateCommand linkItemsCommand;
		private IAttributeConfigurationPersisted selectedAttributeConfiguration;
		private RevitDelegateCommand unlinkItemsCommand;
		private IList<ISystemCategory> systemCategories;
		private ISystemCategory selectedSystemCategory;
		private RevitDelegateCommand selectConfigurationCommand;
		private RevitDelegateCommand createInGaltenixCommand;
		private RevitDelegateCommand syncSelectedCommand;
		private RevitDelegateCommand syncAllCommand;
		private RevitDelegateCommand closeCommand;

		#endregion

		#region Properties

		#region Commands

		/// <summary>
		/// Created lazily on first access. The selection handlers touch it too, so it exists before
		/// any button binding needs it.
		/// </summary>
		public RevitDelegateCommand CreateInGaltenixCommand
		{
			get
			{
				return createInGaltenixCommand ?? (createInGaltenixCommand =
					new RevitDelegateCommand(o => this.CreateInGaltenixCmdExecute(), o => this.CreateInGaltenixCmdCanExecute));
			}
		}

		private bool CreateInGaltenixCmdCanExecute
		{
			get
			{
				// Enabled as soon as at least one model-only item is selected, since each selected
				// item gets its own new record.
				return ModelItemsList.Selection.Any();
			}
		}

		/// <summary>
		/// Built in continuation style. The classification choice, if any, wraps the creation step,
		/// and creation wraps the import suggestion or the error dialog.
		/// </summary>
		private void CreateInGaltenixCmdExecute()
		{
			// Only classification types that are system, number-giving and item classifications at
			// once count here. SystemAttributesToLoad uses the same three flags.
			List<ClassificationType> classificationTypes =
				ProjectBase.CurrentInstance.Cache.Items<ClassificationType>()
					.Where(x => x.IsSystemClassification && x.IsNumberGiving && x.IsItemClassification).ToList();

			// Takes a callback that expects a factory for blank systems. Each branch decides how
			// that factory is produced.
			Action<Action<Func<Result<Domain.System>>>> selectClassificationType;

			if (classificationTypes.Any())
			{
				// With qualifying types, creation runs only from the dialog's selection event,
				// with the picked entry bound into CreateBlankSystem.
				selectClassificationType =
					createAndLinkSystems => ChooseFromClassification(classificationTypes, classification =>
						createAndLinkSystems(() => this.CreateBlankSystem(classification)));
			}
			else
			{
				// With no qualifying type, systems are created with no classification at all.
				selectClassificationType = createAndLinkSystems => createAndLinkSystems(this.CreateBlankSystem);
			}

			// On success, the import question runs under exception handling. On failure, the
			// collected error text is shown under the creation-failed title.
			selectClassificationType(createBlankSystem =>
				this.CreateAndLinkSystems(createBlankSystem).OnSuccess(x =>
					CommandErrorHandling.ExecuteAndHandleException(() => this.SuggestImportingSystemComponents(x))).
					OnFailure(errorDescription => TaskDialog.Show(Language.Language.GetLang("LANG_CREATING_SYSTEM_FAILED"), errorDescription)));
		}

		/// <summary>
		/// The handler is attached before the modal dialog opens, so a selection made while the
		/// dialog is up reaches the callback.
		/// </summary>
		private static void ChooseFromClassification(IEnumerable<ClassificationType> classificationTypes,
			Action<ClassificationEntry> onClassificationEntrySelected)
		{
			var vm = new SelectClassificationEntryDialog(new SelectClassificationEntryView(), classificationTypes);

			vm.ClassificationEntrySelected += onClassificationEntrySelected;

			DialogHelper.ShowDialog(vm.View, vm, modal: true);
		}

		/// <summary>
		/// All selected model items are linked in one transaction. The first failed creation or
		/// link rolls the transaction back and stops the loop. The result is either the created and
		/// linked pairs or the error text.
		/// </summary>
		private Either<IEnumerable<Tuple<System, ISystemContainer>>, string> CreateAndLinkSystems(Func<Result<System>> createBlankSystem)
		{
			var linkedSystems = new List<Tuple<System, ISystemContainer>>();
			string errorDescription = string.Empty;

			// The job title names the system for a single selection and shows the count otherwise.
			// For example, three selected items use the integer variant with 3.
			var jobTitle = string.Format(Language.Language.GetLang("LANG_CREATING_IN_GALTENIX"), ModelItemsList.Selection.Count() == 1
				? string.Format(Language.Language.GetLang("LANG_SYSTEM_STRING_VARIABLE"), ModelItemsList.Selection.First().System.Name)
				: string.Format(Language.Language.GetLang("LANG_SYSTEM_INTEGER_VARIABLE"), ModelItemsList.Selection.Count()));

			bool trasactionResult = RevitTaskExecutor.ExecuteInTransaction(jobTitle, transaction =>
			{
				// Shared instance parameters are created once per distinct Revit category before
				// any linking, because LinkSystem writes key data into those model parameters.
				ModelItemsList.Selection.Select(listItem => listItem.System.Category)
					.Distinct()
					.ForEach(category =>
						SelectedAttributeConfiguration.CreateInstanceSharedParameters(category, this.data.Document));

				foreach (var modelItem in ModelItemsList.Selection)
				{
					var createBlankSystemResult = createBlankSystem();
					// A failed save stores the Result's error text for the Either error and leaves
					// the lists unchanged.
					if (!createBlankSystemResult.HasValue)
					{
						transaction.RollBack();
						errorDescription = createBlankSystemResult.Exception;
						return;
					}
					var galtenixItem = createBlankSystemResult.Value;
					// A failed link shows its own dialog here, naming the model system, instead of
					// filling errorDescription.
					if (!this.LinkSystem(modelItem.System, galtenixItem, newIndPrisatra: true))
					{
						transaction.RollBack();
						TaskDialog.Show(Language.Language.GetLang("LANG_CREATING_SYSTEM_FAILED"), string.Format(Language.Language.GetLang("LANG_UNABLE_TO_CREATE_A_NEW_SYSTEM_IN_GALTENIX"), modelItem.System.Name));
						return;
					}

					linkedSystems.Add(new Tuple<System, ISystemContainer>(galtenixItem, modelItem));
				}

				// The lists are moved only after the whole loop succeeds. An early return
				// therefore never leaves items half-moved.
				linkedSystems.ForEach(tuple =>
				{
					ModelItemsList.Remove(tuple.Item2);
					LinkedItemsList.Add(tuple.Item2.AsLinkedTo(tuple.Item1));
				});
			}, this.data);

			// The boolean from the transaction helper chooses between returning the linked pairs
			// and returning the error text.
			return trasactionResult
				? Either.Value<IEnumerable<Tuple<System, ISystemContainer>>, string>(linkedSystems)
				: Either.Error<IEnumerable<Tuple<System, ISystemContainer>>, string>(errorDescription);
		}

		/// <summary>
		/// Saves a System holding only the current project id. After saving, it reloads the
		/// attributes the current configuration needs, so the linked row can show them.
		/// </summary>
		private Result<System> CreateBlankSystem()
		{
			var system = new System
				{
					ProjectId = ProjectBase.CurrentInstance.Id
				};

			var persister = new DbItemPersister<System>();

			if (!persister.Save(system))
			{
				return Result<System>.Error(Language.Language.GetLang("LANG_UNABLE_TO_CREATE_A_NEW_SYSTEM"));
			}

			this.ReloadSystemAttributes(system);

			return Result<System>.OK(system);
		}

		/// <summary>
		/// Same as the blank variant, except the chosen classification entry is set first. It goes
		/// through the extra related property keyed by the entry's classification type id, so it is
		/// saved with the record.
		/// </summary>
		private Result<System> CreateBlankSystem(ClassificationEntry selectedClassification)
		{
			var system = new System
			{
				ProjectId = ProjectBase.CurrentInstance.Id
			};
			var propertyMapper = ItemPropertyMapperFactory.Create<System>();
			var systemCategoryDef = propertyMapper.GetExtraRelatedPropertyDefinition<ClassificationEntry>(selectedClassification.ClassificationType.Id);
			system.SetValue(systemCategoryDef, selectedClassification);

			var persister = new DbItemPersister<System>();

			if (!persister.Save(system))
			{
				return Result<System>.Error(string.Format(Language.Language.GetLang("LANG_UNABLE_TO_CREATE_A_NEW_SYSTEM_UNDER_THE_CLASSIFICATION"), selectedClassification.CodeAndName));
			}

			this.ReloadSystemAttributes(system);

			return Result<System>.OK(system);
		}

		/// <summary>
		/// Asks whether to import the model components of the newly linked systems. On yes, it
		/// imports them, reloads each database system and refreshes its linked rows. It returns
		/// true on both answers.
		/// </summary>
		private bool SuggestImportingSystemComponents(IEnumerable<Tuple<System, ISystemContainer>> linkedSystems)
		{
			linkedSystems = linkedSystems.EnumeratedAndVerified("linkedSystems");

			// The message uses the plural phrase when more than one system was linked, and the
			// singular one otherwise.
			TaskDialogResult result = TaskDialog.Show("Import Components",
				string.Format(Language.Language.GetLang("LANG_DO_YOU_WANT_TO_IMPORT_COMPONENTS_THAT_BELONG_TO"),
				linkedSystems.Count() > 1 ? Language.Language.GetLang("LANG_THESE_SYSTEMS_LOW_CASE") : Language.Language.GetLang("LANG_THIS_SYSTEM_LOW_CASE")), TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No);

			if (result == TaskDialogResult.Yes)
			{
				var importResult = this.ImportSystemComponents(linkedSystems.Select(x => x.Item2.System));

				linkedSystems.ForEach(linkedSystem =>
				{
					this.ReloadSystemAttributes(linkedSystem.Item1);
					// Rows are found by database Id because the list holds view models, not the
					// System instances themselves.
					this.LinkedItemsList.ListItems.Where(x => x.GaltenixItem.Id == linkedSystem.Item1.Id).ForEach(x => x.Refresh());

				});

				// The result dialog appears only when the import produced a value.
				if (importResult.HasValue)
				{
					var resultPresenter = new ImportResultPresenter();

					resultPresenter.ShowImportResult("Importing systems and components", importResult.Value.Results, importResult.Value.Failures);
				}
			}

			return true;
		}

		/// <summary>
		/// Builds an import scope from the given Revit systems with no standalone family instances.
		/// It then reshapes each entry into the triple ImportChosenSystems expects, using
		/// Maybe.Nothing for the classification.
		/// </summary>
		private Maybe<ImportResult> ImportSystemComponents(IEnumerable<MEPSystem> selectedSystems)
		{
			// Copied to a list so the loader's delegate returns the same fixed set each time it is
			// called.
			var localSelectedSystems = selectedSystems.ToList();
			var scopeLoader = new ModelledScopeLoader(() => Enumerable.Empty<FamilyInstance>(), () => localSelectedSystems);
			var modelledScope = scopeLoader.GetCurrentSelection()
											.Select(x =>
												Tuple.Create(x.Item1.Take(component => component.Item1),
												Maybe<ClassificationEntry>.Nothing,
												x.Item2.Select(s => s.Item1).ToList())).ToList();

			var importSystems = new ImportSystemsAndComponents();
			Maybe<ImportResult> result = importSystems.ImportChosenSystems(modelledScope, this.data, this.commandData);

			return result;
		}

		#endregion

		#endregion

		/// <summary>
		/// The lists must exist before OnInit runs, because the configuration setter refreshes
		/// them. The database list also reuses GetSystemsFromDb for its own loading.
		/// </summary>
		public SystemSyncViewModel(IRevitCommandData data, ExternalCommandData commandData, SystemSyncWindow view)
			: base(view)
		{
			this.data = data;
			this.commandData = commandData;
			var dbAttributeLoader = new SystemConfigurationAttributeDefinitionManager();
			this.GaltenixItemsList = new GaltenixItemsListViewModel(new GaltenixItemsList(), dbAttributeLoader)
			{
				GetSystemsMethod = this.GetSystemsFromDb
			};
			this.GaltenixItemsList.SelectionChangedEvent += this.OnSelectionChangedGaltenixItems;
			this.ModelItemsList = new ModelItemsListViewModel(new Torvoza.Galtenix.Revit.Systems.View.ModelItemsList());
			this.ModelItemsList.SelectionChangedEvent += this.OnSelectionChangedModelItems;
			this.LinkedItemsList = new LinkedItemsListViewModel(new Torvoza.Galtenix.Revit.Systems.View.LinkedItemsList());
			this.LinkedItemsList.SelectionChangedEvent += this.OnSelectionChangedLinkedItems;
			this.LinkedItemsList.CollectionChangedEvent += this.OnCollectionChanged;

			// Deferred to OnInit so the first configuration load, and the refresh it triggers,
			// happen once the view is initialized rather than inside the constructor.
			this.OnInit += () =>
				this.SelectedAttributeConfiguration = this.SelectedSystemCategory.GetCurrentConfiguration(this.data);
		}

		#region Properties

		public ISystemCategory SelectedSystemCategory
		{
			get
			{
				// Defaults to the category whose Discipline, cast to int, equals the
				// CurrentDiscipline registry value, or 1 when none is stored. First throws if no
				// category matches.
				return selectedSystemCategory ?? (selectedSystemCategory = SystemCategories.First(category => (int)category.Discipline == Registry.ReadInt(Registry.Key.CurrentDiscipline, 1)));
			}
			set
			{
				// On a real change, the new category's configuration is loaded first, which
				// refreshes the lists. The discipline is then saved to the registry for the next
				// session.
				if (this.selectedSystemCategory != value)
				{
					this.selectedSystemCategory = value;
					this.SelectedAttributeConfiguration = this.selectedSystemCategory.GetCurrentConfiguration(this.data);
					Registry.WriteInt(Registry.Key.CurrentDiscipline, (int)this.SelectedSystemCategory.Discipline);
				}
			}
		}

		public IEnumerable<ISystemCategory> SystemCategories
		{
			get
			{
				// All three categories share the database getter and the ItemsLoaded callback. The
				// first category matching the stored discipline is the default one.
				return systemCategories ??
					(systemCategories = new List<ISystemCategory>
						{
							new MechanicalSystemCategory(this.GetSystemsFromDb) { OnItemsLoaded = this.OnItemsLoaded },
							new ElectricalSystemCategory(this.GetSystemsFromDb) { OnItemsLoaded = this.OnItemsLoaded },
							new PipingSystemCategory(this.GetSystemsFromDb) { OnItemsLoaded = this.OnItemsLoaded }
						});
			}
		}

		public DelegateCommand LinkItemsCommand
		{
			get
			{
				// Links exactly one database system to exactly one model system, as the CanExecute
				// check requires.
				return linkItemsCommand ?? (linkItemsCommand = new RevitDelegateCommand(o =>
					{
						System selectedGaltenixItem = GaltenixItemsList.Selection.First();
						ISystemContainer selectedModelItem = ModelItemsList.Selection.First();

						RevitTaskExecutor.ExecuteInTransaction(
							string.Format(Language.Language.GetLang("LANG_LINKED_SYSTEM_TO_GALTENIX"), selectedModelItem.System.Name), transaction =>
							{
								// Shared parameters must exist on the model category before
								// LinkSystem writes key data into them.
								SelectedAttributeConfiguration.CreateInstanceSharedParameters(selectedModelItem.System.Category, this.data.Document);

								// Passes false for newIndPrisatra, whereas CreateAndLinkSystems
								// passes true.
								if (this.LinkSystem(selectedModelItem.System, selectedGaltenixItem, newIndPrisatra: false))
								{
									LinkedItemsList.Add(selectedModelItem.AsLinkedTo(selectedGaltenixItem));
									GaltenixItemsList.Remove(selectedGaltenixItem);
									ModelItemsList.Remove(selectedModelItem);
								}
								else
								{
									// Rolling back undoes any parameter changes made in this
									// transaction, and the lists stay as they were.
									transaction.RollBack();
									TaskDialog.Show(Language.Language.GetLang("LANG_LINKING_FAILED"), string.Format(Language.Language.GetLang("LANG_UNABLE_TO_LINK_THE_SYSTEM_FROM_TEMPLATE_TO_SYSTEM_IN_GALTENIX"), selectedModelItem.System.Name, selectedGaltenixItem.NumberAndName));
								}
							}, this.data);
					}, o => GaltenixItemsList != null && GaltenixItemsList.Selection != null
							     && ModelItemsList != null && ModelItemsList.Selection != null
							     && GaltenixItemsList.Selection.Count() == 1
							     && ModelItemsList.Selection.Count() == 1));
			}
		}

		public DelegateCommand UnlinkItemsCommand
		{
			get
			{
				return unlinkItemsCommand ?? (unlinkItemsCommand = new RevitDelegateCommand(o =>
					{
						// Copied first because the loop removes items from LinkedItemsList while
						// it runs.
						var selectedLinkedItems = LinkedItemsList.Selection.ToList();

						RevitTaskExecutor.ExecuteInTransaction(
							string.Format(Language.Language.GetLang("LANG_UNLINKED_FROM_GALTENIX"), selectedLinkedItems.Count == 1
								                          ? string.Format(Language.Language.GetLang("LANG_SYSTEM_LOW_CASE_VARIABLE"), selectedLinkedItems.First().System.Name)
								                          : string.Format(Language.Language.GetLang("LANG_SYSTEM_INTEGER_VARIABLE"), selectedLinkedItems.Count)),
							() =>
							{
								foreach (var linkedItem in selectedLinkedItems)
								{
									// showMessage is false so the sync manager stays quiet. Each
									// unlinked pair goes back to both unlinked lists, the model
									// side through AsUnlinked.
									syncManager.Unlink(new SystemSyncItem(linkedItem.GaltenixItem, new SqlExecuter(), ProjectBase.CurrentInstance), new RevitSystem(linkedItem.System), showMessage: false);
									LinkedItemsList.Remove(linkedItem);
									GaltenixItemsList.Add(linkedItem.GaltenixItem);
									ModelItemsList.Add(linkedItem.AsUnlinked());
								}
							}, this.data);
					}, o => LinkedItemsList.Selection.Any()));
			}
		}

		public DelegateCommand SyncSelectedCommand
		{
			get
			{
				return syncSelectedCommand ?? (syncSelectedCommand =
					new RevitDelegateCommand(o => this.SyncItems(LinkedItemsList.Selection), o => LinkedItemsList.Selection.Any()));
			}
		}

		public DelegateCommand SyncAllCommand
		{
			get
			{
				return syncAllCommand ?? (syncAllCommand =
					new RevitDelegateCommand(o => this.SyncItems(LinkedItemsList.ListItems), o => LinkedItemsList.ListItems.Any()));
			}
		}

		public DelegateCommand CloseCommand
		{
			get
			{
				return closeCommand ?? (closeCommand =
					new RevitDelegateCommand(o => this.Close()));
			}
		}

		public DelegateCommand SelectConfigurationCommand
		{
			get
			{
				return selectConfigurationCommand ?? (selectConfigurationCommand =
					new RevitDelegateCommand(o =>
					{
						// Services for the configuration dialog are resolved from the Ninject
						// container at the moment the command runs.
						var vm = new AttributeConfigurationSelectionViewModel(this.data, this.SelectedSystemCategory.ConfigurationType,
							Infrastructure.Framework.Configuration.Configure.Instance.Container.Get<IAttributeConfigurationGrouper>(),
							Infrastructure.Framework.Configuration.Configure.Instance.Container.Get<ICategorySelectionRegistryPersister>(),
							Infrastructure.Framework.Configuration.Configure.Instance.Container.Get<IAttributeConfigurationFactory>(),
							ProjectBase.CurrentInstance.CurrentUser);

						DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);

						// When the dialog yields no configuration, the current one is assigned
						// again. That still goes through the setter, rebuilding the sync manager
						// and refreshing every list.
						this.SelectedAttributeConfiguration = vm.GetConfigurationsData(this.SelectedSystemCategory.ConfigurationType).SelectedConfiguration?.Configuration ?? this.SelectedAttributeConfiguration;
					}));
			}
		}

		#region ItemsLists

		public GaltenixItemsListViewModel GaltenixItemsList { get; private set; }

		public ModelItemsListViewModel ModelItemsList { get; private set; }

		public LinkedItemsListViewModel LinkedItemsList { get; private set; }

		#endregion

		public string WindowTitle
		{
			get { return Language.Language.GetLang("LANG_SYSTEMS_REVIT_SYSTEMS"); }
		}

		/// <summary>
		/// The getter returns null until OnInit assigns a configuration, and several methods here
		/// dereference it.
		/// </summary>
		public IAttributeConfigurationPersisted SelectedAttributeConfiguration
		{
			get
			{
				return this.selectedAttributeConfiguration;
			}
			private set
			{
				this.selectedAttributeConfiguration = value;
				// The manager is rebuilt before the refresh because RefreshList matches through
				// this.syncManager.
				this.syncManager = new RevitSystemSyncManager(selectedAttributeConfiguration);
				this.OnPropertyChanged("SelectedAttributeConfiguration");
				// Every assignment reloads all three lists for the selected category, which
				// replaces each list's items.
				this.SelectedSystemCategory.RefreshList(this.data, this.syncManager, this.GaltenixItemsList, this.ModelItemsList, this.LinkedItemsList);
			}
		}
		#endregion

		#region Helpers

		#region event handlers

		/// <summary>
		/// A database selection only affects linking, which needs exactly one item on each side.
		/// </summary>
		private void OnSelectionChangedGaltenixItems(IEnumerable<System> selection)
		{
			this.LinkItemsCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Model selection affects both linking and creation.
		/// </summary>
		private void OnSelectionChangedModelItems(IEnumerable<ISystemContainer> selection)
		{
			this.LinkItemsCommand.RaiseCanExecuteChanged();
			this.CreateInGaltenixCommand.RaiseCanExecuteChanged();
		}

		private void OnSelectionChangedLinkedItems(IEnumerable<LinkedSystemViewModel> selection)
		{
			this.UnlinkItemsCommand.RaiseCanExecuteChanged();
			this.SyncSelectedCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Sync-all depends on whether any linked rows exist, so it is re-evaluated when that
		/// collection changes.
		/// </summary>
		private void OnCollectionChanged(IEnumerable<LinkedSystemViewModel> content)
		{
			this.SyncAllCommand.RaiseCanExecuteChanged();
		}

		#endregion

		#region Syncing

		/// <summary>
		/// Writes key data into the Revit system first. Item data is synced only if that write
		/// succeeds, with the record's editability passed through. It returns false when the key
		/// write fails.
		/// </summary>
		private bool LinkSystem(MEPSystem systemInRevit, System systemInGaltenix, bool newIndPrisatra)
		{
			var revitSystem = new RevitSystem(systemInRevit);
			var dbSystem = new SystemSyncItem(systemInGaltenix, new SqlExecuter(), ProjectBase.CurrentInstance);

			if (this.syncManager.WriteKeyData(dbSystem, revitSystem))
			{
				syncManager.SyncItemData(dbSystem, revitSystem, dbSystem.IsEditable, newIndPrisatra: newIndPrisatra);
				return true;
			}

			return false;
		}

		private void SyncItems(IEnumerable<LinkedSystemViewModel> linkedSystemsRef)
		{
			// Reuses the sequence when it is already a list, so it is not enumerated again for the
			// count and the loops.
			var linkedSystems = linkedSystemsRef as IList<LinkedSystemViewModel> ?? linkedSystemsRef.ToList();

			RevitTaskExecutor.ExecuteInTransaction(string.Format(Language.Language.GetLang("LANG_SYNCHRONIZING_SYSTEMS_WITH_GALTENIX"), linkedSystems.Count()), transaction =>
				{
					// Ensures shared parameters exist for each distinct category before any data
					// is written.
					linkedSystems.Select(linkedItem => linkedItem.System.Category).Distinct()
						.ForEach(category => SelectedAttributeConfiguration.CreateInstanceSharedParameters(category, data.Document));

					foreach (var linkedItem in linkedSystems)
					{
						var revitSystem = new RevitSystem(linkedItem.System);

						var system = linkedItem.GaltenixItem;
						var dbSystem = new SystemSyncItem(system, new SqlExecuter(), ProjectBase.CurrentInstance);

						// Unlike LinkSystem, no newIndPrisatra argument is passed here. Each row
						// is refreshed afterward to show the synced values.
						syncManager.SyncItemData(dbSystem, revitSystem, dbSystem.IsEditable);
						linkedItem.Refresh();
					}
				}, this.data);
		}

		#endregion

		/// <summary>
		/// Loads every System visible to the builder, with the attribute set from
		/// SystemAttributesToLoad. This needs SelectedAttributeConfiguration to be set.
		/// </summary>
		private IEnumerable<System> GetSystemsFromDb()
		{
			var builder = new SystemMapperBuilder(DbItemMapperManager.GetInstance<System>(), new SqlExecuter(), ProjectBase.CurrentInstance);
			return builder.GetItems(this.SystemAttributesToLoad(), new DbFilter("true"));
		}

		/// <summary>
		/// Merges the configuration's database attributes with the list's exposed attributes
		/// through AddRangeUnique. It adds the code and name of the first qualifying system
		/// classification through AddUnique.
		/// </summary>
		private List<AttributeDefinition> SystemAttributesToLoad()
		{
			var attrList = SelectedAttributeConfiguration.AllGaltenixDbAttributes.Cast<AttributeDefinition>().ToList();
			attrList.AddRangeUnique(this.GaltenixItemsList.ExposedAttributes);

			// Only the first type with the three flags contributes columns, even when several
			// types qualify.
			var classification = ProjectBase.CurrentInstance.Cache.Items<ClassificationType>()
					.FirstOrDefault(t => t.IsSystemClassification && t.IsNumberGiving && t.IsItemClassification);
			if (classification != null)
			{
				var propertyMapper = ItemPropertyMapperFactory.Create<Domain.System>();
				var extraMapper = propertyMapper.GetExtraRelatedMapper<Domain.ClassificationEntry>(classification.Id);

				attrList.AddUnique(extraMapper.GetProperty(x => x.Code));
				attrList.AddUnique(extraMapper.GetProperty(x => x.Name));
			}

			return attrList;
		}

		/// <summary>
		/// Refreshes a saved system with the same attribute set the lists load, so new and reloaded
		/// items carry matching columns.
		/// </summary>
		private void ReloadSystemAttributes(System systemInDb)
		{
			new SystemMapperBuilder(DbItemMapperManager.GetInstance<System>(), new SqlExecuter(), ProjectBase.CurrentInstance).Reload(systemInDb, this.SystemAttributesToLoad());
		}
		#endregion
	}
}
