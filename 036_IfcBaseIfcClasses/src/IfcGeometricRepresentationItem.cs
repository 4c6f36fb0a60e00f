namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcGeometricRepresentationItem
	public abstract class IfcGeometricRepresentationItem : IfcRepresentationItem
	{
	}
}
