using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///This defines that the subset of geometry of any bounded curve has a defined domain with finite parameters start and end values.
    ///</para> 
    ///HISTORY: Entity is defined as ABSTRACT SUPERTYPE. No attributes or explicit constraints.
    ///</summary>
    public abstract class IfcBoundedCurve : IfcCurve, IfcCurveOrEdgeCurve
    {
    }
}
