/*
 * Abstract intermediate type that adds no members to IfcElementType.
 */
namespace Ifc.Base.IfcClasses {
	public abstract class IfcSpatialStructureElementType : IfcElementType {
	}
} 
