using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The generalized form of Bezier curves and surfaces - rational Bezier curves and surfaces - is described by a B-spline basis with a single span and rational weights. In this case, no knot values are needed to fix the basis function domain. Polynomial Bezier curve and surfaces are described by setting all weights to 1 or by omitting the weights list.
    ///</para> 
    /// HISTORY New entity in IFC Release 2.0, extending IfcBSplineCurve.
    ///<para>
    ///Remarks:
    ///<ul><li>KnotMultiplicities and Knots - Since the weights are not knots, no derived weights can be declared, and new setting/getting is needed.</li>
    ///</ul>
    ///</para>
    ///</summary>
    public class IfcBezierCurve : IfcBSplineCurve
    {
    }
}
