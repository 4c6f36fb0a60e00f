using System;
using System.Linq;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The IfcPropertySetDefinition defines the base class for all sets of properties that may be used to provide extended characterization of things, such as objects, types, materials, and profiles.</para>
    /// <para><b>Definition from IAI:</b> The result of a process that, for a given set of property templates, defines the corresponding property sets that are not yet associated with a value. The property sets can be either assigned as shared property set, to characterize the type of an object, or directly to an object instance, as it individual property sets.</para>
    /// 
    /// </summary>
    abstract public class IfcPropertySetDefinition : IfcPropertyDefinition 
    {
        /// <summary>
        /// Inverse-relationship handles, filled only from the row; neither has a setter, so they
        /// change only when LoadValues runs again.
        /// </summary>
        private Aggregate<IfcRelDefinesByProperties> invAggPropertyDefinitionOf;
        private Aggregate<IfcTypeObject> invAggDefinesType;
        public Aggregate<IfcRelDefinesByProperties> PropertyDefinitionOf
        {
            get
            {
                // Reports null when the row held no PropertyDefinitionOf id.
                if (invAggPropertyDefinitionOf == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<IfcRelDefinesByProperties>>(invAggPropertyDefinitionOf);
            }
        }
        public Aggregate<IfcTypeObject> DefinesType
        {
            get
            {
                if (invAggDefinesType == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<IfcTypeObject>>(invAggDefinesType);
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // The chain runs base-first, so subclasses calling base.LoadValues see these inverse
            // handles already populated.
            base.LoadValues(row);

            // The two inverse columns are read independently; a null in one does not stop the
            // other from loading.
            System.Nullable<long>  t = row.Field<System.Nullable<long>>("PropertyDefinitionOf");
            if (t.HasValue)
            {
                invAggPropertyDefinitionOf = ObjectStore.Get<Aggregate<IfcRelDefinesByProperties>>((long)(Int32)t, false);
            }

            System.Nullable<long>  ae = row.Field<System.Nullable<long>>("DefinesType");
            if (ae.HasValue)
            {
                // As with the other aggregate ids, the value is narrowed to Int32 before the store
                // lookup.
                invAggDefinesType = ObjectStore.Get<Aggregate<IfcTypeObject>>((long)(Int32)ae, false);
            }
        }
    }
}
