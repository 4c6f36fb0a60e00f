/*
 * Maps a plane bounded by curves onto cached references. BasisSurface and InnerBoundaries keep
 * typed references that come from ObjectStore. OuterBoundary is typed as the abstract IfcCurve, so
 * only its integer id is kept, wrapped in an Unknown, and the concrete object is resolved through
 * ObjectStore.Get<IfcCurve> on each read.
 */
using Ifc.Base.IfcClasses;
using System.Data;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurveBoundedPlane
    ///  SUBTYPE OF (IfcBoundedSurface);
    /// 	BasisSurface	 : IfcPlane;
    /// 	OuterBoundary	 : IfcCurve;
    /// 	InnerBoundaries	 : OPTIONAL SET[1:?] OF IfcCurve;
    /// END_ENTITY; -- IfcCurveBoundedPlane
    /// </code>
    /// </summary>
    public class IfcCurveBoundedPlane : IfcBoundedSurface {

        /// <summary>
        /// This field is filled either by the setter or by an ObjectStore lookup in LoadValues.
        /// </summary>
        private IfcPlane refBasisSurface;
        public IfcPlane BasisSurface { get { if (refBasisSurface == null) { return null; } else return ObjectStore.Get(refBasisSurface); } set { ObjectStore.SetInstanceAttribute(this, "BasisSurface", value); refBasisSurface = value; } }

        /// <summary>
        /// The field holds an Unknown, which stores only an id, rather than an IfcCurve.
        /// </summary>
        private Unknown refOuterBoundary;
        /// <summary>
        /// The setter takes the long id returned by SetInstanceAttribute, narrows it to int and
        /// wraps it, so the cache never keeps the passed object itself.
        /// </summary>
        public IfcCurve OuterBoundary { get { if (refOuterBoundary == null) { return null; } else return ObjectStore.Get<IfcCurve>(refOuterBoundary); } set { long temp = ObjectStore.SetInstanceAttribute(this, "OuterBoundary", value); refOuterBoundary = new Unknown((int)temp); } }

        private Aggregate<IfcCurve> aggInnerBoundaries;
        /// <summary>
        /// The getter returns null when no InnerBoundaries id was loaded or set.
        /// </summary>
        public Aggregate<IfcCurve> InnerBoundaries { get { if (aggInnerBoundaries == null) { return null; } else return ObjectStore.Get(aggInnerBoundaries); } set { ObjectStore.SetAggregateAttribute(this, "InnerBoundaries", value); aggInnerBoundaries = value; } }

        protected override void LoadValues(DataRow row) {
            base.LoadValues(row);
            var temp0 = row.Field<long?>("BasisSurface");
            if (temp0.HasValue) { refBasisSurface = ObjectStore.Get<IfcPlane>((int)temp0.Value, false); }
            // Unlike BasisSurface, the outer boundary id is wrapped without an ObjectStore lookup
            // at load time. Any lookup waits until the getter runs.
            var temp1 = row.Field<long?>("OuterBoundary");
            if (temp1.HasValue) { refOuterBoundary = new Unknown((int)temp1.Value); }
            var temp2 = row.Field<long?>("InnerBoundaries");
            if (temp2.HasValue) { aggInnerBoundaries = ObjectStore.Get<Aggregate<IfcCurve>>((int)temp2.Value, false); }
        }
	}
}
