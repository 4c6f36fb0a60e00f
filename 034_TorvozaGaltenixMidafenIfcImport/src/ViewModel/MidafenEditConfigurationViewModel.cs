/*
 * Edits IFC import configurations as a three-level hierarchy: import configurations, their
 * component configurations, and each component's IFC class names plus instance and type attribute
 * mappings. Selection cascades downward: choosing an import configuration loads its components,
 * each collection setter selects its first item, and choosing a component loads its classes and
 * attribute lists. The instance and type attribute selections exclude each other, and both feed
 * one edited attribute, which IfcAttributeText and SelectedMidafenPropertyOption read from and
 * write back into. Selection setters refresh the commands' can-execute states, and closing the
 * window offers to save every changed configuration.
 */
using Microsoft.Win32;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using PGK;
using PGK.Extensions;
using Torvoza.MVVM;
using Frontend.Infrastructure.Commands;
using System;
using System.Diagnostics.Contracts;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    public class MidafenEditConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Localized label of the Technical_Data entry that GetMidafenPropertyOptions appends to
        /// the option list.
        /// </summary>
        private readonly string midafenPropertyOptionTechnicalData;
        /// <summary>
        /// Source of the configuration builder, of the TdbManager's import attributes and of the
        /// field dialog shown for Technical_Data.
        /// </summary>
        private Project project;

        private ObservableCollection<TdbImportComponentConfiguration> componentConfigurations;
        private ObservableCollection<string> ifcAttributes;
        private string ifcAttributeText;
        private ObservableCollection<string> ifcClasses;
        private ObservableCollection<TdbImportConfiguration> importConfigurations;
        private ObservableCollection<TdbImportComponentAttributeConfiguration> instanceAttributes;

        /// <summary>
        /// The attribute being edited, set from the instance or type attribute selection;
        /// IfcAttributeText and the chosen property option are written into it.
        /// </summary>
        private TdbImportComponentAttributeConfiguration selectedComponentAttributeConfiguration;
        private TdbImportComponentConfiguration selectedComponentConfiguration;
        private TdbImportConfiguration selectedImportConfiguration;
        private TdbImportComponentAttributeConfiguration selectedInstanceAttribute;
        private TdbImportComponentAttributeConfiguration selectedTypeAttribute;
        private string selectedIfcClass;
        /// <summary>
        /// Can be null when the edited attribute has neither a matching option label nor a
        /// TdbField.
        /// </summary>
        private MidafenPropertyOption selectedMidafenPropertyOption;
        private ObservableCollection<MidafenPropertyOption> midafenPropertyOptions;
        private ObservableCollection<TdbImportComponentAttributeConfiguration> typeAttributes;

        public MidafenEditConfigurationViewModel(Project project)
        {
            this.project = project;

            // This localized label is used when the Technical_Data option is built in
            // GetMidafenPropertyOptions, so it must be set before MidafenPropertyOptions is assigned.
            midafenPropertyOptionTechnicalData = Language.Language.GetLang("LANG_TECHNICAL_DATA");
            // Each predicate reads selection fields, so the selection setters call
            // RaiseCanExecuteChanged whenever those fields change.
            AddComponentConfigurationCommand = new DelegateCommand(AddComponentConfiguration, CanAddComponentConfiguration);
            AddIfcClassCommand = new DelegateCommand(AddIfcClass, CanAddIfcClass);
            AddImportConfigurationCommand = new DelegateCommand(AddImportConfiguration);
            AddInstanceAttributeCommand = new DelegateCommand(AddInstanceAttribute, CanAddInstanceAttribute);
            AddTypeAttributeCommand = new DelegateCommand(AddTypeAttribute, CanAddTypeAttribute);
            CloseCommand = new DelegateCommand(Close);
            RemoveComponentConfigurationCommand = new DelegateCommand(RemoveComponentConfiguration,
                CanRemoveComponentConfiguration);
            RemoveIfcClassCommand = new DelegateCommand(RemoveIfcClass, CanRemoveIfcClass);
            RemoveImportConfigurationCommand = new DelegateCommand(RemoveImportConfiguration, CanRemoveImportConfiguration);
            RemoveInstanceAttributeCommand = new DelegateCommand(RemoveInstanceAttribute, CanRemoveInstanceAttribute);
            RemoveTypeAttributeCommand = new DelegateCommand(RemoveTypeAttribute, CanRemoveTypeAttribute);
            SaveImportConfigurationCommand = new DelegateCommand(SaveImportConfiguration, CanSaveImportConfiguration);
            WindowCloseCommand = new DelegateCommand(WindowClose);
            // The IfcAttributes setter makes the first, empty entry the current text; with no
            // attribute selected yet, nothing is written back.
            IfcAttributes = GetIfcAttributes();
            // IfcClassNames has a plain auto-property setter that raises no change notification,
            // hence the explicit call after it.
            IfcClassNames = GetIfcClassNames();
            OnPropertyChanged("IfcClassNames");
            // The MidafenPropertyOptions setter needs an option with an empty label.
            // GetMidafenPropertyOptions always adds one, so First does not throw here. Because no
            // attribute is selected yet, picking the Empty_String option changes no configuration.
            MidafenPropertyOptions = GetMidafenPropertyOptions();

            // Loaded last on purpose: the ImportConfigurations setter selects the first
            // configuration, and that cascade can reach SelectedComponentAttributeConfiguration,
            // which searches midafenPropertyOptions, so the options must already be set or a
            // NullReferenceException follows.
            var configurationBuilder = new TdbImportConfigurationBuilder(this.project);
            ImportConfigurations = new ObservableCollection<TdbImportConfiguration>(configurationBuilder.GetAllItems());
        }

        /// <summary>
        /// Holds the selected import configuration's own collection, so adding or removing here
        /// changes that configuration. Assigning a collection selects its first item or clears the
        /// selection when it is empty; a null value throws on Count.
        /// </summary>
        public ObservableCollection<TdbImportComponentConfiguration> ComponentConfigurations
        {
            get { return componentConfigurations; }
            set
            {
                componentConfigurations = value;
                OnPropertyChanged("ComponentConfigurations");
                if (componentConfigurations.Count > 0)
                {
                    SelectedComponentConfiguration = componentConfigurations[0];
                }
                else
                {
                    SelectedComponentConfiguration = null;
                }
            }
        }

        public ObservableCollection<string> IfcAttributes
        {
            get { return ifcAttributes; }
            set
            {
                ifcAttributes = value;
                OnPropertyChanged("IfcAttributes");
                if (ifcAttributes.Count > 0)
                {
                    IfcAttributeText = ifcAttributes[0];
                }
                else
                {
                    IfcAttributeText = null;
                }
            }
        }

        /// <summary>
        /// Writes straight into the edited attribute's IfcAttribute. The equality guard skips both
        /// the write and the notification when nothing changed; when
        /// SelectedComponentAttributeConfiguration loads an attribute, the field already points at
        /// it, so the write-back only stores that attribute's own value.
        /// </summary>
        public string IfcAttributeText
        {
            get { return ifcAttributeText; }
            set
            {
                if (ifcAttributeText == value)
                {
                    return;
                }

                ifcAttributeText = value;
                if (selectedComponentAttributeConfiguration != null)
                {
                    selectedComponentAttributeConfiguration.IfcAttribute = ifcAttributeText;
                }
                OnPropertyChanged("IfcAttributeText");
            }
        }

        /// <summary>
        /// Every concrete IFC class name found by GetIfcClassNames; GetUnusedIfcClassName draws new
        /// class names from it in this order.
        /// </summary>
        public ObservableCollection<string> IfcClassNames { get; private set; }

        /// <summary>
        /// Holds the selected component's own IfcClasses collection, so AddIfcClass, RemoveIfcClass
        /// and renames through SelectedIfcClassName edit that component directly.
        /// </summary>
        public ObservableCollection<string> IfcClasses
        {
            get { return ifcClasses; }
            set
            {
                ifcClasses = value;
                OnPropertyChanged("IfcClasses");
                if (ifcClasses.Count > 0)
                {
                    SelectedIfcClass = ifcClasses[0];
                }
                else
                {
                    SelectedIfcClass = null;
                }
            }
        }

        /// <summary>
        /// Private setter: the list is filled once from the builder in the constructor and
        /// afterwards changed only by the add and remove commands.
        /// </summary>
        public ObservableCollection<TdbImportConfiguration> ImportConfigurations
        {
            get { return importConfigurations; }
            private set
            {
                importConfigurations = value;
                OnPropertyChanged("ImportConfigurations");
                if (importConfigurations.Count > 0)
                {
                    SelectedImportConfiguration = importConfigurations[0];
                }
                else
                {
                    SelectedImportConfiguration = null;
                }
            }
        }

        /// <summary>
        /// The selected component's own instance attribute list; adding or removing here changes
        /// the component. Selecting its first entry clears any type attribute selection.
        /// </summary>
        public ObservableCollection<TdbImportComponentAttributeConfiguration> InstanceAttributes
        {
            get { return instanceAttributes; }
            set
            {
                instanceAttributes = value;
                OnPropertyChanged("InstanceAttributes");
                if (instanceAttributes.Count > 0)
                {
                    SelectedInstanceAttribute = instanceAttributes[0];
                }
                else
                {
                    SelectedInstanceAttribute = null;
                }
            }
        }

        /// <summary>
        /// Reports the same condition as IsMidafenPropertyOptionsEnabled. Both are raised together
        /// wherever either one can change.
        /// </summary>
        public bool IsIfcAttributesEnabled
        {
            get
            {
                return selectedImportConfiguration != null &&
                       selectedComponentConfiguration != null &&
                       selectedComponentAttributeConfiguration != null;
            }
        }

        /// <summary>
        /// Gates the class name editor: it needs a component and a selected class, and unlike the
        /// two attribute flags it ignores the edited attribute.
        /// </summary>
        public bool IsIfcClassNamesEnabled
        {
            get
            {
                return selectedImportConfiguration != null &&
                       selectedComponentConfiguration != null &&
                       selectedIfcClass != null;
            }
        }

        public bool IsMidafenPropertyOptionsEnabled
        {
            get
            {
                return selectedImportConfiguration != null &&
                       selectedComponentConfiguration != null &&
                       selectedComponentAttributeConfiguration != null;
            }
        }

        public TdbImportComponentAttributeConfiguration SelectedComponentAttributeConfiguration
        {
            get { return selectedComponentAttributeConfiguration; }
            set
            {
                // The backing field is assigned directly, not through the
                // SelectedMidafenPropertyOption setter. That keeps the setter's side effects, such as
                // the technical-data dialog or clearing the import attribute, from running merely
                // because the selection changed.
                if (selectedComponentAttributeConfiguration == value)
                {
                    return;
                }

                selectedComponentAttributeConfiguration = value;
                OnPropertyChanged("SelectedComponentAttributeConfiguration");
                if (selectedComponentAttributeConfiguration != null)
                {
                    IfcAttributeText = selectedComponentAttributeConfiguration.IfcAttribute;
                    string propLabel = selectedComponentAttributeConfiguration.TdbPropertyLabel;
                    // The initial options cover only import attributes plus the blank and
                    // technical-data entries, so an attribute mapped to a field may have no option
                    // with its label; one is then built from its TdbField and appended so the
                    // selector can show it. Without a label match or a field, the option stays
                    // null.
                    MidafenPropertyOption option = midafenPropertyOptions.FirstOrDefault(midafenOption => midafenOption.Label == propLabel);
                    if (option == null && selectedComponentAttributeConfiguration.TdbField != null)
                    {
                        option = new MidafenPropertyOption(propLabel, selectedComponentAttributeConfiguration.TdbField);
                        midafenPropertyOptions.Add(option);
                    }

                    selectedMidafenPropertyOption = option;
                }
                else
                {
                    // With no edited attribute the text is cleared; since the field is already
                    // null, nothing is written back.
                    IfcAttributeText = string.Empty;
                    selectedMidafenPropertyOption = null;
                }
                // Raised in both branches because the backing field was changed without going
                // through its setter.
                OnPropertyChanged("SelectedMidafenPropertyOption");
                OnPropertyChanged("IsIfcAttributesEnabled");
                OnPropertyChanged("IsMidafenPropertyOptionsEnabled");
            }
        }

        /// <summary>
        /// Loading a component replaces the three child lists with the component's own collections;
        /// each collection setter then selects its first entry.
        /// </summary>
        public TdbImportComponentConfiguration SelectedComponentConfiguration
        {
            get { return selectedComponentConfiguration; }
            set
            {
                if (selectedComponentConfiguration == value)
                {
                    return;
                }

                selectedComponentConfiguration = value;
                OnPropertyChanged("SelectedComponentConfiguration");
                if (selectedComponentConfiguration != null)
                {
                    IfcClasses = selectedComponentConfiguration.IfcClasses;
                    InstanceAttributes = selectedComponentConfiguration.InstanceAttributes;
                    TypeAttributes = selectedComponentConfiguration.TypeAttributes;
                    // Trace with instances [A] and no types: the InstanceAttributes setter selects
                    // A, then the empty TypeAttributes setter sets SelectedTypeAttribute to null,
                    // which also sets the edited attribute to null, so A is re-selected to restore
                    // it. When both lists have entries, the first type attribute stays selected
                    // and the instance selection is cleared.
                    if (instanceAttributes.Count > 0 && typeAttributes.Count == 0)
                    {
                        SelectedInstanceAttribute = instanceAttributes[0];
                    }
                }
                else
                {
                    IfcClasses = new ObservableCollection<string>();
                    InstanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
                    TypeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
                }

                // Each command whose predicate reads the component selection is refreshed here.
                RemoveComponentConfigurationCommand.RaiseCanExecuteChanged();
                AddIfcClassCommand.RaiseCanExecuteChanged();
                RemoveIfcClassCommand.RaiseCanExecuteChanged();
                AddInstanceAttributeCommand.RaiseCanExecuteChanged();
                RemoveInstanceAttributeCommand.RaiseCanExecuteChanged();
                AddTypeAttributeCommand.RaiseCanExecuteChanged();
                RemoveTypeAttributeCommand.RaiseCanExecuteChanged();
                OnPropertyChanged("IsIfcClassNamesEnabled");
                OnPropertyChanged("IsIfcAttributesEnabled");
                OnPropertyChanged("IsMidafenPropertyOptionsEnabled");
            }
        }

        /// <summary>
        /// Also raises SelectedIfcClassName, because that property returns the same field.
        /// </summary>
        public string SelectedIfcClass
        {
            get { return selectedIfcClass; }
            set
            {
                if (selectedIfcClass == value)
                {
                    return;
                }

                selectedIfcClass = value;
                OnPropertyChanged("SelectedIfcClass");
                OnPropertyChanged("SelectedIfcClassName");
                OnPropertyChanged("IsIfcClassNamesEnabled");
                RemoveIfcClassCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Renames the selected class in place. Example: classes [IfcWall, IfcDoor] with IfcDoor
        /// selected and IfcWindow assigned: IfcDoor at index 1 is removed, IfcWindow is inserted at
        /// index 1 and selected, so the order is kept. If the selected name is not in the list
        /// (index -1), the assignment is ignored.
        /// </summary>
        public string SelectedIfcClassName
        {
            get { return selectedIfcClass; }
            set
            {
                if (selectedIfcClass == value)
                {
                    return;
                }

                int index = ifcClasses.IndexOf(selectedIfcClass);
                if (index >= 0)
                {
                    ifcClasses.RemoveAt(index);
                    ifcClasses.Insert(index, value);
                    SelectedIfcClass = value;
                    var view = (ListCollectionView)CollectionViewSource.GetDefaultView(componentConfigurations);
                    view.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));
                }
            }
        }

        /// <summary>
        /// Switching configuration swaps in its component list; a null selection installs an empty
        /// list, which cascades down and clears the component, class and attribute selections.
        /// </summary>
        public TdbImportConfiguration SelectedImportConfiguration
        {
            get { return selectedImportConfiguration; }
            set
            {
                if (selectedImportConfiguration == value)
                {
                    return;
                }

                selectedImportConfiguration = value;
                OnPropertyChanged("SelectedImportConfiguration");
                if (selectedImportConfiguration != null)
                {
                    ComponentConfigurations = selectedImportConfiguration.ComponentConfigurations;
                }
                else
                {
                    ComponentConfigurations = new ObservableCollection<TdbImportComponentConfiguration>();
                }

                RemoveImportConfigurationCommand.RaiseCanExecuteChanged();
                SaveImportConfigurationCommand.RaiseCanExecuteChanged();
                AddComponentConfigurationCommand.RaiseCanExecuteChanged();
                RemoveComponentConfigurationCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The guard returns only if both this selection and the edited attribute already equal the
        /// value, so re-selecting the same instance attribute after the edited attribute was
        /// cleared still restores it, as SelectedComponentConfiguration relies on.
        /// </summary>
        public TdbImportComponentAttributeConfiguration SelectedInstanceAttribute
        {
            get { return selectedInstanceAttribute; }
            set
            {
                if (selectedComponentAttributeConfiguration == value && selectedInstanceAttribute == value)
                {
                    return;
                }

                selectedInstanceAttribute = value;
                OnPropertyChanged("SelectedInstanceAttribute");
                if (selectedInstanceAttribute != null)
                {
                    // Selecting an instance clears the type selection; that nested call briefly
                    // sets the edited attribute to null before the next assignment sets it to this
                    // value. A null value leaves the type selection alone but still clears the
                    // edited attribute.
                    SelectedTypeAttribute = null;
                }

                SelectedComponentAttributeConfiguration = value;
                RemoveInstanceAttributeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Applies the chosen option to the edited attribute. The value must not be null, because
        /// OptionType is read without a check, and every branch except Empty_String requires an
        /// edited attribute.
        /// </summary>
        public MidafenPropertyOption SelectedMidafenPropertyOption
        {
            get { return selectedMidafenPropertyOption; }
            set
            {
                if (selectedMidafenPropertyOption == value)
                {
                    return;
                }

                selectedMidafenPropertyOption = value;
                OnPropertyChanged("SelectedMidafenPropertyOption");
                switch (selectedMidafenPropertyOption.OptionType)
                {
                    // The blank option removes the mapping: attribute, field and import attribute
                    // are all cleared.
                    case MidafenPropertyOption.MidafenPropertyOptionType.Empty_String:
                        if (selectedComponentAttributeConfiguration != null)
                        {
                            selectedComponentAttributeConfiguration.TdbAttribute = null;
                            selectedComponentAttributeConfiguration.TdbField = null;
                            selectedComponentAttributeConfiguration.RemoveImportAttribute();
                        }
                        break;
                    case MidafenPropertyOption.MidafenPropertyOptionType.Technical_Data:

                        // If the dialog returns null, the Technical_Data entry itself stays
                        // selected and the attribute is unchanged. Otherwise a new option,
                        // labelled from TdbPropertyLabel read after TdbField is set, replaces it
                        // as the selection, which lets the Technical_Data entry be picked again
                        // for another field.
                        FieldCache selectedField = TdbDialogs.ShowSelectFieldCacheDialog(project);
                        if (selectedField == null)
                        {
                            break;
                        }
                        selectedComponentAttributeConfiguration.TdbField = selectedField;
                        string label = selectedComponentAttributeConfiguration.TdbPropertyLabel;
                        MidafenPropertyOption option = new MidafenPropertyOption(label, selectedField);
                        midafenPropertyOptions.Add(option);
                        selectedMidafenPropertyOption = option;
                        OnPropertyChanged("SelectedMidafenPropertyOption");
                        break;

                    // Mapped import attributes store the option's StringId; field options store
                    // its FieldCache.
                    case MidafenPropertyOption.MidafenPropertyOptionType.Midafen_Attribute:
                        selectedComponentAttributeConfiguration.TdbAttribute = selectedMidafenPropertyOption.StringId;
                        break;
                    case MidafenPropertyOption.MidafenPropertyOptionType.Midafen_Field:
                        selectedComponentAttributeConfiguration.TdbField = selectedMidafenPropertyOption.FieldCache;
                        break;
                }
            }
        }

        /// <summary>
        /// Mirror of SelectedInstanceAttribute with the roles of the two lists swapped.
        /// </summary>
        public TdbImportComponentAttributeConfiguration SelectedTypeAttribute
        {
            get { return selectedTypeAttribute; }
            set
            {
                if (selectedComponentAttributeConfiguration == value && selectedTypeAttribute == value)
                {
                    return;
                }

                selectedTypeAttribute = value;
                OnPropertyChanged("SelectedTypeAttribute");
                if (selectedTypeAttribute != null)
                {
                    SelectedInstanceAttribute = null;
                }

                SelectedComponentAttributeConfiguration = value;
                RemoveTypeAttributeCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Because selecting the blank option runs the Empty_String branch, replacing the list
        /// while an attribute is being edited clears that attribute's mapping.
        /// </summary>
        public ObservableCollection<MidafenPropertyOption> MidafenPropertyOptions
        {
            get { return midafenPropertyOptions; }
            set
            {
                midafenPropertyOptions = value;
                OnPropertyChanged("MidafenPropertyOptions");
                // First throws if the list has no option with an empty label. Options built by
                // GetMidafenPropertyOptions always have one.
                SelectedMidafenPropertyOption = midafenPropertyOptions.First(option => option.Label == string.Empty);
            }
        }

        /// <summary>
        /// Focus requests for the view: set to true and raised after an add so the new item's name
        /// box gets focus; nothing in this class sets them back to false.
        /// </summary>
        public bool TextBoxIfcAttributeHasFocus { get; private set; }
        public bool TextBoxIfcClassNameHasFocus { get; private set; }
        public bool TextBoxImportConfigurationNameHasFocus { get; private set; }

        public ObservableCollection<TdbImportComponentAttributeConfiguration> TypeAttributes
        {
            get { return typeAttributes; }
            set
            {
                typeAttributes = value;
                OnPropertyChanged("TypeAttributes");
                if (typeAttributes.Count > 0)
                {
                    SelectedTypeAttribute = typeAttributes[0];
                }
                else
                {
                    SelectedTypeAttribute = null;
                }
            }
        }
        public DelegateCommand AddComponentConfigurationCommand { get; private set; }
        public DelegateCommand AddIfcClassCommand { get; private set; }
        public DelegateCommand AddImportConfigurationCommand { get; private set; }
        public DelegateCommand AddInstanceAttributeCommand { get; private set; }
        public DelegateCommand AddTypeAttributeCommand { get; private set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand RemoveComponentConfigurationCommand { get; private set; }
        public DelegateCommand RemoveIfcClassCommand { get; private set; }
        public DelegateCommand RemoveImportConfigurationCommand { get; private set; }
        public DelegateCommand RemoveInstanceAttributeCommand { get; private set; }
        public DelegateCommand RemoveTypeAttributeCommand { get; private set; }
        public DelegateCommand SaveImportConfigurationCommand { get; private set; }
        public DelegateCommand WindowCloseCommand { get; set; }
      
        /// <summary>
        /// Needs a selected import configuration. The new component is selected first so
        /// AddIfcClass works on its class list, giving it one class name not yet used by any
        /// component of this configuration; the component view is then sorted by Label.
        /// </summary>
        private void AddComponentConfiguration(object param)
        {
            TdbImportComponentConfiguration componentConfiguration = selectedImportConfiguration.NewComponentConfiguration();
            SelectedComponentConfiguration = componentConfiguration;
            AddIfcClass(null);
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(componentConfigurations);
            view.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Adds the first IFC class name not used by any component and selects it; the focus flag
        /// lets the user rename it at once through SelectedIfcClassName. It needs a selected
        /// component, since ifcClasses is that component's list.
        /// </summary>
        private void AddIfcClass(object param)
        {
            string ifcClassName = GetUnusedIfcClassName();
            ifcClasses.Add(ifcClassName);
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(ifcClasses);
            view.SortDescriptions.Add(new SortDescription());
            SelectedIfcClass = ifcClassName;
            TextBoxIfcClassNameHasFocus = true;
            OnPropertyChanged("TextBoxIfcClassNameHasFocus");
        }

        /// <summary>
        /// The new configuration is created through the builder with a placeholder name and domain,
        /// appended and selected, which loads its component list; it is not saved here.
        /// </summary>
        private void AddImportConfiguration(object param)
        {
            var configurationBuilder = new TdbImportConfigurationBuilder(project);
            TdbImportConfiguration importConfiguration = configurationBuilder.CreateNewItem();
            importConfiguration.Name = "new name";
            importConfiguration.Domain = "new domain";
            importConfigurations.Add(importConfiguration);
            SelectedImportConfiguration = importConfiguration;
            TextBoxImportConfigurationNameHasFocus = true;
            OnPropertyChanged("TextBoxImportConfigurationNameHasFocus");
        }

        /// <summary>
        /// The new attribute gets a placeholder IFC name and no mapped attribute; selecting it
        /// makes it the edited attribute, so IfcAttributeText shows the placeholder and the name
        /// box is focused.
        /// </summary>
        private void AddInstanceAttribute(object param)
        {
            TdbImportComponentAttributeConfiguration attributeConfiguration = selectedComponentConfiguration.NewInstanceAttributeConfiguration();
            attributeConfiguration.IfcAttribute = "IfcAttributeName";
            attributeConfiguration.TdbAttribute = null;
            SelectedInstanceAttribute = attributeConfiguration;
            TextBoxIfcAttributeHasFocus = true;
            OnPropertyChanged("TextBoxIfcAttributeHasFocus");
        }

        /// <summary>
        /// Same as AddInstanceAttribute, but creates and selects a type attribute, which clears the
        /// instance selection.
        /// </summary>
        private void AddTypeAttribute(object param)
        {
            TdbImportComponentAttributeConfiguration attributeConfiguration = selectedComponentConfiguration.NewTypeAttributeConfiguration();
            attributeConfiguration.IfcAttribute = "IfcAttributeName";
            attributeConfiguration.TdbAttribute = null;
            SelectedTypeAttribute = attributeConfiguration;
            TextBoxIfcAttributeHasFocus = true;
            OnPropertyChanged("TextBoxIfcAttributeHasFocus");
        }

        /// <summary>
        /// Can-execute predicates, re-evaluated whenever the selection setters call
        /// RaiseCanExecuteChanged.
        /// </summary>
        private bool CanAddComponentConfiguration(object param)
        {
            return selectedImportConfiguration != null;
        }

        private bool CanAddIfcClass(object param)
        {
            return selectedImportConfiguration != null && selectedComponentConfiguration != null;
        }

        private bool CanAddInstanceAttribute(object param)
        {
            return selectedImportConfiguration != null && selectedComponentConfiguration != null;
        }

        private bool CanAddTypeAttribute(object param)
        {
            return selectedImportConfiguration != null && selectedComponentConfiguration != null;
        }

        private bool CanRemoveComponentConfiguration(object param)
        {
            return selectedImportConfiguration != null && selectedComponentConfiguration != null;
        }

        private bool CanRemoveIfcClass(object param)
        {
            return selectedIfcClass != null;
        }

        private bool CanRemoveImportConfiguration(object param)
        {
            return selectedImportConfiguration != null;
        }

        private bool CanSaveImportConfiguration(object param)
        {
            return selectedImportConfiguration != null;
        }

        private bool CanRemoveInstanceAttribute(object param)
        {
            return (selectedImportConfiguration != null && selectedComponentConfiguration != null && selectedInstanceAttribute != null);
        }

        private bool CanRemoveTypeAttribute(object param)
        {
            return (selectedImportConfiguration != null && selectedComponentConfiguration != null && selectedTypeAttribute != null);
        }

        /// <summary>
        /// Delegates to the base view model's Close; unlike WindowClose it does not prompt to save.
        /// </summary>
        private void Close(object param)
        {
            base.Close();
        }

        /// <summary>
        /// Removes the selected component from the import configuration's own list, then selects
        /// the first remaining one or null; null clears the class and attribute lists.
        /// </summary>
        private void RemoveComponentConfiguration(object param)
        {
            if (componentConfigurations.Count == 0)
            {
                return;
            }

            if (selectedComponentConfiguration == null)
            {
                return;
            }

            componentConfigurations.Remove(selectedComponentConfiguration);
            if (componentConfigurations.Count > 0)
            {
                SelectedComponentConfiguration = componentConfigurations[0];
            }
            else
            {
                SelectedComponentConfiguration = null;
            }
        }

        /// <summary>
        /// Removes the selected class from the component's list and selects the first remaining
        /// class.
        /// </summary>
        private void RemoveIfcClass(object param)
        {
            if (ifcClasses.Count == 0)
            {
                return;
            }

            if (selectedIfcClass == null)
            {
                return;
            }

            ifcClasses.Remove(selectedIfcClass);
            if (ifcClasses.Count > 0)
            {
                SelectedIfcClass = ifcClasses[0];
            }
        }

        /// <summary>
        /// Asks for confirmation, then marks the configuration deleted and saves it before dropping
        /// it from the list, so the deleted flag is stored before the configuration leaves the view
        /// model.
        /// </summary>
        private void RemoveImportConfiguration(object param)
        {
            if (importConfigurations.Count == 0)
            {
                return;
            }

            if (selectedImportConfiguration == null)
            {
                return;
            }

            MessageBoxResult result = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_DELETE_IMPORT_CONFIGURATION"),
                string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
            {
                return;
            }

            selectedImportConfiguration.IsDeleted = true;

            selectedImportConfiguration.Save();
            importConfigurations.Remove(selectedImportConfiguration);
            // If the last configuration is removed, the selection is reset to null.
            if (importConfigurations.Count > 0)
            {
                SelectedImportConfiguration = importConfigurations[0];
            }
            else
            {
                SelectedImportConfiguration = null;
            }
        }

        /// <summary>
        /// Removes the selected instance attribute from the component's list and selects the first
        /// remaining one; when none remain, the null selection also clears the edited attribute.
        /// </summary>
        private void RemoveInstanceAttribute(object param)
        {
            if (instanceAttributes.Count == 0)
            {
                return;
            }

            if (selectedInstanceAttribute == null)
            {
                return;
            }

            instanceAttributes.Remove(selectedInstanceAttribute);
            if (instanceAttributes.Count > 0)
            {
                SelectedInstanceAttribute = instanceAttributes[0];
            }
            else
            {
                SelectedInstanceAttribute = null;
            }
        }

        /// <summary>
        /// Type-attribute counterpart of RemoveInstanceAttribute.
        /// </summary>
        private void RemoveTypeAttribute(object param)
        {
            if (typeAttributes.Count == 0)
            {
                return;
            }

            if (selectedTypeAttribute == null)
            {
                return;
            }

            typeAttributes.Remove(selectedTypeAttribute);
            if (typeAttributes.Count > 0)
            {
                SelectedTypeAttribute = typeAttributes[0];
            }
            else
            {
                SelectedTypeAttribute = null;
            }
        }

        /// <summary>
        /// Saves only the selected configuration; other changed ones are offered for saving when
        /// the window closes.
        /// </summary>
        private void SaveImportConfiguration(object param)
        {
            selectedImportConfiguration.Save();
        }

        /// <summary>
        /// Runs the save prompt when the window closes; nothing here cancels the close.
        /// </summary>
        private void WindowClose(object param)
        {
            ConfirmSaveImportConfiguration();
        }

        /// <summary>
        /// Every configuration in the list is checked for unsaved changes, and all changed ones
        /// are saved if the user agrees.
        /// </summary>
        private void ConfirmSaveImportConfiguration()
        {
            List<TdbImportConfiguration> changedConfigurations = importConfigurations
                .Where(configuration => configuration.HasConfigurationChanged()).ToList();
            // With nothing changed, no prompt appears; declining the prompt saves none of them.
            if (changedConfigurations.Count == 0)
            {
                return;
            }

            MessageBoxResult result = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_SAVE_IMPORT_CONFIGURATION"),
                string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                foreach (TdbImportConfiguration configuration in changedConfigurations)
                {
                    configuration.Save();
                }
            }
        }

        /// <summary>
        /// The first entry is blank, and the IfcAttributes setter selects it as the initial text;
        /// the other entries are fixed IFC attribute names.
        /// </summary>
        private ObservableCollection<string> GetIfcAttributes()
        {
            return new ObservableCollection<string>() { string.Empty, "ApplicableOccurrence", "Name", "PredefinedType" };
        }

        private ObservableCollection<string> GetIfcClassNames()
        {
            // Scans the assembly that defines IfcElement for concrete classes derived from
            // IfcElement or IfcTypeProduct; IsSubclassOf excludes the base classes themselves and
            // abstract types are skipped, so only instantiable element and type names are offered.
            var assembly = System.Reflection.Assembly.GetAssembly(typeof(Torvoza.Edm.IfcClasses.IfcElement));
            Type typeOfIfcElementClass = typeof(Torvoza.Edm.IfcClasses.IfcElement);
            Type typeOfIfcTypeProductClass = typeof(Torvoza.Edm.IfcClasses.IfcTypeProduct);
            var ifcNames = new ObservableCollection<string>();
            Type[] modelTypes = assembly.GetTypes();
            foreach (Type type in modelTypes)
            {
                if (type.IsAbstract || !type.IsClass)
                {
                    continue;
                }

                if (type.IsSubclassOf(typeOfIfcElementClass))
                {
                    ifcNames.Add(type.Name);                    
                }
                else if (type.IsSubclassOf(typeOfIfcTypeProductClass))
                {
                    ifcNames.Add(type.Name);                    
                }
            }

            // The list itself keeps assembly order; only its default view gets a SortDescription,
            // so GetUnusedIfcClassName walks the unsorted list.
            var view = (ListCollectionView)CollectionViewSource.GetDefaultView(ifcNames);
            view.SortDescriptions.Add(new SortDescription());
            return ifcNames;
        }

        private ObservableCollection<MidafenPropertyOption> GetMidafenPropertyOptions()
        {
            var list = new ObservableCollection<MidafenPropertyOption>();
            // One option per import attribute from the project's TdbManager, in that list's order.
            TdbManager manager = project.TdbManager;
            ArrayList attributeList = manager.ImportAttributesList;
            foreach (ImportAttribute attribute in attributeList)
            {
                list.Add(new MidafenPropertyOption(attribute));
            }

            // Every mapped attribute option comes first, then the blank and technical-data
            // entries. MidafenPropertyOptions relies on the blank entry being there.
            list.Add(new MidafenPropertyOption(MidafenPropertyOption.MidafenPropertyOptionType.Empty_String, string.Empty, string.Empty));
            list.Add(new MidafenPropertyOption(MidafenPropertyOption.MidafenPropertyOptionType.Technical_Data, midafenPropertyOptionTechnicalData, string.Empty));
            return list;
        }

        /// <summary>
        /// Collects every class name used by any component of the selected import configuration,
        /// with the dictionary serving as a set, and returns the first IfcClassNames entry not
        /// among them. Example: names [IfcBeam, IfcColumn, IfcDoor] with IfcBeam and IfcDoor used
        /// gives IfcColumn. If all are used, the first name is returned again, duplicating it;
        /// IfcClassNames must not be empty.
        /// </summary>
        private string GetUnusedIfcClassName()
        {
            var ifcClasses = new Dictionary<string, string>();
            foreach (TdbImportComponentConfiguration cmpConfig in componentConfigurations)
            {
                foreach (string ifcClass in cmpConfig.IfcClasses)
                {
                    if (!ifcClasses.ContainsKey(ifcClass))
                    {
                        ifcClasses.Add(ifcClass, ifcClass);
                    }
                }
            }

            foreach (string className in IfcClassNames)
            {
                if (!ifcClasses.ContainsKey(className))
                {
                    return className;
                }
            }

            return IfcClassNames[0];
        }
    }
}
