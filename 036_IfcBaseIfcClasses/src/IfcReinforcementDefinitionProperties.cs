using System;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>    A reinforcement definition is represented by a class type IfcReinforcementDefinitionProperties which defines a series of possible cross-sections IfcSectionReinforcementProperties. The element type also includes a reference to a prototype of the reinforcement bar type IfcReinforcementBarProperties which is consistently used in the profile definitions IfcSectionReinforcementProperties.</para>
    /// <para>    NOTE   An individual object containing reinforcing information can only have one instance of IfcReinforcementDefinitionProperties defined.                                                                                                                   </para>
    /// 
    /// </summary>
    public class IfcReinforcementDefinitionProperties : IfcPropertySetDefinition 
    {
        /// <summary>
        /// Handle to the section list; null until loaded or assigned.
        /// </summary>
        private Aggregate<IfcSectionReinforcementProperties> aggReinforcementSectionDefinitions;
        /// <summary>
        /// <para>    A type description expressed as an ObjectType for reinforcement defined.</para>
        /// 
        /// </summary>
        public IfcLabel DefinitionType
        {
            get
            {
                // Cast through string; a non-string value throws.
                return (IfcLabel)(String)Attributes["DefinitionType"];
            }
            set
            {
                SetAttribute<String>("DefinitionType", (String)value);
            }
        }
        /// <summary>
        /// <para>    References to the reinforcement section profiles which have been defined for the element. One for each beam section along the length of the element.</para>
        /// 
        /// </summary>
        public Aggregate<IfcSectionReinforcementProperties> ReinforcementSectionDefinitions
        {
            get
            {
                // Callers get null, not an empty list, when no sections exist.
                if (aggReinforcementSectionDefinitions == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<IfcSectionReinforcementProperties>>(aggReinforcementSectionDefinitions);
            }
            set
            {
                // The store is written first, and the handle is cached only after success.
                ObjectStore.SetAggregateAttribute<IfcSectionReinforcementProperties>(this, "ReinforcementSectionDefinitions", value);
                aggReinforcementSectionDefinitions = value;
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // Base property-set columns load before this handle.
            base.LoadValues(row);

            System.Nullable<long>  t = row.Field<System.Nullable<long>>("ReinforcementSectionDefinitions");
            if (t.HasValue)
            {
                // The section aggregate id is narrowed to Int32 before lookup.
                aggReinforcementSectionDefinitions = ObjectStore.Get<Aggregate<IfcSectionReinforcementProperties>>((long)(Int32)t, false);
            }
        }
    }
}
