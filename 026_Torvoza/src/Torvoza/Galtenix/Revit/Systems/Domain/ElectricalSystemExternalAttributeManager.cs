/*
 * Describes electrical circuits to the shared system attribute machinery by overriding three
 * protected members of SystemExternalAttributeManager: the Revit category it covers, the instance
 * parameters it exposes and the type parameters it exposes. The instance list mixes Revit built-in
 * circuit parameters with one computed attribute, LoadPanelNameAttribute, which builds its value
 * from the electrical system's panel name and circuit number. Each override is an iterator or
 * factory, so the definition objects are created again whenever a caller enumerates them.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Infrastructure.Syntax;
using Languages;
using Infrastructure.Extensions;
using System;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Integration.Concepts.Model;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
    using Language = Languages.Language;
    public class ElectricalSystemExternalAttributeManager : SystemExternalAttributeManager
    {
        /// <summary>
        /// A computed attribute with no Revit parameter of its own; its value is derived from the
        /// ElectricalSystem on each read, and it cannot be written.
        /// </summary>
        private class LoadPanelNameAttribute : AbstractCustomAttributeDefinition
        {
            /// <summary>
            /// Passes a fixed key, a localized label, the display label of Revit's electrical
            /// circuiting parameter group (so it sits beside the built-in circuiting parameters)
            /// and a boolean flag to the base definition.
            /// </summary>
            public LoadPanelNameAttribute() : base("PANEL_CIRCUTNO_CUSTOM_ATTRIB", Language.GetLang("LANG_PANEL_CIRCUIT"), LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING), true)
            {
                LabelDescription = Language.GetLang("LANG_CONCATENATION_OF_THE_PANEL_AND_CIRCUIT_NUMBER");
            }

            /// <summary>
            /// Reads the live panel name and circuit number and returns them as one text value, so
            /// the result always reflects the element's current state.
            /// </summary>
            public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
            {
                // The direct cast requires the caller to pass an ElectricalSystem; any other
                // object throws InvalidCastException here instead of yielding an empty value.
                var electricalSystem = (ElectricalSystem)fromObject;
                // Fills the two placeholders in order, so a circuit on panel "LP-1" with circuit
                // number "3" yields "LP-1 - 3".
                return new ElementValue("{0} - {1}".FormatWith(electricalSystem.PanelName, electricalSystem.CircuitNumber));
            }

            /// <summary>
            /// The value is derived from other properties, so there is nothing to store it in; any
            /// caller that tries to write this attribute gets an exception instead of a false
            /// return.
            /// </summary>
            public override bool SetValueTo(object toObject, ElementValue value)
            {
                throw new NotSupportedException();
            }

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ElectricalSystemExternalAttributeManager(IRevitCommandData data)
            : base(data)
        {
        }

      
        /// <summary>
        /// Limits this manager to the electrical circuit category, so the attributes below are
        /// offered for circuit elements.
        /// </summary>
        protected override IEnumerable<BuiltInCategory> BuiltInCategories
        {
            get
            {
                yield return BuiltInCategory.OST_ElectricalCircuit;
            }
        }

        /// <summary>
        /// Yields the instance-level attribute definitions in a fixed order, which is the order
        /// callers receive them in. The boolean third argument differs between entries, so check
        /// its meaning in RevitExternalAttributeDefinition before changing any value.
        /// </summary>
        protected override IEnumerable<IExternalAttributeDefinition> BuiltInInstanceParameters
        {
            get
            {
                // Number of poles is placed in the general electrical group, while every other
                // built-in entry in this list uses the circuiting group.
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_NUMBER_OF_POLES, BuiltInParameterGroup.PG_ELECTRICAL, false);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_NUMBER, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, false);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_PANEL_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_RATING_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_FRAME_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_VOLTAGE, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_START_SLOT, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, false);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_PANEL_NAME, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, false);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_APPARENT_LOAD, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_TRUE_LOAD, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_APPARENT_LOAD_PHASEA, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_APPARENT_LOAD_PHASEB, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_APPARENT_LOAD_PHASEC, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_APPARENT_CURRENT_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_APPARENT_CURRENT_PHASEA_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_APPARENT_CURRENT_PHASEB_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_APPARENT_CURRENT_PHASEC_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_POWER_FACTOR, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_TRUE_LOAD_PHASEA, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_TRUE_LOAD_PHASEB, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_TRUE_LOAD_PHASEC, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_TRUE_CURRENT_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_TRUE_CURRENT_PHASEA_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_TRUE_CURRENT_PHASEB_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_TRUE_CURRENT_PHASEC_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_POWER_FACTOR_STATE, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_TYPE_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_VOLTAGE_DROP_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_LOAD_CLASSIFICATION, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_SIZE_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_TYPE, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, false);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_LENGTH_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_NUM_HOTS_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_NUM_NEUTRALS_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_NUM_GROUNDS_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_NEUTRAL_SIZE_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                yield return new RevitExternalAttributeDefinition(BuiltInParameter.RBS_ELEC_CIRCUIT_NOTES_PARAM, BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, true);
                // The computed panel-and-circuit attribute comes last, after all built-in
                // parameters; a new instance is created on each enumeration, like the definitions
                // above it.
                yield return new LoadPanelNameAttribute();

            }
        }

        /// <summary>
        /// Circuits expose no type-level parameters, so callers that enumerate type attributes for
        /// this category get nothing back.
        /// </summary>
        protected override IEnumerable<IExternalAttributeDefinition> BuiltInTypeParameters
        {
            get
            {
                // Returns an empty sequence, not null, so callers can enumerate it without a null
                // check; IEnumerable covariance lets the concrete element type stand in for the
                // interface type.
                return Enumerable.Empty<RevitExternalAttributeDefinition>();
            }
        }
    }
}
