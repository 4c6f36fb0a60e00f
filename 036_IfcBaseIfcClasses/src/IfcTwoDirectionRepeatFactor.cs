/*
 * Adds a second repeat vector to the one-direction factor, kept as a cached IfcVector reference
 * that is loaded from a DataRow column or assigned through ObjectStore.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcTwoDirectionRepeatFactor : IfcOneDirectionRepeatFactor {
        /// <summary>
        /// Unlike id-based references, this field holds the vector object itself, which is passed
        /// back to ObjectStore.Get on each read.
        /// </summary>
        private IfcVector refSecondRepeatFactor;
        public IfcVector SecondRepeatFactor {
            get {
                if (refSecondRepeatFactor == null) {
                    return null;
                } else return ObjectStore.Get<IfcVector>(refSecondRepeatFactor);
            }
            set {
                ObjectStore.SetInstanceAttribute<IfcVector>(this, "SecondRepeatFactor", value);
                refSecondRepeatFactor = value;
            }
        }
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            long? t = row.Field<long?>("SecondRepeatFactor");
            if (t.HasValue) {
                refSecondRepeatFactor = ObjectStore.Get<IfcVector>((int)t.Value);
            }
        }
    }
}
