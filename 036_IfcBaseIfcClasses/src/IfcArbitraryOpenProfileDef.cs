using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The arbitrary open profile is defined by a single open curve with zero thickness.
    ///</para> 
    /// HISTORY: IfcProfileDef newly defined in IFC Release 2.0. New supertype in IFC2x Edition 2.
    ///<para>
    ///Remarks:
    ///<ul><li>IfcCompositeCurve - By default the IfcCompositeCurve or at least the segments of it are usually restricted to line, circle, ellipse, B-spline or polyline geometry or a variable combination of those.</li>
    ///<li>SameSense - By default, if a segment of an IfcCompositeCurve is of Transition= DISCONTINUOUS or CONTINUOUS, then the SameSense property should be TRUE, if this segment is of Transition= CONTOURED then the SameSense may be TRUE or FALSE. This unconstrained choice is needed to satisfy all geometry notations.</li>
    ///</ul>
    ///</para>
    ///</summary>
    public class IfcArbitraryOpenProfileDef : IfcProfileDef
    {
        /// <summary>
        /// <para>
        /// Curve that outlines the profile.
        /// </para> 
        /// </summary>
        public IfcBoundedCurve Curve
        {
            // The curve is resolved from its stored index on every read. A null handle means no
            // curve was set or loaded.
            get
            {
                if (refCurve == null) return null;
                return ObjectStore.Get<IfcBoundedCurve>(refCurve);
            }
            set
            {
                // The store's returned index is wrapped and cached in place of the passed object,
                // so later reads go through the store.
                var newIndex = ObjectStore.SetInstanceAttribute(this, "Curve", value);
                refCurve = new Unknown((int)newIndex);
            }
        }
        private Unknown refCurve;

        /// <summary>
        /// The base columns load before Curve. A null Curve column leaves the handle null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valCurve = row.Field<long?>("Curve");
            if (valCurve.HasValue) refCurve = new Unknown((int)valCurve.Value);
        }
    }
}
