namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// This adds no attributes of its own and relies wholly on the callout base.
	/// </summary>
	public class IfcLinearDimension : IfcDimensionCurveDirectedCallout
	{

		public IfcLinearDimension():base()
		{
				
		}
	} 
}
