/*
 * Runs an IFC import window. It builds a preview list of systems and components from the IFC
 * object store for the chosen import configuration, and it keeps a properties pane and a 3D viewer
 * in step with what the user selects. Choosing or changing a configuration rebuilds the list on a
 * background worker, which reports progress back through this view model as an IProgress sink. The
 * viewer code shares two sets of GUIDs: selectedGuids holds the current selection and
 * viewerSelectionBasket holds the objects kept in view. The Viewer property must be assigned
 * before selection or viewer commands run, because those paths use viewer without null checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Midafen.IfcImport.Command;
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using Torvoza.Edm;
using Torvoza.MVVM;
using Frontend.Infrastructure.Commands;
using TaskDialogInterop;
using IProgress = global::IProgress;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
	/// <summary>
	/// Passes itself as the progress sink to BuildComponentsFromIfcObjects, so the IProgress
	/// members below drive the progress bar bindings.
	/// </summary>
	public class MidafenImportViewModel : ViewModelBase, IProgress
	{
		private Project project; // the project the command was started from
		/// <summary>
		/// Sorted by Label once at construction and never reloaded afterwards.
		/// </summary>
		private IEnumerable<TdbImportConfiguration> configurations;
		private SystemsPreviewViewModel systemlistViewModel;
		private InstancePropertiesViewModel instancePropertiesViewModel;
		private ComponentPropertiesViewModel componentPropertiesViewModel;
		private SystemPropertiesViewModel systemPropertiesViewModel;



		/// <summary>
		/// While a configuration is selected, its ConfigurationChangedEvent is subscribed so that
		/// edits rebuild the list.
		/// </summary>
		private TdbImportConfiguration selectedConfiguration;
		/// <summary>
		/// Replaced each time SetEdmConnection runs, including after a new IFC file is opened.
		/// </summary>
		private IfcObjectStore store;

		private ComponentInstanceViewModel selectedInstance;
		private EvrevelViewerForm viewer;
		private bool showItemsOutsideSelection;

		/// <summary>
		/// Can be a lazy LINQ sequence (see the single-component branch of
		/// HandleElementForViewerChanged), which is then re-enumerated on each Count(), First() or
		/// Except call.
		/// </summary>
		private IEnumerable<string> selectedGuids;
		/// <summary>
		/// Objects in this set keep their own colours in the viewer; everything else is tinted grey
		/// or hidden, depending on ShowItemsOutsideSelection.
		/// </summary>
		private HashSet<string> viewerSelectionBasket;
		/// <summary>
		/// Mirrored into the instance, component and system view models by its setter.
		/// </summary>
		private bool getInstanceProperties;


		public MidafenImportViewModel(Project project, soltaDex.edmiCOM.RemoteQuery remoteQuery)
		{
			var builder = new TdbImportConfigurationBuilder(project);
			configurations = builder.GetAllItems().OrderBy(conf => conf.Label);

			// Created before the systems list view model because that view model receives this
			// command in its constructor.
			ZoomCommand = new DelegateCommand(Zoom, CanZoomExecute);

			systemlistViewModel = new SystemsPreviewViewModel(project, ZoomCommand);
			// The list reports selection changes through PropertyChanged;
			// SystemlistViewModel_PropertyChanged reacts only to SelectedPreviewElements.
			systemlistViewModel.PropertyChanged += SystemlistViewModel_PropertyChanged;

			instancePropertiesViewModel = new InstancePropertiesViewModel();
			componentPropertiesViewModel = new ComponentPropertiesViewModel();
			systemPropertiesViewModel = new SystemPropertiesViewModel();

			// Must be assigned before SetEdmConnection, whose configuration reset can reach code
			// that reads project.
			this.project = project;

			// On construction, selectedConfiguration is already null, so the setter's body is
			// skipped and only the store and an empty basket are created.
			SetEdmConnection(remoteQuery);

			AddSelectionCommand = new DelegateCommand(AddSelectionToViewer);
			OpenIfcFileCommand = new DelegateCommand(OpenIfcFile);
			RemoveSelectionCommand = new DelegateCommand(RemoveSelectionToViewer);
			SelectImportConfigurationCommand = new DelegateCommand(SelectImportConfiguration);
			SetSelectionCommand = new DelegateCommand(SetSelectionToViewer);
			SetSelectionToAllCommand = new DelegateCommand(SetSelectionAllToViewer);
			SetViewPointHomeCommand = new DelegateCommand(SetViewerHome);
			WindowCloseCommand = new DelegateCommand(Cleanup);
			WindowLoadedCommand = new DelegateCommand(WindowLoaded);

			IsImportWindowEnabled = true;

			// Unsubscribed again in Cleanup when the window closes.
			this.project.IfcConnectionStatusChanged += IfcConnectionStatusUpdates;
		}

		public IfcObjectStore ObjectStore { get { return store; } }

		public bool ShowProgress { get; set; }
		/// <summary>
		/// Returning null lets WPF fall back to the default cursor. ShowProgress has no
		/// notification of its own, so callers raise changes for both ShowProgress and Cursor.
		/// </summary>
		public Cursor Cursor => ShowProgress ? Cursors.Wait : null;
		public int ProgressMax { get; set; }
		public int ProgressValue { get; set; }
		public string ProgressText { get; set; }

		#region View model properties

		/// <summary>
		/// Turned off while the main window's open-file flow runs in OpenIfcFile.
		/// </summary>
		public bool IsImportWindowEnabled { get; private set; }

		public TdbImportConfiguration SelectedConfiguration
		{
			get { return selectedConfiguration; }
			// Setting the same configuration again does nothing, so no rebuild happens. Otherwise
			// the event subscription moves from the old object to the new one, and the list is
			// rebuilt against the current store (null clears it). The property panes are then told
			// the new configuration.
			set
			{
				if (selectedConfiguration != value)
				{
					if (selectedConfiguration != null)
					{
						selectedConfiguration.ConfigurationChangedEvent -= HandleConfigurationChangedEvent;
					}

					selectedConfiguration = value;

					if (selectedConfiguration != null)
					{
						selectedConfiguration.ConfigurationChangedEvent += HandleConfigurationChangedEvent;
					}

					BuildComponentList(value, store);

					instancePropertiesViewModel.SetCurrentConfiguration(value);
					componentPropertiesViewModel.SetCurrentConfiguration(value);
					OnPropertyChanged("SelectedConfiguration");
				}
			}
		}

		public IEnumerable<TdbImportConfiguration> Configurations
		{
			get { return configurations; }
		}

		public SystemsPreviewViewModel SystemListViewModel
		{
			get { return systemlistViewModel; }
		}

		public PropertiesViewModel PropertiesViewModel { get; private set; }

		public ComponentInstanceViewModel SelectedInstance
		{
			get { return selectedInstance; }
			// There is no equality check here, so reassigning the same instance still refreshes
			// both the properties pane and the viewer highlight.
			set
			{
				selectedInstance = value;

				HandleElementForPropertiesViewChanged(value);
				HandleElementForViewerChanged(value);
			}
		}


		public bool ShowItemsOutsideSelection
		{
			get { return showItemsOutsideSelection; }
			// When true, all objects are shown and tinted a translucent grey (alpha 51), and the
			// basket objects get their own colours back. When false, everything is hidden except
			// the basket. In both cases the current selection is highlighted again afterwards.
			set
			{
				showItemsOutsideSelection = value;
				if (value)
				{
					this.viewer.ShowAllObjects();
					viewer.ColorAllObjects(Color.FromArgb(51, 147, 149, 152));
					viewer.ResetColor(viewerSelectionBasket);

				}
				else
				{
					this.viewer.HideAllObjects();
					viewer.ShowObjects(viewerSelectionBasket);
				}

				// A null previous selection means UpdateViewer only re-highlights the current
				// selection and resets nothing.
				this.UpdateViewer(selectedGuids, null);
			}
		}

		public EvrevelViewerForm Viewer
		{
			get { return viewer; }
			// If no EDM connection exists yet, the model is loaded later through
			// IfcConnectionStatusUpdates once the viewer model file reports Updated.
			set
			{
				viewer = value;
				viewer.ViewerReady += ViewerReady;
				if (project.EDM != null)
				{
					Viewer.SetTargetModel(project.EDM.ViewerModelPath);
				}
			}
		}

		public bool GetInstanceProperties
		{
			get { return this.getInstanceProperties; }
			set
			{
				getInstanceProperties = value;
				this.instancePropertiesViewModel.GetInstanceProperties = value;
				this.componentPropertiesViewModel.GetInstanceProperties = value;
				this.systemlistViewModel.GetInstanceProperties = value;
			}
		}

		#region Commands

		public DelegateCommand AddSelectionCommand { get; private set; }

		public ICommand ImportSystemsCommand
		{
			// A new command is built on each read, so it captures the systems in the list at the
			// moment the binding reads it.
			get { return new ImportSystemsCommand(this, SystemListViewModel.GetSystems(), project); }
		}

		public DelegateCommand OpenIfcFileCommand { get; private set; }

		public DelegateCommand RemoveSelectionCommand { get; private set; }

		public DelegateCommand SelectImportConfigurationCommand { get; private set; }

		public DelegateCommand SetSelectionCommand { get; private set; }

		public DelegateCommand SetSelectionToAllCommand { get; private set; }

		public DelegateCommand SetViewPointHomeCommand { get; private set; }

		public DelegateCommand WindowCloseCommand { get; private set; }

		public DelegateCommand ZoomCommand { get; private set; }

		public DelegateCommand WindowLoadedCommand { get; private set; }

		#endregion

		#endregion

		/// <summary>
		/// A null configuration clears the list at once. Otherwise the build is queued on the
		/// current dispatcher, and the queued action starts a BackgroundWorker that runs
		/// DoBuildComponentList off the UI thread. The captured dispatcher is passed along to the
		/// system view models and the builder.
		/// </summary>
		public void BuildComponentList(TdbImportConfiguration config, IfcObjectStore objectStore)
		{
			if (config == null)
			{
				systemlistViewModel.ClearImportSystems();
				return;
			}

			var dispatcher = Dispatcher.CurrentDispatcher;
			Action action = () =>
			{
				var builder = new SystemAndComponentBuilder(project);
				var worker = new System.ComponentModel.BackgroundWorker();
				// A failure inside DoWork is rethrown here instead of staying in the event args.
				// The builder's collected warnings are shown only after the whole build has
				// finished.
				worker.RunWorkerCompleted += (sender, args) => //Do stuff when worker is done, such as generate the component lists.
				{
					if (args != null && args.Error != null)
					{
						throw args.Error;
					}

					ShowDetailedWarningIfExits(
						builder.ComponentsInMoreThanOneSystemErrors,
						Language.Language.GetLang("LANG_WARNING_COMPONENT_IN_MORE_THAN_ONE_SYSTEM"),
						Language.Language.GetLang("LANG_WARNING_COMPONENT_IN_MORE_THAN_ONE_SYSTEM_DETAILS"));

					ShowDetailedWarningIfExits(
						builder.ClassificationWarnings,
						Language.Language.GetLang("LANG_WARNING_MIDAFEN_IFC_IMPORT_MISSING_CONFIGURATION_ENTRIES"));
				};
				worker.DoWork += (param0, param1) => //Add work to the thread that should not be done on the main thread.
				{
					DoBuildComponentList(builder, config, objectStore, dispatcher);
				};
				worker.RunWorkerAsync(); //Starts the thread.
			};

			// Background priority makes the build start only after dispatcher work that is already
			// queued at higher priority, such as input and rendering.
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, action);

		}

		/// <summary>
		/// Does nothing when the details are null or empty. CustomButtonResult 0 is the first
		/// custom button, "Details". Choosing it writes the details to a temporary .txt file and
		/// opens that file with the program the shell associates with it.
		/// </summary>
		private static void ShowDetailedWarningIfExits(string warningMessageDetails, string message, string messageDescription = null)
		{
			if (!string.IsNullOrEmpty(warningMessageDetails))
			{
				var taskDialogOptions = new TaskDialogOptions
				{
					Title = Language.Language.GetLang("LANG_WARNING"),
					MainInstruction = message,
					CustomButtons = new[] {Language.Language.GetLang("LANG_DETAILS"), Language.Language.GetLang("LANG_OK")},
					MainIcon = VistaTaskDialogIcon.Warning
				};

				if (!string.IsNullOrEmpty(messageDescription))
				{
					taskDialogOptions.Content = messageDescription;
				}
				var result = TaskDialog.Show(taskDialogOptions);

				if (result.CustomButtonResult == 0)
				{
					var path = Utils.TempFile("txt");
					System.IO.File.WriteAllText(path, warningMessageDetails);
					System.Diagnostics.Process.Start(path);
				}
			}
		}


		public void HandleImportConfigurationSelected(TdbImportConfiguration selectedImportConfiguration)
		{
			SelectedConfiguration = selectedImportConfiguration;
		}

		/// <summary>
		/// Each call advances the bar by exactly one step.
		/// </summary>
		public void AdvanceAndProgress(string text)
		{
			ProgressValue++;
			ProgressText = text;
			OnPropertyChanged("ProgressValue");
			OnPropertyChanged("ProgressText");
		}

		/// <summary>
		/// Only `to` is used: it becomes ProgressMax, and the value restarts at 0.
		/// </summary>
		public void Initialize(int from, int to, int unitSize)
		{
			ProgressMax = to;
			ProgressValue = 0;
			OnPropertyChanged("ProgressValue");
			OnPropertyChanged("ProgressMax");
		}

		public void IncrementProgressBy(int difference)
		{
			ProgressValue += difference;
			OnPropertyChanged("ProgressValue");
		}

		/// <summary>
		/// Runs on the worker thread started by BuildComponentList. The order is: clear the list,
		/// load the IFC objects, add one entry per IFC system, group the unassigned elements into
		/// suggested systems, and finally add the existing systems through the builder.
		/// </summary>
		internal void DoBuildComponentList(SystemAndComponentBuilder builder, TdbImportConfiguration config, IfcObjectStore objectStore, Dispatcher dispatcher)
		{
			SystemListViewModel.ClearImportSystems();

			//Ensure all IFC Objects are preloaded before causing trouble for other threads
			objectStore.GetAllWithSubtypes<Edm.IfcClasses.IfcElement>();
			objectStore.GetAllWithSubtypes<Edm.IfcClasses.IfcTypeProduct>();
			// The systems are the groups that each get their own SystemViewModel in the loop
			// below.
			var systems = objectStore.GetAllWithSubtypes<Edm.IfcClasses.IfcSystem>();
			// The query keeps IfcElement instances with no IfcRelAssignsToGroup among their
			// HasAssignments, that is, elements not assigned to any group.
			var componentsNotInSystem = objectStore.GetAllWithSubtypes<Edm.IfcClasses.IfcObject>("IfcElement", "exists(HasAssignments[xpfIndex('xpfGetInstanceTypeName(self)=''IFCRELASSIGNSTOGROUP''')]) = FALSE");
			// For example, 3 systems and 40 unassigned elements give ProgressMax 43. The system
			// loop below advances by one per system.
			Initialize(0, systems.Count + componentsNotInSystem.Count, 1);
			ShowProgress = true;
			OnPropertyChanged("ShowProgress");
			OnPropertyChanged("Cursor");

			// Getting the ifcSystems
			int systemCounter = 0;
			foreach (var system in systems)
			{
				AdvanceAndProgress(string.Format(Language.Language.GetLang("LANG_NUMBER_OF_SYSTEMS"), ++systemCounter, systems.Count));
				// Each SystemViewModel receives its own clone rather than the shared config
				// instance.
				var systemImportConfig = config.Clone();
				var systemViewModel = new SystemViewModel(system, project, systemImportConfig, builder, dispatcher, systemlistViewModel);
				// Systems that end up with no import components are left out of the list.
				if (systemViewModel.ImportComponents.Count > 0)
				{
					SystemListViewModel.AddSystem(systemViewModel);
				}
			}

			// Getting ifcElements which is not in a system
			IList<ComponentViewModel> noSystemComponents = builder.BuildComponentsFromIfcObjects(componentsNotInSystem, config, null, this);
			// Groups the unassigned components by their suggested system classification, with null
			// counting as the empty key. For example, suggestions "A", "A" and null give key "A"
			// with two components and key "" with one.
			Dictionary<string, List<ComponentViewModel>> systemNameAndComponents = new Dictionary<string, List<ComponentViewModel>>();
			foreach (var noSystemComponent in noSystemComponents)
			{
				var systemclassificationSuggestion = noSystemComponent.SystemClassificationSuggestion ?? string.Empty;
				if (!systemNameAndComponents.ContainsKey(systemclassificationSuggestion))
				{
					systemNameAndComponents[systemclassificationSuggestion] = new List<ComponentViewModel>();
				}
				systemNameAndComponents[systemclassificationSuggestion].Add(noSystemComponent);
			}

			// Creates systems in the list for the new components
			var tdbManager = (TdbManager)project.TdbManager; // TdbManager is the instance which has GetSystemClassificationsHashTable()
			// Looked up by classification code, the same key used for the grouping above.
			var systemHashTable = tdbManager.GetSystemClassificationsHashTable();
			foreach (var kvp in systemNameAndComponents)
			{
				var noSystemComponentsForSystem = new SystemViewModel(project, config, kvp.Value, dispatcher, systemlistViewModel);
				// A known code supplies both the classification and the system name. An unknown
				// code gets the name "Unknown", and a warning is logged only when the code is
				// non-empty, since the empty key just means there was no suggestion.
				if (systemHashTable.ContainsKey(kvp.Key))
				{
					var systemClassificationFromReference = (TdbSystemClassification)systemHashTable[kvp.Key];
					noSystemComponentsForSystem.Classification = systemClassificationFromReference;
					noSystemComponentsForSystem.Name = systemClassificationFromReference.Name;
				}
				else
				{
					if (!string.IsNullOrEmpty(kvp.Key))
					{
						builder.LogBuildWarning(String.Format(Language.Language.GetLang("LANG_UNABLE_TO_GET_CLASSIFICATION_FROM_CODE"), kvp.Key));
					}
					noSystemComponentsForSystem.Name = Language.Language.GetLang("LANG_UNKNOWN");
				}
				// Each component is linked to its new system, and the system is marked included as
				// soon as any of its components is included.
				foreach (var component in kvp.Value)
				{
					component.ImportSystem = noSystemComponentsForSystem;
					if (component.IsIncluded)
					{
						noSystemComponentsForSystem.SetIncluded();
					}
				}

				SystemListViewModel.AddSystem(noSystemComponentsForSystem);
			}

			builder.ValidateAndAddExistingSystems(SystemListViewModel, dispatcher);

			// Clears the wait cursor and progress display set at the start of the build.
			ShowProgress = false;
			OnPropertyChanged("ShowProgress");
			OnPropertyChanged("Cursor");
		}

		internal void CloseWindow()
		{
			Close();
		}

		/// <summary>
		/// Adds the selection to the basket and highlights it again; there is no previous set to
		/// reset.
		/// </summary>
		private void AddSelectionToViewer(object param)
		{
			if (this.selectedGuids != null)
			{
				viewerSelectionBasket.UnionWith(this.selectedGuids);
				this.UpdateViewer(this.selectedGuids, null);
			}
		}

		/// <summary>
		/// Passing the removed GUIDs as the previous set makes UpdateViewer grey or hide them,
		/// since they are no longer in the basket. For example, selection {a,b} and basket {a,b,c}
		/// leave basket {c}, and a and b are segregated.
		/// </summary>
		private void RemoveSelectionToViewer(object param)
		{
			if (this.selectedGuids != null)
			{
				viewerSelectionBasket.ExceptWith(this.selectedGuids);
				this.UpdateViewer(null, this.selectedGuids);
			}
		}

		/// <summary>
		/// The old basket is passed as the previous set, so objects that dropped out are greyed or
		/// hidden, and objects still in the new basket get their colours reset before the
		/// highlight.
		/// </summary>
		private void SetSelectionToViewer(object param)
		{
			if (this.selectedGuids != null)
			{
				var prevSelection = viewerSelectionBasket.ToList();
				viewerSelectionBasket = new HashSet<string>(this.selectedGuids);
				this.UpdateViewer(this.selectedGuids, prevSelection);
			}
		}

		/// <summary>
		/// Puts every instance of every listed system into the basket and shows all objects with
		/// their building colours reset, whatever the ShowItemsOutsideSelection setting. It then
		/// highlights the current selection again.
		/// </summary>
		private void SetSelectionAllToViewer(object param)
		{
			List<string> instanceGuids = new List<string>();
			foreach (var system in SystemListViewModel.GetSystems())
			{
				system.ImportComponents.ForEach(component =>
				{
					instanceGuids.AddRange(component.ImportInstances.Select(instance => { return instance.Instance.GlobalId.ToString(); }));
				});
			}

			this.viewerSelectionBasket = new HashSet<string>(instanceGuids);
			this.viewer.ShowAllObjects();
			this.viewer.ResetAllBuildingColors();
			this.UpdateViewer(this.selectedGuids, null);

		}

		private void SetViewerHome(object param)
		{
			this.viewer.SetViewPoint("Home");
		}

		/// <summary>
		/// One GUID zooms to that object, several use a top view over all of them, and an empty or
		/// null selection does nothing.
		/// </summary>
		private void Zoom(object parameter)
		{
			if (this.selectedGuids == null || this.selectedGuids.Count() == 0)
			{
				return;
			}
			else if (this.selectedGuids.Count() == 1)
			{
				viewer.LookAtObject(this.selectedGuids.First());
			}
			else
			{
				viewer.LookAtObjectsFromTop(selectedGuids);
			}
		}

		/// <summary>
		/// Kept in line with Zoom; selection handlers call RaiseCanExecuteChanged so the command's
		/// state follows the selection.
		/// </summary>
		private bool CanZoomExecute(object param)
		{
			if (this.selectedGuids == null)
			{
				return false;
			}

			return this.selectedGuids.Count() > 0;
		}

		/// <summary>
		/// Unsubscribing stops project connection events from reaching this view model after the
		/// window has closed.
		/// </summary>
		private void Cleanup(object param)
		{
			project.IfcConnectionStatusChanged -= IfcConnectionStatusUpdates;
			viewer.CloseOmxModel();
		}

		private void OpenIfcFile(object param)
		{
			// The window stays disabled while the main window's open-file call runs.
			this.IsImportWindowEnabled = false;
			OnPropertyChanged("IsImportWindowEnabled");
			bool returnState = this.project.MainWindow.OpenIfcFile();

			if (returnState)
			{
				// A successful open rebinds to the new query, which gives a new store, an empty
				// basket and a cleared configuration. The configuration dialog is then shown again
				// so a list can be built for the new file.
				this.SetEdmConnection(this.project.EDM.Query);
				this.IsImportWindowEnabled = true;
				this.OnPropertyChanged("IsImportWindowEnabled");
				this.SelectImportConfiguration(null);


			}
			else
			{
				this.IsImportWindowEnabled = true;
				this.OnPropertyChanged("IsImportWindowEnabled");
			}

		}

		/// <summary>
		/// A disconnect closes the viewer model, and ready-for-use defers to the viewer model file
		/// status. The about-to-change notices are ignored, and any status not listed throws.
		/// </summary>
		private void IfcConnectionStatusUpdates(IfcConnectionStatusChangedType status)
		{
			switch (status)
			{
				case IfcConnectionStatusChangedType.EdmDisconnected:
					viewer.CloseOmxModel();
					break;

				case IfcConnectionStatusChangedType.EdmReadyForUse:
					ViewerModelFileUpdated(project.EDM.ViewerModelFileGenerationStatus);
					break;

				case IfcConnectionStatusChangedType.EdmModelAboutToChangeInServer:
				case IfcConnectionStatusChangedType.FileModelAboutToChangeInServer:
					break;

				default:
					throw new ArgumentOutOfRangeException("status");
			}
		}

		/// <summary>
		/// Only Updated loads a model, from ViewerModelPath. NotGenerated, AboutToChange and Failed
		/// cause no viewer action, and any unlisted status throws.
		/// </summary>
		private void ViewerModelFileUpdated(ViewerModelFileGenerationStatus status)
		{
			switch (status)
			{
				case ViewerModelFileGenerationStatus.Updating:
					// With a file connection, the viewer model is closed while its file is
					// regenerated; an Updated status loads the new model.
					if (project.EDM.ConnectionType == EDMConnectionType.File)
					{
						viewer.CloseOmxModel();
					}
					break;

				case ViewerModelFileGenerationStatus.Updated:
					viewer.SetTargetModel(project.EDM.ViewerModelPath);
					break;

				case ViewerModelFileGenerationStatus.NotGenerated:
				case ViewerModelFileGenerationStatus.AboutToChange:
				case ViewerModelFileGenerationStatus.Failed:
					break;

				default:
					throw new ArgumentOutOfRangeException("status");
			}
		}

		/// <summary>
		/// Resetting SelectedConfiguration to null unsubscribes the old configuration and clears
		/// the system list, if one was selected.
		/// </summary>
		private void SetEdmConnection(soltaDex.edmiCOM.RemoteQuery remoteQuery)
		{
			store = IfcObjectStore.GetInstance(remoteQuery);

			viewerSelectionBasket = new HashSet<string>();

			SelectedConfiguration = null;
			OnPropertyChanged("SelectedConfiguration");
		}

		/// <summary>
		/// Sets the initial display once the viewer reports ready: all objects shown and tinted
		/// through the ShowItemsOutsideSelection setter, fly navigation, and the "Home" view point.
		/// </summary>
		private void ViewerReady()
		{
			ShowItemsOutsideSelection = true;
			OnPropertyChanged("ShowItemsOutsideSelection");
			Viewer.NavigationStyle = EvrevelViewerForm.NavigationType.Fly;
			SetViewerHome(null);
		}

		/// <summary>
		/// Items of any other type, including null, leave selectedGuids unchanged, but the viewer
		/// is still refreshed against the previous selection.
		/// </summary>
		private void HandleElementForViewerChanged(object currentItem)
		{
			var prevSelectionGuids = this.selectedGuids;
			if (currentItem is ComponentInstanceViewModel)
			{
				this.selectedGuids = new List<string>() { ((ComponentInstanceViewModel)currentItem).Instance.GlobalId };
			}
			else if (currentItem is ComponentViewModel)
			{
				ComponentViewModel componentVm = (ComponentViewModel)currentItem;
				this.selectedGuids = componentVm.ImportInstances.Select(instance => { return instance.Instance.GlobalId.ToString(); });
			}
			else if (currentItem is SystemViewModel)
			{
				List<string> guidsList = new List<string>();

				SystemViewModel systemVm = (SystemViewModel)currentItem;
				systemVm.ImportComponents.ForEach(component =>
				{
					guidsList.AddRange(component.ImportInstances.Select(instance => { return instance.Instance.GlobalId.ToString(); }));
				});

				this.selectedGuids = guidsList;
			}

			this.ZoomCommand.RaiseCanExecuteChanged();
			this.UpdateViewer(this.selectedGuids, prevSelectionGuids);


		}

		/// <summary>
		/// Collects instance GUIDs from every selected component and system. The early return skips
		/// the viewer update when nothing is selected now and no selection has been made before.
		/// </summary>
		private void HandleElementsForViewerChanged(IList<PreviewElementViewModel> selectedElements)
		{
			var prevSelectionGuids = this.selectedGuids;

			List<string> instanceGuids = new List<string>();
			foreach (var selectedElement in selectedElements)
			{
				if (selectedElement is ComponentViewModel)
				{
					ComponentViewModel componentVm = (ComponentViewModel)selectedElement;
					instanceGuids.AddRange(componentVm.ImportInstances.Select(instance => { return instance.Instance.GlobalId.ToString(); }));
				}
				else if (selectedElement is SystemViewModel)
				{
					SystemViewModel systemViewModel = (SystemViewModel)selectedElement;
					systemViewModel.ImportComponents.ForEach(component =>
						{
							instanceGuids.AddRange(component.ImportInstances.Select(instance => { return instance.Instance.GlobalId.ToString(); }));
						});
				}
			}

			this.selectedGuids = instanceGuids;

			if (!selectedGuids.Any() && prevSelectionGuids == null)
			{
				return;
			}

			this.ZoomCommand.RaiseCanExecuteChanged();
			this.UpdateViewer(this.selectedGuids, prevSelectionGuids);


		}

		/// <summary>
		/// Previously selected objects in the basket get their colours reset. The others become
		/// translucent grey, or are hidden when outside items are not shown. The current selection
		/// is then shown if needed and coloured opaque orange. Because the reset comes first,
		/// overlapping items end up orange. For example, previous {a,b}, current {b,c} and basket
		/// {a} give: a reset, b greyed or hidden, then b and c orange.
		/// </summary>
		private void UpdateViewer(IEnumerable<string> currentSelectedGuids, IEnumerable<string> previousSelectedGuids)
		{
			var segregationColor = Color.FromArgb(51, 147, 149, 152);
			if (previousSelectedGuids != null)
			{
				var objectsToReset = previousSelectedGuids.Intersect(viewerSelectionBasket);
				var objectsToSegregate = previousSelectedGuids.Except(viewerSelectionBasket);
				viewer.ResetColor(objectsToReset);

				if (this.ShowItemsOutsideSelection)
				{
					viewer.ColorObjects(objectsToSegregate, segregationColor, false);
				}
				else
				{
					viewer.HideObjects(objectsToSegregate);
				}
			}

			if (currentSelectedGuids != null)
			{
				if (!this.ShowItemsOutsideSelection)
				{
					var objectsToShow = currentSelectedGuids.Except(viewerSelectionBasket);
					viewer.ShowObjects(objectsToShow);
				}

				viewer.ColorObjects(currentSelectedGuids, Color.FromArgb(255, 241, 97, 38), false);
			}
		}


		/// <summary>
		/// The properties pane gets the element only when exactly one is selected; with zero or
		/// several it receives null and is cleared. The viewer gets the whole selection either way.
		/// </summary>
		private void SystemlistViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != nameof(systemlistViewModel.SelectedPreviewElements))
			{
				return;
			}

			var selectedElement = systemlistViewModel.SelectedPreviewElements.Count() == 1 ? systemlistViewModel.SelectedPreviewElements[0] : null;
			HandleElementForPropertiesViewChanged(selectedElement);

			HandleElementsForViewerChanged(systemlistViewModel.SelectedPreviewElements); // This should be called not matter if selection is > 1
		}

		/// <summary>
		/// Fills whichever properties view model matches the item type. Null or an unknown type
		/// clears the current pane but keeps it bound. The change notification is raised only when
		/// the pane actually switches.
		/// </summary>
		private void HandleElementForPropertiesViewChanged(object currentItem)
		{
			PropertiesViewModel viewModelToUse;
			if (currentItem is ComponentInstanceViewModel)
			{
				this.instancePropertiesViewModel.Instance = (ComponentInstanceViewModel)currentItem;
				viewModelToUse = instancePropertiesViewModel;
			}
			else if (currentItem is ComponentViewModel)
			{
				componentPropertiesViewModel.Component = (ComponentViewModel)currentItem;
				viewModelToUse = componentPropertiesViewModel;
			}
			else if (currentItem is SystemViewModel)
			{
				this.systemPropertiesViewModel.System = (SystemViewModel)currentItem;
				viewModelToUse = systemPropertiesViewModel;
			}
			else
			{
				this.PropertiesViewModel?.ClearProperties();
				return;
			}

			if (viewModelToUse != PropertiesViewModel)
			{
				PropertiesViewModel = viewModelToUse;
				OnPropertyChanged("PropertiesViewModel");
			}
		}

		/// <summary>
		/// Preselects the current configuration, or the first one available, and opens the
		/// selection dialog with this view model passed to its view model.
		/// </summary>
		private void SelectImportConfiguration(object param)
		{
			var config = SelectedConfiguration;
			if (config == null && Configurations.Any())
			{
				config = Configurations.First();
			}

			var selectConfigurationVM = new SelectImportConfigurationViewModel(this, config);
			DialogServiceBase.CommonDialogService.ShowDialog<SelectImportConfigurationView>(this, selectConfigurationVM);
		}

		private void WindowLoaded(object param)
		{
			// BeginInvoke defers the dialog until the loaded handling has returned.
			Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
			{
				SelectImportConfiguration(null);
			}));
		}

		/// <summary>
		/// Any change to the selected configuration rebuilds the list against the current store.
		/// </summary>
		private void HandleConfigurationChangedEvent(object sender, EventArgs e)
		{
			BuildComponentList(selectedConfiguration, this.store);
		}
	}
}
