using System;
using System.Reflection;
using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///A B-Spline curve is defined by its degree and control points. The knots define the distribution of control points. A rational B-spline is a B-spline to which weights are provided.
    ///</para> 
    /// HISTORY: Revised in IFC2x Edition 2: entity defined as ABSTRACT SUPERTYPE. SUBTYPE of IfcBoundedCurve.
    ///<para>
    ///Remarks:
    ///<ul><li>ClosedCurve - When a closed B-spline curve is defined the ClosedCurve flag shall be set to TRUE and the start point and the end point of the curve shall be identical.</li>
    ///<li>SelfIntersect - If the SelfIntersect flag is TRUE, the B-spline is self-intersecting, otherwise it is not self-intersecting. Default value is .F.</li>
    ///<li>KnotMultiplicities and Knots - The closed curve may require tangent continuity at the start and end points. If the last knot value of the KnotMultiplicities is not equal to the first one, the curve is necessarily closed. However, if the first and the last knot multiplicity is less than the degree ‘P’, the curve may be closed or not. The derived knots list can be used to determine that tangent continuity is not required, but if this is the case the ClosedCurve flag may be set to FALSE. Derived values shall not violate this requirement, that is why the derive function of the derived ClosedCurve flag gets re-declared in the subtypes of IfcBSplineCurve.</li>
    ///<li>CurveForm - If this flag is PlaneCurve, the x-coordinates of the control points shall all be 1.0 and the control points shall have two coordinates only.</li>
    ///</ul>
    ///</para>
    ///</summary>
    public abstract class IfcBSplineCurve : IfcBoundedCurve
    {
        /// <summary>
        /// <para>
        /// The degree of the basis functions used to define the B-spline and В-spline surface.
        /// </para> 
        /// </summary>
        public int? Degree { get { return (int?)Attributes["Degree"]; } set { SetAttribute(@"Degree", value); } }

        /// <summary>
        /// <para>
        /// Indication of the overall characteristics of the curve defined on the surface.
        /// </para> 
        /// </summary>
        public IfcBSplineCurveForm CurveForm { get { object val = Attributes["CurveForm"]; if (val is string && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcBSplineCurveForm), val)) return (IfcBSplineCurveForm)Enum.Parse(typeof(IfcBSplineCurveForm), (string)val, true); if (val is IfcBSplineCurveForm) return (IfcBSplineCurveForm)val; return IfcBSplineCurveForm.POLYLINE_FORM; } set { SetAttribute(@"CurveForm", value); } }

        /// <summary>
        /// <para>
        /// Indicator of whether the spline curve is closed, i.e., whether the end point of the curve is the same as the beginning point of the curve.
        /// </para> 
        /// </summary>
        public bool? ClosedCurve { get { return (bool?)Attributes["ClosedCurve"]; } set { SetAttribute(@"ClosedCurve", value); } }

        /// <summary>
        /// <para>
        /// Indicator of whether the curve defined on the surface intersects with itself.
        /// </para> 
        /// </summary>
        public bool? SelfIntersect { get { return (bool?)Attributes["SelfIntersect"]; } set { SetAttribute(@"SelfIntersect", value); } }
        /// <summary>
        /// <para>
        /// A list of points that define the control of the B-Spline curve and surface.
        /// </para> 
        /// HISTORY: bound [2:?] defined
        /// </summary>
        public Aggregate<IfcCartesianPoint> ControlPointsList
        {
            // The control points are fetched from the store on each read. A null aggregate means
            // the column was null or never set.
            get
            {
                if (aggControlPointsList == null) return null;
                return ObjectStore.Get<Aggregate<IfcCartesianPoint>>((IInstance)aggControlPointsList);
            }
            set
            {
                // The aggregate goes to the store through SetAggregateAttribute, not
                // SetInstanceAttribute, before it is cached.
                ObjectStore.SetAggregateAttribute(this, @"ControlPointsList", value);
                aggControlPointsList = value;
            }
        }
        private Aggregate<IfcCartesianPoint> aggControlPointsList;

        /// <summary>
        /// Degree, CurveForm, ClosedCurve and SelfIntersect are read from Attributes and need no
        /// loading here. Only the control point list is a stored reference.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valControlPointsList = row.Field<long?>("ControlPointsList");
            // The list id is narrowed from long to int before lookup, and a null column leaves the
            // list absent.
            if (valControlPointsList.HasValue) aggControlPointsList = ObjectStore.Get<Aggregate<IfcCartesianPoint>>((int)valControlPointsList.Value);
        }
    }
}
