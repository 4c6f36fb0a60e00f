using System.Linq;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>The radius dimension directed callout defines a dimension for a radius of a circle or an arc.The dimensioning term shall be documented in IfcAnnotation.TextContent and may consist of a radius symbol like "Ø" and a measure like "25" and a unit like "mm". The value shall be enclosed in IfcAnnotation.TextContent.</para>
    /// <para>NOTE  A radius dimension shows the dimensioning term and points to an edge of an circle or an arc. It does not reference the center from which the radius goes out.</para>
    /// 
    /// </summary>
    public class IfcRadiusDimension : IfcDimensionCurveDirectedCallout 
    {
    }
}
