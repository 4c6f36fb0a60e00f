/*
 * Lists the Revit built-in parameters of duct systems to expose as external attributes, by
 * overriding three enumerations of SystemExternalAttributeManager. The category list has the
 * single entry OST_DuctSystem. The instance and type lists yield RevitExternalAttributeDefinition
 * objects, each pairing a built-in parameter with a parameter group. Because the getters are
 * iterators, each enumeration runs the getter again and creates new definition objects, so the
 * same definitions from two passes are different objects.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using System.Collections.Generic;
namespace Torvoza.Galtenix.Revit.Systems.Domain
{
    /// <summary>
    /// For defining static system attributes
    /// </summary>
    public class MechanicalSystemExternalAttributeManager : SystemExternalAttributeManager
    {
        /// <summary>
        /// The command data is passed unchanged to the base class.
        /// </summary>
        public MechanicalSystemExternalAttributeManager(IRevitCommandData data) : base(data)
        {
        }

        /// <inheritdoc cref="BuiltInCategories"/>
        protected override IEnumerable<BuiltInCategory> BuiltInCategories
        {
            get
            {
                // This is the only category, so these definitions apply just to elements of this
                // category.
                yield return BuiltInCategory.OST_DuctSystem;
            }
        }

        /// <inheritdoc cref="BuiltInInstanceParameters"/>
        protected override IEnumerable<Integration.Concepts.IExternalAttributeDefinition> BuiltInInstanceParameters
        {
            get
            {
                // The system name is the only definition built with the two-argument constructor;
                // every other entry passes true as the third argument.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_NAME_PARAM, BuiltInParameterGroup.PG_MECHANICAL);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_BASE_ELEMENT_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_ABBREVIATION_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                // Flow is placed in PG_MECHANICAL_AIRFLOW, while the other instance parameters go
                // in PG_MECHANICAL.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_DUCT_FLOW_PARAM, BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true);
            }
        }

        /// <inheritdoc cref="BuiltInTypeParameters"/>
        protected override IEnumerable<Integration.Concepts.IExternalAttributeDefinition> BuiltInTypeParameters
        {
            get
            {
                // Classification is the only type parameter grouped under PG_MECHANICAL; the six
                // that follow all use PG_IDENTITY_DATA.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, BuiltInParameterGroup.PG_MECHANICAL, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_URL, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MANUFACTURER, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MODEL, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_DESCRIPTION, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
                // The type list matches the piping manager's type list entry for entry.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MARK, BuiltInParameterGroup.PG_IDENTITY_DATA, true);
            }
        }
    }
}
