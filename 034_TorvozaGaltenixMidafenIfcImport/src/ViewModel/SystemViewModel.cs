using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using Torvoza.Edm.IfcClasses;
using PGK.Extensions;
using Torvoza.MVVM;
using Torvoza.Wpf;
using System.Windows.Threading;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel {
	/// <summary>
	/// Als ViewModel für Systeme und als Model für SystemVom im MidafenImportView
	/// </summary>
	public class SystemViewModel : PreviewElementViewModel {
		private TdbImportConfiguration configuration;
		private TdbSystem tdbSystem;
		private bool isIncluded;
		private DispatchingObservableCollection<ComponentViewModel> importComponents;
		private SystemsPreviewViewModel previewVM;
		private bool isExpanded;
		private bool isImportedInCurrentTransaction;
		private TdbSystemClassification classification;
		private TdbSystem tdbSystemBeforeImport;

		/// <summary>
		/// Konstruktor für IfcProducts die nicht in ein System gruppiert sind.
		/// </summary>
		public SystemViewModel(Project project, TdbImportConfiguration configuration, IEnumerable<ComponentViewModel> components, Dispatcher dispatcherForComponentViewModels, SystemsPreviewViewModel previewVM)
			: this(project, configuration, previewVM) {
			this.importComponents = new DispatchingObservableCollection<ComponentViewModel>(dispatcherForComponentViewModels);
			this.importComponents.AddRangeUnique(components);
		}

		/// <summary>
		/// Erstellt ein SystemVm mit seinen Bauteilen aus dem übergebenem ifc System 
		/// </summary>
		internal SystemViewModel(IfcSystem ifcSystem, Project project, TdbImportConfiguration configuration, SystemAndComponentBuilder builder, Dispatcher dispatcherForComponentViewModels, SystemsPreviewViewModel previewVM)
			: this(project, configuration, previewVM) {
			this.IfcSystem = ifcSystem;
			this.Name = ifcSystem.Name;

			// Only IfcElement members of the group become components; a system with no grouping
			// relation gets an empty list instead of a null.
			IEnumerable<IfcObject> components = IfcSystem.IsGroupedBy != null
				? IfcSystem.IsGroupedBy.RelatedObjects.OfType<IfcElement>()
				: (IEnumerable<IfcObject>)new List<IfcObject>();

			// Components are built before the classification suggestions, because the suggestions
			// are derived from these component view models.
			IList<ComponentViewModel> comps = builder.BuildComponentsFromIfcObjects(components, this.configuration, this, null);
			this.importComponents = new DispatchingObservableCollection<ComponentViewModel>(dispatcherForComponentViewModels);
			this.importComponents.AddRangeUnique(comps);

			//Hole die passende Klassifikation
			ClassificationSuggestion = new ObservableCollection<TdbSystemClassification>(builder.GetSystemClassificationSuggestionsFromComponents(comps));
			// The first suggestion is preselected; with no suggestions Classification stays null,
			// and the command then skips the system during import.
			if (ClassificationSuggestion.Count > 0) {
				this.Classification = ClassificationSuggestion[0];
			}

			//Überprüfe ob schon ein TdbSystem existiert
			var existingTdbSystem = builder.GetExistingTdbSystem(ifcSystem);
			// Set before TdbSystem, whose setter refreshes components and sibling systems that may
			// read this flag.
			IsNotAlreadyImported = existingTdbSystem == null;
			this.TdbSystem = existingTdbSystem;
		}

		/// <summary>
		/// Shared initialisation for both public constructors. ClassificationSuggestion must exist
		/// before anything assigns Classification, whose setter adds to it.
		/// </summary>
		private SystemViewModel(Project project, TdbImportConfiguration configuration, SystemsPreviewViewModel previewVM) {
			ClassificationSuggestion = new ObservableCollection<TdbSystemClassification>();
			this.Project = project;
			this.configuration = configuration;
			this.IsNotAlreadyImported = true;
			this.previewVM = previewVM;
		}

		/// <summary>
		/// Die Konfiguration des Import Prozesses...
		/// </summary>
		public TdbImportConfiguration Configuration {
			get { return this.configuration; }
		}

		/// <summary>
		/// Anzahl der Elemente die importiert werden sollen
		/// </summary>
		public override int ImportElementCount {
			get {
				return ImportComponents.Count;
			}
		}
		
		/// <summary>
		/// Horizontale ausrichtung des icons
		/// </summary>
		public override HorizontalAlignment IconHorizontalAlignment {
			get { return HorizontalAlignment.Left; }
		}
		
		/// <summary>
		/// Das existierende TdbSystem, dass von diesem importiert wird.
		/// </summary>
		public TdbSystem TdbSystem {
			get {
				return tdbSystem;
			}
			set {
				tdbSystem = value;
				IsExisting = tdbSystem != null;

				if (tdbSystem != null) {
					// Written to the field rather than the Classification property, so the
					// existing system's classification is not added to the suggestion list.
					classification = tdbSystem.Classification;
					this.Name = string.Format("{0} - {1}", tdbSystem.Number, tdbSystem.Name);
					// The existing components are read from the database each time a system is
					// assigned.
					ExistingComponents = new ObservableCollection<TdbComponent>(TdbSystem.GetComponents().Cast<TdbComponent>());
				}
				else {
					ExistingComponents = null;
				}

				// setze auch für alle importierten Bauteile System existing
				importComponents.ForEach(c => c.RefreshExisting());

				// Other preview systems with the same classification re-query ExistingSystems,
				// because this assignment can add or free an existing system in their choice
				// lists.
				if (classification != null) {
					var sameClassification = previewVM.GetSystems().Where(
						s => s != this &&
						s.Classification != null &&
						s.Classification.ID == this.classification.ID);
					sameClassification.ForEach(s => s.RefreshExisting());
				}

				OnPropertyChanged("Classification");
				OnPropertyChanged("Name");
				OnPropertyChanged("IsExisting");
				OnPropertyChanged("IsNew");
			}
		}


		/// <summary>
		/// Zeigt alle schon im TdbSystem enthaltenden Komponenten
		/// </summary>
		public ObservableCollection<TdbComponent> ExistingComponents {
			get;
			private set;
		}

		/// <summary>
		/// Das dem SystemVM zugehörige IfcSystem
		/// </summary>
		public IfcSystem IfcSystem {
			get;
			private set;
		}

		/// <summary>
		/// Die Klassifikation des Systems.
		/// </summary>
		public TdbSystemClassification Classification {
			get { return this.classification; }
			set {
				this.classification = value;

				// Classifications chosen by hand are appended to the suggestions so the selection
				// control can show them. A null value is added too.
				if (!ClassificationSuggestion.Contains(value)) {
					ClassificationSuggestion.Add(value);
					OnPropertyChanged("ClassificationSuggestion");
				}

				// The list of existing systems depends on the classification, so it has to be
				// rebuilt.
				OnPropertyChanged("ExistingSystems");
				OnPropertyChanged("Classification");
			}
		}

		/// <summary>
		/// Klassifikationsvorschlag von ifc
		/// </summary>
		public ObservableCollection<TdbSystemClassification> ClassificationSuggestion {
			get;
			private set;
		}

		/// <summary>
		/// Der Name in der Vorschauansicht
		/// </summary>
		public override string Label {
			get {
				string label = Name;
				if (tdbSystem != null)
					label += String.Format(" [MIDAFEN: {0}]", tdbSystem.Number);
				return label;
			}
		}

		/// <summary>
		/// Gibt an ob das Element (System) und alle zugehörigen Produkte importiert werden sollen.
		/// </summary>
		public override bool IsIncluded {
			get {
				return this.isIncluded;
			}
			set {
				this.isIncluded = value;
				// Including or excluding a system also includes or excludes all of its components,
				// overwriting any choice made per component.
				importComponents.ForEach(comp => comp.IsIncluded = value);
				OnPropertyChanged("IsIncluded");
				OnPropertyChanged("IsNotIncluded");
				OnPropertyChanged("CanChooseExisting");
			}
		}

		/// <summary>
		/// Importierte IfcBuilding Elemente.
		/// </summary>
		public IList<ComponentViewModel> ImportComponents {
			get {
				return importComponents;
			}
		}

		/// <summary>
		/// Einrücktiefe des ContextMenus in der VorschauListe.
		/// </summary>
		public override int Level {
			get { return 1; }
		}

		/// <summary>
		/// Das Icon des ViewModels.
		/// </summary>
		public override ImageSource Icon {
			get { return VOIcons.GetIcon("IDT_SYSTEM", 24).ToImageSource(); }
		}


		/// <summary>
		/// Die FarbInforamtionen für den Status.
		/// </summary>
		public SolidColorBrush State {
			get {
				// White for already imported, red for no suggestion, green for exactly one, orange
				// for several to choose from.
				if (IsAlreadyImported) {
					return Brushes.White;
				}
				else if (ClassificationSuggestion.Count == 0) {
					return Brushes.Red;
				}
				else if (ClassificationSuggestion.Count == 1) {
					return Brushes.Green;
				}
				else {
					return Brushes.Orange;
				}
			}
		}

		/// <summary>
		/// Das ContextMenu der Komponente.
		/// </summary>
		public override ObservableCollection<ContextMenuItemViewModel> ContextMenuItems {
			get {
				return new ObservableCollection<ContextMenuItemViewModel>();
			}
		}

		/// <summary>
		/// Erweitertung der Sichtbarkeit der Baukomponenten in der Vorschauliste.
		/// </summary>
		public bool IsExpanded {
			get {
				return this.isExpanded;
			}
			set {
				this.isExpanded = value;
				OnPropertyChanged("IsExpanded");
			}
		}

		/// <summary>
		/// Ob das System wählbar ist
		/// </summary>
		public override bool CanChooseExisting {
			get {
				// Relies on the existing field, which is filled only as a side effect of reading
				// ExistingSystems. Until that getter has run it is null and this returns false.
				return IsIncluded && IsNotAlreadyImported && Classification != null &&
					existing != null && existing.Count > 0;
			}
		}


		private List<TdbSystem> existing;
		
		/// <summary>
		/// Zeigt ein CompositeCollection an, welches die implizit enthaltene Collection zusätzlich 
		/// mit hartcodierten, statischen Werten ergänzt. Praktisch für Views
		/// </summary>
		public CompositeCollection ExistingSystems {
			get {
				// Rebuilt on every read, and CanChooseExisting is raised on each path so it
				// re-reads the refreshed list.
				existing = new List<TdbSystem>();

				if (this.Classification != null && this.IsNotAlreadyImported) {
					// Only editable systems of the same classification qualify.
					var systems = ((TdbManager)Project.TdbManager).GetSystemsByClassificationId(Classification.ID).Where(sys => sys.Editable).ToList();

					if (systems.Count > 0) {
						// Systems already mapped by other preview entries are left out, so two IFC
						// systems are not mapped to the same existing system.
						var choosenSystems = previewVM.GetSystems()
							.Where(vm => vm != this && vm.TdbSystem != null)
							.Select(s => s.TdbSystem.ID);

						existing.AddRange(systems.Where(s => !choosenSystems.Contains(s.ID)));
						OnPropertyChanged("CanChooseExisting");
						// The leading empty string gives the view a blank entry meaning no
						// existing system.
						return new CompositeCollection()
						{
							string.Empty,
							new CollectionContainer() { Collection = existing }
						};
					}
				}
				OnPropertyChanged("CanChooseExisting");
				return null;
			}
		}

		public void RefreshExisting() {
			OnPropertyChanged("ExistingSystems");
		}

		/// <summary>
		/// Behandlung des Kommandos zur Auswahl eins MidafenSystems aus der PreviewTabelle
		/// </summary>
		public override void ChooseClassification(object param) {
			var view = new ChooseSystemClassificationView(Project);
			if (DialogServiceBase.CommonDialogService.ShowDialog(view) == true) {
				this.Classification = view.ChoosenClassification;
				OnPropertyChanged("State");
				OnPropertyChanged("ExistingSystems");
			}
		}

		/// <summary>
		/// Bei Änderung der Konfiguration im ComponentContextMenu werden die Geschwister aktualisiert.
		/// </summary>
		public void UpdateListOfComponents(ComponentViewModel currentComponentVM) {
			// Components not owned by this system are ignored.
			int index = this.importComponents.IndexOf(currentComponentVM);
			if (index < 0) return;

			//Alle Produkte im dem ConfigContext sammeln
			TdbImportComponentConfiguration configuration = currentComponentVM.ImportConfiguration;
			SystemViewModel sysVm = currentComponentVM.ImportSystem;
			// Every component with the same configuration object is rebuilt, because a
			// configuration change can regroup the instances differently across components.
			List<ComponentViewModel> importsWithSameConfiguration = this.importComponents.ToList().FindAll(c => c.ImportConfiguration == configuration);

			ObservableCollection<IfcObject> ifcObjectsInList = new ObservableCollection<IfcObject>();
			foreach (ComponentViewModel comp in importsWithSameConfiguration) {
				List<ComponentInstanceViewModel> siblings = comp.ImportInstances;
				foreach (ComponentInstanceViewModel containerVm in siblings) {
					ifcObjectsInList.Add(containerVm.Instance);
				}
			}

			foreach (ComponentViewModel comp in importsWithSameConfiguration) {
				this.importComponents.Remove(comp);
			}

			// The components are rebuilt from the collected IFC instances, using the configuration
			// and owner of the component that changed.
			var theBuilder = new SystemAndComponentBuilder(Project);
			foreach (ComponentViewModel newComp in theBuilder.BuildComponentsFromIfcObjects(ifcObjectsInList, sysVm.Configuration, sysVm, null)) {
				this.importComponents.Add(newComp);
			}
		}

		internal void SetIncluded() {
			this.isIncluded = true;
			OnPropertyChanged("IsIncluded");
			OnPropertyChanged("IsNotIncluded");
		}

		/// <summary>
		/// Must run inside the command's transaction. Setting TdbSystem here changes preview state,
		/// which SetImportStatus reverts if the transaction is rolled back.
		/// </summary>
		internal bool Import(MidafenImportLogger logger) {
			TdbManager tdbManager = (TdbManager)Project.TdbManager;
			this.tdbSystemBeforeImport = this.TdbSystem;

			if (this.TdbSystem == null) {
				// Classification must not be null here; the command only imports systems that have
				// one.
				this.TdbSystem =tdbManager.CreateNewSystem(Name, Classification, Classification.ID);
			}

			if (IfcSystem != null) {
				this.TdbSystem.Guid = IfcSystem.GlobalId;
			}

			var boolTDBsystem = TdbSystem.Save();

			// Counted before the save result is known, so a failed save still counts as an
			// imported system.
			logger.NoSystemsImported++;
			// Marks the state that SetImportStatus confirms or rolls back after the transaction
			// ends.
			this.isImportedInCurrentTransaction = true;

			if (boolTDBsystem) {
				// All stops at the first component that fails, so the remaining components are not
				// imported.
				return ImportComponents
					.Where(c => c.IsIncluded && c.Classification != null)
					.All(component => component.Import(logger));
			}

			return false;
		}

		/// <summary>
		/// Runs only once per import, and only for systems that Import touched. On failure the
		/// TdbSystem from before Import is restored so the preview matches the rolled-back database.
		/// </summary>
		internal void SetImportStatus(bool success) {
			if (this.isImportedInCurrentTransaction) {
				this.isImportedInCurrentTransaction = false;

				if (!success) {
					this.TdbSystem = this.tdbSystemBeforeImport;
				}

				ImportComponents
					.Where(c => c.IsIncluded && c.Classification != null)
					.ForEach(c => c.SetImportStatus(success));
			}
		}
	}
}
