using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// Supertype: IfcDraughtingCallout
	/// </summary>
	public class IfcDimensionCurveDirectedCallout : IfcDraughtingCallout
	{
	}
}
