using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///An arbitrary profile with voids is defined by a closed boundary with one or more cut outs.
    ///</para> 
    ///<para>
    ///Remarks:
    ///<ul><li>OuterCurve - The orientation of the curve must be counter-clockwise.</li>
    ///<li>InnerCurves - All curves that are defined within the boundary of the outer curve must be clockwise.</li>
    ///<li>IfcCompositeCurve - By default the IfcCompositeCurve or at least the segments of it are usually restricted to line, circle, ellipse, B-spline or polyline geometry or a variable combination of those.</li>
    ///</ul>
    ///</para>
    /// HISTORY: Changed to overwrite OuterCurve as IfcCurve from IfcProfileDef in IFC Release 2x2 final.
    ///</summary>
    public class IfcArbitraryProfileDefWithVoids : IfcArbitraryClosedProfileDef
    {
        /// <summary>
        /// <para>
        /// Inner curve(s) that outline the void.
        /// </para> 
        /// </summary>
        public Aggregate<IfcCurve> InnerCurves
        {
            // The aggregate is looked up in the store on each read. A null field means the column
            // was null or never set.
            get
            {
                if (aggInnerCurves == null) return null;
                return ObjectStore.Get<Aggregate<IfcCurve>>((IInstance)aggInnerCurves);
            }
            set
            {
                // The store is updated before the field is replaced, so a failing store call
                // leaves the old aggregate cached.
                ObjectStore.SetAggregateAttribute(this, "InnerCurves", value);
                aggInnerCurves = value;
            }
        }
        private Aggregate<IfcCurve> aggInnerCurves;

        /// <summary>
        /// base.LoadValues loads OuterCurve first, then this adds the inner curves from their own
        /// column.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valInnerCurves = row.Field<long?>("InnerCurves");
            // The aggregate id is narrowed from long to int before the store lookup.
            if (valInnerCurves.HasValue) aggInnerCurves = ObjectStore.Get<Aggregate<IfcCurve>>((int)valInnerCurves.Value);
        }
    }
}
