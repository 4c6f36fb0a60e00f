/*
 * Holds a trimmed curve's fields: SenseAgreement and MasterRepresentation live in the Attributes
 * store, while BasisCurve and the two trim aggregates are references resolved through ObjectStore.
 * LoadValues fills those references from a DataRow after the base class has loaded its own
 * columns, and each getter re-fetches its target from ObjectStore on every read. Setters write
 * through ObjectStore first and only then update the local reference.
 */
using System.Data;
using Ifc.Base;
using Ifc.Base.IfcSchema;
using Ifc.Base.ObjectStoreSql;

namespace Ifc.Base.IfcClasses {
    public class IfcTrimmedCurve : IfcBoundedCurve {
        /// <summary>
        /// Holds only the stored id of the basis curve wrapped in Unknown, not the curve object
        /// itself; null means no curve has been loaded or set.
        /// </summary>
        private Unknown refBasisCurve;
        private Aggregate<IfcTrimmingSelect> aggTrim1;
        private Aggregate<IfcTrimmingSelect> aggTrim2;
        public bool? SenseAgreement {
            get {
                return (bool?)Attributes["SenseAgreement"];
            }
            set {
                this.SetAttribute<bool?>("SenseAgreement", value);
            }
        }
        public IfcTrimmingPreference MasterRepresentation {
            get {
                object t = Attributes["MasterRepresentation"];
                // A string is parsed when it exactly names a member; anything else that is not
                // already the enum yields CARTESIAN.
                if (t is string && !string.IsNullOrEmpty((string)t) && System.Enum.IsDefined(typeof(IfcTrimmingPreference), t)) {
                    return (IfcTrimmingPreference)System.Enum.Parse(typeof(IfcTrimmingPreference), (string)t);
                } else if (t is IfcTrimmingPreference) {
                    return (IfcTrimmingPreference)t;
                } else return IfcTrimmingPreference.CARTESIAN;
            }
            set {
                this.SetAttribute<IfcTrimmingPreference>("MasterRepresentation", value);
            }
        }
        public IfcCurve BasisCurve {
            get {
                if (refBasisCurve == null) {
                    return null;
                } else return ObjectStore.Get<IfcCurve>(refBasisCurve);
            }
            set {
                // SetInstanceAttribute returns the stored id as a long, which is narrowed to int
                // and wrapped so the getter can later resolve the same instance.
                long t = ObjectStore.SetInstanceAttribute<IfcCurve>(this, "BasisCurve", value);
                refBasisCurve = new Unknown((int)t);
            }
        }
        public Aggregate<IfcTrimmingSelect> Trim1 {
            get {
                if (aggTrim1 == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcTrimmingSelect>>(aggTrim1);
            }
            set {
                ObjectStore.SetAggregateAttribute<IfcTrimmingSelect>(this, "Trim1", value);
                aggTrim1 = value;
            }
        }
        public Aggregate<IfcTrimmingSelect> Trim2 {
            get {
                if (aggTrim2 == null) {
                    return null;
                } else return ObjectStore.Get<Aggregate<IfcTrimmingSelect>>(aggTrim2);
            }
            set {
                ObjectStore.SetAggregateAttribute<IfcTrimmingSelect>(this, "Trim2", value);
                aggTrim2 = value;
            }
        }
        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            long? t = row.Field<long?>("BasisCurve");
            if (t.HasValue) {
                refBasisCurve = new Unknown((int)t.Value);
            }
            long? ae = row.Field<long?>("Trim1");
            if (ae.HasValue) {
                aggTrim1 = ObjectStore.Get<Aggregate<IfcTrimmingSelect>>((int)ae.Value);
            }
            long? af = row.Field<long?>("Trim2");
            if (af.HasValue) {
                aggTrim2 = ObjectStore.Get<Aggregate<IfcTrimmingSelect>>((int)af.Value);
            }
        }
    }
}
