/*
 * Backs a preview grid of IFC import systems: each system is followed by its components while it
 * is expanded, and a context menu lets the user regroup, move or split out components before
 * import. Systems live in importSystems, and previewElements is the flat row list the grid shows;
 * a handler on each system's ImportComponents keeps those rows in step whenever components are
 * added or removed. Changes to the selection set SelectedComponent, which highlights duplicates
 * across systems, and prompt the view to rebuild ContextMenuItems. Menu commands edit the
 * component configuration or move components between systems, and those moves reach the grid
 * through the same collection handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.DialogService;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using Languages;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.ViewModel
{
	public class SystemsPreviewViewModel : ViewModelBase
	{
		/// <summary>
		/// Raised after a grouping attribute is toggled for a component, with that component, so
		/// listeners can rebuild its component list.
		/// </summary>
		public event Action<ComponentViewModel> ListOfComponentsNeedsToBeUpdated;

		public DelegateCommand ZoomCommand { get; private set; }
		public DelegateCommand ExpandCollapsCommand { get; private set; }

		public ObservableCollection<PreviewElementViewModel> PreviewElements
		{
			get { return previewElements; }
		}

		public ComponentViewModel SelectedComponent
		{
			get
			{
				return selectedComponent;
			}
			// The old component is cleared before the field changes and the new one is highlighted
			// after, so exactly the current selection's group stays blue.
			private set
			{
				SelectedComponentChanged(selectedComponent, true);
				
				selectedComponent = value;

				OnPropertyChanged("SelectedComponent");

				SelectedComponentChanged(selectedComponent, false);
			}
		}
		
		/// <summary>
		/// For a component that also belongs to other systems, paints the original (IsDuplicateOf,
		/// or the component itself) and every entry in its MembersInOtherSystems: white when
		/// clearing, DeepSkyBlue when highlighting.
		/// </summary>
		private void SelectedComponentChanged(ComponentViewModel component, bool clear)
		{
			if (component != null && component.IsMultipleSystemMember)
			{
				var first = (component.IsDuplicateOf ?? component);
				var brush = clear ? Brushes.White : Brushes.DeepSkyBlue;
				first.ImportCountBackground = brush;
				first.MembersInOtherSystems.ForEach(m => m.ImportCountBackground = brush);
			}
		}

		public IList<PreviewElementViewModel> SelectedPreviewElements
		{
			get { return selectedPreviewElements; }
		}

		/// <summary>
		/// Built fresh on each read, so raising a change for this property is what refreshes the
		/// menu.
		/// </summary>
		public ObservableCollection<ContextMenuItemViewModel> ContextMenuItems
		{
			get
			{
				if (selectedPreviewElements.Count == 0)
					return null;

				var systemVM = (SystemViewModel) selectedPreviewElements.FirstOrDefault(e => e is SystemViewModel);
				var componentVM = (ComponentViewModel) selectedPreviewElements.FirstOrDefault(e => e is ComponentViewModel);
				
				// A mixed selection of systems and components gets no menu; otherwise only the
				// first selected system or component supplies the item-specific entries.
				if (systemVM != null && componentVM != null)
					return null;

				var items = new ObservableCollection<ContextMenuItemViewModel>();
				
				if (systemVM != null)
				{
					foreach (var subItem in systemVM.ContextMenuItems)
					{
						items.Add(subItem);
					}
					
					AddSystemContextMenuItems(items, systemVM);
				}
				else if (componentVM != null)
				{
					foreach (var subItem in componentVM.ContextMenuItems)
					{
						items.Add(subItem);
					}
					
					AddComponentContextMenuItems(items, componentVM);
				}

				return items;
			}
		}

		public bool GetInstanceProperties { get; set; }
		
		
		public SystemsPreviewViewModel(DelegateCommand zoomCommand,
		                               IImportSystemsManager systemsManager,
		                               IClassificationSelector systemClassificationSelector)
		{
			this.systemsManager = systemsManager;
			this.systemClassificationSelector = systemClassificationSelector;
			
			ZoomCommand = zoomCommand;
			// Expanding or collapsing a system inserts or removes its component rows; arguments
			// that are not a SystemViewModel are ignored.
			ExpandCollapsCommand = new DelegateCommand(obj =>
			                                           {
			                                           	var vm = obj as SystemViewModel;
			                                           	if (vm != null)
			                                           	{
			                                           		AddOrRemoveComponentsToPreviewList(vm);
			                                           	}
			                                           });

			importSystems = new ObservableCollection<SystemViewModel>();
			previewElements = new ObservableCollection<PreviewElementViewModel>();
			BindingOperations.EnableCollectionSynchronization(previewElements, lockObject);
			BindingOperations.EnableCollectionSynchronization(importSystems, lockObject);
			
			selectedPreviewElements = new ObservableCollection<PreviewElementViewModel>();
			selectedPreviewElements.CollectionChanged += SelectedPreviewElementsChanged;
		}
		
		public IEnumerable<SystemViewModel> GetSystems()
		{
			return importSystems;
		}
		
		/// <summary>
		/// A new system goes to the end of both lists, starts expanded only if it is included, and
		/// from then on has its component changes mirrored into the preview rows.
		/// </summary>
		public void AddSystem(SystemViewModel newSystem)
		{
			if (newSystem == null)
				throw new ArgumentException("The parameter should not be null. The issue will be reported.", "newSystem");
				
			importSystems.Add(newSystem);
			previewElements.Add(newSystem);
			newSystem.IsExpanded = newSystem.IsIncluded;
			AddOrRemoveComponentsToPreviewList(newSystem);
			
			newSystem.ImportComponents.CollectionChanged += ImportComponentsChanged;
		}
		
		public void ClearImportSystems()
		{
			// Detaching first stops components of the discarded systems from still being inserted
			// into or removed from the preview rows.
			foreach (var importSystem in importSystems)
			{
				importSystem.ImportComponents.CollectionChanged -= ImportComponentsChanged;
			}
			
			importSystems.Clear();
			previewElements.Clear();
			
			OnPropertyChanged("PreviewElements");
		}
		
		/// <summary>
		/// Component rows are removed whether or not the system was expanded; removing an absent
		/// row changes nothing.
		/// </summary>
		public void RemoveSystem(SystemViewModel system)
		{
			importSystems.Remove(system);
			previewElements.Remove(system);
			
			foreach (var component in system.ImportComponents)
			{
				previewElements.Remove(component);
			}
			
			system.ImportComponents.CollectionChanged -= ImportComponentsChanged;
		}

		private void AddOrRemoveComponentsToPreviewList(SystemViewModel forSystem)
		{

			// IsExpanded is compared with true, so a value of null counts as collapsed. Components
			// are inserted directly after the system row in their list order: for a system at row
			// 3 with components A and B, A goes to row 4 and B to row 5.
			if (forSystem.IsExpanded == true)
			{
				var index = previewElements.IndexOf(forSystem);

				foreach (var component in forSystem.ImportComponents)
				{
					index++;
					previewElements.Insert(index, component);
				}
			}
			else
			{
				foreach (var component in forSystem.ImportComponents)
				{
					previewElements.Remove(component);
				}
			}
		}

		/// <summary>
		/// When this runs, the sender's list already holds the new component. A component is
		/// inserted after the system row if it is the system's only one, otherwise right after the
		/// component listed before it. For example, with ImportComponents [A, B, C] and C just
		/// added, TakeWhile gives [A, B], B sits at row 7, so C is inserted at row 8. Collapsed
		/// systems get no new rows.
		/// </summary>
		private void ImportComponentsChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			if (args.NewItems != null && args.NewItems.Count > 0)
			{
				foreach(ComponentViewModel component in args.NewItems)
				{
					var system = component.ImportSystem;
					if (system.IsExpanded == true)
					{
						var index = 1;
						
						if (!system.ImportComponents.Any() ||
						    system.ImportComponents.Count == 1 && system.ImportComponents.Last() == component)
						{
							index += previewElements.IndexOf(system);
						}
						else
						{
							index += previewElements.IndexOf(
								                system.ImportComponents.TakeWhile(x => x != component).Last());
						}
						
						previewElements.Insert(index, component);
					}
				}
			}
			
			if (args.OldItems != null && args.OldItems.Count > 0)
			{
				foreach (ComponentViewModel component in args.OldItems)
				{
					previewElements.Remove(component);
				}
			}
		}
		
		/// <summary>
		/// SelectedComponent is set only when exactly one element is selected and it is a
		/// component; any other selection clears it.
		/// </summary>
		private void SelectedPreviewElementsChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			if (selectedPreviewElements.Count == 0)
			{
				SelectedComponent = null;
			}
			else if ( selectedPreviewElements.Count == 1)
			{
				var element = selectedPreviewElements[0];
				if (element is ComponentViewModel)
				{
					SelectedComponent = (ComponentViewModel) element;
				}
				else
					SelectedComponent = null;
			}
			else
			{
				SelectedComponent = null;
			}
			
			OnPropertyChanged("SelectedPreviewElements");
			OnPropertyChanged("ContextMenuItems");
		}
		
	
		/// <summary>
		/// Adds nothing for components that were already imported. Otherwise builds a grouping
		/// submenu, a move-to-new-system entry and a move-to-system submenu.
		/// </summary>
		private void AddComponentContextMenuItems(ICollection<ContextMenuItemViewModel> items, ComponentViewModel componentVM)
		{
			if (componentVM.IsAlreadyImported)
				return;

			var mainMenuItem = new ContextMenuItemViewModel(string.Format("{0}...", Language.GetLang("LANG_GROUPING")), null);
			mainMenuItem.SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
			items.Add(mainMenuItem);

			var typeMenuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_GROUP_BY_TYPE_OBJECT"), new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected));
			mainMenuItem.SubMenuItems.Add(typeMenuItem);
			
			var instanceMenuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_GROUP_BY_SPLIT_INTO_INSTANCES"), new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected));
			mainMenuItem.SubMenuItems.Add(instanceMenuItem);

			// An item with no label or command, placed between the two fixed GlobalId entries and
			// the per-property entries.
			var propertyMenuItem = new ContextMenuItemViewModel();
			mainMenuItem.SubMenuItems.Add(propertyMenuItem);

			var hasTypeProperty = false;
			foreach (var property in componentVM.GetProperties(GetInstanceProperties, true, true))
			{
				// The GlobalId property gives the parameter for one of the two fixed entries: the
				// type entry if it is a type property, otherwise the instance entry. Its check
				// mark shows whether grouping by it is on.
				if (property.Name.Equals("GlobalId", StringComparison.CurrentCultureIgnoreCase))
				{
					if (property.IsTypeProperty)
					{
						hasTypeProperty = true;
						typeMenuItem.Parameter = property;
						typeMenuItem.IsChecked = property.IsGroupedBy;
					}
					else
					{
						instanceMenuItem.Parameter = property;
						instanceMenuItem.IsChecked = property.IsGroupedBy;
					}
				}
				else if (property.IsGroupedBy ||
				         property.HasManyValues ||
				         IsAttributeDefinedInConfiguration(componentVM.ImportConfiguration, property))
				{
					var subItem = new ContextMenuItemViewModel(property.Label, new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected));
					subItem.Parameter = property;
					subItem.IsChecked = property.IsGroupedBy;

					mainMenuItem.SubMenuItems.Add(subItem);
				}
			}

			// Without a type-level GlobalId there is nothing to group by type, so that entry is
			// dropped; the instance entry stays even if no parameter was set.
			if (!hasTypeProperty)
			{
				mainMenuItem.SubMenuItems.Remove(typeMenuItem);
			}

			var menuItem = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_MOVE_TO_NEW_SYSTEM"),
			                                            new DelegateCommand<ComponentViewModel>(CreateSystemWithComponents));
			menuItem.Parameter = componentVM;
			items.Add(menuItem);
			
			mainMenuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_MOVE_TO_SYSTEM"), null);
			mainMenuItem.SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
			items.Add(mainMenuItem);

			var currentSystemVM = componentVM.ImportSystem;
			foreach (var system in importSystems)
			{
				if (system != currentSystemVM)
				{
					var subItem = new ContextMenuItemViewModel(system.Label,
					                                           new DelegateCommand<SystemViewModel>(MoveComponentToSystem));
					subItem.Parameter = system;
					
					mainMenuItem.SubMenuItems.Add(subItem);
				}
			}
		}
		
		
		/// <summary>
		/// Moving from a system moves all components of every selected system, so the target list
		/// leaves out only the first selected system.
		/// </summary>
		private void AddSystemContextMenuItems(ICollection<ContextMenuItemViewModel> items, SystemViewModel systemVM)
		{
			if (systemVM.IsAlreadyImported)
				return;

			var mainMenuItem = new ContextMenuItemViewModel(Language.GetLang("LANG_MOVE_TO_SYSTEM"), null);
			mainMenuItem.SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
			items.Add(mainMenuItem);
			
			foreach (var system in importSystems)
			{
				if (system != systemVM)
				{
					var subItem = new ContextMenuItemViewModel(system.Label,
					                                           new DelegateCommand<SystemViewModel>(MoveComponentToSystem));
					subItem.Parameter = system;
					
					mainMenuItem.SubMenuItems.Add(subItem);
				}
			}
		}

		private bool IsAttributeDefinedInConfiguration(TdbImportComponentConfiguration config,
		                                               PropertyViewModel propertyVM)
		{
			if (propertyVM.IsTypeProperty)
			{
				return config.ContainsTypeAttribute(propertyVM.Name);
			}
			else
			{
				return config.ContainsInstanceAttribute(propertyVM.Name);
			}
		}

		
		/// <summary>
		/// Works as a toggle on the selected component's configuration. If no attribute
		/// configuration exists for the property, a type or instance one is requested from the
		/// configuration and given the property's name; if one exists, it is removed. Listeners are
		/// then told to update the component, and the menu is rebuilt so its check marks change.
		/// </summary>
		private void ContextMenuPropertySelected(PropertyViewModel propertyVM)
		{
			if (SelectedComponent == null)
				return;

			var componentVM = selectedComponent;
			var config = componentVM.ImportConfiguration;
			
			TdbImportComponentAttributeConfiguration attrConfig = 
				config.GetAttributeConfiguration(propertyVM.IfcObject, Ifc.IfcConfigKey.FromOldFormat(propertyVM.Name));
			
			if (attrConfig == null)
			{
				attrConfig = propertyVM.IsTypeProperty ? 
				             config.NewTypeAttributeConfiguration() : 
				             config.NewInstanceAttributeConfiguration();

				attrConfig.IfcAttribute = propertyVM.Name;
			}
			else
			{
				config.RemoveAttributeConfiguration(propertyVM.IfcObject, attrConfig);
			}
			
			if (ListOfComponentsNeedsToBeUpdated != null)
				ListOfComponentsNeedsToBeUpdated(componentVM);

			OnPropertyChanged("ContextMenuItems");
		}
		
		/// <summary>
		/// This item appears only when no system is selected, so every selected element is a
		/// component. The copy is taken so that moves cannot change the sequence being looped over.
		/// The new system is built once, from a clone of the first component's system
		/// configuration, and is added expanded so moved rows show at once. Each moved component is
		/// marked selected again.
		/// </summary>
		private void CreateSystemWithComponents(ComponentViewModel tmpComponent)
		{
			SystemViewModel newSystem = null;
			foreach (ComponentViewModel componentVM in selectedPreviewElements.ToList())
			{
				var newConfig = componentVM.ImportSystem.Configuration.Clone();
				
				if (newSystem == null)
				{
					newSystem = new SystemViewModel(newConfig,
					                                new ObservableCollection<ComponentViewModel>(),
					                                this,
					                                systemsManager,
					                                systemClassificationSelector)
					{
						Name = "New system",
						IsExpanded = true,
						IsIncluded = true,
						IsSelected = true
					};

					AddSystem(newSystem);
				}

				MoveComponentToSystem(componentVM, componentVM.ImportSystem, newSystem);
				componentVM.IsSelected = true;
			}
		}
		
		private void MoveComponentToSystem(SystemViewModel system)
		{
			// A selected system hands over all its components, using an array copy because each
			// move removes from ImportComponents. A selected component leaves its current system.
			foreach (var previewVM in selectedPreviewElements.ToList())
			{
				if (previewVM is SystemViewModel)
				{
					var fromSystem = (SystemViewModel) previewVM;
					fromSystem.ImportComponents.ToArray().ForEach(vm => 
					                                              MoveComponentToSystem(vm, fromSystem, system));
				}
				else if (previewVM is ComponentViewModel)
				{
					var componentVM = (ComponentViewModel) previewVM;
					MoveComponentToSystem(componentVM, componentVM.ImportSystem, system);
				}
			}
		}

		private void MoveComponentToSystem(ComponentViewModel componentVM,
		                                   SystemViewModel currentSystemVM,
		                                   SystemViewModel newSystemVM)
		{
			// The type object comes from the first IfcRelDefinesByType relation on the first
			// import instance; if none exists it stays null.
			IfcObject instance = componentVM.ImportInstances[0].Instance;
			IfcTypeObject typeObject = null;
			if (instance.IsDefinedBy != null)
			{
				//Get the first RelDefineByType
				var objRelDef = (IfcRelDefinesByType)instance.IsDefinedBy.FirstOrDefault(t => t is IfcRelDefinesByType);
				if (objRelDef != null)
				{
					typeObject = objRelDef.RelatingType;
				}
			}
			
			// The matching component configuration is looked up in the target system's
			// configuration before the move and passed to HandleComponentMoved.
			var fromConfigurationCopy = newSystemVM.Configuration.GetComponentConfiguration(typeObject, instance);
			
			currentSystemVM.ImportComponents.Remove(componentVM);
			// ImportSystem must be set before the Add, because ImportComponentsChanged reads
			// component.ImportSystem to place the row; the Remove and Add are what move the row in
			// the grid.
			componentVM.ImportSystem = newSystemVM;
			newSystemVM.ImportComponents.Add(componentVM);
			if (newSystemVM.IsIncluded != componentVM.IsIncluded)
				componentVM.IsIncluded = newSystemVM.IsIncluded;
				
			componentVM.HandleComponentMoved(newSystemVM, fromConfigurationCopy);
			
			// A source system left empty is removed if it has no IfcSystem; otherwise it stays but
			// is excluded from import.
			if (currentSystemVM.ImportComponents.Count == 0)
			{
				if (currentSystemVM.IfcSystem == null)
					RemoveSystem(currentSystemVM);
				else
					currentSystemVM.IsIncluded = false;
			}

			OnPropertyChanged("ContextMenuItems");
		}
		
		private readonly IImportSystemsManager systemsManager;
		private readonly IClassificationSelector systemClassificationSelector;

		/// <summary>
		/// Kept in the order systems were added; it is the source for move-target menus and
		/// GetSystems.
		/// </summary>
		private readonly ObservableCollection<SystemViewModel> importSystems;
		//The collections are bound to a datagrid in another thread. You need to allow cross-threading changes of a observable collection. 
		private readonly ObservableCollection<PreviewElementViewModel> previewElements;
		/// <summary>
		/// Every change to this collection updates SelectedComponent and refreshes the context
		/// menu.
		/// </summary>
		private readonly ObservableCollection<PreviewElementViewModel> selectedPreviewElements;
		private ComponentViewModel selectedComponent;
		
		/// <summary>
		/// Shared by both synchronized collections, so the grid and other threads modify them under
		/// one lock.
		/// </summary>
		private readonly object lockObject = new object();
	}
}
