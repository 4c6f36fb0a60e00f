/*
 * Supports configuring how application objects and their attributes map onto IFC data, expressed
 * as query paths. GaltenixGroupViewModel supplies a fixed set of object groups, each tied to an
 * IFC entity name. ConfigurationItemViewModel pairs a source attribute with an
 * ExpressQueryViewModel created for its group's entity. ExpressQueryViewModel keeps three views of
 * one query in step (a raw path, a property name, and an optional property set name) by parsing
 * paths and rebuilding them from the PsetPathFormats templates. IfcModelAttribute lists candidate
 * attributes and subtypes from the project's EDM connection, and falls back to built-in defaults
 * when there is no connection or no instances.
 */
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Resources;
using Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;


namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
  /// <summary>
  /// Contains the Galtenix and corresponding ifc object for not directly mapped objects (workflow objects)
  /// </summary>
  public class GaltenixGroupViewModel : ViewModelBase, IEquatable<GaltenixGroupViewModel>
  {
    /// <summary>
    /// Private so that instances come only from GetGaltenixGroups, which holds the complete set of
    /// supported groups.
    /// </summary>
    private GaltenixGroupViewModel(ConfigurationElementType objectName, string galtenixName, string ifcEntity)
    {
      this.GaltenixName = galtenixName;
      this.IfcEntityName = ifcEntity;
      this.ObjectName = objectName;
    }

    public string GaltenixName { get; private set; }

    public string IfcEntityName { get; private set; }

    public ConfigurationElementType ObjectName { get; private set; }

    /// <summary>
    /// Builds a new list on each call, with display names taken from the current language. Two
    /// groups may share an IFC entity, such as IfcProduct for both IfcElement and MidafenComponent,
    /// but they stay distinct because equality uses ObjectName.
    /// </summary>
    public static List<GaltenixGroupViewModel> GetGaltenixGroups()
    {
      List<GaltenixGroupViewModel> groups = new List<GaltenixGroupViewModel>();
      groups.Add(new GaltenixGroupViewModel(ConfigurationElementType.IfcSpace, Language.Language.GetLang("LANG_ROOM"), "IfcSpace"));
      groups.Add(new GaltenixGroupViewModel(ConfigurationElementType.IfcElementType, Language.Language.GetLang("LANG_ARTICLE"), "IfcTypeProduct"));
      groups.Add(new GaltenixGroupViewModel(ConfigurationElementType.IfcElement, string.Format("{0} ({1})", Language.Language.GetLang("LANG_EQUIPMENT"), Language.Language.GetLang("LANG_OCCURRENCES").ToLower()), "IfcProduct"));
      // MIDAFEN
      groups.Add(new GaltenixGroupViewModel(ConfigurationElementType.MidafenSystem, Language.Language.GetLang("LANG_MIDAFEN_SYSTEM"), "IfcSystem"));
      groups.Add(new GaltenixGroupViewModel(ConfigurationElementType.MidafenComponent, Language.Language.GetLang("LANG_MIDAFEN_COMPONENT"), "IfcProduct"));
      groups.Add(new GaltenixGroupViewModel(ConfigurationElementType.MidafenComponentType, Language.Language.GetLang("LANG_MIDAFEN_COMPONENT_TYPE"), "IfcTypeProduct"));
      groups.Add(new GaltenixGroupViewModel(ConfigurationElementType.MidafenMaintenance, Language.Language.GetLang("LANG_MIDAFEN_MAINTENANCE"), "IfcTask"));
      return groups;
    }

    public override string ToString()
    {
      return this.GaltenixName;
    }

    /// <summary>
    /// Hashes on ObjectName alone, which agrees with Equals, so groups can be used as dictionary
    /// keys or in sets by element type.
    /// </summary>
    public override int GetHashCode()
    {
      return this.ObjectName.GetHashCode();
    }

    public bool Equals(GaltenixGroupViewModel other)
    {
      return this.ObjectName.Equals(other.ObjectName);
    }
  }

  public class ExpressQueryViewModel : ViewModelBase
  {

    private QueryDefinitionType definitionType;

    /// <summary>
    /// Templates are filled with {0} as the property name and {1} as the property set name. Every
    /// entity name produced by GetGaltenixGroups has a key here, and any other TargetIfcEntity
    /// makes BuildPath and ParseCustomPath throw KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<string, string> PsetPathFormats = new Dictionary<string, string>
    {
      { "IfcSpace",     "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''{1}''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''{0}''')].NominalValue" },
      { "IfcSystem",    "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''{1}''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''{0}''')].NominalValue" },
      { "IfcProduct",   "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''{1}''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''{0}''')].NominalValue" },
      { "IfcTask",      "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''{1}''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''{0}''')].NominalValue" },
      { "IfcTypeProduct",   "HasPropertySets[xpfIndex('Name=''{1}''')].HasProperties[xpfIndex('Name=''{0}''')].NominalValue" }, // they are directly in psetDef
    };

    private string propertyName = string.Empty;
    private string propertySetName = string.Empty;
    private string path = string.Empty;

    /// <summary>
    /// IsModified is cleared before Path is assigned, but the Path setter sets it back to true, so
    /// a new instance reports itself as modified until a caller resets it.
    /// </summary>
    public ExpressQueryViewModel(string query, string targetIfcEntity)
    {
      this.TargetIfcEntity = targetIfcEntity;
      IsModified = false;
      Path = query;
    }

    public string PropertyName
    {
      get { return propertyName; }
      set
      {
        if (propertyName != value)
        {
          propertyName = value;
          // In Custom format, a blank value leaves the hand-written path untouched. Any other
          // change rebuilds the path from the two name fields.
          if (QueryFormat != QueryDefinitionType.Custom || !string.IsNullOrWhiteSpace(value))
          {
            BuildPath();
            IsModified = true;
          }
        }
      }
    }

    public string PropertySetName
    {
      get { return propertySetName; }
      set
      {
        if (propertySetName != value)
        {
          propertySetName = value;
          if (QueryFormat != QueryDefinitionType.Custom || !string.IsNullOrWhiteSpace(value))
          {
            BuildPath();
            IsModified = true;
          }
        }
      }
    }

    public string Path
    {
      get { return path; }
      set
      {
        // ParseCustomPath writes the backing fields directly rather than going through the name
        // setters, so parsing never calls BuildPath and cannot rewrite the path the caller just
        // supplied.
        path = value;
        ParseCustomPath(path);
        OnPropertyChanged("QueryFormat");
        OnPropertyChanged("PropertyName");
        OnPropertyChanged("PropertySetName");
        OnPropertyChanged("Path");
        OnPropertyChanged("Shortcut");
        IsModified = true;
      }
    }

    public string TargetIfcEntity { get; set; }

    public bool IsModified { get; set; }

    /// <summary>
    /// active definition in _config_query view
    /// </summary>
    public QueryDefinitionType DefinitionType
    {
      get { return definitionType; }
      set
      {
        // Switching to a plain property name clears the set name through its setter. That rebuilds
        // the path to the bare property name, unless the format is Custom and both names are
        // blank.
        if (value == QueryDefinitionType.PropertyName)
        {
          PropertySetName = string.Empty;
          OnPropertyChanged("PropertySetName");
        }
        definitionType = value;
      }
    }

    /// <summary>
    /// defined according to the current path and targetEntity
    /// </summary>
    public QueryDefinitionType QueryFormat
    {
      get
      {
        // The format is derived from the fields each time it is read. A set name gives
        // PropertySet, a property name alone gives PropertyName, and an unparsed non-blank path
        // gives Custom. When everything is blank the result is PropertyName.
        if (string.IsNullOrWhiteSpace(propertySetName))
        {
          if (string.IsNullOrWhiteSpace(propertyName))
          {
            return string.IsNullOrWhiteSpace(path) ? QueryDefinitionType.PropertyName : QueryDefinitionType.Custom;
          }
          return QueryDefinitionType.PropertyName;
        }
        return QueryDefinitionType.PropertySet;
      }
    }

    public string Shortcut
    {
      get
      {
        switch (QueryFormat)
        {
          case QueryDefinitionType.PropertyName:
            return propertyName;
          case QueryDefinitionType.PropertySet:
            return string.Format("{0}.{1}", propertySetName, propertyName);
          default:
            return string.IsNullOrWhiteSpace(path) ? path : Language.Language.GetLang("LANG_CUSTOM_QUERY");
        }
      }
    }

    /// <summary>
    /// Example: with TargetIfcEntity "IfcSpace", set "Pset_SpaceCommon" and property "Category",
    /// the result equals the Category path listed under IFCSPACE in
    /// IfcModelAttribute.DefaultAttributes. A set name without a property name gives an empty path.
    /// </summary>
    private void BuildPath()
    {
      if (string.IsNullOrWhiteSpace(propertySetName))
      {
        path = propertyName;
      }
      else
      {
        path = string.IsNullOrWhiteSpace(propertyName) ? string.Empty : string.Format(PsetPathFormats[TargetIfcEntity], propertyName, propertySetName);
      }
      OnPropertyChanged("QueryFormat");
      OnPropertyChanged("Path");
    }

    /// <summary>
    /// parses the user input
    /// </summary>
    /// <param name="pathToParse">the inputted string</param>
    private bool ParseCustomPath(string pathToParse)
    {
      //Simple prop
      Match match = Regex.Match(pathToParse, @"^[\s]*([\w ]*)[\s]*$");

      // The simple pattern accepts only word characters and spaces, and it also matches an empty
      // or all-whitespace input. Such input therefore yields blank names, and QueryFormat then
      // reports PropertyName.
      if (match.Success && match.Groups.Count == 2)
      {
        this.propertyName = match.Groups[1].Value;
        this.propertySetName = string.Empty;
        return true;
      }

      // Pset prop
      string format = PsetPathFormats[TargetIfcEntity]
            .Replace("]", @"\]")
            .Replace("[", @"\[")
            .Replace(")", @"\)")
            .Replace("(", @"\(")
            .Replace(".", @"\.");

      // Placeholder {1} (the set name) comes before {0} in every template, so capture group 1
      // holds the set name and group 2 the property name, as read below. Single quotes and other
      // characters in the template are not escaped, and they match literally.
      format = string.Format(format, @"[\s]*([\w ]*)[\s]*", @"[\s]*([\w ]*)[\s]*");

      match = Regex.Match(pathToParse, format, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

      if (match.Success && match.Groups.Count == 3)
      {
        this.propertySetName = match.Groups[1].Value;
        this.propertyName = match.Groups[2].Value;
        return true;
      }

      // Input matching neither form, such as "Foo.Bar", clears both names. Because the path is not
      // blank, QueryFormat then reports Custom.
      this.propertyName = string.Empty;
      this.propertySetName = string.Empty;
      return false;
    }

  }

  /// <summary>
  /// Ifc specific configuration item properties
  /// </summary>
  public class ConfigurationItemViewModel : ViewModelBase, IEquatable<ConfigurationItemViewModel>
  {
    #region Fields

    GaltenixAttributeViewModel galtenixAttribute;
    bool isUpdateDb;
    bool isModified;

    #endregion Fields


    /// <summary>
    /// Creates a new configuration ifc item
    /// </summary>
    /// <param name="ifcObjectType">the target ifc object group</param>
    /// <param name="galtenixAttribute">the source attribute</param>
    /// <param name="path">the ifc path</param>
    /// <param name="isUpdateDb">if should update the db</param>
    /// <param name="isChangeable">if the item can be changed</param>
    /// <param name="isModified">if the item is marked as modified</param>
    public ConfigurationItemViewModel(
      GaltenixGroupViewModel ifcObjectType,
      GaltenixAttributeViewModel galtenixAttribute,
      string path,
      bool isUpdateDb,
      bool isChangeable,
      bool isModified = true)
    {
      // GaltenixAttribute must be set before IsUpdateDb, and IfcAttributePath before IsModified,
      // because both of those setters dereference them.
      IsChangeable = isChangeable;
      IfcObjectType = ifcObjectType.ObjectName;
      GaltenixAttribute = galtenixAttribute;
      IfcAttributePath = new ExpressQueryViewModel(path, ifcObjectType.IfcEntityName);
      IsUpdateDb = isUpdateDb;
      // Passing false here also clears the query's own modified flag, which the query's
      // constructor left set.
      IsModified = isModified;
    }


    /// <summary>
    /// Galtenix attribute
    /// </summary>
    public GaltenixAttributeViewModel GaltenixAttribute
    {
      get { return galtenixAttribute; }
      set
      {
        galtenixAttribute = value;
        OnPropertyChanged("GaltenixAttribute");
      }
    }

    /// <summary>
    /// Attribute path
    /// </summary>
    public ExpressQueryViewModel IfcAttributePath { get; set; }

    /// <summary>
    /// Update or read from database attribute
    /// configuration
    /// </summary>
    public bool IsUpdateDb
    {
      get { return isUpdateDb; }
      set
      {
        // For a read-only attribute the value is ignored, but the change notification is still
        // raised so that bound views re-read the unchanged value.
        if (!GaltenixAttribute.IsReadOnly)
        {
          isUpdateDb = value;
          IsModified = true;
        }
        OnPropertyChanged("IsUpdateDb");
      }
    }

    public bool IsChangeable { get; private set; }

    public bool IsDirectionChangeable
    {
      get { return IsChangeable && !GaltenixAttribute.IsReadOnly; }
    }

    /// <summary>
    /// whether the item config was modified
    /// </summary>
    public bool IsModified
    {
      // The item counts as modified if either its own flag or its query's flag is set. Setting
      // false clears both flags, while setting true touches only the item's flag.
      get { return isModified || IfcAttributePath.IsModified; }
      set
      {
        isModified = value;
        if (!value)
        {
          IfcAttributePath.IsModified = false;
        }
        OnPropertyChanged("IsModified");
      }
    }

    /// <summary>
    /// Final mapped object type
    /// </summary>
    public ConfigurationElementType IfcObjectType { get; private set; }

    public DelegateCommand SaveCommand { get; private set; }

    public DelegateCommand CloseCommand { get; private set; }


    /// <summary>
    /// The commands are recreated each time the dialog opens, so they capture the callback from
    /// this call. Save runs Close before the callback, and CloseCommand only notifies and runs the
    /// callback. Both raise a change for IfcAttributePath so that views refresh the query shown.
    /// </summary>
    public void OpenExtraProperties(ViewModelBase parentView, Action<object> someAction)
    {
      SaveCommand = new DelegateCommand(o =>
      {
        Close();
        OnPropertyChanged("IfcAttributePath");
        someAction(o);
      });

      CloseCommand = new DelegateCommand(o =>
      {
        OnPropertyChanged("IfcAttributePath");
        someAction(o);
      });

      // Starts the dialog on the definition type that matches the current path.
      IfcAttributePath.DefinitionType = IfcAttributePath.QueryFormat;

      // Opens IfcConfigurationExtraView on top of parentView, with this item as its view model.
      DialogServiceBase.CommonDialogService.ShowDialog<IfcConfigurationExtraView>(parentView, this);
    }

    #region Equatable

    /// <summary>
    /// Equatable checking galtenix & ifc object types
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool Equals(ConfigurationItemViewModel other)
    {
      // Two items are equal when they map the same source attribute to the same element type. The
      // hash below uses the attribute only, so equal items always share a hash code.
      return this.GaltenixAttribute.Attribute.Equals(other.GaltenixAttribute.Attribute) && this.IfcObjectType.Equals(other.IfcObjectType);
    }

    /// <summary>
    /// Hash code of the galtenix attribute
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      return this.GaltenixAttribute.Attribute.GetHashCode();
    }

    #endregion Equatable
  }

  /// <summary>
  /// Ifc specific attribute values
  /// </summary>
  public class IfcModelAttribute : ViewModelBase
  {
    // Attributes defined in GALTENIX (stored on database)
    public static readonly Dictionary<string, List<IfcModelAttribute>> DefaultAttributes = new Dictionary<string, List<IfcModelAttribute>>()
    {
      {"IFCSPACE", new List<IfcModelAttribute>()
        {
          new IfcModelAttribute("Name", "IFCSPACE", "Name"),
          new IfcModelAttribute("Description", "IFCSPACE", "Description"),
          new IfcModelAttribute("LongName", "IFCSPACE", "LongName"),
          new IfcModelAttribute("Category",        "Pset_SpaceCommon", "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''Category''')].NominalValue"),
          new IfcModelAttribute("GrossPlannedArea", "Pset_SpaceCommon", "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''GrossPlannedArea''')].NominalValue"),
          new IfcModelAttribute("NetPlannedArea", "Pset_SpaceCommon", "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''NetPlannedArea''')].NominalValue"),
          new IfcModelAttribute("Height", "BaseQuantities", "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''Height''')].LengthValue"),
          new IfcModelAttribute("GrossFloorArea", "BaseQuantities", "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''GrossFloorArea''')].AreaValue"),
          new IfcModelAttribute("GrossPerimeter", "BaseQuantities", "IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''GrossPerimeter''')].LengthValue")
        }
      },
      {"IFCFURNISHINGELEMENT", new List<IfcModelAttribute>()
        {
          new IfcModelAttribute("Name", "IFCFURNISHINGELEMENT", "Name"),
          new IfcModelAttribute("Description", "IFCFURNISHINGELEMENT", "Description"),
          new IfcModelAttribute("Tag", "IFCFURNISHINGELEMENT", "Tag")
        }
      },
            {"IFCFURNITURETYPE", new List<IfcModelAttribute>()
        {
          new IfcModelAttribute("Name", "IFCFURNITURETYPE", "Name"),
          new IfcModelAttribute("Description", "IFCFURNITURETYPE", "Description"),
          new IfcModelAttribute("Tag", "IFCFURNITURETYPE", "Tag")
        }
      }
    };


    #region Fields
    /// <summary>
    /// Reported through IsAssignedToKey with change notification, and false for every newly built
    /// instance.
    /// </summary>
    bool isAssignedToKey;

    #endregion Fields

    /// <summary>
    /// Supplies the only subtype returned by GetSubtypes when the model gives none. Element types
    /// without an entry get an empty list.
    /// </summary>
    public static readonly Dictionary<ConfigurationElementType, string> DefaultSubtypes = new Dictionary<ConfigurationElementType, string>()
    {
      { ConfigurationElementType.IfcElement, "IFCFURNISHINGELEMENT" },
      { ConfigurationElementType.IfcElementType, "IFCFURNITURETYPE" }
    };


    public IfcModelAttribute(string name, string groupName, string path, string sampleValue = "")
    {
      Name = name;
      GroupName = groupName;
      Path = path;
      SampleValue = sampleValue;
      this.isAssignedToKey = false;
    }

    public string Name { get; private set; }

    public string GroupName { get; private set; }

    public string SampleValue { get; private set; }

    /// <summary>
    /// epxress path
    /// </summary>
    public string Path { get; private set; }

    public bool IsAssignedToKey
    {
      get { return isAssignedToKey; }
      set
      {
        isAssignedToKey = value;
        OnPropertyChanged("IsAssignedToKey");
      }
    }

    /// <summary>
    /// Extract model defined attributes for an ifc object type
    /// </summary>
    /// <param name="entityType"></param>
    /// <param name="project"></param>
    /// <returns></returns>
    public static List<IfcModelAttribute> GetModelAttributes(string entityType, Project project)
    {
      List<IfcModelAttribute> list = new List<IfcModelAttribute>();

      // With no EDM connection, or when the model has no instance of the entity, the result comes
      // from DefaultAttributes, looked up case-insensitively through ToUpper. Entities without
      // defaults get an empty list, and the defaults are returned as the shared list object, not a
      // copy.
      EDMConnectionManager connectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(project);

      if (connectionManager.ConnectionType == EDMConnectionType.None)
      {
        if (!DefaultAttributes.ContainsKey(entityType.ToUpper()))
        {
          return list;
        }
        else
        {
          return DefaultAttributes[entityType.ToUpper()];
        }
      }

      // get an instance of the respective object
      DataTable dtSpaces = Torvoza.Edm.EdmCommand.CreateCommand(connectionManager.Connection.Query).SelectInstances(entityType, string.Empty, false);

      // no instances in model, return empty list
      if (dtSpaces.Rows.Count <= 0)
      {
        if (!DefaultAttributes.ContainsKey(entityType.ToUpper()))
        {
          return list;
        }
        else
        {
          return DefaultAttributes[entityType.ToUpper()];
        }
      }

      // no key sensitive queries
      foreach (DataRow dr in Torvoza.Edm.EdmCommand.CreateCommand(connectionManager.Connection.Query).ExecuteQuery("torvoza_edm", "getAllProperties", (string)dtSpaces.Rows[0]["GlobalId"]).Rows)
      {
        // Every attribute is read from the first instance found, identified by its GlobalId, and
        // the value from that instance becomes its SampleValue.
        list.Add(new IfcModelAttribute((string)dr["Name"], (string)dr["GroupName"], (string)dr["path"], (string)dr["Value_"]));
      }

      return list;
    }

    /// <summary>
    /// return the list of drawn entity item type subtypes
    /// </summary>
    /// <param name="entityType"></param>
    /// <param name="project"></param>
    /// <returns></returns>
    public static List<string> GetSubtypes(ConfigurationElementType entityType, Project project)
    {
      // Subtypes come from the model's type objects when there is a connection and the query
      // returns at least one row.
      List<string> items = new List<string>();

      EDMConnectionManager connectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(project);

      if (connectionManager.ConnectionType != EDMConnectionType.None)
      {
        DataTable dtSpaces = Torvoza.Edm.EdmCommand.CreateCommand(connectionManager.Connection.Query)
          .ExecuteQuery("galtenix", "GetTypeObjects", entityType.ToString());

        // instances in model, return their type names
        if (dtSpaces.Rows.Count > 0)
        {
          foreach (DataRow dr in dtSpaces.Rows)
          {
            items.Add((string)dr["typeName"]);
          }
          return items;
        }
      }

      // Fallback example: without a connection, IfcElement gives ["IFCFURNISHINGELEMENT"] and
      // IfcSpace gives an empty list.
      if (DefaultSubtypes.ContainsKey(entityType))
      {
        items.Add(DefaultSubtypes[entityType]);
      }

      return items;
    }

  }

}
