namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcGeometricCurveSet
	public class IfcGeometricCurveSet : IfcGeometricSet
	{
	}
}
