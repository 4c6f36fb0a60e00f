/*
 * Holds a unit assignment's Units as an untyped aggregate, restored by LoadValues from the Units
 * column and written through ObjectStore by the setter.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcUnitAssignment : Instance {
        /// <summary>
        /// Elements are typed only as object, so each unit's concrete type is known only at
        /// runtime.
        /// </summary>
        private Aggregate<object> aggUnits;
        public Aggregate<object> Units {
            get {
                if (aggUnits == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<object>>(aggUnits);
            }
            set {
                ObjectStore.SetAggregateAttribute<object>(this, "Units", value);
                aggUnits = value;
            }
        }
        protected override void LoadValues(DataRow row) {
            long? t = row.Field<long?>("Units");
            if (t.HasValue) {
                aggUnits = ObjectStore.Get<Aggregate<object>>((int)t.Value);
            }
        }
    }
}
