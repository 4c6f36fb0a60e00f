/*
 * Edits IFC import configurations: a list of import configurations, each holding component
 * configurations, each of which holds IFC class names plus instance and type attributes that map
 * an IFC attribute to a Midafen attribute or field. Selection cascades downward through the
 * property setters. Assigning a list selects its first item, and that item's setter loads and
 * selects the next level, down to SelectedComponentAttributeConfiguration, which fills
 * IfcAttributeText and the Midafen option. Edits through IfcAttributeText and
 * SelectedMidafenPropertyOption are written straight into that selected attribute configuration.
 * Commands are gated on the current selection and re-evaluated by the selection setters. Saving is
 * done per configuration, with one prompt for all changed configurations in WindowClose.
 */
using Domain.DynGui;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Integration.IFCImport.Systems.ImportConfiguration;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Midafen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Integration.IFCImport.Systems.ViewModel
{
  public class MidafenEditConfigurationViewModel : ViewModelBase
  {
    #region Felder

    /// <summary>
    /// Display label for the technical-data option, read once from the language resource in the
    /// constructor.
    /// </summary>
    private readonly string midafenPropertyOptionTechnicalData;
    /// <summary>
    /// Used to load and create import configurations, to read the manager's import attribute list
    /// and to open the field picker.
    /// </summary>
    private Project project;
    private ObservableCollection<TdbImportConfiguration> importConfigurations;
    private TdbImportConfiguration selectedImportConfiguration;
    private ObservableCollection<TdbImportComponentConfiguration> componentConfigurations;
    private TdbImportComponentConfiguration selectedComponentConfiguration;
    private ObservableCollection<string> ifcClasses;
    private string selectedIfcClass;
    private ObservableCollection<TdbImportComponentAttributeConfiguration> instanceAttributes;
    private TdbImportComponentAttributeConfiguration selectedInstanceAttribute;
    private ObservableCollection<TdbImportComponentAttributeConfiguration> typeAttributes;
    private TdbImportComponentAttributeConfiguration selectedTypeAttribute;
    private ObservableCollection<string> ifcAttributes;
    private ObservableCollection<MidafenPropertyOption> midafenPropertyOptions;
    /// <summary>
    /// The attribute being edited in the detail area. It follows whichever of
    /// selectedInstanceAttribute or selectedTypeAttribute was set last, and is null when neither is
    /// set.
    /// </summary>
    private TdbImportComponentAttributeConfiguration selectedComponentAttributeConfiguration;
    private string ifcAttributeText;
    /// <summary>
    /// Often assigned directly instead of through SelectedMidafenPropertyOption, so that showing an
    /// option does not run that setter's write-back to the attribute.
    /// </summary>
    private MidafenPropertyOption selectedMidafenPropertyOption;

    #endregion

    #region Eigenschaften

    public ObservableCollection<TdbImportComponentConfiguration> ComponentConfigurations
    {
      get { return this.componentConfigurations; }
      // There is no equality guard: every assignment reselects the first item, or null for an
      // empty list. If that item is already selected, SelectedComponentConfiguration returns early
      // and the lower lists are not reloaded.
      set
      {
        this.componentConfigurations = value;
        this.OnPropertyChanged("ComponentConfigurations");
        if (this.componentConfigurations.Count > 0)
        {
          this.SelectedComponentConfiguration = this.componentConfigurations[0];
        }
        else
        {
          this.SelectedComponentConfiguration = null;
        }
      }
    }

    public ObservableCollection<string> IfcAttributes
    {
      get { return this.ifcAttributes; }
      set
      {
        this.ifcAttributes = value;
        this.OnPropertyChanged("IfcAttributes");
        // GetIfcAttributes puts the empty string first, so the text starts empty. It is written
        // into an attribute only when one is selected.
        if (this.ifcAttributes.Count > 0)
        {
          this.IfcAttributeText = this.ifcAttributes[0];
        }
        else
        {
          this.IfcAttributeText = null;
        }
      }
    }

    public string IfcAttributeText
    {
      get
      {
        return this.ifcAttributeText;
      }
      set
      {
        // When the text changes because another attribute was selected,
        // selectedComponentAttributeConfiguration already points at that attribute, so the value
        // written back is the one just read from it.
        if (this.ifcAttributeText == value)
        {
          return;
        }

        this.ifcAttributeText = value;

        if (this.selectedComponentAttributeConfiguration != null)
        {
          this.selectedComponentAttributeConfiguration.IfcAttribute = this.ifcAttributeText;
        }

        this.OnPropertyChanged("IfcAttributeText");
      }
    }

    /// <summary>
    /// A fixed catalogue of IFC class names found by reflection. It is an auto-property, so the
    /// constructor raises its change by hand.
    /// </summary>
    public ObservableCollection<string> IfcClassNames { get; private set; }

    public ObservableCollection<string> IfcClasses
    {
      get { return this.ifcClasses; }
      set
      {
        // Holds the class names of the selected component. Selecting the first one also refreshes
        // SelectedIfcClassName and RemoveIfcClassCommand.
        this.ifcClasses = value;
        this.OnPropertyChanged("IfcClasses");
        if (this.ifcClasses.Count > 0)
        {
          this.SelectedIfcClass = this.ifcClasses[0];
        }
        else
        {
          this.SelectedIfcClass = null;
        }
      }
    }

    public ObservableCollection<TdbImportConfiguration> ImportConfigurations
    {
      get { return this.importConfigurations; }
      private set
      {
        this.importConfigurations = value;
        this.OnPropertyChanged("ImportConfigurations");
        if (this.importConfigurations.Count > 0)
        {
          this.SelectedImportConfiguration = this.importConfigurations[0];
        }
        else
        {
          this.SelectedImportConfiguration = null;
        }
      }
    }

    public ObservableCollection<TdbImportComponentAttributeConfiguration> InstanceAttributes
    {
      get { return this.instanceAttributes; }
      set
      {
        // Selecting the first instance attribute clears the type attribute selection.
        // TypeAttributes, which SelectedComponentConfiguration assigns afterwards, can then
        // override it.
        this.instanceAttributes = value;
        this.OnPropertyChanged("InstanceAttributes");
        if (this.instanceAttributes.Count > 0)
        {
          this.SelectedInstanceAttribute = this.instanceAttributes[0];
        }
        else
        {
          this.SelectedInstanceAttribute = null;
        }
      }
    }

    public bool IsIfcAttributesEnabled
    {
      get
      {
        // True only when an attribute is selected within a component of an import configuration.
        // IsMidafenPropertyOptionsEnabled uses the same rule.
        return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null && this.selectedComponentAttributeConfiguration != null;
      }
    }

    public bool IsIfcClassNamesEnabled
    {
      get
      {
        // SelectedIfcClassName can only rename an existing selection, so this flag also requires
        // selectedIfcClass.
        return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null && this.selectedIfcClass != null;
      }
    }

    public bool IsMidafenPropertyOptionsEnabled
    {
      get
      {
        return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null && this.selectedComponentAttributeConfiguration != null;
      }
    }

    public TdbImportComponentAttributeConfiguration SelectedComponentAttributeConfiguration
    {
      get { return this.selectedComponentAttributeConfiguration; }
      set
      {
        if (this.selectedComponentAttributeConfiguration == value)
        {
          return;
        }
        // The field is updated before IfcAttributeText, so the text setter writes into the new
        // attribute rather than the previous one.
        this.selectedComponentAttributeConfiguration = value;
        this.OnPropertyChanged("SelectedComponentAttributeConfiguration");

        if (this.selectedComponentAttributeConfiguration != null)
        {
          this.IfcAttributeText = this.selectedComponentAttributeConfiguration.IfcAttribute;

          // The option is matched by label. If nothing matches but the attribute already has a
          // TdbField, a new option built from label and field is appended so the stored field can
          // be shown, and it stays in the list afterwards. If there is no match and no field, the
          // option becomes null.
          string fieldLabel = this.selectedComponentAttributeConfiguration.TdbPropertyLabel;
          MidafenPropertyOption midafenPropertyOption = this.midafenPropertyOptions.FirstOrDefault(option => option.Label == fieldLabel);
          if (midafenPropertyOption == null && this.selectedComponentAttributeConfiguration.TdbField != null)
          {
            midafenPropertyOption = new MidafenPropertyOption(fieldLabel, this.selectedComponentAttributeConfiguration.TdbField);
            this.midafenPropertyOptions.Add(midafenPropertyOption);
          }
          // Set through the field, not the property, so the setter's switch does not run. An
          // Empty_String match would otherwise clear the attribute's mapping, and a Technical_Data
          // match would open the field picker.
          this.selectedMidafenPropertyOption = midafenPropertyOption;
        }
        else
        {
          // With no attribute selected there is nothing to write the text into, so only the
          // display is cleared.
          this.IfcAttributeText = string.Empty;
          this.selectedMidafenPropertyOption = null;
        }

        // Raised on both paths, because the option and both enabled flags depend on
        // selectedComponentAttributeConfiguration.
        this.OnPropertyChanged("SelectedMidafenPropertyOption");
        this.OnPropertyChanged("IsIfcAttributesEnabled");
        this.OnPropertyChanged("IsMidafenPropertyOptionsEnabled");
      }
    }

    public TdbImportComponentConfiguration SelectedComponentConfiguration
    {
      get { return this.selectedComponentConfiguration; }
      set
      {
        if (this.selectedComponentConfiguration == value)
        {
          return;
        }
        this.selectedComponentConfiguration = value;
        this.OnPropertyChanged("SelectedComponentConfiguration");

        if (this.selectedComponentConfiguration != null)
        {
          // Order matters. Each list setter selects its first item, and selecting an instance
          // attribute clears the type selection and vice versa. With both lists non-empty, the
          // first type attribute therefore ends up selected.
          this.IfcClasses = this.selectedComponentConfiguration.IfcClasses;
          this.InstanceAttributes = this.selectedComponentConfiguration.InstanceAttributes;
          this.TypeAttributes = this.selectedComponentConfiguration.TypeAttributes;

          // Example: one instance attribute a and no type attributes. InstanceAttributes selects
          // a. TypeAttributes then sets SelectedTypeAttribute to null, which passes its guard and
          // sets the edited attribute to null while selectedInstanceAttribute is still a.
          // Reselecting a here passes the guard, since the edited attribute is null and not a, and
          // restores a.
          if (this.instanceAttributes.Count > 0 && this.typeAttributes.Count == 0)
          {
            this.SelectedInstanceAttribute = this.instanceAttributes[0];
          }
        }
        else
        {
          // Empty collections rather than null, because the list setters read Count.
          this.IfcClasses = new ObservableCollection<string>();
          this.InstanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
          this.TypeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
        }

        // These commands depend on selectedComponentConfiguration, so their CanExecute is
        // refreshed on every component change.
        this.RemoveComponentConfigurationCommand.RaiseCanExecuteChanged();
        this.AddIfcClassCommand.RaiseCanExecuteChanged();
        this.RemoveIfcClassCommand.RaiseCanExecuteChanged();
        this.AddInstanceAttributeCommand.RaiseCanExecuteChanged();
        this.RemoveInstanceAttributeCommand.RaiseCanExecuteChanged();
        this.AddTypeAttributeCommand.RaiseCanExecuteChanged();
        this.RemoveTypeAttributeCommand.RaiseCanExecuteChanged();

        this.OnPropertyChanged("IsIfcClassNamesEnabled");
        this.OnPropertyChanged("IsIfcAttributesEnabled");
        this.OnPropertyChanged("IsMidafenPropertyOptionsEnabled");
      }
    }

    public string SelectedIfcClass
    {
      get { return this.selectedIfcClass; }
      set
      {
        if (this.selectedIfcClass == value)
        {
          return;
        }

        this.selectedIfcClass = value;

        this.OnPropertyChanged("SelectedIfcClass");
        // SelectedIfcClassName is an editable alias of the same field, so it is raised here to
        // follow the list selection.
        this.OnPropertyChanged("SelectedIfcClassName");
        this.OnPropertyChanged("IsIfcClassNamesEnabled");

        this.RemoveIfcClassCommand.RaiseCanExecuteChanged();
      }
    }

    /// <summary>
    /// Renames the selected IFC class: reading returns the selection, and writing replaces that
    /// entry in ifcClasses and selects the new name.
    /// </summary>
    public string SelectedIfcClassName
    {
      get
      {
        return this.selectedIfcClass;
      }
      set
      {
        if (this.selectedIfcClass == value)
        {
          return;
        }

        // If the selection is null or not in ifcClasses, IndexOf gives -1 and the write is
        // ignored. Example: renaming IfcWall at index 2 removes it, inserts the new name at index
        // 2, then selects that name.
        int index = this.ifcClasses.IndexOf(this.selectedIfcClass);
        if (index >= 0)
        {
          this.ifcClasses.RemoveAt(index);
          this.ifcClasses.Insert(index, value);

          // The guard at the top ensures value differs from selectedIfcClass, so this setter
          // passes its own guard and raises its notifications.
          this.SelectedIfcClass = value;

          // Sortieren und rendern
          CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(this.componentConfigurations);
          // The view that is re-sorted by Label is the component configuration list, not
          // ifcClasses.
          view.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));
        }
      }
    }

    public TdbImportConfiguration SelectedImportConfiguration
    {
      get { return this.selectedImportConfiguration; }
      set
      {
        if (this.selectedImportConfiguration == value)
        {
          return;
        }
        this.selectedImportConfiguration = value;
        this.OnPropertyChanged("SelectedImportConfiguration");

        if (this.selectedImportConfiguration != null)
        {
          // Loads the selected configuration's components; their setter selects the first and
          // continues the cascade.
          this.ComponentConfigurations = this.selectedImportConfiguration.ComponentConfigurations;
        }
        else
        {
          this.ComponentConfigurations = new ObservableCollection<TdbImportComponentConfiguration>();
        }

        // Only the commands that depend on the import configuration are refreshed here. The
        // component-level commands are refreshed when the component selection changes.
        this.RemoveImportConfigurationCommand.RaiseCanExecuteChanged();
        this.SaveImportConfigurationCommand.RaiseCanExecuteChanged();
        this.AddComponentConfigurationCommand.RaiseCanExecuteChanged();
        this.RemoveComponentConfigurationCommand.RaiseCanExecuteChanged();
      }
    }

    public TdbImportComponentAttributeConfiguration SelectedInstanceAttribute
    {
      get
      {
        return this.selectedInstanceAttribute;
      }
      set
      {
        // Returns only if both the list selection and the edited attribute already equal value.
        // The two can differ, as the case in SelectedComponentConfiguration shows.
        if (this.selectedComponentAttributeConfiguration == value && this.selectedInstanceAttribute == value)
        {
          return;
        }
        this.selectedInstanceAttribute = value;
        this.OnPropertyChanged("SelectedInstanceAttribute");

        // Only one list holds a selection at a time. A null value leaves the type selection as it
        // is.
        if (this.selectedInstanceAttribute != null)
        {
          this.SelectedTypeAttribute = null;
        }

        // Done last because SelectedTypeAttribute(null) above sets the edited attribute to null,
        // so value has to be applied after it.
        this.SelectedComponentAttributeConfiguration = value;
        this.RemoveInstanceAttributeCommand.RaiseCanExecuteChanged();
      }
    }

    public MidafenPropertyOption SelectedMidafenPropertyOption
    {
      // The setter applies the chosen option to the edited attribute according to the option's
      // type.
      get { return this.selectedMidafenPropertyOption; }
      set
      {
        if (this.selectedMidafenPropertyOption == value)
        {
          return;
        }
        this.selectedMidafenPropertyOption = value;
        this.OnPropertyChanged("SelectedMidafenPropertyOption");
        // Null only clears the displayed choice; the attribute is left untouched.
        if (this.selectedMidafenPropertyOption == null)
        {
          return;
        }
        switch (this.selectedMidafenPropertyOption.OptionType)
        {
          // The empty option removes the mapping: both TdbAttribute and TdbField are cleared and
          // RemoveImportAttribute is called.
          case MidafenPropertyOption.MidafenPropertyOptionType.Empty_String:
            if (this.selectedComponentAttributeConfiguration != null)
            {
              this.selectedComponentAttributeConfiguration.TdbAttribute = null;
              this.selectedComponentAttributeConfiguration.TdbField = null;
              this.selectedComponentAttributeConfiguration.RemoveImportAttribute();
            }
            break;
          case MidafenPropertyOption.MidafenPropertyOptionType.Technical_Data:
            // Returns null if no field is picked. In that case the technical-data entry stays
            // selected and the attribute is unchanged.
            FieldCache selectedFieldCache = TdbDialogs.ShowSelectFieldCacheDialog(this.project);
            if (selectedFieldCache == null)
            {
              break;
            }
            // TdbField is assigned before TdbPropertyLabel is read for the new option's label. The
            // new option is appended so that a later SelectedComponentAttributeConfiguration can
            // find it by that label.
            this.selectedComponentAttributeConfiguration.TdbField = selectedFieldCache;
            MidafenPropertyOption midafenPropertyOption = new MidafenPropertyOption(this.selectedComponentAttributeConfiguration.TdbPropertyLabel, selectedFieldCache);
            this.midafenPropertyOptions.Add(midafenPropertyOption);
            // Set through the field so this switch does not run again for the new option. The
            // change is raised by hand so the picked field replaces the technical-data entry in
            // the display.
            this.selectedMidafenPropertyOption = midafenPropertyOption;
            this.OnPropertyChanged("SelectedMidafenPropertyOption");
            break;
          case MidafenPropertyOption.MidafenPropertyOptionType.Midafen_Attribute:
            // An attribute option stores its StringId and a field option stores its FieldCache. In
            // both cases the other mapping property is left as it was.
            this.selectedComponentAttributeConfiguration.TdbAttribute = this.selectedMidafenPropertyOption.StringId;
            break;
          case MidafenPropertyOption.MidafenPropertyOptionType.Midafen_Field:
            this.selectedComponentAttributeConfiguration.TdbField = this.selectedMidafenPropertyOption.FieldCache;
            break;
        }
      }
    }

    public TdbImportComponentAttributeConfiguration SelectedTypeAttribute
    {
      get
      {
        return this.selectedTypeAttribute;
      }
      set
      {
        // Same logic as SelectedInstanceAttribute with the roles of the two lists swapped.
        if (this.selectedComponentAttributeConfiguration == value && this.selectedTypeAttribute == value)
        {
          return;
        }
        this.selectedTypeAttribute = value;
        this.OnPropertyChanged("SelectedTypeAttribute");

        if (this.selectedTypeAttribute != null)
        {
          this.SelectedInstanceAttribute = null;
        }

        this.SelectedComponentAttributeConfiguration = value;
        this.RemoveTypeAttributeCommand.RaiseCanExecuteChanged();
      }
    }

    public ObservableCollection<MidafenPropertyOption> MidafenPropertyOptions
    {
      get { return this.midafenPropertyOptions; }
      set
      {
        // Assigned once in the constructor, before any attribute is selected. The Empty_String
        // case in the option setter therefore finds no attribute and changes nothing.
        this.midafenPropertyOptions = value;
        this.OnPropertyChanged("MidafenPropertyOptions");
        // First throws InvalidOperationException if no option has an empty label. Built in the
        // constructor from GetMidafenPropertyOptions, this list always gets an Empty_String option
        // appended.
        this.SelectedMidafenPropertyOption = this.midafenPropertyOptions.First(option => option.Label == string.Empty);
      }
    }

    /// <summary>
    /// The add methods set these flags to true and raise them, so the view can move focus to the
    /// matching text box.
    /// </summary>
    public bool TextBoxIfcAttributeHasFocus { get; private set; }

    public bool TextBoxIfcClassNameHasFocus { get; private set; }

    public bool TextBoxImportConfigurationNameHasFocus { get; private set; }

    public ObservableCollection<TdbImportComponentAttributeConfiguration> TypeAttributes
    {
      get { return this.typeAttributes; }
      set
      {
        this.typeAttributes = value;
        this.OnPropertyChanged("TypeAttributes");
        if (this.typeAttributes.Count > 0)
        {
          this.SelectedTypeAttribute = this.typeAttributes[0];
        }
        else
        {
          this.SelectedTypeAttribute = null;
        }
      }
    }

    #endregion

    #region Befehle

    public DelegateCommand AddComponentConfigurationCommand { get; private set; }

    public DelegateCommand AddIfcClassCommand { get; private set; }

    public DelegateCommand AddImportConfigurationCommand { get; private set; }

    public DelegateCommand AddInstanceAttributeCommand { get; private set; }

    public DelegateCommand AddTypeAttributeCommand { get; private set; }

    /// <summary>
    /// Closes through the base class without the save prompt. WindowCloseCommand is the one that
    /// runs ConfirmSaveImportConfiguration.
    /// </summary>
    public DelegateCommand CloseCommand { get; set; }

    public DelegateCommand RemoveComponentConfigurationCommand { get; private set; }

    public DelegateCommand RemoveIfcClassCommand { get; private set; }

    public DelegateCommand RemoveImportConfigurationCommand { get; private set; }

    public DelegateCommand RemoveInstanceAttributeCommand { get; private set; }

    public DelegateCommand RemoveTypeAttributeCommand { get; private set; }

    public DelegateCommand SaveImportConfigurationCommand { get; private set; }

    public DelegateCommand WindowCloseCommand { get; set; }

    #endregion

    #region Konstruktor

    public MidafenEditConfigurationViewModel(Project project)
    {
      this.project = project;

      this.midafenPropertyOptionTechnicalData = Language.GetLang("LANG_TECHNICAL_DATA");

      // Commands with a CanExecute delegate stay disabled until the selection setters satisfy it.
      // AddImportConfiguration, Close and WindowClose are always available.
      this.AddComponentConfigurationCommand = new DelegateCommand(this.AddComponentConfiguration, this.CanAddComponentConfiguration);
      this.AddIfcClassCommand = new DelegateCommand(this.AddIfcClass, this.CanAddIfcClass);
      this.AddImportConfigurationCommand = new DelegateCommand(this.AddImportConfiguration);
      this.AddInstanceAttributeCommand = new DelegateCommand(this.AddInstanceAttribute, this.CanAddInstanceAttribute);
      this.AddTypeAttributeCommand = new DelegateCommand(this.AddTypeAttribute, this.CanAddTypeAttribute);
      this.CloseCommand = new DelegateCommand(this.Close);
      this.RemoveComponentConfigurationCommand = new DelegateCommand(this.RemoveComponentConfiguration, this.CanRemoveComponentConfiguration);
      this.RemoveIfcClassCommand = new DelegateCommand(this.RemoveIfcClass, this.CanRemoveIfcClass);
      this.RemoveImportConfigurationCommand = new DelegateCommand(this.RemoveImportConfiguration, this.CanRemoveImportConfiguration);
      this.RemoveInstanceAttributeCommand = new DelegateCommand(this.RemoveInstanceAttribute, this.CanRemoveInstanceAttribute);
      this.RemoveTypeAttributeCommand = new DelegateCommand(this.RemoveTypeAttribute, this.CanRemoveTypeAttribute);
      this.SaveImportConfigurationCommand = new DelegateCommand(this.SaveImportConfiguration, this.CanSaveImportConfiguration);
      this.WindowCloseCommand = new DelegateCommand(this.WindowClose);

      // Order matters. Options must exist before ImportConfigurations is assigned, because that
      // assignment cascades down to SelectedComponentAttributeConfiguration, which reads
      // midafenPropertyOptions. The commands are created first because the selection setters raise
      // their CanExecuteChanged.
      this.IfcAttributes = this.GetIfcAttributes();
      this.IfcClassNames = this.GetIfcClassNames();
      // Raised by hand because the private auto-property setter does not notify.
      this.OnPropertyChanged("IfcClassNames");
      this.MidafenPropertyOptions = this.GetMidafenPropertyOptions();
      // Loads all stored import configurations. The setter selects the first one, which starts the
      // selection cascade.
      this.ImportConfigurations = new ObservableCollection<TdbImportConfiguration>(new TdbImportConfigurationBuilder(this.project).GetAllItems());
    }

    #endregion

    #region Methoden

    private void AddComponentConfiguration(object param)
    {
      // Enabled only when an import configuration is selected. The new component is selected
      // first, so AddIfcClass below adds its class to this component's ifcClasses, giving it one
      // unused class name from the start.
      TdbImportComponentConfiguration importComponentConfiguration = this.selectedImportConfiguration.NewComponentConfiguration();
      this.SelectedComponentConfiguration = importComponentConfiguration;
      this.AddIfcClass(null);

      // Sortieren und rendern
      CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(this.componentConfigurations);
      view.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));
    }

    private void AddIfcClass(object param)
    {
      // Picks the first catalogue name that no component of the selected import configuration uses
      // yet.
      string name = this.GetUnusedIfcClassName();
      this.ifcClasses.Add(name);

      CollectionView ifcClassesView = (CollectionView)CollectionViewSource.GetDefaultView(this.ifcClasses);
      // A SortDescription with no property name sorts the strings themselves. It orders the view,
      // not the underlying collection.
      ifcClassesView.SortDescriptions.Add(new SortDescription());

      // Selecting the name and flagging focus lets the user rename the placeholder through
      // SelectedIfcClassName at once.
      this.SelectedIfcClass = name;
      this.TextBoxIfcClassNameHasFocus = true;
      this.OnPropertyChanged("TextBoxIfcClassNameHasFocus");
    }

    private void AddImportConfiguration(object param)
    {
      // The configuration is created with placeholder name and domain. Selecting it loads its
      // components through the cascade and enables the configuration-level commands.
      TdbImportConfiguration importConfiguration = new TdbImportConfigurationBuilder(this.project).CreateNewItem();
      importConfiguration.Name = "new name";
      importConfiguration.Domain = "new domain";
      this.importConfigurations.Add(importConfiguration);
      this.SelectedImportConfiguration = importConfiguration;
      this.TextBoxImportConfigurationNameHasFocus = true;
      this.OnPropertyChanged("TextBoxImportConfigurationNameHasFocus");
    }

    private void AddInstanceAttribute(object param)
    {
      // A placeholder IFC attribute and no TdbAttribute. Selecting it clears any type selection
      // and shows the placeholder in IfcAttributeText.
      TdbImportComponentAttributeConfiguration importComponentAttributeConfiguration = this.selectedComponentConfiguration.NewInstanceAttributeConfiguration();
      importComponentAttributeConfiguration.IfcAttribute = "IfcAttributeName";
      importComponentAttributeConfiguration.TdbAttribute = null;
      this.SelectedInstanceAttribute = importComponentAttributeConfiguration;
      this.TextBoxIfcAttributeHasFocus = true;
      this.OnPropertyChanged("TextBoxIfcAttributeHasFocus");
    }

    private void AddTypeAttribute(object param)
    {
      // Same as AddInstanceAttribute, but the new attribute goes on the type side and clears any
      // instance selection.
      TdbImportComponentAttributeConfiguration importComponentAttributeConfiguration = this.selectedComponentConfiguration.NewTypeAttributeConfiguration();
      importComponentAttributeConfiguration.IfcAttribute = "IfcAttributeName";
      importComponentAttributeConfiguration.TdbAttribute = null;
      this.SelectedTypeAttribute = importComponentAttributeConfiguration;
      this.TextBoxIfcAttributeHasFocus = true;
      this.OnPropertyChanged("TextBoxIfcAttributeHasFocus");
    }

    /// <summary>
    /// The CanExecute delegates read only the selection fields, so they are correct only after the
    /// matching setter has raised RaiseCanExecuteChanged.
    /// </summary>
    private bool CanAddComponentConfiguration(object param)
    {
      return this.selectedImportConfiguration != null;
    }

    private bool CanAddIfcClass(object param)
    {
      return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null;
    }

    private bool CanAddInstanceAttribute(object param)
    {
      return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null;
    }

    private bool CanAddTypeAttribute(object param)
    {
      return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null;
    }

    private bool CanRemoveComponentConfiguration(object param)
    {
      return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null;
    }

    private bool CanRemoveIfcClass(object param)
    {
      // Depends only on selectedIfcClass. Its state is refreshed by SelectedIfcClass and
      // SelectedComponentConfiguration.
      return this.selectedIfcClass != null;
    }

    private bool CanRemoveImportConfiguration(object param)
    {
      return this.selectedImportConfiguration != null;
    }

    private bool CanSaveImportConfiguration(object param)
    {
      return this.selectedImportConfiguration != null;
    }

    private bool CanRemoveInstanceAttribute(object param)
    {
      return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null && this.selectedInstanceAttribute != null;
    }

    private bool CanRemoveTypeAttribute(object param)
    {
      return this.selectedImportConfiguration != null && this.selectedComponentConfiguration != null && this.selectedTypeAttribute != null;
    }

    private void Close(object param)
    {
      base.Close();
    }

    private void RemoveComponentConfiguration(object param)
    {
      // These checks cover a call made while nothing is left to remove. Afterwards the first
      // remaining component is selected, or null, which empties the dependent lists.
      if (this.componentConfigurations.Count == 0)
      {
        return;
      }
      if (this.selectedComponentConfiguration == null)
      {
        return;
      }
      this.componentConfigurations.Remove(this.selectedComponentConfiguration);
      if (this.componentConfigurations.Count > 0)
      {
        this.SelectedComponentConfiguration = this.componentConfigurations[0];
      }
      else
      {
        this.SelectedComponentConfiguration = null;
      }
    }

    private void RemoveIfcClass(object param)
    {
      if (this.ifcClasses.Count == 0)
      {
        return;
      }
      if (this.selectedIfcClass == null)
      {
        return;
      }
      // A new selection is made only while classes remain.
      this.ifcClasses.Remove(this.selectedIfcClass);
      if (this.ifcClasses.Count > 0)
      {
        this.SelectedIfcClass = this.ifcClasses[0];
      }
    }

    private void RemoveImportConfiguration(object param)
    {
      if (this.importConfigurations.Count == 0)
      {
        return;
      }
      if (this.selectedImportConfiguration == null)
      {
        return;
      }
      // Only an explicit No cancels. On Yes the deletion is persisted at once by flagging
      // IsDeleted and saving, before the configuration leaves the list and regardless of the close
      // prompt.
      if (MessageBox.Show(Language.GetLang("LANG_CONFIRM_DELETE_IMPORT_CONFIGURATION"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
      {
        return;
      }
      this.selectedImportConfiguration.IsDeleted = true;
      this.selectedImportConfiguration.Save();
      this.importConfigurations.Remove(this.selectedImportConfiguration);
      if (this.importConfigurations.Count > 0)
      {
        this.SelectedImportConfiguration = this.importConfigurations[0];
      }
      else
      {
        this.SelectedImportConfiguration = null;
      }
    }

    private void RemoveInstanceAttribute(object param)
    {
      if (this.instanceAttributes.Count == 0)
      {
        return;
      }
      if (this.selectedInstanceAttribute == null)
      {
        return;
      }
      // After removal the first remaining attribute is selected, or null. Either value passes the
      // guard, because selectedInstanceAttribute still holds the removed item, so the edited
      // attribute is updated.
      this.instanceAttributes.Remove(this.selectedInstanceAttribute);

      if (this.instanceAttributes.Count > 0)
      {
        this.SelectedInstanceAttribute = this.instanceAttributes[0];
        return;
      }
      this.SelectedInstanceAttribute = null;
    }

    private void RemoveTypeAttribute(object param)
    {
      if (this.typeAttributes.Count == 0)
      {
        return;
      }
      if (this.selectedTypeAttribute == null)
      {
        return;
      }
      // Same as RemoveInstanceAttribute on the type side.
      this.typeAttributes.Remove(this.selectedTypeAttribute);

      if (this.typeAttributes.Count > 0)
      {
        this.SelectedTypeAttribute = this.typeAttributes[0];
        return;
      }
      this.SelectedTypeAttribute = null;
    }

    private void SaveImportConfiguration(object param)
    {
      // Saves only the selected configuration. The others keep unsaved changes until they are
      // saved or the close prompt saves them.
      this.selectedImportConfiguration.Save();
    }

    private void WindowClose(object param)
    {
      this.ConfirmSaveImportConfiguration();
    }

    /// <summary>
    /// Runs when the window closes. Every configuration is checked for changes, and all changed
    /// ones are saved if the user agrees; declining leaves them unsaved without further prompting.
    /// </summary>
    private void ConfirmSaveImportConfiguration()
    {
      // ToList evaluates HasConfigurationChanged once, before the dialog, so the configurations
      // saved are those found changed at that moment.
      List<TdbImportConfiguration> changedConfigurations = this.importConfigurations.Where(c => c.HasConfigurationChanged()).ToList();
      if (changedConfigurations.Count == 0)
      {
        return;
      }
      if (MessageBox.Show(Language.GetLang("LANG_CONFIRM_SAVE_IMPORT_CONFIGURATION"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
      {
        changedConfigurations.ForEach(c => c.Save());
      }
    }

    private ObservableCollection<string> GetIfcAttributes()
    {
      // The empty string comes first so the IfcAttributes setter starts with empty text.
      return new ObservableCollection<string>()
      {
        string.Empty,
        "ApplicableOccurrence",
        "Name",
        "PredefinedType"
      };
    }

    private ObservableCollection<string> GetIfcClassNames()
    {
      // Scans every type in the assembly that defines IfcElement and collects the simple names,
      // without namespace, of non-abstract classes.
      Assembly ifcAssembly = Assembly.GetAssembly(typeof(Torvoza.Edm.IfcClasses.IfcElement));
      Type ifcElementType = typeof(Torvoza.Edm.IfcClasses.IfcElement);
      Type ifcTypeProductType = typeof(Torvoza.Edm.IfcClasses.IfcTypeProduct);
      ObservableCollection<string> ifcClassNames = new ObservableCollection<string>();
      foreach (Type type in ifcAssembly.GetTypes())
      {
        if (type.IsAbstract == false && type.IsClass)
        {
          // IsSubclassOf is true for indirect descendants but false for the base type itself.
          if (type.IsSubclassOf(ifcElementType))
          {
            ifcClassNames.Add(type.Name);
          }
          else if (type.IsSubclassOf(ifcTypeProductType))
          {
            ifcClassNames.Add(type.Name);
          }
        }
      }

      // Sortieren
      CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(ifcClassNames);
      // Only the default view is sorted. IfcClassNames itself keeps the order GetTypes returned,
      // and that order is what GetUnusedIfcClassName walks.
      view.SortDescriptions.Add(new SortDescription());
      return ifcClassNames;
    }

    private ObservableCollection<MidafenPropertyOption> GetMidafenPropertyOptions()
    {
      ObservableCollection<MidafenPropertyOption> midafenPropertyOptions = new ObservableCollection<MidafenPropertyOption>();
      // The manager is cast to OldManager for its ImportAttributesList, and one option is built
      // per import attribute.
      foreach (ImportAttribute importAttribute in ((OldManager)project.TdbManager).ImportAttributesList)
      {
        midafenPropertyOptions.Add(new MidafenPropertyOption(importAttribute));
      }
      // The empty option is what MidafenPropertyOptions selects by default. The technical-data entry,
      // labelled from the language resource, opens the field picker when chosen.
      midafenPropertyOptions.Add(new MidafenPropertyOption(MidafenPropertyOption.MidafenPropertyOptionType.Empty_String, string.Empty, string.Empty));
      midafenPropertyOptions.Add(new MidafenPropertyOption(MidafenPropertyOption.MidafenPropertyOptionType.Technical_Data, this.midafenPropertyOptionTechnicalData, string.Empty));
      return midafenPropertyOptions;
    }

    private string GetUnusedIfcClassName()
    {
      // The dictionary acts as a set of class names used by any component of the selected import
      // configuration, the selected component included. Example: used {IfcWall, IfcDoor} with a
      // catalogue starting IfcWall, IfcBeam returns IfcBeam.
      Dictionary<string, string> usedIfcClasses = new Dictionary<string, string>();
      foreach (TdbImportComponentConfiguration importComponentConfiguration in this.componentConfigurations)
      {
        foreach (string ifcClass in importComponentConfiguration.IfcClasses)
        {
          if (usedIfcClasses.ContainsKey(ifcClass) == false)
          {
            usedIfcClasses.Add(ifcClass, ifcClass);
          }
        }
      }
      foreach (string name in this.IfcClassNames)
      {
        if (usedIfcClasses.ContainsKey(name) == false)
        {
          return name;
        }
      }
      // When every catalogue name is in use, the first one is returned even though it is taken.
      // With an empty catalogue this indexing throws ArgumentOutOfRangeException.
      return this.IfcClassNames[0];
    }

    #endregion
  }
}
