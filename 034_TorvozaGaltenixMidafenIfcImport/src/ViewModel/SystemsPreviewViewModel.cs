/*
 * Drives the import preview, where systems and their components show in one flat list:
 * importSystems holds the systems, and previewElements holds each system followed, while it is
 * expanded, by its components. Systems must be registered through AddSystem, which hooks each
 * system's ImportComponents changes so the flat list follows adds and removes; ClearImportSystems
 * and RemoveSystem unhook them. Changes to the selection set SelectedComponent and rebuild the
 * context menu. Menu commands toggle grouping attribute configurations or move components between
 * systems, and a system left empty is deleted when its IfcSystem is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using Torvoza.MVVM;
using Frontend.Infrastructure.Commands;
using Torvoza.Edm.IfcClasses;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    public class SystemsPreviewViewModel : ViewModelBase
    {
        private readonly Project project;
        /// <summary>
        /// The systems in the order they were added; previewElements is the flattened list the view
        /// shows.
        /// </summary>
        private readonly DispatchingObservableCollection<SystemViewModel> importSystems;
        private readonly DispatchingObservableCollection<PreviewElementViewModel> previewElements;
        /// <summary>
        /// Filled by the view through SelectedPreviewElements; every change runs
        /// SelectedPreviewElementsChanged.
        /// </summary>
        private readonly ObservableCollection<PreviewElementViewModel> selectedPreviewElements;
        private ComponentViewModel selectedComponent;

        public SystemsPreviewViewModel(Project project, DelegateCommand zoomCommand)
        {
            this.project = project;
            // The explicit cast throws InvalidCastException if the project's TdbManager is not a
            // TdbManager.
            var tdbManager = (TdbManager)project.TdbManager;
            ZoomCommand = zoomCommand;
            // Syncs the flat list with the system's current IsExpanded value; a parameter that is
            // not a SystemViewModel is ignored.
            ExpandCollapsCommand = new DelegateCommand((obj) =>
            {
                SystemViewModel system = obj as SystemViewModel;
                if (system != null)
                {
                    AddOrRemoveComponentsToPreviewList(system);
                }
                
            });

            Hashtable classificationTable = tdbManager.GetSystemClassificationsHashTable();
            // Hashtable enumeration order is unspecified, so the order of these lists is not
            // defined.
            this.Classifications = classificationTable.Values.Cast<TdbSystemClassification>().ToList();

            Hashtable componentClassificationsTable = tdbManager.GetComponentClassificationRecordsHashTable();
            ComponentClassifications = componentClassificationsTable.Values.Cast<TdbComponentClassificationRecord>().ToList();            

            this.importSystems = new DispatchingObservableCollection<SystemViewModel>();
            this.previewElements = new DispatchingObservableCollection<PreviewElementViewModel>();
            this.selectedPreviewElements = new ObservableCollection<PreviewElementViewModel>();
            // Subscribed once here; the handler relies on the collection never being replaced.
            selectedPreviewElements.CollectionChanged += SelectedPreviewElementsChanged;
        }

        public DelegateCommand ZoomCommand { get; private set; }

        public DelegateCommand ExpandCollapsCommand { get; private set; }

        public List<TdbSystemClassification> Classifications { get; private set; }
        public List<TdbComponentClassificationRecord> ComponentClassifications { get; private set; }

        public ObservableCollection<PreviewElementViewModel> PreviewElements
        {
            get { return this.previewElements; }
        }

        public ComponentViewModel SelectedComponent
        {
            get
            {
                return this.selectedComponent;
            }
            private set
            {
                this.selectedComponent = value;
                OnPropertyChanged("SelectedComponent");
            }
        }

        public IList<PreviewElementViewModel> SelectedPreviewElements
        {
            get
            {
                return this.selectedPreviewElements;
            }
        }

        /// <summary>
        /// Built anew on every read, and the view is told to re-read it after selection or
        /// configuration changes. It returns null when nothing is selected or when systems and
        /// components are mixed. With several elements of one kind selected, the menu comes from
        /// the first of them. For example, selecting two components gives the first component's
        /// menu.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (selectedPreviewElements.Count == 0) return null;
                var system = selectedPreviewElements.FirstOrDefault(e => e is SystemViewModel);
                var component = selectedPreviewElements.FirstOrDefault(e => e is ComponentViewModel);
                if (system != null && component != null)
                {
                    //No menu items shown if both system and component is selected
                    return null;
                }

                var contextMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
                if (system != null)
                {
                    var systemVM = (SystemViewModel)system;
                    //Add menu items that are always shown
                    foreach (var item in systemVM.ContextMenuItems)
                    {
                        contextMenuItems.Add(item);
                    }
                    AddSystemContextMenuItems(contextMenuItems, systemVM);
                }
                else if (component != null)
                {
                    var componentVM = (ComponentViewModel)component;
                    //Add menu items that are always shown
                    foreach (var item in componentVM.ContextMenuItems)
                    {
                        contextMenuItems.Add(item);
                    }
                    AddComponentContextMenuItems(contextMenuItems, componentVM);
                }

                return contextMenuItems;
            }
        }

        public bool GetInstanceProperties { get; set; }

        public IEnumerable<SystemViewModel> GetSystems() { return this.importSystems; }

        public void AddSystem(SystemViewModel newSystem)
        {
            // Null is refused with an ArgumentException rather than an ArgumentNullException.
            if (newSystem == null) throw new ArgumentException("The parameter should not be null. The issue will be reported.", "newSystem");
            this.importSystems.Add(newSystem);
            //Add to preview elements as well
            this.previewElements.Add(newSystem);
            // A system starts expanded exactly when it is included, so only included systems show
            // their components at first.
            newSystem.IsExpanded = newSystem.IsIncluded;
            this.AddOrRemoveComponentsToPreviewList(newSystem);
            // From here on, components added to or removed from this system go into or out of the
            // flat list through ImportComponentsChanged.
            newSystem.ImportComponents.CollectionChanged += ImportComponentsChanged;
            
        }

        public void ClearImportSystems()
        {
            foreach (var system in this.importSystems)
            {
                // Handlers are detached before clearing, so cleared systems no longer update this
                // preview.
                system.ImportComponents.CollectionChanged -= ImportComponentsChanged;
            }
            this.importSystems.Clear();
            this.previewElements.Clear();
            OnPropertyChanged("PreviewElements");
        }

        /// <summary>
        /// The system and all of its components are removed from the flat list whether or not it
        /// was expanded; removing a component that is absent does nothing.
        /// </summary>
        public void RemoveSystem(SystemViewModel system)
        {
            this.importSystems.Remove(system);
            this.previewElements.Remove(system);
            foreach (var component in system.ImportComponents)
            {
                this.previewElements.Remove(component);
            }
            system.ImportComponents.CollectionChanged -= ImportComponentsChanged;
        }

        /// <summary>
        /// When the system is expanded, its components are inserted right after it in their own
        /// order. For example, a system at index 3 with two components puts them at 4 and 5. When
        /// it is collapsed, each of its components is removed.
        /// </summary>
        private void AddOrRemoveComponentsToPreviewList(SystemViewModel forSystem)
        {
            if (forSystem.IsExpanded)
            {
                //Add components to preview list
                int offset = this.previewElements.IndexOf(forSystem);
                foreach (var component in forSystem.ImportComponents)
                {
                    offset++;
                    this.previewElements.Insert(offset, component);
                }
            }
            else
            {
                foreach (var component in forSystem.ImportComponents)
                {
                    this.previewElements.Remove(component);
                }
            }
        }

        /// <summary>
        /// Keeps the flat list in step with a system's ImportComponents. New components are shown
        /// only if their system is expanded. Removed components always leave the flat list.
        /// </summary>
        private void ImportComponentsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems != null && args.NewItems.Count > 0)
            {
                foreach (ComponentViewModel component in args.NewItems)
                {
                    // Reads the component's ImportSystem, so the mover sets that property before
                    // adding the component to the new system's list.
                    var system = component.ImportSystem;
                    if (!system.IsExpanded) continue;
                    int insertIndex = 1;
                    //Insert item on position
                    if (!system.ImportComponents.Any() || 
                        (system.ImportComponents.Count == 1 && system.ImportComponents.Last() == component))
                    {
                        insertIndex += this.previewElements.IndexOf(system);
                    }
                    else
                    {
                        // Otherwise it goes after the component just before it in
                        // ImportComponents. For example, with [A, B, C] where C is new and B sits
                        // at index 5, TakeWhile gives [A, B], and C is inserted at 6.
                        insertIndex += this.previewElements.IndexOf(system.ImportComponents.TakeWhile(x => x != component).Last());
                    }
                    
                    this.previewElements.Insert(insertIndex, component);
                }
            }
            if (args.OldItems != null && args.OldItems.Count > 0)
            {
                foreach (ComponentViewModel component in args.OldItems)
                {
                    this.previewElements.Remove(component);
                }
            }
        }

        /// <summary>
        /// SelectedComponent is set only when exactly one element is selected and that element is a
        /// component; any other selection clears it.
        /// </summary>
        private void SelectedPreviewElementsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (selectedPreviewElements.Count == 0)
            {
                SelectedComponent = null;
            }
            else if (selectedPreviewElements.Count == 1)
            {
                PreviewElementViewModel previewElement = selectedPreviewElements[0];
                if (previewElement is ComponentViewModel)
                {
                    SelectedComponent = (ComponentViewModel)previewElement;
                }
                else
                {
                    SelectedComponent = null;
                }
            }
            else
            {
                SelectedComponent = null;
            }
            // These notifications make the view re-read the selection and rebuild the context
            // menu.
            OnPropertyChanged("SelectedPreviewElements");
            OnPropertyChanged("ContextMenuItems");
        }

        /// <summary>
        /// Already-imported components get only their own items. For the others, this adds a
        /// grouping submenu, a move-to-new-system item and a move-to-system submenu.
        /// </summary>
        private void AddComponentContextMenuItems(ICollection<ContextMenuItemViewModel> items, ComponentViewModel componentVM)
        {
            if (componentVM.IsAlreadyImported) return;
            var selectPropertyItem = new ContextMenuItemViewModel(string.Format("{0}...", Language.Language.GetLang("LANG_GROUPING")), null) { SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>() };
            items.Add(selectPropertyItem);
            const string globalIdName = "GlobalId";
            // The type item and the instance item get a parameter only if a matching GlobalId
            // property turns up below.
            var typeItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_GROUP_BY_TYPE_OBJECT"), new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected));
            selectPropertyItem.SubMenuItems.Add(typeItem);
            var instanceItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_GROUP_BY_SPLIT_INTO_INSTANCES"), new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected));
            selectPropertyItem.SubMenuItems.Add(instanceItem);
            var seperator = new ContextMenuItemViewModel();
            selectPropertyItem.SubMenuItems.Add(seperator);
            bool containsTypeGlobalId = false;
            // GetInstanceProperties decides which properties are returned, so it affects which
            // grouping entries appear.
            var properties = componentVM.GetProperties(GetInstanceProperties, true, true);
            foreach (var property in properties)
            {
                //Skip GlobalId properties
                if (property.Name.Equals(globalIdName, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (property.IsTypeProperty)
                    {
                        containsTypeGlobalId = true;
                        typeItem.Parameter = property;
                        typeItem.IsChecked = property.IsGroupedBy;
                    }
                    else
                    {
                        instanceItem.Parameter = property;
                        instanceItem.IsChecked = property.IsGroupedBy;
                    }
                    continue;
                }
                //Only custom properties are selectable
                else if(property.IsGroupedBy || property.HasManyValues ||
                    IsAttributeDefinedInConfiguration(componentVM.ImportConfiguration, property))
                {
                    var item = new ContextMenuItemViewModel(property.Label, new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected));
                    item.Parameter = property;
                    item.IsChecked = property.IsGroupedBy;
                    selectPropertyItem.SubMenuItems.Add(item);
                }
            }

            //Remove unused menu items
            if (!containsTypeGlobalId)
            {
                selectPropertyItem.SubMenuItems.Remove(typeItem);
            }

            // Its command works on the whole current selection, not only on this component.
            var newSystemItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_MOVE_TO_NEW_SYSTEM"), new DelegateCommand<ComponentViewModel>(CreateSystemWithComponents));
            newSystemItem.Parameter = componentVM;
            items.Add(newSystemItem);
            var MoveToSystemItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_MOVE_TO_SYSTEM"), null) { SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>() };
            items.Add(MoveToSystemItem);
            var currentSystem = componentVM.ImportSystem;
            // Lists every other system as a move target, labelled by its Label.
            foreach (var system in this.importSystems)
            {
                //Skip current system as it doesn't make sense to move the component to its current system.
                if (system == currentSystem) continue;
                var item = new ContextMenuItemViewModel(system.Label, new DelegateCommand<SystemViewModel>(MoveComponentToSystem));
                item.Parameter = system;
                MoveToSystemItem.SubMenuItems.Add(item);
            }
        }

        /// <summary>
        /// For a system that is not yet imported, this adds only a move-to-system submenu listing
        /// the other systems. Choosing one moves all components of the selected systems there.
        /// </summary>
        private void AddSystemContextMenuItems(ICollection<ContextMenuItemViewModel> items, SystemViewModel systemVM)
        {
            if (systemVM.IsAlreadyImported) return;
            var moveToSystemItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_MOVE_TO_SYSTEM"), null) { SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>() };
            items.Add(moveToSystemItem);
            foreach (var system in this.importSystems)
            {
                //Skip current system as it doesn't make sense to move the component to its current system.
                if (system == systemVM) continue;
                var item = new ContextMenuItemViewModel(system.Label, new DelegateCommand<SystemViewModel>(MoveComponentToSystem));
                item.Parameter = system;
                moveToSystemItem.SubMenuItems.Add(item);
            }
        }

        /// <summary>
        /// Type properties are looked up among the configuration's type attributes and the rest
        /// among its instance attributes.
        /// </summary>
        private bool IsAttributeDefinedInConfiguration(TdbImportComponentConfiguration config, PropertyViewModel propertyVM)
        {
            if (propertyVM.IsTypeProperty)
            {
                return config.ContainsTypeAttribute(propertyVM.Name);
            }
            return config.ContainsInstanceAttribute(propertyVM.Name);
        }


        /// <summary>
        /// Toggles grouping by this property for the selected component. If no attribute
        /// configuration exists, it creates a type or instance one named after the property; if one
        /// exists, it removes it. With several components selected, SelectedComponent is null, so
        /// nothing happens.
        /// </summary>
        private void ContextMenuPropertySelected(PropertyViewModel propertyVM)
        {
            if (this.SelectedComponent == null) return;
            var currentComponentVM = this.selectedComponent;
            var configuration = currentComponentVM.ImportConfiguration;
            var attributeConfig = configuration.GetAttributeConfiguration(propertyVM.IfcObject, propertyVM.Name);
            if (attributeConfig == null)
            {
                //Attribute config doesn't exist. It should be created
                if (propertyVM.IsTypeProperty)
                {
                    attributeConfig = configuration.NewTypeAttributeConfiguration();
                }
                else
                {
                    attributeConfig = configuration.NewInstanceAttributeConfiguration();
                }
                attributeConfig.IfcAttribute = propertyVM.Name;
            }
            else
            {
                //Attribute configuration exist. It must be removed
                configuration.RemoveAttributeConfiguration(propertyVM.IfcObject, attributeConfig);
            }
            // Tells the owning system about the changed configuration, then refreshes the menu so
            // the checked states match.
            currentComponentVM.ImportSystem.UpdateListOfComponents(currentComponentVM);
            OnPropertyChanged("ContextMenuItems");
        }

        /// <summary>
        /// Moves every selected component into one new system. The loop casts each element to
        /// ComponentViewModel, so it depends on the component menu only being offered when no
        /// system is selected.
        /// </summary>
        private void CreateSystemWithComponents(ComponentViewModel tmpComponent)
        {
            SystemViewModel newSystem = null;
            // The loop runs over a copy, so it is unaffected if the selection changes while
            // components move.
            IList<PreviewElementViewModel> previewElements = this.selectedPreviewElements.ToList();
            foreach (ComponentViewModel previewElement in previewElements)
            {
                //Create new configuration based on the current configuration
                var currentConfig = previewElement.ImportSystem.Configuration.Clone();
                if (newSystem == null)
                {
                    // Dispatcher.CurrentDispatcher is the dispatcher of the calling thread.
                    newSystem = new SystemViewModel(this.project,
                        currentConfig
                        , new ObservableCollection<ComponentViewModel>()
                        , Dispatcher.CurrentDispatcher,
                        this)
                    {
                        Name = "New system",
                        IsExpanded = true,
                        IsIncluded = true,
                        IsSelected = true
                    };
                    // The system is registered before the moves; since it is expanded, each moved
                    // component is shown under it through ImportComponentsChanged.
                    AddSystem(newSystem);
                }
                MoveComponentToSystem(previewElement, previewElement.ImportSystem, newSystem);
                // Moving may change the selection, so each moved component is marked selected
                // again.
                previewElement.IsSelected = true;
            }
        }

        /// <summary>
        /// Moves the selected elements into the chosen system. A selected system gives up all of
        /// its components, and a selected component moves by itself.
        /// </summary>
        private void MoveComponentToSystem(SystemViewModel system)
        {
            IList<PreviewElementViewModel> previewElements = this.selectedPreviewElements.ToList();
            foreach (var previewElement in previewElements)
            {
                if (previewElement is SystemViewModel)
                {
                    var fromSystem = (SystemViewModel)previewElement;
                    // The components are copied into an array because each move removes one from
                    // fromSystem.ImportComponents. Moving the last one can also delete fromSystem.
                    var components = fromSystem.ImportComponents.ToArray();
                    components.ForEach(vm => MoveComponentToSystem(vm, fromSystem, system));
                }
                else if (previewElement is ComponentViewModel)
                {
                    var componentVM = (ComponentViewModel)previewElement;
                    MoveComponentToSystem(componentVM, componentVM.ImportSystem, system);
                }
            }
        }

        /// <summary>
        /// Uses the first import instance, so the component must have at least one. The type object
        /// comes from the instance's first IfcRelDefinesByType relation, or is null if there is
        /// none. The destination configuration then supplies the component configuration.
        /// </summary>
        private void MoveComponentToSystem(ComponentViewModel componentVM, SystemViewModel currentSystemVM, SystemViewModel newSystemVM)
        {
            //Get new configurations
            var instance = componentVM.ImportInstances[0].Instance;
            IfcTypeObject typeObject = null;
            if (instance.IsDefinedBy != null)
            {
                // FirstOrDefault gives null when no such relation exists, and the cast keeps it
                // null.
                var relAssoication = (IfcRelDefinesByType)instance.IsDefinedBy.FirstOrDefault(t => t is IfcRelDefinesByType);
                if (relAssoication != null)
                {
                    typeObject = relAssoication.RelatingType;
                }
            }
            TdbImportComponentConfiguration newComponentConfig = newSystemVM.Configuration.GetComponentConfiguration(typeObject, instance);

            //Move the item to the new
            currentSystemVM.ImportComponents.Remove(componentVM);
            // This must be set before the Add below, because ImportComponentsChanged finds the
            // target system through component.ImportSystem.
            componentVM.ImportSystem = newSystemVM;
            newSystemVM.ImportComponents.Add(componentVM);
            // A moved component takes on the destination system's included state.
            if (newSystemVM.IsIncluded != componentVM.IsIncluded)
            {
                componentVM.IsIncluded = newSystemVM.IsIncluded;
            }
            componentVM.HandleComponentMoved(newSystemVM, newComponentConfig);
            //Delete system if it have no components
            if (currentSystemVM.ImportComponents.Count == 0 && currentSystemVM.IfcSystem == null)
            {
                //Delete since it is not from TDB
                RemoveSystem(currentSystemVM);
            }
            // Move targets and the selection may have changed, so the menu is rebuilt.
            OnPropertyChanged("ContextMenuItems");
        }
    }
}
