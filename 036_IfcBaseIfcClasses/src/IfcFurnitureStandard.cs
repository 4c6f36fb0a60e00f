namespace Ifc.Base.IfcClasses
{
	// ENTITY IfcFurnitureStandard
	public class IfcFurnitureStandard : IfcControl
	{
	}
}
