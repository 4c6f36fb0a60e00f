using System;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The IfcPropertySet is used for assigning properties to objects.  Instances of IfcPropertySet can be shared amongst instances of IfcTypeObject and IfcObject. Therefore, properties can be defined for types and instances.</para>
    /// 
    /// </summary>
    public class IfcPropertySet : IfcPropertySetDefinition 
    {
        /// <summary>
        /// Aggregate handle for HasProperties; it stays null when the row column is null and
        /// nothing has been assigned.
        /// </summary>
        private Aggregate<IfcProperty> aggHasProperties;
        /// <summary>
        /// <para>The definition of all properties, that might be available. The properties are named, have a value and might have a unit associated [optional].</para>
        /// 
        /// </summary>
        public Aggregate<IfcProperty> HasProperties
        {
            get
            {
                // Callers must handle null here, because a missing aggregate is not replaced by an
                // empty one.
                if (aggHasProperties == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<IfcProperty>>(aggHasProperties);
            }
            set
            {
                // Writes to the store before caching the handle, so the cached value changes only
                // after the store accepts it.
                ObjectStore.SetAggregateAttribute<IfcProperty>(this, "HasProperties", value);
                aggHasProperties = value;
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // The base row values are loaded before this class reads its own aggregate column.
            base.LoadValues(row);

            System.Nullable<long>  t = row.Field<System.Nullable<long>>("HasProperties");
            if (t.HasValue)
            {
                // The long id is cast to Int32 before lookup, so it must fit in 32 bits.
                aggHasProperties = ObjectStore.Get<Aggregate<IfcProperty>>((long)(Int32)t, false);
            }
        }
    }
}
