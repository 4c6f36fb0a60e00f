/*
 * Builds the list of attribute definitions available for Revit MEP spaces. It holds a fixed
 * sequence of built-in parameters across the identity, geometry, constraints, phasing, airflow,
 * lighting, electrical load and energy analysis groups, a few definitions identified by name or
 * computed, the identity attributes declared in the room namespace, and every instance parameter
 * the document defines for the space category. Unlike the room manager, the list is rebuilt on
 * every call, so it reflects the document's instance parameters at that moment. Create is the only
 * way to obtain an instance, and the constructor resolves the category once.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Galtenix.UnitConversion;
using Infrastructure.Units;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Language;
using Category = Autodesk.Revit.DB.Category;

// ReSharper disable once CheckNamespace
namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space
{
    // ReSharper disable once InconsistentNaming
    internal class RevitExternalSpaceAttributeManager : IExternalAttributeManager
    {
        /// <summary>
        ///     An object containing all information sent from Revit.
        /// </summary>
        private readonly IRevitCommandData commandData;

        /// <summary>
        /// The constructor is private, so instances are only made through Create.
        /// </summary>
        private RevitExternalSpaceAttributeManager(IRevitCommandData data)
        {
            // The command data supplies the document for both the category lookup and the later
            // instance parameter query.
            commandData = data;
            // ReSharper disable once ArrangeStaticMemberQualifier
            category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces);
        }

        /// <summary>
        ///     Creates a new class.
        /// </summary>
        /// <param name="data">An object containing all information sent from Revit.</param>
        /// <returns>A new instance of <see cref="RevitExternalSpaceAttributeManager" />.</returns>
        internal static RevitExternalSpaceAttributeManager Create(IRevitCommandData data)
        {
            // Only the command data is needed; no container dependencies are resolved, unlike the
            // room manager.
            return new RevitExternalSpaceAttributeManager(data);
        }

        #region Parent Methods

        /// <summary>
        ///     Main category for the class
        /// </summary>
        private readonly Category category;

        /// <summary>
        ///     Category property is only readable.
        /// </summary>
        public Category Category => category;

        /// <summary>
        ///     Returns true if it is possible to create a new attribute in Revit.
        /// </summary>
        public bool SupportsAttributeCreation => true;

        /// <summary>
        ///     Returns all relevant, external attribute definitions for the category that this manager manages.
        /// </summary>
        /// <returns>List of <see cref="IExternalAttributeDefinition" />.</returns>
        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // A new list is created on every call and nothing is cached, so each caller gets fresh
            // definition objects.
            var list = new List<IExternalAttributeDefinition>
            {
                new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA,
                    false)
            };
            // ROOM_AREA is used for spaces as well, grouped under geometry, just as in the room
            // list.
            list.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA,
                BuiltInParameterGroup.PG_GEOMETRY, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006920),
                BuiltInParameterGroup.PG_GEOMETRY, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006928),
                BuiltInParameterGroup.PG_GEOMETRY, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006925),
                BuiltInParameterGroup.PG_CONSTRAINTS, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006924),
                BuiltInParameterGroup.PG_CONSTRAINTS, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006922),
                BuiltInParameterGroup.PG_CONSTRAINTS, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006917),
                BuiltInParameterGroup.PG_GEOMETRY, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006901),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006900),
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1006921),
                BuiltInParameterGroup.PG_GEOMETRY, true));
            // The phasing entry uses the same raw value as in the room list.
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1012113),
                BuiltInParameterGroup.PG_PHASING, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114328),
                BuiltInParameterGroup.PG_IDENTITY_DATA, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114327),
                BuiltInParameterGroup.PG_IDENTITY_DATA, true));
            // The airflow group entries follow; the third argument differs between entries and is
            // forwarded unchanged to each definition.
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114180),
                BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114194),
                BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114195),
                BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114176),
                BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114178),
                BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114177),
                BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114252),
                BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114196),
                BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, true));
            // The lighting group entries follow, in the order they will be returned.
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140035),
                BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140031),
                BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140033),
                BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140030),
                BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140032),
                BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1140029),
                BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, false));
            // The electrical load entries begin here.
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114222),
                BuiltInParameterGroup.PG_ELECTRICAL_LOADS, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114221),
                BuiltInParameterGroup.PG_ELECTRICAL_LOADS, false));
            // These two are identified by parameter name instead of a built-in id, so the exact
            // string matters.
            list.Add(new RevitExternalAttributeDefinition("Actual Lighting Load",
                BuiltInParameterGroup.PG_ELECTRICAL_LOADS, true));
            list.Add(new RevitExternalAttributeDefinition("Actual Other Load",
                BuiltInParameterGroup.PG_ELECTRICAL_LOADS, true));
            // Actual power load is read from the Space API instead of from a parameter. The getter
            // lambda casts the element and wraps ActualPowerLoad, and LabelUtils.GetLabelFor
            // supplies the localized name of the electrical loads group.
            list.Add(new CustomAttributeDefinition("Actual Power Load", Language.Language.GetLang("LANG_ACTUAL_POWER_LOAD"),null,
                LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_LOADS), o =>
                {
                    // The cast throws for anything that is not a Space, so this definition only
                    // suits space elements.
                    var space = (Autodesk.Revit.DB.Mechanical.Space) o;
                    return new ElementValue(space.ActualPowerLoad, UnitTypes.Custom);
                }));
            // The energy analysis entries begin here.
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114171),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114253),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114384),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114283),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114256),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114330),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false));
            // A custom occupiable attribute is inserted between energy analysis entries, so it
            // keeps that position in the returned list.
            list.Add(new MEPSpaceIsOccupiableAttribute());
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114284),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114172),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114254),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, false));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114251),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            list.Add(new RevitExternalAttributeDefinition((BuiltInParameter)(-1114255),
                BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true));
            // Number of people, model name and the identity attributes follow. The identity types
            // are internal classes from the room namespace, reused here by their full names.
            list.Add(new MEPSpaceNumberOfPeopleAttribute());
            list.Add(new ModelNameAttribute());
            list.Add(new Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room.ElementGlobalIdAttribute());
            list.Add(new Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room.ElementIfcGuidAttribute());

            // Attribute list seemed to be missing instance parameters.
            var instanceParameters = RevitUtils.GetInstanceParameterDefinitions(category, commandData.Document);
            // Each instance parameter definition of the space category becomes a definition after
            // all fixed entries, the same pattern the room manager uses.
            foreach (Definition p in instanceParameters)
            {
                var instanceDefinition = new RevitExternalAttributeDefinition(p);
                list.Add(instanceDefinition);
            }

            // The caller receives the list typed as IEnumerable, although it is a mutable List.
            return list;
        }

        /// <summary>
        ///     Method reserved.
        /// </summary>
        /// <param name="element">Template element</param>
        public void HandleNotFoundExternalAttribute(IAttributeConfigurationElementPersisted element)
        {
        }

        #endregion
    }
}
