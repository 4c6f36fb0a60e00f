using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcDimensionCurveDirectedCallout
	/// </summary>
	public class IfcDiameterDimension : IfcDimensionCurveDirectedCallout
	{
	}
}
