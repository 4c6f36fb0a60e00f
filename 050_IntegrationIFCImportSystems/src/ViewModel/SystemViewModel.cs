/*
 * View model for one system row in the IFC import preview tree. It is built either from a given
 * set of components or from an IfcSystem, whose grouped elements the builder turns into
 * components, classification suggestions and a possible match to an already stored system. Setting
 * the matched system (TdbSystem) or the classification cascades to the components and, through
 * previewVM, to sibling systems so that their candidate lists stay consistent. Import creates or
 * saves the system and then imports the included components; SetImportStatus must follow, to roll
 * back the matched system on failure and pass the outcome on to the components.
 */
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.Progress;
using Frontend.WPF.Icons;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.DialogService;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using PGK.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.ViewModel {
    using ProgressDialog = Frontend.Controls.WPF.Progress.ProgressDialog;

    public class SystemViewModel : PreviewElementViewModel {

        /// <summary>
        /// Lock handed to WPF collection synchronization so ImportComponents can be changed off the
        /// UI thread while it is bound.
        /// </summary>
        private readonly object lockObject = new object();
        private readonly TdbImportConfiguration configuration;
        private readonly SystemsPreviewViewModel previewVM;
        private readonly ObservableCollection<ComponentViewModel> importComponents;
        private IImportSystem tdbSystem;
        /// <summary>
        /// Holds TdbSystem as it was when Import started, so SetImportStatus can restore it if the
        /// import fails.
        /// </summary>
        private IImportSystem tdbSystemBeforeImport;

        private bool isIncluded;
        private bool isExpanded;
        /// <summary>
        /// Set by Import and cleared by SetImportStatus, so a status update only affects systems
        /// that were actually imported.
        /// </summary>
        private bool isImportedInCurrentTransaction;
        private IImportSystemClassification classification;
        /// <summary>
        /// Rebuilt on every read of ExistingSystems; CanChooseExisting reads it, so it stays null
        /// or stale until that getter has run.
        /// </summary>
        private List<IImportSystem> existing;
        private readonly IImportSystemsManager systemManager;
        private readonly IClassificationSelector systemClassificationSelector;
        /// <summary>
        /// Set only by ChooseClassification; makes State green even when several classifications
        /// were suggested.
        /// </summary>
        private bool manualSelectedClassification = false;

        /// <summary>
        /// Components are supplied directly, so there are no classification suggestions, no
        /// IfcSystem, no matched system, and IsNotAlreadyImported stays true.
        /// </summary>
        public SystemViewModel(TdbImportConfiguration configuration, IEnumerable<ComponentViewModel> components, SystemsPreviewViewModel previewVM, IImportSystemsManager systemsManager, IClassificationSelector systemClassificationSelector) : this(configuration, previewVM, systemsManager, systemClassificationSelector) {
            this.importComponents = new ObservableCollection<ComponentViewModel>();
            this.ImportComponents.AddRangeUnique(components);

            // Must run after the collection is created and filled, with the same lock that any
            // background writer uses.
            BindingOperations.EnableCollectionSynchronization(this.ImportComponents, lockObject);
            this.UpdateBaseComponentStatusSuggestion();
        }

        public SystemViewModel(IfcSystem ifcSystem, TdbImportConfiguration configuration, SystemAndComponentBuilder builder, SystemsPreviewViewModel previewVM, IImportSystemsManager systemsManager, IClassificationSelector systemClassificationSelector) : this(configuration, previewVM, systemsManager, systemClassificationSelector) {
            this.IfcSystem = ifcSystem;
            this.Name = ifcSystem.Name;

            // A system with no grouping relation yields an empty list; only related objects that
            // are IfcElement are taken.
            IEnumerable<IfcObject> ifcObjectsInSystem = ifcSystem.IsGroupedBy != null ? (IEnumerable<IfcObject>)ifcSystem.IsGroupedBy.RelatedObjects.OfType<IfcElement>() : new List<IfcObject>();

            IList<ComponentViewModel> importComponents = builder.BuildComponentsFromIfcObjects(ifcObjectsInSystem, this.configuration, this, null);
            this.importComponents = new ObservableCollection<ComponentViewModel>();
            this.importComponents.AddRangeUnique(importComponents);

            BindingOperations.EnableCollectionSynchronization(this.ImportComponents, lockObject);

            // The first suggestion becomes the default; it is already in the list, so the
            // Classification setter adds nothing.
            this.ClassificationSuggestion = new ObservableCollection<IImportSystemClassification>(builder.GetSystemClassificationSuggestionsFromComponents(importComponents));
            if (this.ClassificationSuggestion.Count > 0) {
                this.Classification = this.ClassificationSuggestion[0];
            }

            // Done after the classification default: a match makes the TdbSystem setter overwrite
            // the classification and Name with the stored system's values.
            IImportSystem matchedSystem = builder.GetExistingMatchedSystem(ifcSystem);
            this.IsNotAlreadyImported = matchedSystem == null;
            this.TdbSystem = matchedSystem;

            this.UpdateBaseComponentStatusSuggestion();
        }

        /// <summary>
        /// As the base component suggestion strongly depends on the other suggested systems, 
        /// they have to be updated after all systems have been added.
        /// </summary>
        internal void UpdateBaseComponentStatusSuggestion() {
            // Example: if exactly one component belongs to several systems it becomes the base
            // component; with two or more, every one of them is set to false; with none, nothing
            // changes.
            var multipleMembers = this.ImportComponents.Where(i => i.IsMultipleSystemMember).ToList();
            multipleMembers.ForEach(m => {
                m.IsBaseComponent = multipleMembers.Count == 1;
            });
        }

        /// <summary>
        /// Shared initialization; importComponents is not set here, so each public constructor must
        /// create it before using ImportComponents.
        /// </summary>
        private SystemViewModel(TdbImportConfiguration configuration, SystemsPreviewViewModel previewVM, IImportSystemsManager systemsManager, IClassificationSelector systemClassificationSelector) {
            this.ClassificationSuggestion = new ObservableCollection<IImportSystemClassification>();
            this.configuration = configuration;
            this.previewVM = previewVM;
            this.IsNotAlreadyImported = true;
            this.systemManager = systemsManager;
            this.systemClassificationSelector = systemClassificationSelector;
        }

        public TdbImportConfiguration Configuration {
            get {
                return configuration;
            }
        }

        public override int ImportElementCount {
            get {
                return ImportComponents.Count;
            }
        }

        public override HorizontalAlignment IconHorizontalAlignment {
            get {
                return HorizontalAlignment.Left;
            }
        }

        public IImportSystem TdbSystem {
            get {
                return tdbSystem;
            }
            set {
                tdbSystem = value;
                IsExisting = tdbSystem != null;

                if (tdbSystem != null) {
                    // Writes the field, not the Classification setter, so the suggestion list is
                    // not extended; the change is announced further down.
                    classification = tdbSystem.Classification;

                    // Example: number 12 and name "Heating" give "12 - Heating". Setting null
                    // later does not restore the previous Name.
                    Name = string.Format("{0} - {1}", tdbSystem.Number, tdbSystem.Name);
                    ExistingComponents = new ObservableCollection<IExistingComponent>(systemManager.GetComponentsForSystem(tdbSystem, Configuration));
                }
                else {
                    this.ExistingComponents = null;
                }

                //update the componentviewModels, that already assigned to me
                ImportComponents.ForEach(c => {
                    c.RefreshExisting();
                });
                //update SystemViewModel that has the same classification
                if(classification != null) {
                    // Siblings with the same classification re-query ExistingSystems, which leaves
                    // out systems chosen elsewhere, so a stored system cannot be picked twice.
                    previewVM.GetSystems().Where(s => s != this && s.Classification != null && s.Classification.Id == this.classification.Id).ForEach(s =>
                    {
                        s.RefreshExisting();
                    });
                }
                OnPropertyChanged("Classification");
                OnPropertyChanged("Name");
                OnPropertyChanged("IsExisting");
                OnPropertyChanged("IsNew");
            }
        }

        public ObservableCollection<IExistingComponent> ExistingComponents {
            get;
            private set;
        }

        public IfcSystem IfcSystem {
            get;
            private set;
        }

        public IImportSystemClassification Classification {
            get {
                return classification;
            }

            set {
                classification = value;
                // Keeps the suggestion list free of duplicates, so a manual choice shows up in it.
                if(!this.ClassificationSuggestion.Contains(value)) {
                    this.ClassificationSuggestion.Add(value);
                    OnPropertyChanged("ClassificationSuggestion");
                }
                // Makes bindings re-read ExistingSystems, which re-queries the candidates for the
                // new classification.
                OnPropertyChanged("ExistingSystems");
                OnPropertyChanged("Classification");
            }
        }

        public ObservableCollection<IImportSystemClassification> ClassificationSuggestion {
            get;
            private set;
        }

        public override string Label {
            get {
                string label = Name;
                if (TdbSystem != null) {
                    // Appends a fixed tag and the matched system's number in brackets.
                    label += string.Format(" [{0}: {1}]", "MIDAFEN", TdbSystem.Number);
                }

                return label;
            }
        }

        public override bool IsEnabled {
            get {
                return IsIncluded;
            }
        }

        public override bool IsIncluded {
            get {
                return isIncluded;
            }
            set {
                this.isIncluded = value;
                foreach (var comp in ImportComponents) {
                    // A component is only included while its system is included and it can be
                    // included itself; excluding the system excludes all of its components.
                    comp.IsIncluded = value && comp.CanInclude;
                }
                OnPropertyChanged("IsIncluded");
                OnPropertyChanged("IsEnabled");
                OnPropertyChanged("IsNotIncluded");
                OnPropertyChanged("CanChooseExisting");
            }
        }

        public ObservableCollection<ComponentViewModel> ImportComponents {
            get {
                return importComponents;
            }
        }

        public override string Name {
            get;
            set;
        }

        public override int Level {
            get {
                return 1;
            }
        }

        public override ImageSource Icon {
            get {
                return IconManager.GetSystemImage("SystemColor", "");
            }
        }

        public SolidColorBrush State {
            get {
                // Colour order: white if already imported, red with no suggestion, green with
                // exactly one or a manual choice, orange with several automatic ones.
                if (IsAlreadyImported) {
                    return Brushes.White;
                }
                else if (ClassificationSuggestion.Count == 0) {
                    return Brushes.Red;
                }
                else if (ClassificationSuggestion.Count == 1 || manualSelectedClassification) {
                    return Brushes.Green;
                }

                return Brushes.Orange;
            }
        }

        public override ObservableCollection<ContextMenuItemViewModel> ContextMenuItems {
            get { 
                // A new, empty collection on each read, so this row never offers context menu
                // entries.
                return new ObservableCollection<ContextMenuItemViewModel>();
            }
        }

        public bool IsExpanded {
            get {
                return isExpanded;
            }
            set {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public override bool CanChooseExisting {
            get {
                // Depends on existing, which only the ExistingSystems getter fills.
                return IsIncluded && IsNotAlreadyImported && Classification != null && existing != null && existing.Count > 0;
            }
        }

        public CompositeCollection ExistingSystems {
            get {
                // Reading this property has side effects: it resets existing and raises
                // CanChooseExisting.
                existing = new List<IImportSystem>();

                // Change - only query, when there is a classification
                if (Classification != null && IsNotAlreadyImported)
                {
                    // Only stored systems of the current classification that are editable are
                    // offered.
                    List<IImportSystem> existingInternal = this.systemManager.GetSystemsByClassification(classification).Where(sys => sys.Editable).ToList();

                    if (existingInternal.Count > 0) {
                        // Ids of stored systems already matched by other rows are excluded from
                        // this row's candidates.
                        List<int> choosenSystems = this.previewVM.GetSystems().Where(vm => vm != this && vm.TdbSystem != null).Select(s => s.TdbSystem.Id).ToList();
                        existing.AddRange(existingInternal.Where(s => !choosenSystems.Contains(s.Id)));
                        this.OnPropertyChanged("CanChooseExisting");

                        var result = new CompositeCollection();
                        // An empty string is placed ahead of the candidate systems in the
                        // composite list.
                        result.Add(string.Empty);
                        result.Add(new CollectionContainer { Collection = this.existing });

                        return result;
                    }
                }

                OnPropertyChanged("CanChooseExisting");
                // Returned when there is no classification, the system is already imported, or no
                // editable candidate exists; existing is then empty.
                return null;
            }
        }

        public void RefreshExisting() {
            OnPropertyChanged("ExistingSystems");
        }

        public override void ChooseClassification(object param) {

            // The selector calls back with its result, which is wrapped as the new classification,
            // marked as manual, and State is announced so the colour updates.
            systemClassificationSelector.SelectClassification(
                res => {
                    this.Classification = new ImportSystemClassification(res);
                    this.manualSelectedClassification = true;
                    Notify(() => State);
                });
        }

        public void UpdateListOfComponents(ComponentViewModel currentComponentVM, SystemAndComponentBuilder builder) {
            // Components that do not belong to this system are ignored.
            if (this.importComponents.IndexOf(currentComponentVM) < 0)
                return;

            var clickedPipeOrDuctConfig = currentComponentVM.ImportConfiguration;
            var updatedSystems = currentComponentVM.ImportSystem;

            // Every component sharing the clicked component's import configuration object is
            // replaced, not only the clicked one.
            List<ComponentViewModel> viewModelsToDelete = this.importComponents.ToList().FindAll(c => c.ImportConfiguration == clickedPipeOrDuctConfig);
            
            ObservableCollection<IfcObject> elementInstances = new ObservableCollection<IfcObject>();

            // Instances are gathered before removal, since the removed view models are the only
            // source of them.
            foreach(var vm in viewModelsToDelete) {
                foreach(var item in vm.ImportInstances) {
                    elementInstances.Add(item.Instance);
                }
            }

            foreach (var vm in viewModelsToDelete) {
                this.importComponents.Remove(vm);
            }

            // The rebuilt components use the configuration and parent taken from the clicked
            // component's ImportSystem, and are added back to this system's collection.
            foreach (var vm in builder.BuildComponentsFromIfcObjects(elementInstances, updatedSystems.Configuration, updatedSystems, null)) {
                this.importComponents.Add(vm);
            }

            // Membership may have changed, so the base component flags are recomputed.
            this.UpdateBaseComponentStatusSuggestion();
        }

        public bool Import(MidafenImportLogger logger, IImportSystemPersister persister, IImportComponentPersister componentPersister) {
            this.tdbSystemBeforeImport = this.TdbSystem;
            if (this.TdbSystem == null) {
                // Writes the field, not the TdbSystem setter, so no refresh or notification runs
                // for the newly created system.
                tdbSystem = persister.CreateNewSystem(Name, Classification);
                logger.NoSystemsImported++;
            }

            if (IfcSystem != null)
                TdbSystem.SetGuid(IfcSystem.GlobalId);

            bool result = persister.Save(TdbSystem);
            // Set even when saving failed, so SetImportStatus still runs for this system.
            this.isImportedInCurrentTransaction = true;

            // Only included components with a selected article are imported.
            var importItems = ImportComponents.Where(c => c.IsIncluded && c.SelectedArticle != null);

            foreach (ComponentViewModel c in importItems) {
                ProgressDialog.Current.Report(c.Name);
                // Once result is false, the short-circuit skips Import on the remaining
                // components, though progress is still reported for each.
                result = result && c.Import(logger, componentPersister, persister);
            }

            return result;
        }

        internal void SetIncluded() {
            // Writes the field directly, so unlike the IsIncluded setter it does not change
            // component inclusion.
            this.isIncluded = true;
            OnPropertyChanged("IsIncluded");
            OnPropertyChanged("IsNotIncluded");
        }

        internal void SetImportStatus(bool success) {
            // Only acts on a system that went through Import since the last status update, and
            // clears the flag so a second call has no effect. On failure the TdbSystem setter runs
            // with the system from before Import, which resets ExistingComponents and refreshes the
            // components and the other systems.
            if (this.isImportedInCurrentTransaction) {
                this.isImportedInCurrentTransaction = false;
                if (!success)
                    TdbSystem = this.tdbSystemBeforeImport;

                // Selects components by classification rather than by selected article, which is
                // the filter Import uses.
                var importItems = ImportComponents.Where(c => c.IsIncluded && c.Classification != null);

                foreach (ComponentViewModel c in importItems) {
                    c.SetImportStatus(success);
                }
            }
        }
    }


}
