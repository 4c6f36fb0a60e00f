/*
 * Presents MEP Space elements as a source of external attributes for syncing. Instances come only
 * from the Create factory, which ties the manager to the command data's document and its MEP
 * Spaces category. GetAllExternalAttributeDefinitions builds a fresh list on every call with no
 * caching. The list contains a fixed set of space parameters, a few attributes backed by dedicated
 * classes or delegates, and then every instance parameter definition bound to the category. A
 * configured attribute that cannot be found is ignored.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Languages;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space
{
    using Language = Languages.Language;
    /// <summary>
    /// Implements both the spatial-element and the general external attribute manager contracts, so
    /// callers of either interface can use the same instance.
    /// </summary>
    internal class RevitExternalSpaceAttributeManager
        : ISpatialElementAttributeManager, IExternalAttributeManager
    {
        /// <summary>
        /// Kept so that each call reaches the current document when looking up bound parameters.
        /// </summary>
        private readonly IRevitCommandData commandData;
        private readonly Category category;

        /// <summary>
        /// The constructor is private, so code outside the class must go through Create.
        /// </summary>
        private RevitExternalSpaceAttributeManager(IRevitCommandData data)
        {
            commandData = data;
            // The category is resolved from the document's category settings by its built-in id.
            category = data.Document.Settings.Categories[BuiltInCategory.OST_MEPSpaces];
        }

        /// <summary>
        /// This factory is the only entry point for building the manager from outside the class.
        /// </summary>
        internal static RevitExternalSpaceAttributeManager Create(IRevitCommandData data)
        {
            return new RevitExternalSpaceAttributeManager(data);
        }

        public Category Category
        {
            get { return category; }
        }

        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        public bool SupportsAttributeCreation
        {
            get { return true; }
        }

        /// <summary>
        /// Because the list is rebuilt on each call, parameters bound to the Spaces category
        /// between calls appear in the next result.
        /// </summary>
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // The fixed entries pair each built-in parameter with a parameter group, and the
            // boolean third argument varies per entry. Two electrical loads are referenced by
            // parameter name instead of a built-in id. Actual Power Load is a custom definition
            // whose delegate casts the element to a Mechanical.Space and reads ActualPowerLoad, so
            // it only works on Space elements; any other type would raise an invalid cast. The
            // occupiable, number-of-people, model-name, global-id and IFC GUID entries use
            // dedicated attribute classes, and the last two are shared with the Room namespace.
            var externalAttributeDefinitions = new List<IExternalAttributeDefinition>
            {
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS,
                    BuiltInParameterGroup.PG_GENERAL, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME,
                    BuiltInParameterGroup.PG_TEXT, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA,
                    BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DEPARTMENT,
                    BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_OCCUPANCY,
                    BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_FLOOR,
                    BuiltInParameterGroup.PG_TEXT, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_WALL,
                    BuiltInParameterGroup.PG_TEXT, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_CEILING,
                    BuiltInParameterGroup.PG_TEXT, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NUMBER,
                    BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_UPPER_OFFSET,
                    BuiltInParameterGroup.PG_GENERAL, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_LOWER_OFFSET,
                    BuiltInParameterGroup.PG_GENERAL, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_HEIGHT,
                    BuiltInParameterGroup.PG_DATA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PERIMETER,
                    BuiltInParameterGroup.PG_AREA, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.SPACE_ASSOC_ROOM_NAME,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.SPACE_ASSOC_ROOM_NUMBER,
                    BuiltInParameterGroup.PG_GENERAL, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_HEATING_LOAD_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_LOADS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_COOLING_LOAD_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_LOADS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CALCULATED_SUPPLY_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_LOADS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_HEATING_LOAD_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_LOADS, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_COOLING_LOAD_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_LOADS, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_LOADS, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_ACTUAL_SUPPLY_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_LOADS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_BASE_HEAT_LOAD_ON_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_LOADS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_ACTUAL_EXHAUST_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_ACTUAL_RETURN_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_RETURN_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_OUTDOOR_AIR_INFO_PARAM,
                     BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_HVAC_LOAD_PER_AREA_PARAM,
                     BuiltInParameterGroup.PG_ELECTRICAL_LOADS, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DESIGN_OTHER_LOAD_PER_AREA_PARAM,
                     BuiltInParameterGroup.PG_ELECTRICAL_LOADS, false),

                new RevitExternalAttributeDefinition("Actual Lighting Load",
                     BuiltInParameterGroup.PG_ELECTRICAL_LOADS, true),
                new RevitExternalAttributeDefinition("Actual Other Load",
                     BuiltInParameterGroup.PG_ELECTRICAL_LOADS, true),
                new CustomAttributeDefinition("Actual Power Load", Language.GetLang("LANG_ACTUAL_POWER_LOAD"), null,
                     LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_LOADS),
                     o => new ElementValue(((Autodesk.Revit.DB.Mechanical.Space)o).ActualPowerLoad)),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_CONDITION_TYPE_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_SPACE_TYPE_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_OUTDOOR_AIR_METHOD_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_OUTDOOR_AIRFLOW_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA_PER_PERSON_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.SPACE_IS_PLENUM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false),
                new MEPSpaceIsOccupiableAttribute(),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_OUTDOOR_AIR_PER_PERSON_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_OUTDOOR_AIR_PER_AREA_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PEOPLE_SENSIBLE_HEAT_GAIN_PER_PERSON_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AIR_CHANGES_PER_HOUR_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true),
                new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PEOPLE_LATENT_HEAT_GAIN_PER_PERSON_PARAM,
                     BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true),
                new MEPSpaceNumberOfPeopleAttribute(),
                new ModelNameAttribute(),
                new Room.ElementGlobalIdAttribute(),
                new Room.ElementIfcGuidAttribute()
            };

            // Every instance parameter definition bound to the Spaces category is appended after
            // the fixed entries, each wrapped in its own attribute definition.
            foreach (var parameterDefinition in RevitUtils.GetInstanceParameterDefinitions(category, commandData.Document))
            {
                var def = new RevitExternalAttributeDefinition(parameterDefinition);
                externalAttributeDefinitions.Add(def);
            }

            // The fixed attributes come first, followed by the bound parameters in the order the
            // lookup returns them.
            return externalAttributeDefinitions;
        }

        /// <summary>
        /// When a configured attribute is not found, no action is taken for Spaces either.
        /// </summary>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element)
        {
        }
    }
}
