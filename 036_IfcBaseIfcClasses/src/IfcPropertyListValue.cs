using System;
using System.Collections.Generic;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>   Allows to specify a property value with a list of values that are related to a list of unit (optional). </para>
    /// 
    /// </summary>
    public class IfcPropertyListValue : IfcSimpleProperty 
    {
        /// <summary>
        /// Aggregate handle for ListValues; null until loaded or assigned, and resolved through the
        /// object store on each read.
        /// </summary>
        private Aggregate<object> aggListValues;
        /// <summary>
        /// <para> Unit, of which value(s) defined for the property. Overrides the UnitComponent of the property template definition for the specific case of the property. Applicable only to those list items that contain a numeric value or value that has a unit expressed.</para>
        /// 
        /// </summary>
        public object Unit
        {
            get
            {
                return Attributes["Unit"];
            }
            set
            {
                SetAttribute<object>("Unit", (object)value);
            }
        }
        /// <summary>
        /// <para>List of single values that specify a property. If a unit is stated for the property, the list is with that unit. Note, that the data type of the single values within a list of value can vary, there is no need to restrict it to only one specific data type.</para>
        /// 
        /// </summary>
        public Aggregate<object> ListValues
        {
            get
            {
                // Returns null, not an empty aggregate, when no list was stored.
                if (aggListValues == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<object>>(aggListValues);
            }
            set
            {
                // The object store is written first and the cached handle second, so a failing
                // store call leaves the old handle in place.
                ObjectStore.SetAggregateAttribute<object>(this, "ListValues", value);
                aggListValues = value;
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // Inherited columns are loaded first so that the base state is in place before the
            // list handle is read.
            base.LoadValues(row);

            System.Nullable<long>  t = row.Field<System.Nullable<long>>("ListValues");
            if (t.HasValue)
            {
                // The id is narrowed from long to Int32 before lookup, so ids outside the Int32
                // range cannot round-trip.
                aggListValues = ObjectStore.Get<Aggregate<object>>((long)(Int32)t, false);
            }
        }
    }
}
