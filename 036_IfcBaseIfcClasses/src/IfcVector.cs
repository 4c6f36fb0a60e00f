/*
 * Represents a vector as a Magnitude attribute in the Attributes store plus an Orientation
 * direction that is cached as an object and resolved through ObjectStore on read.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcVector : IfcGeometricRepresentationItem, IfcVectorOrDirection, ISelectClass {
        private IfcDirection refOrientation;
        public IfcLengthMeasure Magnitude {
            get {
                return (IfcLengthMeasure)(double?)Attributes["Magnitude"];
            }
            set {
                this.SetAttribute<double?>("Magnitude", (double?)value);
            }
        }
        public IfcDirection Orientation {
            get {
                if (refOrientation == null) {
                    return null;
                } else return ObjectStore.Get<IfcDirection>(refOrientation);
            }
            set {
                ObjectStore.SetInstanceAttribute<IfcDirection>(this, "Orientation", value);
                // Assigning null clears the cached reference, so the getter then returns null
                // without consulting ObjectStore.
                refOrientation = value;
            }
        }
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            // An id in the Orientation column is resolved immediately through ObjectStore.Get and
            // the resulting object is cached.
            long? t = row.Field<long?>("Orientation");
            if (t.HasValue) {
                refOrientation = ObjectStore.Get<IfcDirection>((int)t.Value);
            }
        }
    }
}
