using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>A list of potential values that a property could attain.  If a single value from the list is allowed, the UnitComponent may be used for utilizing the Unit of that property.</para>
    /// 
    /// </summary>
    public class IfcPropertyEnumeration : Instance 
    {
        /// <summary>
        /// Holds the aggregate handle loaded from the row or assigned by the setter; the getter
        /// resolves it through the object store on each read.
        /// </summary>
        private Aggregate<object> aggEnumerationValues;
        /// <summary>
        /// <para> A textual label that gives a name to the property enumeration, as specified for the property set, in which the property will be used.</para>
        /// 
        /// </summary>
        public IfcLabel Name
        {
            get
            {
                // Casts the raw attribute to string before converting to IfcLabel, so a stored
                // value of any other type throws InvalidCastException here.
                return (IfcLabel)(String)Attributes["Name"];
            }
            set
            {
                SetAttribute<String>("Name", (String)value);
            }
        }

        /// <summary>
        /// <para> Unit in which all numerical values, if applicable, of the enumeration list are stated. In cases that a value has to be stated together with a unit by itself inside the enumeration list, this UnitComponent is overridden.</para>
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
        /// <para>The list of enumeration values to which a value shall be related. List items may have  different data types.</para>
        /// 
        /// </summary>
        public Aggregate<object> EnumerationValues
        {
            get
            {
                // A null handle means no aggregate was loaded or assigned, and the property then
                // reports null rather than an empty list.
                if (aggEnumerationValues == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<object>>(aggEnumerationValues);
            }
            set
            {
                // The store is updated before the local handle, so if SetAggregateAttribute
                // throws, the field keeps its previous aggregate.
                ObjectStore.SetAggregateAttribute<object>(this, "EnumerationValues", value);
                aggEnumerationValues = value;
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // The column is read as a nullable long but narrowed to Int32 below, so an id above
            // Int32.MaxValue throws in a checked context and wraps otherwise.
            System.Nullable<long>  t = row.Field<System.Nullable<long>>("EnumerationValues");
            if (t.HasValue)
            {
                // Unlike subclasses in this set, this class derives directly from Instance and
                // does not call base.LoadValues, so only the aggregate handle is taken from the
                // row.
                aggEnumerationValues = ObjectStore.Get<Aggregate<object>>((long)(Int32)t, false);
            }
        }
    }
}
