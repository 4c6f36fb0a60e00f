/*
 * Drives a WPF editor for IFC import configurations, arranged in three nested levels: import
 * configurations, their component configurations, and each component's IFC class names plus its
 * instance and type attributes. Selecting an entry at one level cascades downward: each selection
 * setter swaps or reselects the level below, picks its first entry, and refreshes the CanExecute
 * state of the affected commands. Add and remove commands create or delete the wrapped Tdb records
 * through the child view models' Save and Delete, then restore a selection. Every change,
 * including a plain change of selection, sets IsDirty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Desktop.Common.Filter;
using Domain;
using Domain.Ifc;
using Domain.Services.Filter;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Integration.IFCImport.Systems.ImportConfiguration;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Ifc.Base.IfcClasses;
using Torvoza.Galtenix.Classes;
using Integration.IFCImport.Systems.Model;
using Torvoza.Galtenix.Resources;
using System.Windows;
using System.Windows.Data;
using IUser = Domain.IUser;
using IfcElement = Ifc.Base.IfcClasses.IfcElement;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class IfcImportEditConfigurationViewModel : ViewModelBase
    {
        #region Member fields

        private readonly IUser user;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
        private readonly ISearchColumnDefinitionBuilder definitionBuilder;
        private readonly ISqlExecuter sqlExecuter;
        private readonly ISearchFactory searchFactory;

        /// <summary>
        /// Sorted by DomainAndName when loaded; configurations created later are appended at the
        /// end.
        /// </summary>
        private ObservableCollection<IfcImportConfigurationViewModel> importConfigurationViewModels;
        private IfcImportConfigurationViewModel selectedImportConfigurationViewModel;

        /// <summary>
        /// After a selection this is the selected import configuration's own collection, so adds
        /// and removes here change that configuration's view model directly.
        /// </summary>
        private ObservableCollection<IfcImportComponentConfigurationViewModel> componentConfigurationViewModels;
        private IfcImportComponentConfigurationViewModel selectedComponentConfigurationViewModel;

        /// <summary>
        /// Cached result of the reflection scan in IfcClassNames; null until the first read.
        /// </summary>
        private ObservableCollection<string> ifcClassNames;
        private IfcImportClassViewModel selectedIfcClassNameViewModel;

        private IfcImportComponentAttributeConfigurationViewModel selectedInstanceAttributeViewModel;
        private IfcImportComponentAttributeConfigurationViewModel selectedTypeAttributeViewModel;

        #endregion Member fields

        #region Constructors / factories

        /// <summary>
        /// tdbImportConfiguration only chooses the initial selection by its Name; the list itself
        /// always comes from the database.
        /// </summary>
        public IfcImportEditConfigurationViewModel(IUser user,
                                                   IItemPropertyMapperFactory itemPropertyMapperFactory,
                                                   IDbItemBuilderFactory dbItemMapperBuilderFactory,
                                                   ISearchColumnDefinitionBuilder definitionBuilder,
                                                   ISqlExecuter sqlExecuter,
                                                   ISearchFactory searchFactory,
                                                   TdbImportConfiguration tdbImportConfiguration)
        {
            this.user = user;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
            this.definitionBuilder = definitionBuilder;
            this.sqlExecuter = sqlExecuter;
            this.searchFactory = searchFactory;

            // Each command's CanExecute predicate is re-queried only when a setter or command
            // method calls RaiseCanExecuteChanged on it.
            AddComponentConfigurationCommand = new DelegateCommand(AddComponentConfiguration, CanAddComponentConfiguration);
            AddIfcClassCommand = new DelegateCommand(AddIfcClassName, CanAddIfcClass);
            AddImportConfigurationCommand = new DelegateCommand(AddImportConfiguration);
            AddInstanceAttributeCommand = new DelegateCommand(AddInstanceAttribute, CanAddInstanceAttribute);
            AddTypeAttributeCommand = new DelegateCommand(AddTypeAttribute, CanAddTypeAttribute);

            CloseCommand = new DelegateCommand(o => Close(o));

            RemoveComponentConfigurationCommand = new DelegateCommand(RemoveComponentConfiguration, CanRemoveComponentConfiguration);
            RemoveIfcClassCommand = new DelegateCommand(RemoveIfcClass, CanRemoveIfcClass);
            RemoveImportConfigurationCommand = new DelegateCommand(RemoveImportConfiguration, CanRemoveImportConfiguration);
            RemoveInstanceAttributeCommand = new DelegateCommand(RemoveInstanceAttribute, CanRemoveInstanceAttribute);
            RemoveTypeAttributeCommand = new DelegateCommand(RemoveTypeAttribute, CanRemoveTypeAttribute);

            // The setter preselects the first configuration; the next line then replaces that with
            // the one whose Name matches, or with null if none matches.
            this.ImportConfigurationViewModels = GetIfcImportConfigurationViewModels();

            SelectedImportConfigurationViewModel = importConfigurationViewModels.FirstOrDefault(i => i.TdbIfcImportConfiguration.Name.Equals(tdbImportConfiguration.Name));

            // Subscribes to the collection instance current at this point: the selected
            // configuration's list or, with no selection, the lazily created empty one.
            ComponentConfigurationViewModels.CollectionChanged += (sender, args) => OnComponentConfigurationViewModelsChanged();
        }

        #endregion Constructors / factories

        #region Properties

        /// <summary>
        /// This class only ever sets it to true, including on plain selection changes, so it
        /// records that the editor was used rather than that stored data differs.
        /// </summary>
        public bool IsDirty { get; private set; }

        public ObservableCollection<IfcImportConfigurationViewModel> ImportConfigurationViewModels
        {
            get
            {
                return importConfigurationViewModels;
            }
            private set
            {
                importConfigurationViewModels = value;
                OnPropertyChanged("ImportConfigurationViewModels");

                // Assigning a new list always moves the selection to its first entry, or to null
                // when the list is empty.
                SelectedImportConfigurationViewModel = importConfigurationViewModels.FirstOrDefault();
            }
        }

        public IfcImportConfigurationViewModel SelectedImportConfigurationViewModel
        {
            get { return selectedImportConfigurationViewModel; }
            set
            {
                if (Equals(selectedImportConfigurationViewModel, value))
                {
                    return;
                }

                selectedImportConfigurationViewModel = value;
                OnPropertyChanged("SelectedImportConfigurationViewModel");

                // With a null selection, the component list and its selection keep their previous
                // values.
                if (value != null)
                {
                    // Taking over the configuration's own collection also selects its first
                    // component through the ComponentConfigurationViewModels setter.
                    ComponentConfigurationViewModels = value.ComponentConfigurationViewModels;
                    // Re-raises the property name on every add or remove, so bindings to the list
                    // refresh.
                    ComponentConfigurationViewModels.CollectionChanged += (sender, args) => OnPropertyChanged("ComponentConfigurationViewModels");
                }

                // These commands' predicates read the import selection, so they must be re-queried
                // after it changes.
                RemoveImportConfigurationCommand.RaiseCanExecuteChanged();
                AddComponentConfigurationCommand.RaiseCanExecuteChanged();
                RemoveComponentConfigurationCommand.RaiseCanExecuteChanged();

                IsDirty = true;
            }
        }

        public ObservableCollection<IfcImportComponentConfigurationViewModel> ComponentConfigurationViewModels
        {
            get
            {
                // Lazily creates an empty collection, so the constructor's subscription and the
                // add commands never see null.
                return componentConfigurationViewModels ?? (componentConfigurationViewModels = new ObservableCollection<IfcImportComponentConfigurationViewModel>());
            }
            set
            {
                if (Equals(componentConfigurationViewModels, value))
                {
                    return;
                }

                componentConfigurationViewModels = value;
                // The selection is set before the change notification, so the view receives a list
                // whose selected item already belongs to it.
                SelectedComponentConfigurationViewModel = value.FirstOrDefault();
                OnPropertyChanged("ComponentConfigurationViewModels");
            }
        }

        public IfcImportComponentConfigurationViewModel SelectedComponentConfigurationViewModel
        {
            get { return selectedComponentConfigurationViewModel; }
            set
            {
                if (Equals(selectedComponentConfigurationViewModel, value))
                {
                    return;
                }

                selectedComponentConfigurationViewModel = value;
                OnPropertyChanged("SelectedComponentConfigurationViewModel");

                // A null selection leaves the class and attribute selections at their old values.
                if (selectedComponentConfigurationViewModel != null)
                {
                    // Preselects the component's first IFC class, or null when it has none.
                    SelectedIfcClassNameViewModel = selectedComponentConfigurationViewModel.IfcClassesList.FirstOrDefault();

                    // The first attribute of each list is preselected; an empty list clears its
                    // selection.
                    SelectedInstanceAttributeViewModel = SelectedComponentConfigurationViewModel.InstanceAttributeViewModels.FirstOrDefault();
                    SelectedTypeAttributeViewModel = SelectedComponentConfigurationViewModel.TypeAttributeViewModels.FirstOrDefault();
                }

                // Each of these commands tests selectedComponentConfigurationViewModel in its
                // predicate.
                RemoveComponentConfigurationCommand.RaiseCanExecuteChanged();

                AddIfcClassCommand.RaiseCanExecuteChanged();
                RemoveIfcClassCommand.RaiseCanExecuteChanged();

                AddInstanceAttributeCommand.RaiseCanExecuteChanged();
                RemoveInstanceAttributeCommand.RaiseCanExecuteChanged();

                AddTypeAttributeCommand.RaiseCanExecuteChanged();
                RemoveTypeAttributeCommand.RaiseCanExecuteChanged();

                // IsIfcClassNamesEnabled is computed, so it needs an explicit notification
                // whenever one of its three inputs changes.
                OnPropertyChanged("IsIfcClassNamesEnabled");

                IsDirty = true;
            }
        }

        public ObservableCollection<string> IfcClassNames
        {
            get
            {
                // Built once, on the first read, by scanning the assembly that defines IfcElement;
                // later reads return the cache until the setter replaces it.
                if (ifcClassNames == null)
                {
                    Assembly ifcAssembly = Assembly.GetAssembly(typeof(IfcElement));
                    Type ifcElementType = typeof(IfcElement);
                    Type ifcTypeProductType = typeof(IfcTypeProduct);

                    var unorderedList = new ObservableCollection<string>();
                    foreach (Type type in ifcAssembly.GetTypes())
                    {
                        // Only concrete classes are listed, and IsSubclassOf also matches indirect
                        // descendants, so every non-abstract class below IfcElement or
                        // IfcTypeProduct is offered.
                        if (!type.IsAbstract && type.IsClass)
                        {
                            if (type.IsSubclassOf(ifcElementType))
                            {
                                unorderedList.Add(type.Name);
                            }
                            else if (type.IsSubclassOf(ifcTypeProductType))
                            {
                                unorderedList.Add(type.Name);
                            }
                        }
                    }
                    // Sorted with the default string comparer, so GetUnusedIfcClassName walks the
                    // names in alphabetical order.
                    ifcClassNames = new ObservableCollection<string>(unorderedList.OrderBy(x => x));
                }

                return ifcClassNames;
            }
            set
            {
                ifcClassNames = value;
                OnPropertyChanged("IfcClassNames");
            }
        }

        public IfcImportClassViewModel SelectedIfcClassNameViewModel
        {
            get { return selectedIfcClassNameViewModel; }
            set
            {
                // Only RemoveIfcClassCommand is re-queried here; IsIfcClassNamesEnabled is
                // notified by some callers, not by this setter.
                if (selectedIfcClassNameViewModel == value)
                {
                    return;
                }
                selectedIfcClassNameViewModel = value;
                OnPropertyChanged("SelectedIfcClassNameViewModel");

                RemoveIfcClassCommand.RaiseCanExecuteChanged();

                IsDirty = true;
            }
        }

        public IfcImportComponentAttributeConfigurationViewModel SelectedInstanceAttributeViewModel
        {
            get { return selectedInstanceAttributeViewModel; }
            set
            {
                if (Equals(selectedInstanceAttributeViewModel, value))
                {
                    return;
                }

                selectedInstanceAttributeViewModel = value;
                OnPropertyChanged("SelectedInstanceAttributeViewModel");

                // Only the remove command depends on this selection; the add command depends on
                // the component selection.
                RemoveInstanceAttributeCommand.RaiseCanExecuteChanged();

                IsDirty = true;
            }
        }

        public IfcImportComponentAttributeConfigurationViewModel SelectedTypeAttributeViewModel
        {
            get { return selectedTypeAttributeViewModel; }
            set
            {
                if (Equals(selectedTypeAttributeViewModel, value))
                {
                    return;
                }

                selectedTypeAttributeViewModel = value;
                OnPropertyChanged("SelectedTypeAttributeViewModel");

                RemoveTypeAttributeCommand.RaiseCanExecuteChanged();

                IsDirty = true;
            }
        }

        /// <summary>
        /// Set by AddImportConfiguration so the view can move focus to the name box; nothing in
        /// this class resets it.
        /// </summary>
        public bool TextBoxImportConfigurationNameHasFocus { get; private set; }

        public bool IsIfcClassNamesEnabled
        {
            // True only when an import configuration, a component configuration and an IFC class
            // are all selected.
            get { return selectedImportConfigurationViewModel != null && selectedComponentConfigurationViewModel != null && selectedIfcClassNameViewModel != null;
            }
        }

        public DelegateCommand AddComponentConfigurationCommand { get; }
        public DelegateCommand AddIfcClassCommand { get; }
        public DelegateCommand AddImportConfigurationCommand { get; }
        public DelegateCommand AddInstanceAttributeCommand { get; }
        public DelegateCommand AddTypeAttributeCommand { get; }
        /// <summary>
        /// Unlike the other commands, this one has a public setter, so the owner may replace it.
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand RemoveComponentConfigurationCommand { get; }
        public DelegateCommand RemoveIfcClassCommand { get; }
        public DelegateCommand RemoveImportConfigurationCommand { get; }
        public DelegateCommand RemoveInstanceAttributeCommand { get; }
        public DelegateCommand RemoveTypeAttributeCommand { get; }

        #endregion Properties

        #region Private methods

        private ObservableCollection<IfcImportConfigurationViewModel> GetIfcImportConfigurationViewModels()
        {
            // Reads every stored TdbIfcImportConfiguration through the item builder and wraps each
            // one in its own view model that shares this editor's services.
            var configurations = new ObservableCollection<TdbIfcImportConfiguration>(dbItemMapperBuilderFactory.Get<TdbIfcImportConfiguration>().Get().AsList());

            var viewModels = new ObservableCollection<IfcImportConfigurationViewModel>();
            foreach (var configuration in configurations)
            {
                viewModels.Add(new IfcImportConfigurationViewModel(configuration, user, itemPropertyMapperFactory, definitionBuilder, searchFactory, sqlExecuter));
            }

            // Ordered by DomainAndName, so the setter's first-entry preselection lands on the
            // alphabetically first configuration.
            return new ObservableCollection<IfcImportConfigurationViewModel>(viewModels.OrderBy(c => c.DomainAndName));
        }

        private void OnComponentConfigurationViewModelsChanged()
        {
            // Adds an ascending IfcClassesJoined sort to the collection's default WPF view, so
            // rows appear ordered by their joined class names without the collection itself being
            // reordered.
            CollectionViewSource.GetDefaultView(ComponentConfigurationViewModels).SortDescriptions.Add(new SortDescription("IfcClassesJoined", ListSortDirection.Ascending));
        }

        #endregion Private methods

        #region Command methods

        private void AddImportConfiguration(object param)
        {
            // The placeholder name and domain are meant to be overwritten; the text box focus set
            // below points the user at the name.
            var newTdbConfiguration = new TdbIfcImportConfiguration
            {
                Name = "(NEW NAME)",
                Domain = "(NEW DOMAIN)",
                TdbIfcImportComponentConfigurations = new List<TdbIfcImportComponentConfiguration>()
            };
            newTdbConfiguration.IsNew = true;

            var newConfigurationViewModel = new IfcImportConfigurationViewModel(newTdbConfiguration, user, itemPropertyMapperFactory, definitionBuilder, searchFactory, sqlExecuter);
            // Persisted immediately through the view model's Save, before it is listed or
            // selected.
            newConfigurationViewModel.Save();

            this.importConfigurationViewModels.Add(newConfigurationViewModel);
            // Selecting it swaps ComponentConfigurationViewModels to its empty component list.
            this.SelectedImportConfigurationViewModel = newConfigurationViewModel;

            OnPropertyChanged("ComponentConfigurationViewModels");

            TextBoxImportConfigurationNameHasFocus = true;
            OnPropertyChanged("TextBoxImportConfigurationNameHasFocus");

            IsDirty = true;
        }

        private void AddComponentConfiguration(object param)
        {
            // CanAddComponentConfiguration guarantees a selected import configuration, which the
            // new record links to as its Configuration.
            var newTdbComponentConfiguration = new TdbIfcImportComponentConfiguration
            {
                Configuration = SelectedImportConfigurationViewModel.TdbIfcImportConfiguration,
                IfcClasses = string.Empty,
                ComponentAttributeConfigurations = new List<TdbIfcImportComponentAttributeConfiguration>()
            };

            var newComponentConfigurationViewModel = new IfcImportComponentConfigurationViewModel(newTdbComponentConfiguration, user, itemPropertyMapperFactory, definitionBuilder, searchFactory, sqlExecuter);

            // Adding to this collection adds to the selected configuration's own list, because
            // after the selection the two are the same instance.
            this.ComponentConfigurationViewModels.Add(newComponentConfigurationViewModel);

            // Must be selected before AddIfcClassName runs, because that method works on
            // selectedComponentConfigurationViewModel.
            SelectedComponentConfigurationViewModel = newComponentConfigurationViewModel;

            SelectedComponentConfigurationViewModel.Save();
            // Gives the new component a class name that no component in the current list uses yet;
            // see GetUnusedIfcClassName.
            AddIfcClassName(null);

            // Applies the IfcClassesJoined sort to the current collection directly, which also
            // covers collections taken over after the constructor's subscription.
            OnComponentConfigurationViewModelsChanged();

            IsDirty = true;
        }

        /// <summary>
        /// The parameter is ignored; the name always comes from GetUnusedIfcClassName.
        /// </summary>
        private void AddIfcClassName(object newIfcClassName)
        {
            selectedComponentConfigurationViewModel.AddIfcClasseToList(GetUnusedIfcClassName());
            // Selects the first class in the list, which is not necessarily the one just added.
            SelectedIfcClassNameViewModel = selectedComponentConfigurationViewModel.IfcClassesList.FirstOrDefault();

            OnPropertyChanged("IsIfcClassNamesEnabled");
            IsDirty = true;
        }

        /// <summary>
        /// Collects every class name already chosen by any component in the current list, then
        /// returns the first name in the sorted IfcClassNames that is not among them. For example,
        /// with IfcClassNames [A, B, C] and components using A and C, the result is B.
        /// </summary>
        private string GetUnusedIfcClassName()
        {
            var dict = new Dictionary<string, string>();

            foreach (var viewModel in ComponentConfigurationViewModels)
            {
                foreach (var str in viewModel.IfcClassesList.Select(x => x.SelectedIfcClassName))
                {
                    // The ContainsKey check skips names used by more than one component, which Add
                    // would otherwise reject with an exception.
                    if (!dict.ContainsKey(str))
                    {
                        dict.Add(str, str);
                    }
                }
            }

            foreach (var listedIfcClassName in IfcClassNames)
            {
                if (!dict.ContainsKey(listedIfcClassName))
                {
                    return listedIfcClassName;
                }
            }

            // There is no IfcClassName not used - Ok then, just return the first one...
            return IfcClassNames[0];
        }

        private void AddInstanceAttribute(object param)
        {
            // The attribute is tied to the selected component and starts with a placeholder IFC
            // attribute name. Type holds the display name of ConfigurationAttributeType.Instance,
            // which separates it from a type attribute.
            var newTdbIfcImportComponentAttributeConfiguration = new TdbIfcImportComponentAttributeConfiguration
            {
                ComponentConfiguration = selectedComponentConfigurationViewModel.IfcImportConfiguration,
                IfcAttribute = "IfcAttributeName",
                Type = ConfigurationAttributeType.Instance.GetEnumDisplayName()
            };

            var newIfcImportComponentAttributeConfigurationViewModel = new IfcImportComponentAttributeConfigurationViewModel(newTdbIfcImportComponentAttributeConfiguration, user, itemPropertyMapperFactory, definitionBuilder, searchFactory, sqlExecuter);
            // Not saved here; the component view model receives it through
            // AddInstanceAttributeViewModel.
            selectedComponentConfigurationViewModel.AddInstanceAttributeViewModel(newIfcImportComponentAttributeConfigurationViewModel);

            SelectedInstanceAttributeViewModel = newIfcImportComponentAttributeConfigurationViewModel;

            RemoveInstanceAttributeCommand.RaiseCanExecuteChanged();

            IsDirty = true;
        }

        private void AddTypeAttribute(object param)
        {
            // Same as AddInstanceAttribute, except that Type is ConfigurationAttributeType.Type
            // and the view model goes into the type attribute list.
            var newTdbIfcImportComponentAttributeConfiguration = new TdbIfcImportComponentAttributeConfiguration
            {
                ComponentConfiguration = selectedComponentConfigurationViewModel.IfcImportConfiguration,
                IfcAttribute = "IfcAttributeName",
                Type = ConfigurationAttributeType.Type.GetEnumDisplayName()
            };

            var newIfcImportComponentAttributeConfigurationViewModel = new IfcImportComponentAttributeConfigurationViewModel(newTdbIfcImportComponentAttributeConfiguration, user, itemPropertyMapperFactory, definitionBuilder, searchFactory, sqlExecuter);
            selectedComponentConfigurationViewModel.AddTypeAttributeViewModel(newIfcImportComponentAttributeConfigurationViewModel);

            SelectedTypeAttributeViewModel = newIfcImportComponentAttributeConfigurationViewModel;

            RemoveTypeAttributeCommand.RaiseCanExecuteChanged();

            IsDirty = true;
        }

        /// <summary>
        /// Adding a component needs only a selected import configuration.
        /// </summary>
        private bool CanAddComponentConfiguration(object param)
        {
            return selectedImportConfigurationViewModel != null;
        }

        private bool CanAddIfcClass(object param)
        {
            return selectedImportConfigurationViewModel != null && selectedComponentConfigurationViewModel != null;
        }

        private bool CanAddInstanceAttribute(object param)
        {
            return selectedImportConfigurationViewModel != null && selectedComponentConfigurationViewModel != null;
        }

        private bool CanAddTypeAttribute(object param)
        {
            return selectedImportConfigurationViewModel != null && selectedComponentConfigurationViewModel != null;
        }

        private bool CanRemoveComponentConfiguration(object param)
        {
            return selectedImportConfigurationViewModel != null && selectedComponentConfigurationViewModel != null;
        }

        private bool CanRemoveIfcClass(object param)
        {
            // Removing a class depends only on the class selection, not on the component or import
            // selection.
            return selectedIfcClassNameViewModel != null;
        }

        private bool CanRemoveImportConfiguration(object param)
        {
            return selectedImportConfigurationViewModel != null;
        }

        private bool CanRemoveInstanceAttribute(object param)
        {
            // Also guards RemoveInstanceAttribute, which checks the attribute selection again
            // before acting.
            return selectedImportConfigurationViewModel != null && selectedComponentConfigurationViewModel != null && SelectedInstanceAttributeViewModel != null;
        }

        private bool CanRemoveTypeAttribute(object param)
        {
            return selectedImportConfigurationViewModel != null && selectedComponentConfigurationViewModel != null && SelectedTypeAttributeViewModel != null;
        }

        /// <summary>
        /// Adapts the parameterless Close to the command's object-parameter signature.
        /// </summary>
        private void Close(object param)
        {
            Close();
        }

        private void RemoveComponentConfiguration(object param)
        {
            // Deletes the stored record first, then drops the view model from the list it shares
            // with the selected import configuration.
            selectedComponentConfigurationViewModel.Delete();
            this.ComponentConfigurationViewModels.Remove(selectedComponentConfigurationViewModel);
            // Picks the component that sorts first by IfcClassesJoined, matching the sort applied
            // to the view; the result is null when none remain.
            SelectedComponentConfigurationViewModel = ComponentConfigurationViewModels.OrderBy(x => x.IfcClassesJoined).FirstOrDefault();

            IsDirty = true;
        }

        private void RemoveIfcClass(object param)
        {
            selectedComponentConfigurationViewModel.RemoveIfcClasseFromList(SelectedIfcClassNameViewModel);
            SelectedIfcClassNameViewModel = selectedComponentConfigurationViewModel.IfcClassesList.FirstOrDefault();

            // Re-raises the component property so bindings that show the component's class list
            // refresh after the removal.
            OnPropertyChanged("SelectedComponentConfigurationViewModel");
            IsDirty = true;
        }

        private void RemoveImportConfiguration(object param)
        {
            // There is nothing to delete when the list is empty or nothing is selected.
            if (importConfigurationViewModels.Count == 0)
            {
                return;
            }
            if (selectedImportConfigurationViewModel == null)
            {
                return;
            }
            // The user must confirm with Yes; No leaves everything unchanged.
            if (MessageBox.Show(Languages.Language.GetLang("LANG_CONFIRM_DELETE_IMPORT_CONFIGURATION"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // Deletes the stored configuration through its view model before removing it from the
            // list.
            this.selectedImportConfigurationViewModel.Delete();
            this.importConfigurationViewModels.Remove(selectedImportConfigurationViewModel);
            // When the last configuration is removed, the selection is cleared.
            SelectedImportConfigurationViewModel = importConfigurationViewModels.FirstOrDefault();

            // Raised explicitly because a null selection skips the setter branch that reassigns
            // the component list.
            OnPropertyChanged("ComponentConfigurationViewModels");

            IsDirty = true;
        }

        private void RemoveInstanceAttribute(object param)
        {
            // This is null when the component has no instance attributes; then there is nothing to
            // remove.
            if (selectedInstanceAttributeViewModel == null)
            {
                return;
            }

            selectedComponentConfigurationViewModel.RemoveInstanceAttributeViewModel(selectedInstanceAttributeViewModel);

            // Moves the selection to the first remaining instance attribute, or to null when none
            // are left; the setter then re-queries the remove command.
            SelectedInstanceAttributeViewModel = selectedComponentConfigurationViewModel.InstanceAttributeViewModels.FirstOrDefault();

            IsDirty = true;
        }

        private void RemoveTypeAttribute(object param)
        {
            if (selectedTypeAttributeViewModel == null)
            {
                return;
            }

            selectedComponentConfigurationViewModel.RemoveTypeAttributeViewModel(selectedTypeAttributeViewModel);

            // Same reselection as for instance attributes, applied to the type attribute list.
            SelectedTypeAttributeViewModel = selectedComponentConfigurationViewModel.TypeAttributeViewModels.FirstOrDefault();

            IsDirty = true;
        }

        #endregion Command methods
    }
}
