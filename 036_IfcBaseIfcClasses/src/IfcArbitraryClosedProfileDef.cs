using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The arbitrary closed profile is defined by a single closed curve (like the arc-area footing in the structural sciences). The curve defines the outer boundary of the area and is of type IfcCurve, usually an IfcCompositeCurve.
    ///</para> 
    ///IFC4 ADDITION: This is an abstract entity, initially provided to support the new definition of IfcArbitraryProfileDefWithVoids, which was previously not derived from the more specific closed profile.
    ///<para>
    ///Remarks:
    ///<ul><li>IfcCompositeCurve - By default the IfcCompositeCurve or at least the segments of it are usually restricted to line, circle, ellipse, B-spline or polyline geometry or a variable combination of those.</li>
    ///<li>SameSense - By default, if a segment of an IfcCompositeCurve is of Transition= DISCONTINUOUS or CONTINUOUS, then the SameSense property should be TRUE, if this segment is of Transition= CONTOURED then the SameSense may be TRUE or FALSE. This unconstrained choice is needed to satisfy all geometry notations.</li>
    ///</ul>
    ///</para>
    ///</summary>
    public class IfcArbitraryClosedProfileDef : IfcProfileDef
    {
        /// <summary>
        /// <para>
        /// Outer curve, that outlines the profile, always counter-clockwise.
        /// </para> 
        /// HISTORY 
        /// IAI review 2012-07-19: Changed to non-optional IfcCurve for all subtypes, else would lead to invalid cardinality, attribute is not redeclared, because IFC2x3 references to just IfcBoundedCurve (added additional where rule for correctness).
        /// </summary>
        public IfcCurve OuterCurve
        {
            // Unlike the typed references elsewhere, this attribute is held as an Unknown wrapper
            // around a store index, so the getter resolves it by index at read time.
            get
            {
                if (refOuterCurve == null) return null;
                return ObjectStore.Get<IfcCurve>(refOuterCurve);
            }
            set
            {
                // The index returned by the store becomes the cached handle, which keeps the field
                // in step with what was actually stored.
                var newIndex = ObjectStore.SetInstanceAttribute(this, "OuterCurve", value);
                refOuterCurve = new Unknown((int)newIndex);
            }
        }
        private Unknown refOuterCurve;

        /// <summary>
        /// The base profile columns must be loaded first so subclasses that chain here see a fully
        /// loaded profile.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valOuterCurve = row.Field<long?>("OuterCurve");
            // Only the raw index is kept at load time. The curve is not resolved until the getter
            // runs, so a dangling index surfaces on read, not on load.
            if (valOuterCurve.HasValue) refOuterCurve = new Unknown((int)valOuterCurve.Value);
        }
    }
}
