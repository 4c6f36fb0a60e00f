/*
 * Describes IFC attributes that can be selected from a model: each has a name, a property group, a
 * path expression that locates the value, and an optional sample value. GetModelAttributes and
 * GetSubtypes query an EDM connection opened from a project. When there is no connection, or the
 * query returns no rows, both fall back to the static DefaultAttributes and DefaultSubtypes
 * tables.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Library;
using Torvoza.Edm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using Frontend.WPF.ViewModel;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    public class IfcAttributeViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the fallback subtype for each abstract entity name, used by GetSubtypes when the
        /// database yields none. Keys use mixed case and are matched exactly.
        /// </summary>
        public static readonly Dictionary<string,string> DefaultSubtypes = new Dictionary<string, string>
        {
            { "IfcProduct", "IFCFURNISHINGELEMENT"},
            { "IfcTypeProduct", "IFCFURNITURETYPE"},
        };

        /// <summary>
        /// Holds the fallback attributes per entity. Keys are upper case because GetModelAttributes
        /// upper-cases its argument before the lookup. Each property path goes from IsDefinedBy to
        /// the property set or quantity set with the given name, then to the named property's
        /// NominalValue or the named quantity's LengthValue or AreaValue; the single quotes inside
        /// the filters are doubled.
        /// </summary>
        public static readonly Dictionary<string,List<IfcAttributeViewModel>> DefaultAttributes = new Dictionary<string, List<IfcAttributeViewModel>>
        {
           {
                "IFCSPACE", new List<IfcAttributeViewModel>{
                    new IfcAttributeViewModel("Name","IFCSPACE","Name"),
                    new IfcAttributeViewModel("Description","IFCSPACE","Description"),
                    new IfcAttributeViewModel("LongName","IFCSPACE","LongName"),
                    new IfcAttributeViewModel("Category","Pset_SpaceCommon","IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''Category''')].NominalValue"),
                    new IfcAttributeViewModel("GrossPlannedArea","Pset_SpaceCommon","IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''GrossPlannedArea''')].NominalValue"),
                    new IfcAttributeViewModel("NetPlannedArea","Pset_SpaceCommon","IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''NetPlannedArea''')].NominalValue"),
                    new IfcAttributeViewModel("Height","BaseQuantities","IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''Height''')].LengthValue"),
                    new IfcAttributeViewModel("GrossFloorArea","BaseQuantities","IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''GrossFloorArea''')].AreaValue"),
                    new IfcAttributeViewModel("GrossPerimeter","BaseQuantities","IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''GrossPerimeter''')].LengthValue"),

                }
            },
           {
                "IFCFURNISHINGELEMENT", new List<IfcAttributeViewModel>{
                    new IfcAttributeViewModel("Name","IFCFURNISHINGELEMENT","Name"),
                    new IfcAttributeViewModel("Description","IFCFURNISHINGELEMENT","Description"),
                    new IfcAttributeViewModel("Tag","IFCFURNISHINGELEMENT","Tag"),
                }
            },
           {
                "IFCFURNITURETYPE", new List<IfcAttributeViewModel>{
                    new IfcAttributeViewModel("Name","IFCFURNITURETYPE","Name"),
                    new IfcAttributeViewModel("Description","IFCFURNITURETYPE","Description"),
                    new IfcAttributeViewModel("Tag","IFCFURNITURETYPE","Tag"),
                }
            },
        };

        private bool isAssignedToKey = false;

        public IfcAttributeViewModel(string name, string groupName, string path,string sampleValue = "")
        {
            Name = name;
            GroupName = groupName;
            Path = path;
            SampleValue = sampleValue;
            isAssignedToKey = false;
        }

        public string Name { get; private set; }
        public string GroupName { get; private set; }
        public string SampleValue { get; private set; }
        public string Path { get; private set; }

        /// <summary>
        /// The setter raises OnPropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsAssignedToKey
        {
            get { return isAssignedToKey; }
            set { isAssignedToKey = value; OnPropertyChanged(nameof(IsAssignedToKey)); }
        }

        /// <summary>
        /// Reads attributes from the first instance of entityType found in the model, so the sample
        /// values belong to that one instance.
        /// </summary>
        public static List<IfcAttributeViewModel> GetModelAttributes(string entityType, Torvoza.Galtenix.Classes.Project project)
        {
            var item = new List<IfcAttributeViewModel>();
            var edmConnectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(project);
            if (edmConnectionManager.ConnectionType == EDMConnectionType.NONE)
            {
                // Returns the shared list held in DefaultAttributes and not a copy, so changes
                // made by the caller also change the defaults. An entity with no default entry
                // gets a new empty list.
                return DefaultAttributes.ContainsKey(entityType.ToUpper()) ? DefaultAttributes[entityType.ToUpper()] : item;
            }

            var instancesTable = EdmCommand.CreateCommand(edmConnectionManager.Connection.Query).SelectInstances(entityType, string.Empty, false);
            // If the model has no instance of this entity, there is no GlobalId to query, so the
            // defaults are used.
            if (instancesTable.Rows.Count <= 0)
            {
                return DefaultAttributes.ContainsKey(entityType.ToUpper()) ? DefaultAttributes[entityType.ToUpper()] : item;
            }

            // Takes the GlobalId of the first row and fetches every property of that instance
            // through the getAllProperties query.
            var table = EdmCommand.CreateCommand(edmConnectionManager.Connection.Query).ExecuteQuery("torvoza_edm", "getAllProperties", (string)instancesTable.Rows[0]["GlobalId"]);
            foreach (DataRow row in table.Rows)
            {
                // Each row becomes one attribute, with Value_ kept as its sample value. The casts
                // require every column to hold a string; a database null would throw here.
                item.Add(new IfcAttributeViewModel((string)row["Name"], (string)row["GroupName"], (string)row["path"], (string)row["Value_"]));
            }

            return item;
        }

        /// <summary>
        /// Returns the subtype names reported by the database for entityType. When there is no
        /// connection or no rows come back, it returns the one default subtype, or an empty list if
        /// entityType has no default.
        /// </summary>
        public static List<string> GetSubtypes(string entityType, Torvoza.Galtenix.Classes.Project project)
        {
            var items = new List<string>();

            var edmConnectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(project);
            if (edmConnectionManager.ConnectionType != EDMConnectionType.NONE)
            {
                var table = EdmCommand.CreateCommand(edmConnectionManager.Connection.Query).ExecuteQuery("galtenix", "GetTypeObjects", entityType.ToString());
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in table.Rows)
                    {
                        items.Add((string)dataRow["typeName"]);
                    }

                    // Returns as soon as the database supplies rows, so the defaults are never
                    // merged into a database result.
                    return items;
                }
            }

            // Unlike GetModelAttributes, this lookup does not upper-case the key: "IfcProduct"
            // yields ["IFCFURNISHINGELEMENT"], while "IFCPRODUCT" yields an empty list.
            if (DefaultSubtypes.ContainsKey(entityType))
            {
                items.Add(DefaultSubtypes[entityType]);
            }

            return items;
        }
    }
}
