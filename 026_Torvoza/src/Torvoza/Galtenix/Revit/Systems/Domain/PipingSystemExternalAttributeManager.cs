/*
 * Lists the Revit built-in parameters of piping systems to expose as external attributes. It
 * overrides the same three enumerations of SystemExternalAttributeManager as the duct-system
 * manager. The category is OST_PipingSystem. The instance list adds fluid type and fluid
 * temperature in place of the duct-system type, and it yields the base element and abbreviation
 * before the system name. Consumers see definitions in yield order, so reordering lines changes
 * the order they are enumerated. The type list is identical to the mechanical manager's.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using System.Collections.Generic;
namespace Torvoza.Galtenix.Revit.Systems.Domain
{
    /// <summary>
    /// For Attribute Manager
    /// </summary>
    public class PipingSystemExternalAttributeManager : SystemExternalAttributeManager
    {
        /// <summary>
        /// The command data goes straight to the base class, and no further state is kept here.
        /// </summary>
        public PipingSystemExternalAttributeManager(IRevitCommandData data) : base(data)
        {
        }

        /// <inheritdoc cref="BuiltInCategories"/>
        protected override IEnumerable<BuiltInCategory> BuiltInCategories
        {
            get
            {
                // This single category restricts the definitions below to piping system elements.
                yield return BuiltInCategory.OST_PipingSystem;
            }
        }

        /// <inheritdoc cref="BuiltInInstanceParameters"/>
        protected override IEnumerable<Integration.Concepts.IExternalAttributeDefinition> BuiltInInstanceParameters
        {
            get
            {
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_BASE_ELEMENT_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_ABBREVIATION_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                // As in the duct manager, the system name alone omits the third constructor
                // argument that the other definitions set to true.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_NAME_PARAM, BuiltInParameterGroup.PG_MECHANICAL);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_PIPE_FLUID_TYPE_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                // Fluid temperature is grouped under PG_MECHANICAL together with fluid type.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_PIPE_FLUID_TEMPERATURE_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                // Pipe flow uses PG_MECHANICAL_AIRFLOW, the same group the duct manager gives to
                // duct flow.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_PIPE_FLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true);
            }
        }

        /// <inheritdoc cref="BuiltInTypeParameters"/>
        protected override IEnumerable<Integration.Concepts.IExternalAttributeDefinition> BuiltInTypeParameters
        {
            get
            {
                // Classification sits under PG_MECHANICAL; the remaining type parameters are
                // identity data, and every entry passes true.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_URL, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MANUFACTURER, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MODEL, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_DESCRIPTION, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                // The mark is the last type definition yielded, as in the mechanical manager.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MARK, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
            }
        }
    }
}
